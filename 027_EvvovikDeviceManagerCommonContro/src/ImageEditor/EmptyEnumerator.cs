/*
 * Shared enumerator over nothing: MoveNext always returns false and Current always throws. It can
 * be passed wherever an IEnumerator is needed but no items exist.
 */
using System;
using System.Collections;

namespace Evvovik.DeviceManager.Common.Controls.ImageEditor
{
    internal class EmptyEnumerator : IEnumerator
    {
        public static readonly IEnumerator Instance = new EmptyEnumerator();

        private EmptyEnumerator()
        {
        }

        #region IEnumerator Members

        public bool MoveNext()
        {
            return false;
        }

        public void Reset()
        {
        }

        public object Current => throw new InvalidOperationException();

        #endregion
    }
}
