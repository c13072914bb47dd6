/*
 * Holds a shared progress reporter that receives float updates through IProgress.
 */
using System;

namespace Evvovik.Phobos.Common
{
    public class Infrastructure
    {
        #region ----------------------  PUBLIC FIELD   ------------------------

        public IProgress<float> Progress;

        #endregion
    }
}
