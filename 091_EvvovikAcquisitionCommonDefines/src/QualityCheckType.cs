using System;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    public class QualityCheckType : ICloneable
    {
        [Serializable]
        public enum CheckTypeEnum
        {
            Evvovik,
            DIN161_6868
        }

        [Serializable]
        public enum MainTypeEnum
        {
            AcceptanceTest,
            ConstancyTest
        }

        /// <summary>
        /// The version is unset (version 0) when the QC type was not send to RemoteServer e.g. in monthly constancy test case
        /// </summary>
        public double Version;
        public MainTypeEnum MainType;
        /// <summary>
        /// The default constructor sets Unknown explicitly; with the two-argument constructor
        /// CheckType takes its first enum value, Evvovik.
        /// </summary>
        public HARDWARE_SET_TYPE SubType;
        public CheckTypeEnum CheckType;
        public Interval Interval;

        public QualityCheckType()
        {
            this.SubType = HARDWARE_SET_TYPE.Unknown;
        }

        public QualityCheckType(MainTypeEnum mainType, HARDWARE_SET_TYPE subType)
        {
            this.MainType = mainType;
            this.SubType = subType;
        }

        /// <summary>
        /// Compares only CheckType, MainType and SubType; Version and Interval are ignored.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            QualityCheckType compareObj = obj as QualityCheckType;

            if (compareObj == null)
            {
                return false;
            }

            if ((compareObj.CheckType == this.CheckType) && (compareObj.MainType == this.MainType) && (compareObj.SubType == this.SubType))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Shallow: the clone shares the Interval object if it is a class.
        /// </summary>
        public object Clone()
        {
            return this.MemberwiseClone();
        }
        
        /// <summary>
        /// Constant hash keeps Equals and GetHashCode consistent, but all instances fall in one
        /// hash bucket.
        /// </summary>
        public override int GetHashCode()
        {
            return 0;
        }
    }
}
