/*
 * Carries one patient's record as a mutable data object: identifier, card and insurance numbers,
 * names, sex, dates, birthplace, the attending doctor as a nested UserInfo, and a media list URL.
 * Every property only reads or writes its backing field, so nothing here is validated, trimmed or
 * derived. No rule ties one field to another.
 */
#nullable enable

using Evvovik.Api.AppServices.V3.Types.UsersAndRoles;
using System;

namespace Evvovik.Api.AppServices.V3.Types.Patient
{
    public class PatientInfo
    {
        #region Fields

        /// <summary>
        /// Stays Guid.Empty until assigned, because the parameterless constructor generates no
        /// identifier.
        /// </summary>
        private Guid _id;
        private string? _cardId;
        /// <summary>
        /// Only a stored flag: every setter in this class stays open whatever it holds.
        /// </summary>
        private bool _isReadOnly;
        private string? _firstName;
        private string? _lastName;
        private Sex _sex;
        /// <summary>
        /// Nullable for an unknown birth date.
        /// </summary>
        private DateTime? _birthDate;
        /// <summary>
        /// Not nullable, so an unset entry date reads as DateTime.MinValue rather than null.
        /// </summary>
        private DateTime _entryDate;
        private string? _insuranceNumber;
        private DateTime? _lastMediaDate;
        private string? _birthplace;
        /// <summary>
        /// Holds the UserInfo reference as given, so later changes to that object show through this
        /// patient as well.
        /// </summary>
        private UserInfo? _attendingDoctor;
        private string? _mediaListUrl;

        #endregion

        #region Properties

        public Guid Id
        {
            get => _id;
            set => _id = value;
        }

        public string? CardId
        {
            get => _cardId;
            set => _cardId = value;
        }

        public bool IsReadOnly
        {
            get => _isReadOnly;
            set => _isReadOnly = value;
        }

        public string? FirstName
        {
            get => _firstName;
            set => _firstName = value;
        }

        public string? LastName
        {
            get => _lastName;
            set => _lastName = value;
        }

        public Sex Sex
        {
            get => _sex;
            set => _sex = value;
        }
        
        public DateTime? BirthDate
        {
            get => _birthDate;
            set => _birthDate = value;
        }

        public DateTime EntryDate
        {
            get => _entryDate;
            set => _entryDate = value;
        }

        public string? InsuranceNumber
        {
            get => _insuranceNumber;
            set => _insuranceNumber = value;
        }

        public DateTime? LastMediaDate
        {
            get => _lastMediaDate;
            set => _lastMediaDate = value;
        }

        public string? Birthplace
        {
            get => _birthplace;
            set => _birthplace = value;
        }

        public UserInfo? AttendingDoctor
        {
            get => _attendingDoctor;
            set => _attendingDoctor = value;
        }

        public string? MediaListUrl
        {
            get => _mediaListUrl;
            set => _mediaListUrl = value;
        }

        #endregion

        #region Constructor

        public PatientInfo()
        {
        }

        #endregion
    }
}
