namespace Evvovik.Acquisition.Common.Utils.Weak
{
    using System;

    /// <summary>
    /// Class implements multicast delegate
    /// </summary>
    /// <seealso cref="Evvovik.Acquisition.Common.Utils.Weak.WeakMulticastDelegateOfType{Evvovik.Acquisition.Common.Utils.Weak.WeakMulticastDelegate}"/>
    public class WeakMulticastDelegate : WeakMulticastDelegateOfType<WeakMulticastDelegate>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WeakMulticastDelegate"/> class.
        /// </summary>
        /// <param name="realDelegate">The real delegate to call.</param>
        public WeakMulticastDelegate(Delegate realDelegate) : base(realDelegate)
        {
        }
    }
}
