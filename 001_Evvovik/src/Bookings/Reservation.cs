/*
 * Holds one reservation as a mutable record. The constructor copies each of its fifteen arguments
 * into the matching property, and every property stays publicly settable afterwards, so any field
 * can change after construction.
 */
using System;
using App.Common;

namespace Bookings
{
    public sealed class Reservation
    {
        /// <summary>
        /// Does no validation, so null strings, empty Guids and negative counts pass straight
        /// through; arguments are positional, and roomId comes after ownerId, unlike the property
        /// order.
        /// </summary>
        public Reservation(Guid id, DateTime date, string name, System.Collections.Generic.IEnumerable<Guid> issuesStatusTypes, bool confirmed, Nullable<int> seats, Tag tier, Nullable<Guid> tableId, Guid ownerId, Guid roomId, string email, string phone, string notes, string code, Nullable<int> nights)
        {
            Id = id;
            Date = date;
            Name = name;
            // Stores the caller's sequence reference itself, so later changes to that collection
            // show through here.
            IssuesStatusTypes = issuesStatusTypes;
            Confirmed = confirmed;
            Seats = seats;
            Tier = tier;
            TableId = tableId;
            OwnerId = ownerId;
            RoomId = roomId;
            Email = email;
            Phone = phone;
            Notes = notes;
            Code = code;
            Nights = nights;
        }

        public Guid Id { get; set; }
        public Guid RoomId { get; set; }

        public DateTime Date { get; set; }
        public string Name { get; set; }
        public System.Collections.Generic.IEnumerable<Guid> IssuesStatusTypes { get; set; }
        public bool Confirmed { get; set; }
        /// <summary>
        /// May be null, and nothing here checks the range of the value.
        /// </summary>
        public Nullable<int> Seats { get; set; }
        public Tag Tier { get; set; }
        public Nullable<Guid> TableId { get; set; }

        public Guid OwnerId { get; set; }
        public string Email { get; set; }
        public string Phone { get; set; }
        public string Notes { get; set; }
        public string Code { get; set; }
        public Nullable<int> Nights { get; set; }
    }
}
