/*
 * Describes one inventory entry by SKU, batch Guid, optional quantity, a Tag category and a note.
 * It is built either field by field through setters or all at once through the five-argument
 * constructor, and values are stored and returned unchanged.
 */
using System;
using App.Common;

namespace RequestModels
{
    public class InventoryItem
    {
        private string sku;
        private Guid batchId;
        /// <summary>
        /// Nullable, so an unknown quantity (null) stays distinct from 0, and nothing checks for
        /// negative values.
        /// </summary>
        private int? quantity;
        private Tag category;
        private string note;

        /// <summary>
        /// Leaves sku, note and quantity null and batchId Guid.Empty until they are set.
        /// </summary>
        public InventoryItem()
        {
        }

        public InventoryItem(string sku, Guid batchId, int? quantity, Tag category, string note)
        {
            this.sku = sku;
            this.batchId = batchId;
            this.quantity = quantity;
            this.category = category;
            this.note = note;
        }

        public string GetSku()
        {
            return sku;
        }

        public void SetSku(string value)
        {
            sku = value;
        }

        public Guid GetBatchId()
        {
            return batchId;
        }

        public void SetBatchId(Guid value)
        {
            batchId = value;
        }

        public int? GetQuantity()
        {
            return quantity;
        }

        public void SetQuantity(int? value)
        {
            quantity = value;
        }

        public Tag GetCategory()
        {
            return category;
        }

        public void SetCategory(Tag value)
        {
            category = value;
        }

        public string GetNote()
        {
            return note;
        }

        public void SetNote(string value)
        {
            note = value;
        }
    }
}
