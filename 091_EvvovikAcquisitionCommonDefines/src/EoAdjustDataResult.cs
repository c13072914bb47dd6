/*
 * Holds the result of a device adjustment as a DataResult: kind, function, technology, outcome and
 * a key/value parameter list. Keys are kept unique. AddValue refuses a key that is already
 * present, SetValue by key refuses a missing one, and AddValues merges another result by
 * overwriting existing keys and appending new ones. Key lookups check ContainsAdjustParam first,
 * then take the single matching entry. Setting by key changes that DeviceAdjustParam in place.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.Diagnostics;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    [DebuggerDisplay("{DebuggerDisplay}")]
    public class EoAdjustDataResult : DataResult
    {
        /// <summary>
        /// Feeds the class's DebuggerDisplay attribute; XmlIgnore keeps it out of serialized
        /// results.
        /// </summary>
        [XmlIgnore]
        public string DebuggerDisplay
        {
            get
            {
                return string.Format("AdjustparamKind={0} | AdjustFunction={1} | AdjustResult={2} | AdjustParams.Count={3}", AdjustParamKind, AdjustFunction, AdjustResult, AdjustParams == null ? 0 : AdjustParams.Count);
            }
        }


        public EoAdjustDataResult()
        {
            // A new result starts at P2K_EO_ADJ_RESULT_FIRST with an invalid kind and an empty
            // parameter list.
            AdjustParamKind = DEVICE_ADJUSTMENT.P2K_EO_ADJCALIB_INVALID;
            AdjustResult = ADJUSTMENT_RESULT.P2K_EO_ADJ_RESULT_FIRST;
            AdjustParams = new System.Collections.Generic.List<DeviceAdjustParam>();
        }

        /// <summary>
        /// Result type.
        /// </summary>
        [XmlElement(ElementName = "AdjustParamKind")]
        public DEVICE_ADJUSTMENT AdjustParamKind { get; set; }

        [XmlElement(ElementName = "AdjustResult")]
        public ADJUSTMENT_RESULT AdjustResult { get; set; }

        [XmlElement(ElementName = "AdjustParams")]
        public System.Collections.Generic.List<DeviceAdjustParam> AdjustParams { get; set; }

        [XmlElement(ElementName = "AdjustFunction")]
        public AdjustmentDefines.ADJUSTMENT_FUNCTION AdjustFunction { get; set; }

        [XmlElement(ElementName = "Technology")]
        public DEVICE_TECHNOLOGY_DESCRIPTION Technology { get; set; }

        public override string OrderResultType
        {
            get { return "EoAdjustDataResult"; }
        }

        /// <summary>
        /// Gets an empty EoAdjustDataResult.
        /// </summary>
        [XmlIgnore]
        public static EoAdjustDataResult Empty
        {
            // Each read builds a new instance, so changes to one Empty result are not seen through
            // the next.
            get { return new EoAdjustDataResult(); }
        }

        #region [BaseAdjustDataResult Methods]
        public override string ToString()
        {
            string tmp;
            try
            {
                string ap = string.Empty;
                if (AdjustParams != null && AdjustParams.Count > 0)
                {
                    var sb = new StringBuilder();
                    foreach (var tg in AdjustParams)
                    {
                        sb.AppendLine(string.Format("- {0}", tg));
                    }
                    ap = sb.ToString();
                }
                tmp = string.Format("Type {0}           \r\n" +
                    "| OrderResultType:    {1}\r\n" +
                    "| AdjustparamKind:    {2}\r\n" +
                    "| AdjustFunction:     {3}\r\n" +
                    "| AdjustResult:       {4}\r\n" +
                    "| AdjustParams:       \r\n{5}" +
                    "---------------------------------", this.GetType().Name, this.OrderResultType, AdjustParamKind, AdjustFunction, AdjustResult, ap);
            }
            catch
            {
                // Any exception while building the dump falls back to Object.ToString, the type
                // name.
                tmp = base.ToString();
            }
            return tmp;
        }

        public DeviceAdjustParam GetValue(int index)
        {
            return AdjustParams[index];
        }

        public double GetAdjustParamValue(AdjustmentDefines.ADJUSTMENT_PARAMS key)
        {
            double value = 0;

            if (!ContainsAdjustParam(key))
            {
                throw new Exception(string.Format("AdjustParams doesn't contain the key {0}", key));
            }

            // This runs only after the presence check, so the list is non-null and has a match.
            // Duplicates, which can only come from writing to the list directly, make
            // SingleOrDefault throw InvalidOperationException unwrapped.
            if (AdjustParams != null)
                value = AdjustParams.Where(it => it.Key == key).Select(it => it.Value).SingleOrDefault();
            return value;
        }

        /// <summary>
        /// Returns the stored DeviceAdjustParam itself, not a copy, which is how SetValue by key
        /// changes the list entry.
        /// </summary>
        private DeviceAdjustParam GetDeviceAdjustParam(AdjustmentDefines.ADJUSTMENT_PARAMS key)
        {
            DeviceAdjustParam value = null;

            if (!ContainsAdjustParam(key))
            {
                throw new Exception(string.Format("AdjustParams doesn't contain the key {0}", key));
            }

            if (AdjustParams != null)
                value = AdjustParams.Where(it => it.Key == key).Single();
            return value;
        }

        public bool ContainsAdjustParam(AdjustmentDefines.ADJUSTMENT_PARAMS key)
        {
            var contains = false;
            if (AdjustParams != null && AdjustParams.Where(it => it.Key == key).Any())
            {
                contains = true;
            }
            return contains;
        }

        public void SetValue(int index, DeviceAdjustParam value)
        {
            AdjustParams[index] = value;
        }

        public void SetValue(AdjustmentDefines.ADJUSTMENT_PARAMS key, double value)
        {
            // A missing key throws here, before anything changes; GetDeviceAdjustParam makes the
            // same check again.
            if (!ContainsAdjustParam(key))
            {
                throw new Exception(string.Format("AdjustParams doesn't contain the key {0}", key));
            }

            // Because the entry changes in place, any other list holding the same
            // DeviceAdjustParam object sees the new value too.
            GetDeviceAdjustParam(key).Value = value;
        }

        public void AddValue(DeviceAdjustParam param)
        {
            if (AdjustParams == null)
            {
                AdjustParams = new System.Collections.Generic.List<DeviceAdjustParam>();
            }

            // Rejecting a duplicate key keeps key lookups, which use Single, down to exactly one
            // entry.
            if (ContainsAdjustParam(param.Key))
            {
                throw new Exception(string.Format("AdjustParams contains already key: {0}", param.Key));
            }

            AdjustParams.Add(param);
        }

        public void AddValue(AdjustmentDefines.ADJUSTMENT_PARAMS key, double value)
        {
            var param = new DeviceAdjustParam()
            {
                Key = key,
                Value = value
            };

            AddValue(param);
        }

        /// <summary>
        /// Appended items are the same DeviceAdjustParam objects as in the source list, so a later
        /// SetValue on either result changes both. For example, a source holding S1_MEASURE twice,
        /// first 1.0 and then 2.0, appends the first entry and then overwrites it, which leaves 2.0
        /// here and in the source's first entry. A null argument or null source list throws
        /// NullReferenceException.
        /// </summary>
        public void AddValues(EoAdjustDataResult adjustDataResult)
        {
            foreach (var item in adjustDataResult.AdjustParams)
            {
                if (ContainsAdjustParam(item.Key))
                {
                    SetValue(item.Key, item.Value);
                }
                else
                {
                    AddValue(item);
                }
            }
        }

        #endregion [BaseAdjustDataResult Methods]

    }
}
