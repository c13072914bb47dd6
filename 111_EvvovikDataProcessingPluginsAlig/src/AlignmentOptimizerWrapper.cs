/*
 * Exposes edge-angle calculation and ROI and text drawing for 16-bit unsigned and float images;
 * each overload passes its arguments unchanged to a method named for its pixel type, so the
 * variant is chosen by argument type alone.
 */
using System;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.AlignmentOptimizer;

public partial class AlignmentOptimizerWrapper : IDisposable
{
    public AlignmentOptimizerWrapper()
    {
    }

    public double CalculateEdgeAngle(IVolumeSlice<ushort> img, Alignement3DROI roi)
    {
        // The angle is returned as is, with no checks or conversion here.
        return CalculateEdgeAngle_n16(img, roi);
    }

    public double CalculateEdgeAngle(IVolumeSlice<float> img, Alignement3DROI roi)
    {
        return CalculateEdgeAngle_float(img, roi);
    }

    public void RenderROIToImage(IImage<ushort> img, Alignement3DROI roi)
    {
        RenderROIToImage_n16(img, roi);
    }

    public void RenderROIToImage(IImage<float> img, Alignement3DROI roi)
    {
        RenderROIToImage_float(img, roi);
    }

    public void RenderTextToImage(IImage<ushort> img, string text, int posX, int posY)
    {
        RenderTextToImage_n16(img, text, posX, posY);
    }

    public void RenderTextToImage(IImage<float> img, string text, int posX, int posY)
    {
        RenderTextToImage_float(img, text, posX, posY);
    }

    /// <summary>
    /// Empty here; derived classes can override it to release resources.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
    }

    public void Dispose()
    {
        Dispose(true);
        // Tells the runtime to skip finalization for this object, since cleanup has already run.
        GC.SuppressFinalize(this);
    }
}
