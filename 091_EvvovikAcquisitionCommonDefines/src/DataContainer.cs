using System;
using System.IO;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
    #region DataContainer creator

    public static class DATACONTAINER_CREATOR
    {
        /// <summary>
        /// Each creator id is a GUID string wrapped in braces, so it can be compared with the
        /// Creator property.
        /// </summary>
        public static readonly string XG3D = "{" + String.Format("{0}", "F1E0BA7A-2700-4087-AD4C-E9CF7C41D1C3") + "}";
        public static readonly string OPXG = "{" + String.Format("{0}", "D00A07DC-7AED-11D7-BB6F-00E0292C9AA8") + "}";
        public static readonly string GALILEOS = "{" + String.Format("{0}", "BBDACF49-3A13-4494-AB47-AC92A7C69E29") + "}";
        public static readonly string ACQUISITION_SERVER = "{" + String.Format("{0}", "E10553A8-54A0-429D-9A50-093364E1C35C") + "}";
    }

    #endregion

    #region DataContainer Class

    /// <summary>
    /// 
    /// </summary>
    [Serializable]
    public class DataContainer
    {
        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "FullPath")]
        public string FullPath
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "RootPath")]
        public string RootPath
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "DateCreated")]
        public DateTime CreationDate
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "Comment")]
        public string Comment
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "Type")]
        public DATACONTAINER_TYPE Type
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "Creator")]
        public string Creator
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "State")]
        public DATACONTAINER_STATE State
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "Version")]
        public string Version
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "DeviceProgram")]
        public DeviceProgram DeviceProgram
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "PatientId")]
        public Guid PatientId
        {
            get;
            set;
        }

        /// <summary>
        /// 
        /// </summary>
        [XmlElement(ElementName = "OrderId")]
        public Guid OrderId
        {
            get;
            set;
        }

        #region public methods
        
        /// <summary>
        /// 
        /// </summary>
        public DataContainer()
        {
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="dataContainer"></param>
        public DataContainer(DataContainer dataContainer)
            : this()
        {
            if (dataContainer == null)
            {
                throw new ArgumentNullException("dataContainer");
            }

            FullPath = dataContainer.FullPath;
            RootPath = dataContainer.RootPath;
            CreationDate = dataContainer.CreationDate;
            Comment = dataContainer.Comment;
            Type = dataContainer.Type;
            Creator = dataContainer.Creator;
            State = dataContainer.State;
            Version = dataContainer.Version;
            // The device program is copied deeply; when it is null on the source it stays null
            // here.
            if (dataContainer.DeviceProgram != null)
            {
                DeviceProgram = new DeviceProgram(dataContainer.DeviceProgram);
            }
            PatientId = dataContainer.PatientId;
            OrderId = dataContainer.OrderId;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format(
                "FullPath:      \"{0}\"\r\nRootPath:      \"{1}\"\r\nType:          {2}\r\nCreator:       {3}\r\nVersion:       {4}\r\nState:         {5}\r\nDeviceProgram: {6}\r\nPatientId:     {7}\r\nOrderId:     {8}\r\n-------------------------",
                FullPath, RootPath, Type, Creator, Version, State, DeviceProgram != null?DeviceProgram.Program.ToString():"null", PatientId, OrderId);
        }

        /// <summary>
        /// 
        /// </summary>
        public void Serialize()
        {
            FileStream fs = null;
            int iRetries = 0;
            // Creating the file is retried up to 10 times, with 10 ms pauses, when it fails with
            // an IOException; after the tenth failure the exception is passed on.
            while (fs == null)
            {
                try
                {
                    // FullPath is joined to the file name by plain concatenation, so it must end
                    // with a directory separator.
                    fs = File.Create(Path.GetFullPath(FullPath) + "DataContainer.xml");
                }
                catch (IOException)
                {
                    iRetries++;
                    if (iRetries == 10)
                    {
                        throw;
                    }

                    System.Threading.Thread.Sleep(10);//Wait for trywait just in case there was an exception from an antivirus-software or similar
                }
            }

            using (fs)
            {
                // GetType() is used so that a derived class is serialized with its own members.
                var xs = new XmlSerializer(GetType());
                xs.Serialize(fs, this);
            }
        }

        /// <summary>
        /// Attention Record!
        /// Calculation of HashCode must be the same for every test result equal to the one Hashcode was calculated for.
        /// (BugID 160)
        /// </summary>
        /// <param name="y"></param>
        /// <returns></returns>
        public bool Equals(DataContainer y)
        {
            bool ret = false;
            if (y != null)
            {
                DataContainer x = this;
                // Equality depends only on FullPath and Type. GetHashCode must use the same two
                // values so equal containers give equal hashes.
                ret = (x.FullPath == y.FullPath) &&
                      (x.Type == y.Type);
            }
            return ret;
        }

        /// <summary>
        /// Attention Record!
        /// Calculation of HashCode must be the same for every test result equal bojects hashcode.
        /// (BugID 160)
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public override bool Equals(object other)
        {
            return Equals(other as DataContainer);
        }

        /// <summary>
        /// Attention Record!
        /// Please extend this method depending on your hash code calculation rule.
        /// The important thing is to use only properties and not fields in.
        /// The properties has to be implemented as "{get;set;}". The other implementation will not used in this method.
        /// (BugID 160)
        /// </summary>
        /// <returns></returns>
        public override int GetHashCode()
        {
            if (FullPath == null)
            {
                // A null FullPath hashes to Type alone, which matches Equals, where two null paths
                // count as equal.
                return (int) Type;
            }
            return FullPath.GetHashCode() ^ (int) Type;
        }

        #endregion
    }

    #endregion
}
