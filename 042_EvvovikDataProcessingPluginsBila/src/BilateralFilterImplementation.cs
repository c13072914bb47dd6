namespace Evvovik.DataProcessing.Plugins.BilateralPostFilter
{
  /// <summary>
  /// Available bilateral filter implementations
  /// </summary>  
  public enum BilateralFilterImplementation
  {
    /// <summary>
    /// Fast CPU implementation
    /// </summary>
    CPU_FAST,
    /// <summary>
    /// Naive CPU implementation
    /// </summary>
    CPU_NAIVE,
    /// <summary>
    /// Slicewise naive CPU implementation
    /// </summary>
    CPU_NAIVE_SLICEWISE,
    /// <summary>
    /// OpenCL implementation
    /// </summary>
    GPU_OPENCL_NAIVE,
    /// <summary>
    /// Slicewise OpenCL implementation
    /// </summary>
    GPU_OPENCL_NAIVE_SLICEWISE,
    /// <summary>
    /// C++ Accelerate implementation
    /// </summary>
    GPU_AMP_NAIVE,
    /// <summary>
    /// Slicewise C++ Accelarate implementation
    /// </summary>
    GPU_AMP_NAIVE_SLICEWISE,
  }
}
