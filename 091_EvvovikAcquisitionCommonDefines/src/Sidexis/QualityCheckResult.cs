/*
 * Holds a check type plus raw TIFF, result and image container bytes.
 */
namespace Evvovik.Acquisition.Common.Defines.Sidexis
{
  public class QualityCheckResult
  {
    public QualityCheckType QualityCheckType;

    public byte[] TiffImage;

    public byte[] Result;

    public byte[] ImageContainer;
  }
}
