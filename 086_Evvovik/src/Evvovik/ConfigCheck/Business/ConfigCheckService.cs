/*
 * Finds device metadata files under the configured data directory that have no serial number, and
 * fills the number in by asking the device over the network. GetPDataDirectory reads the data path
 * through a COM options manager and stores it. CheckPDataDirectory scans Metadata/AcqSrvDevice two
 * folder levels deep, caches the top-level folders and returns the devices whose SerialNumber is
 * missing or empty. UpdateDevice then connects to one such device by IP, reads its serial number
 * from an XML reply and writes it into each metadata file carrying that device name. The calls
 * must run in this order, because each step uses the field set by the step before it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.ConfigCheck.Interfaces;
using Evvovik.Acquisition.Device.NGCBCtlWrapper;
using System.Runtime.InteropServices;
using log4net;
using System.Reflection;
using NetNGOptMan;

namespace Evvovik.ConfigCheck.Business
{
    public class ConfigCheckService : IConfigCheckService
    {
        // Logger
        private static readonly ILog Logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Set by GetPDataDirectory and null until then, so calling CheckPDataDirectory first fails
        /// in Path.Combine.
        /// </summary>
        private string _pdataPath;
        /// <summary>
        /// Top-level device folders cached by CheckPDataDirectory and reused by UpdateDevice, so a
        /// folder added after the scan is not searched when writing.
        /// </summary>
        private DirectoryInfo[] _deviceDirectories;




        public string GetPDataDirectory()
        {
            _pdataPath = GetPdataPathFromOptMan();
            return _pdataPath;
        }

        public List<Device> CheckPDataDirectory(string userName, string password)
        {
            return CheckPDataDirectory();
        }

        public List<Device> CheckPDataDirectory()
        {
            // For a data path D the folder read is D/Metadata/AcqSrvDevice. GetDirectories throws
            // if it does not exist, and that exception reaches the caller.
            var deviceXmlPath = Path.Combine(_pdataPath, "Metadata", "AcqSrvDevice");
            var di = new DirectoryInfo(deviceXmlPath);

            _deviceDirectories = di.GetDirectories();
            var missingSerialNumberDevices = GetDevicesWithMissingSerialNumbers(_deviceDirectories);

            return missingSerialNumberDevices;    
        }

        /// <summary>
        /// On success it returns true with an empty message. Any exception from the connection, the
        /// command or the reply parsing is caught: the helper's error state is reset, and the
        /// method returns false with the exception text in message. Per-file write errors are
        /// swallowed inside SetSerialNumberInDevice and never make this return false.
        /// </summary>
        public bool UpdateDevice(Device device, out string message)
        {
            try
            {
                message = "";

                string serialNumber = GetSerialNumberFromDevice(device.IpAddress); 
                SetSerialNumberInDevice(_deviceDirectories, device.Name, serialNumber);

                return true;
            }
            catch (Exception e)
            {
                NGCBCtlHelper.ResetError();    

                message = e.ToString();
                return false;
            }
        }




        /// <summary>
        /// Reads only files exactly two levels below each given folder (folder/sub/file), not files
        /// directly in a folder or deeper. A file qualifies when its full path contains
        /// Device.metadata.xml, so a name such as Device.metadata.xml.bak matches too. Files that
        /// cannot be read or parsed, or that lack Device, Name or IpAddress, are skipped silently.
        /// Names are not deduplicated, so a device described in two files is listed twice.
        /// </summary>
        private static List<Device> GetDevicesWithMissingSerialNumbers(IEnumerable<DirectoryInfo> deviceDirectories)
        {

            var deviceList = new List<Device>();

            // iterate over all directories
            foreach (var directory in deviceDirectories)
            {
                var subs = directory.GetDirectories();

                // iterate over all sub directories
                foreach (var subDirectory in subs)
                {
                    var fileInfos = subDirectory.GetFiles();

                    // iterate over all files
                    foreach (var fileInfo in fileInfos)
                    {
                        try
                        {
                            if (fileInfo.FullName.Contains("Device.metadata.xml"))
                            {
                                var text = File.ReadAllText(fileInfo.FullName);
                                var xmlDoc = new XmlDocument();
                                // With a null resolver the parser does not fetch external DTDs or
                                // entities named in the file.
                                xmlDoc.XmlResolver = null;
                                xmlDoc.LoadXml(text);

                                // check if the SerialNumber Element is missing
                                var deviceNode = xmlDoc.SelectSingleNode("/Collection/MetaData/Device");
                                if (deviceNode == null)
                                    continue;

                                var nameNode = xmlDoc.SelectSingleNode("/Collection/MetaData/Device/Name");
                                if (nameNode == null)
                                    continue;

                                var ipAddressNode = xmlDoc.SelectSingleNode("/Collection/MetaData/Device/IpAddress");
                                if (ipAddressNode == null)
                                    continue;

                                var serialNumberNode = xmlDoc.SelectSingleNode("/Collection/MetaData/Device/SerialNumber");
                                // A missing element and an element with empty text both count as
                                // having no serial number. Whitespace-only text does not count,
                                // because IsNullOrEmpty is used.
                                if (serialNumberNode == null)
                                {
                                    RepairDevice(nameNode, ipAddressNode, deviceList);
                                }
                                    // else check if the SerialNumber Element contains an empty string
                                else if(string.IsNullOrEmpty(serialNumberNode.InnerText))
                                {
                                    RepairDevice(nameNode, ipAddressNode, deviceList);
                                }

                            }
                        }
                        catch (Exception)
                        {
                        }

                    }
                }
            }


            return deviceList;
        }

        /// <summary>
        /// Changes no file. It only adds to the list a Device built from the Name and IpAddress
        /// texts.
        /// </summary>
        private static void RepairDevice(XmlNode nameNode, XmlNode ipAddressNode, List<Device> deviceList)
        {
            var device = new Device
            {
                Name = nameNode.InnerText,
                IpAddress = ipAddressNode.InnerText
            };

            deviceList.Add(device);
        }


        /// <summary>
        /// Creates the options manager from its ProgID and reads option DBDataPathMaster, passing
        /// an empty string as the default. Failures propagate unchanged to the caller.
        /// </summary>
        private static string GetPdataPathFromOptMan()
        {
            try
            {
                Type objType;
                objType = Type.GetTypeFromProgID("SIDEXISNG.OptionsManager");
                // Without the COM registry (not Windows) the ProgID names a class of the interop assembly.
                objType = objType ?? typeof(IOptionsManager).Assembly.GetTypes().FirstOrDefault(t => t.GetCustomAttribute<ProgIdAttribute>()?.Value == "SIDEXISNG.OptionsManager");
                if (objType == null)
                {
                    throw new Exception("unable to get type from progid \"SIDEXISNG.OptionsManager\" ");
                }

                var optionsService = (IOptionsManager)Activator.CreateInstance(objType);
                var pDataPath = optionsService.GetOption("DBDataPathMaster", "");
                // Only a real COM object is released, because the managed fallback instance has no
                // COM reference count.
                if (Marshal.IsComObject(optionsService))
                    Marshal.ReleaseComObject(optionsService);
                return pDataPath;
            }
            catch (Exception)
            {
                throw;
            }


        }


        /// <summary>
        /// Matches files by the text of Device/Name, not by folder or file name. It appends a
        /// SerialNumber element under Device and saves the file in place. The break leaves only the
        /// current subfolder, so matching files in other subfolders are updated as well. If no file
        /// matches, nothing is written and no error is raised.
        /// </summary>
        private static void SetSerialNumberInDevice(IEnumerable<DirectoryInfo> deviceDirectories, string deviceName, string serialNumber)
        {
            // iterate over all directories
            foreach (var directory in deviceDirectories)
            {
                var subs = directory.GetDirectories();

                // iterate over all sub directories
                foreach (var subDirectory in subs)
                {
                    var fileInfos = subDirectory.GetFiles();

                    // iterate over all files
                    foreach (var fileInfo in fileInfos)
                    {
                        try
                        {
                            // only modify file it it agrees with our device
                            if (fileInfo.FullName.Contains("Device.metadata.xml"))
                            {
                                var text = File.ReadAllText(fileInfo.FullName);

                                var xmlDoc = new XmlDocument();
                                xmlDoc.XmlResolver = null;
                                xmlDoc.LoadXml(text);

                                // check if the SerialNumber Element is missing and add it if necessary
                                var deviceNode = xmlDoc.SelectSingleNode("/Collection/MetaData/Device");
                                if (deviceNode == null)
                                    continue;

                                var nameNode = xmlDoc.SelectSingleNode("/Collection/MetaData/Device/Name");
                                if (nameNode == null)
                                    continue;

                               var xmlName = nameNode.InnerText;

                               // if filename and device name doesnt match, this cant be our device
                               if (xmlName != deviceName)
                                   continue;

                                // add new Element
                                var element = xmlDoc.CreateElement("SerialNumber");
                                element.InnerText = serialNumber;
                        
                                deviceNode.AppendChild(element);

                                // save change
                                xmlDoc.Save(fileInfo.FullName);

                                // and leave the files of this sub directory, since we found our device
                                break;
                            }
                        }
                        catch (Exception)
                        {
                            // go on, some file may cause issues and our device may lie elsewhere
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Connects in service mode, sends the ExtInfoDX11 command and reads the unitserialno
        /// attribute of the Attributes element in the reply. If that element or attribute is
        /// absent, a NullReferenceException follows, and UpdateDevice turns it into a false return.
        /// </summary>
        private static string GetSerialNumberFromDevice(string ipAddress)
        {
            var err = new AcquisitionServerStatus();

            // we connect with a random idconnect, a fixed station id and a connect to check
            // port of 12837
            // try to connect to the device
            NGCBCtlHelper.Connect(err, ConnectMode.Service, 12345, ipAddress, "12837");
            CheckStatusForError(err);

            // check extinfodx11 from device
            string response = NGCBCtlHelper.GetExtInfoDX11Command();
            // The command text goes in by ref and is replaced by the device's XML reply, which is
            // parsed below.
            NGCBCtlHelper.SendCommand(ref response, err);

            // disconnect
            try
            {
                // Disconnect gets its own fresh status, so its errors do not mix into err, which
                // is checked after it. The connection is closed even when the command failed.
                NGCBCtlHelper.Disconnect(new AcquisitionServerStatus(), 12345);
            }
            catch
            {
                // don't really care if disconnect went fine or not :/
            }
            CheckStatusForError(err);

            // extract serial nuber out of response
            var doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(response);

            // navigate to extinfodx11 element
            var attributes =
                doc.SelectSingleNode(
                    "//COMMAND/SERVICE/DeviceData/GetExtInfoDX11/RESULT/ExtInfoDX11/Attributes");
            
            // grab serial nr
            var serialNumberAttribute = attributes.Attributes.GetNamedItem("unitserialno");

            var serialNumber = serialNumberAttribute.Value;
            
            return serialNumber;
        }

        /// <summary>
        /// Throws when the status reports an error. The message joins the first entry's message and
        /// details with CR LF: message "Timeout" and details "no reply" give "Timeout", a line
        /// break, then "no reply". If the error list is empty, the message is "unknown error!".
        /// </summary>
        private static void CheckStatusForError(AcquisitionServerStatus status)
        {
            if (status.HasError())
            {
                if (status.GetErrorList().Count > 0)
                {
                    var error = string.Format("{0}\r\n{1}", status.GetErrorList()[0].ErrorMessage, status.GetErrorList()[0].ErrorDetails);
                    throw new Exception(error);
                }
                throw new Exception("unknown error!");
            }
        }
    }
}
