/*
 * A wishlist with an identifier, a visibility flag and a settable sequence of DeviceBundle entries
 * that nothing here initialises.
 */
using System;
using System.Collections.Generic;
using DFSOSCCO7QR447b1hW;

namespace Wishlists
{
    public class Wishlist
    {
        public Guid WishlistId { get; set; }

        public bool IsPublic { get; set; }

        public IEnumerable<DeviceBundle> Entries { get; set; }
    }
}
