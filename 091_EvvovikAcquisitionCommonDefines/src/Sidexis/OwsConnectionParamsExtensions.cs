/*
 * Formats ServerName, Port and TennantId into an http URL with the tenant id as the last path
 * segment; the values are inserted as given.
 */
namespace Evvovik.Acquisition.Common.Defines.Sidexis
{
  public static class OwsConnectionParamsExtensions
  {
    public static string ToUrl(this OwsConnectionParams that)
    {
      return string.Format("http://{0}:{1}/evvovik/gbe/{2}", that.ServerName, that.Port, that.TennantId);
    }
  }
}
