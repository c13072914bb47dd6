using System.Diagnostics.CodeAnalysis;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DPEvaluation.PhantomDIN.Steps.RoiDetection
{
    /// <summary>
    /// Performs the detection of the overall DIN kernel.
    /// </summary>
    public sealed class DinKernelDetector : IDinKernelDetector
    {
        ///////////////////////////////////////////////////////////////////
        // 
        //  Public methods
        // 
        ///////////////////////////////////////////////////////////////////
        #region Public methods
        /// <summary>
        /// Implements the detection if the kernel roi, a region of interest for all type 11 and 27 phantoms.
        /// </summary>
        /// <typeparam name="T">Kind of the value which is used to encapsulate the values of the pixels.</typeparam>
        /// <param name="image">The image where the roi has to be detected in.</param>
        /// <param name="offset">The offset of the roi (if specified)</param>
        /// <param name="allowSinglePeakDetection"> If set "true", the peak detection routine allows detecting a valid peak with a minimum height of 1 upper/lower peak.</param>
        /// <param name="isSagittalCoronal">If set true, the provided image is a sagittal or coronal slice</param>
        /// <returns> The roi kernel if succeeded, <c>null </c>otherwise. </returns>
        public IRoi DetectDinKernelRoi<T>(
            IImage<T> image,
            int offset = 0,
            bool allowSinglePeakDetection = false,
            bool isSagittalCoronal = false)
        {
            // The search window is 40 by 40 for axial slices.
            int searchRoiWidth = 40;
            int searchRoiHeight = 40;

            if (isSagittalCoronal)
            {
                // Sagittal and coronal slices use a wide, flat 35 by 18 search window instead.
                searchRoiWidth = 35;
                searchRoiHeight = 18;
            }

            // The fixed argument 2 is passed through unchanged for every slice orientation.
            return image.DetectDinKernelRoi(offset, searchRoiWidth, searchRoiHeight, 2, allowSinglePeakDetection);
        }
        #endregion
    }
}
