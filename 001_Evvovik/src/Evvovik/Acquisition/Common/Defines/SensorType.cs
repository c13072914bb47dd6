/*
 * None is -1, so default(SensorType), which is 0, matches no named member.
 */
namespace Evvovik.Acquisition.Common.Defines
{
  public enum SensorType
  {
    None = -1,
    Ajat = 1,
    Hamamatsu = 2,
    TDI = 3,
    PCS = 4,
    Hamamatsu2 = 5,
    Hamamatsu3 = 6,
    PanGeneric = 100,
    CephGeneric = 101
  }
}
