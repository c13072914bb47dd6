/*
 * Pairs an item identifier with a selection flag; both are freely settable.
 */
using System;

namespace Items
{
    public class BasketItem
    {
        public Guid ItemId { get; set; }

        public bool IsSelected { get; set; }
    }
}
