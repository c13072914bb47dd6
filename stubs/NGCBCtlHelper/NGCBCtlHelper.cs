// Stand-in for the device controller NGCBCtlHelper (C++/CLI wrapper of the NGCBCtl device protocol, absent): the
// devices are the "IpAddress=unitserialno" lines of NGCBCtlDevices.txt beside this assembly; a listed device
// answers GetExtInfoDX11 with its serial number, any other address does not answer.
using System;
using System.IO;
using System.Linq;
using System.Xml;
using Evvovik.Acquisition.Common.Defines;

namespace Evvovik.Acquisition.Device.NGCBCtlWrapper
{
    public static class NGCBCtlHelper
    {
        public const string DevicesFileName = "NGCBCtlDevices.txt";

        private static string _connectedSerialNumber;

        public static void Connect(AcquisitionServerStatus status, ConnectMode connectMode, int stationId, string ipAddress, string port)
        {
            var path = Path.Combine(Path.GetDirectoryName(typeof(NGCBCtlHelper).Assembly.Location), DevicesFileName);
            var device = File.Exists(path)
                ? File.ReadLines(path).Select(l => l.Split(new[] { '=' }, 2)).FirstOrDefault(parts => parts.Length == 2 && parts[0].Trim() == ipAddress)
                : null;
            if (device == null)
            {
                status.AddError(new AcquisitionServerError("Connect", 1, string.Format("No answer from device {0}:{1}", ipAddress, port), connectMode + " connect of station " + stationId + " timed out"));
                return;
            }

            _connectedSerialNumber = device[1].Trim();
        }

        public static string GetExtInfoDX11Command()
        {
            return "<COMMAND><SERVICE><DeviceData><GetExtInfoDX11 /></DeviceData></SERVICE></COMMAND>";
        }

        /// <summary>
        /// Adds a RESULT to each DeviceData command of the connected device; the command text becomes the reply.
        /// </summary>
        public static void SendCommand(ref string command, AcquisitionServerStatus status)
        {
            if (_connectedSerialNumber == null)
            {
                status.AddError(new AcquisitionServerError("SendCommand", 2, "Not connected", command));
                return;
            }

            var doc = new XmlDocument { XmlResolver = null };
            doc.LoadXml(command);
            foreach (XmlElement request in doc.SelectNodes("/COMMAND/SERVICE/DeviceData/*"))
            {
                if (request.Name != "GetExtInfoDX11")
                {
                    status.AddError(new AcquisitionServerError("SendCommand", 3, "Unknown command " + request.Name, command));
                    return;
                }

                var attributes = doc.CreateElement("Attributes");
                attributes.SetAttribute("unitserialno", _connectedSerialNumber);
                var result = request.AppendChild(doc.CreateElement("RESULT"));
                result.AppendChild(doc.CreateElement("ExtInfoDX11")).AppendChild(attributes);
            }

            command = doc.OuterXml;
        }

        public static void Disconnect(AcquisitionServerStatus status, int stationId)
        {
            _connectedSerialNumber = null;
        }

        public static void ResetError()
        {
            _connectedSerialNumber = null;
        }
    }
}
