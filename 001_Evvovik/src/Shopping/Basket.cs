/*
 * A basket with an identifier, an active flag and a settable sequence of BasketItem entries that
 * starts null.
 */
using System;
using System.Collections.Generic;
using Items;

namespace Shopping
{
    public class Basket
    {
        public Guid BasketId { get; set; }

        public bool IsActive { get; set; }

        public IEnumerable<BasketItem> Items { get; set; }
    }
}
