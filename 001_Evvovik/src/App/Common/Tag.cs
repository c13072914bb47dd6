/*
 * Describes a tag as an identifier, a label and a hidden flag in a sealed, mutable class whose
 * properties read and write the backing fields directly, with no checks on any value.
 */
using System;

namespace App.Common
{
    public sealed class Tag
    {
        private Guid id;
        private string label;
        private bool isHidden;

        /// <summary>
        /// The fields keep their defaults here: a null label and a hidden flag of false.
        /// </summary>
        public Tag()
        {
        }

        public Tag(Guid id, string label, bool isHidden)
        {
            this.id = id;
            this.label = label;
            this.isHidden = isHidden;
        }

        public Guid Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public string Label
        {
            get
            {
                return label;
            }
            set
            {
                label = value;
            }
        }

        public bool IsHidden
        {
            get
            {
                return isHidden;
            }
            set
            {
                isHidden = value;
            }
        }
    }
}
