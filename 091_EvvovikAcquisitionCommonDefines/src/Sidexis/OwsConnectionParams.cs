/*
 * Holds a server name, port and tenant id, set through the constructor or the properties; FileName
 * holds a config file name. The parameterless constructor leaves the strings null and Port zero.
 */
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.Sidexis
{
  public class OwsConnectionParams
  {
    public const string FileName = "OwsConnectionParams.config";

    public OwsConnectionParams(string serverName, int port, string tennantId)
    {
      ServerName = serverName;
      Port = port;
      TennantId = tennantId;
    }

    public OwsConnectionParams()
    {
    }

    public string ServerName { get; set; }

    public int Port { get; set; }

    public string TennantId { get; set; }
  }
}
