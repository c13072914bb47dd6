/*
 * Rectifies an image against a projection matrix, with a row mask and a rectifying matrix, and
 * returns the resulting ProjectionMatrix; each Rectify overload forwards unchanged to a worker
 * method chosen by pixel type, and disposal follows the standard IDisposable pattern.
 */
using System;
using System.Runtime.InteropServices;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.Rectification
{
    public partial class RectificationWrapper : IDisposable
    {
        public RectificationWrapper() {
        }

        private void AllocMem() {
        }

        private void FreeMem() {
        }

        /// <summary>
        /// Float images go to Run_Rectification_Float. The overload is picked at compile time from
        /// the element type of IImage.
        /// </summary>
        public ProjectionMatrix Rectify(IImage<float> image, IProjectionMatrix projMatrix, int[,] rowMaskMD, double[] rectifyingMatrix) {
            return Run_Rectification_Float(image, projMatrix, rowMaskMD, rectifyingMatrix);
        }

        public ProjectionMatrix Rectify(IImage<ushort> image, IProjectionMatrix projMatrix, int[,] rowMaskMD, double[] rectifyingMatrix) {
            return Run_Rectification(image, projMatrix, rowMaskMD, rectifyingMatrix);
        }

        /// <summary>
        /// MarshalAs U1 marshals the flag as a single byte.
        /// </summary>
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool disposing) {
        }

        public void Dispose() {
            Dispose(true);
            // Runs after Dispose(true), so the runtime skips finalization for an object that has
            // already been disposed.
            GC.SuppressFinalize(this);
        }
    }


}
