/*
 * Wraps an image stack with a pixel accessor that is opened on first use and cached, and with a
 * single dismissal that disposes the accessor and notifies subscribers.
 */
using Evvovik.DataProcessing.Base.Interfaces;
using System;

namespace Evvovik.DataProcessing.Plugins.AjatCorrections.Interop
{
    public class UsedImageStack
    {
        public readonly IImageStack<ushort, IAjatProjectionImage<ushort>> Stack;

        private IPixelAccessor<ushort> m_pixelAccessor;

        private bool m_inUse = true;

        public event EventHandler<UsedImageStack> OnDismiss;

        public UsedImageStack(IImageStack<ushort, IAjatProjectionImage<ushort>> stack)
        {
            Stack = stack;
        }

        /// <summary>
        /// Acts only on the first call: it disposes any open accessor, raises OnDismiss and clears
        /// m_inUse, so later calls do nothing.
        /// </summary>
        public void Dismiss()
        {
            if (m_inUse)
            {
                if (m_pixelAccessor != null)
                {
                    m_pixelAccessor.Dispose();
                    m_pixelAccessor = null;
                }
                EmitOnDismiss();
                m_inUse = false;
            }
        }

        /// <summary>
        /// Opens the accessor on the first call and returns that same instance afterwards, so
        /// callers should leave disposing it to Dismiss.
        /// </summary>
        public IPixelAccessor<ushort> Lock()
        {
            if (m_pixelAccessor == null)
            {
                m_pixelAccessor = Stack.Lock();
            }
            return m_pixelAccessor;
        }

        private void EmitOnDismiss()
        {
            // Passes itself as both sender and event argument.
            OnDismiss?.Invoke(this, this);
        }
    }
}
