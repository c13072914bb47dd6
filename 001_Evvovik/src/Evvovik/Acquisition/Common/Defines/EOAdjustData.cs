/*
 * Defines the adjustment functions and the numbered adjustment parameter keys, and carries
 * adjustment values as key/value pairs. DeviceAdjustParam pairs an ADJUSTMENT_PARAMS key with a
 * double, and DeviceAdjustParams, EOAdjustData and EoAdjustDataResult each hold a list of these
 * pairs. EoAdjustDataResult also carries an adjustment result and reports itself as an order
 * result. Values are read by list position or by key. A key lookup first checks that the key is
 * present and throws if it is not. Only EoAdjustDataResult rejects duplicate keys on add and can
 * overwrite or merge values by key; the other two classes append without checking.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines;

namespace Evvovik.Acquisition.Common.Defines
{
    [Serializable]
    public class AdjustmentDefines
    {
        /// <summary>
        /// Values count up from 0 in declaration order, so GetEOAdjustData is 0, ResetEOAdjustData
        /// is 4 and None is 14. The obsolete members keep their places; removing one would shift
        /// every later value.
        /// </summary>
        public enum ADJUSTMENT_FUNCTION : long
        {
            /// <summary>
            /// --- Functions for manipulating access to adjustment data
            /// </summary>
            GetEOAdjustData = 0,     //!< gets data of a specific calibration type

            SetEOAdjustData,        //!< sets data of a specific calibration type (not used)

            SaveEOAdjustData,       //!< saves a specific calibration type to persistent store (not used)

            CancelEOAdjustData,     //!< cancels modification of adjustment data (not used) - just for future use

            /// <summary>
            /// --- Functions for manipulating the calibrated state of the device
            /// and reset adjusted data
            /// </summary>
            ResetEOAdjustData,  //!< reset for non adjusted modes (P2K if in Adjustment it is an error)

            RestoreEOAdjustData, //!< reset for adjusted modes
            [Obsolete]
            ResetEOAdjustDataPanDSC, //!< reset pan adjustment in case of dscDigital

            [Obsolete]
            ResetEOAdjustDataPanFP,  //!< reset pan adjustment in case of footPedal

            ResetEOAdjustDataCeph,   //!< reset cephalo adjustement

            ResetEOAdjustData3D,      //!< reset 3D adjustment

            RestoreEOAdjustDataPan,  //!< restore pan adjustment

            RestoreEOAdjustDataCeph, //!< restore cephalo adjustement

            RestoreEOAdjustData3D,   //!<  restore 3D adjustment

            ResetEOAdjustDataPan,    // reset pan adjustment.

            /// <summary>
            /// None is 14, not zero. An AdjustFunction property that was never set therefore holds
            /// 0, which is GetEOAdjustData, not None.
            /// </summary>
            None,
        } ;

        //!\def ADJUSTMENT_PARAMS - Marks the border between 'Measure Data' and 'Device Adjustment Param Data'
        //
        // ATTENTION: ADJUST THESE INTERVALS TO MATCH WITH SonOrderDefines.h !!!
        //

        //
        // The adjustment params to be sended to the acquisition pc via IPC.
        //
        //
        // Marks the border to 'Device Adjustment Data'
        //  NEW with P2000
        //       The following DeviceAdjust Param is new: P2K_EO_ADJ_DIAPH_BFIL_OFFS
        //                  All the rest of the params is old: all code, that is old.
        //
        public enum ADJUSTMENT_PARAMS : long
        {
            //--------------------------------------------------------------
            //--- Measure Data
            //--- measure data kann nur ueber P2K_EO_ADJ_MEASURE_DATA_FIRST / ..._LAST
            //--- angesprochen werden.
            //--------------------------------------------------------------
            P2K_EO_ADJ_DATA_FIRST = (1 << 25), //@ Marks the border to 'Measure Data'

            /// <summary>
            /// An alias with the same value, 0x2000000, so the range can be named by either member.
            /// </summary>
            P2K_EO_ADJ_MEASURE_DATA_FIRST = P2K_EO_ADJ_DATA_FIRST, //@ Marks the border to 'Measure Data'

            /// <summary>
            /// The eighteen measure and limit members count up from the range start. S1_MEASURE is
            /// 0x2000001 and S6_LIM_MAX is 0x2000012.
            /// </summary>
            P2K_EO_ADJ_S1_MEASURE,
            P2K_EO_ADJ_S1_LIM_MIN,
            P2K_EO_ADJ_S1_LIM_MAX,
            P2K_EO_ADJ_S2_MEASURE,
            P2K_EO_ADJ_S2_LIM_MIN,
            P2K_EO_ADJ_S2_LIM_MAX,
            P2K_EO_ADJ_S3_MEASURE,
            P2K_EO_ADJ_S3_LIM_MIN,
            P2K_EO_ADJ_S3_LIM_MAX,
            P2K_EO_ADJ_S4_MEASURE,
            P2K_EO_ADJ_S4_LIM_MIN,
            P2K_EO_ADJ_S4_LIM_MAX,
            P2K_EO_ADJ_S5_MEASURE,
            P2K_EO_ADJ_S5_LIM_MIN,
            P2K_EO_ADJ_S5_LIM_MAX,
            P2K_EO_ADJ_S6_MEASURE,
            P2K_EO_ADJ_S6_LIM_MIN,
            P2K_EO_ADJ_S6_LIM_MAX,

            /// <summary>
            /// Bit 25 combined with the low 24 bits gives 0x2000000 | 0xFFFFFF = 0x2FFFFFF. The
            /// measure range therefore spans 0x2000000 to 0x2FFFFFF, and DEV_PARAMS_FIRST, one
            /// above it, is 0x3000000.
            /// </summary>
            P2K_EO_ADJ_MEASURE_DATA_LAST = (P2K_EO_ADJ_DATA_FIRST | ((1 << 24) - 1)), //@ Marks the border to 'Measure Data

            //--------------------------------------------------------------
            //--- Sensor Adjustment Parameters P2K
            //--------------------------------------------------------------
            P2K_EO_ADJ_DEV_PARAMS_FIRST = (P2K_EO_ADJ_MEASURE_DATA_LAST + 1), //@ Marks the border to 'Device Adjust Data'

            /// <summary>
            /// The device parameters count up from 0x3000000, so TRANS_DX_OFFS is 0x3000001,
            /// DIAPH_BFIL_OFFS is 0x300000D and LY_OFFS is 0x300000F.
            /// </summary>
            P2K_EO_ADJ_TRANS_DX_OFFS,
            P2K_EO_ADJ_TRANS_DY_OFFS,
            P2K_EO_ADJ_TRANS_DALPHA_OFFS,
            P2K_EO_ADJ_CIRC_OFFS,
            P2K_EO_ADJ_A1_OFFS,
            P2K_EO_ADJ_A2_OFFS,

            P2K_EO_ADJ_TURNUNIT_OFFS,
            P2K_EO_ADJ_PAN_FP_ROI_OFFS,

            P2K_EO_ADJ_DIAPH_BX_OFFS, // P2000
            P2K_EO_ADJ_DIAPH_BY_OFFS, // P2000
            P2K_EO_ADJ_DIAPH_BWX_OFFS, // P2000
            P2K_EO_ADJ_DIAPH_BWY_OFFS, // P2000
            P2K_EO_ADJ_DIAPH_BFIL_OFFS, // P2000

            P2K_EO_ADJ_LX_OFFS, // LightHalo X
            P2K_EO_ADJ_LY_OFFS,

            //Parameters for Q images
            // This means there are two sets of translation parameters - one for the C++ and one for Q images.
            // Both are adjusted independently from each other, but the resulting values must be the same...
            P2K_EO_ADJ_TRANS_DX_Q_OFFS,
            P2K_EO_ADJ_TRANS_DY_Q_OFFS,
            /// <summary>
            /// This is the last device parameter, 0x3000012. New parameters added after it keep
            /// increasing and must stay at or below DEV_PARAMS_LAST.
            /// </summary>
            P2K_EO_ADJ_TRANS_DALPHA_Q_OFFS,


            /// <summary>
            /// (1 &lt;&lt; 26) - 1 is 0x3FFFFFF, so the device range is 0x3000000 to 0x3FFFFFF.
            /// Together with the measure range, the keys fill 0x2000000 to 0x3FFFFFF, ending at
            /// DATA_LAST.
            /// </summary>
            P2K_EO_ADJ_DEV_PARAMS_LAST = (1 << 26) - 1, //@ Marks the border to 'Device Adjust Data'

            P2K_EO_ADJ_DATA_LAST = P2K_EO_ADJ_DEV_PARAMS_LAST,

            /// <summary>
            /// 1 &lt;&lt; 26 is 0x4000000, one past DATA_LAST, so this key lies outside both
            /// ranges.
            /// </summary>
            P2K_EO_ADJ_TECHNOLOGY = (1<<26), //disabled coefficient that is not used by device

            /// <summary>
            /// 0xFFFFFFFF is an unsigned literal that fits the long underlying type. The value is
            /// 4294967295, not -1.
            /// </summary>
            P2K_EO_ADJCALIB_INVALID = 0xFFFFFFFF
        } ;

        public AdjustmentDefines()
        {
        }
    }

    /// <summary>
    /// A single key/value pair. Because it is a class, an instance taken from a list and changed
    /// also changes the list entry; EoAdjustDataResult.SetValue by key relies on this.
    /// </summary>
    [Serializable]
    public class DeviceAdjustParam
    {
        [XmlElement(ElementName = "Key")]
        public AdjustmentDefines.ADJUSTMENT_PARAMS Key { get; set; }

        [XmlElement(ElementName = "Value")]
        public double Value { get; set; }

        public override string ToString()
        {
            return String.Format("DeviceAdjustParam: {0}={1}", Key, Value);
        }
    }

    [Serializable]
    public class DeviceAdjustParams
    {
        /// <summary>
        /// A public field, which XmlSerializer writes just like the properties. The constructor
        /// does not set it, so it holds the DEVICE_ADJUSTMENT value zero.
        /// </summary>
        [XmlElement(ElementName = "ADJUST_PARAM_KIND")]
        public DEVICE_ADJUSTMENT ADJUST_PARAM_KIND;

        public DeviceAdjustParams()
        {
            AdjustParams = new List<DeviceAdjustParam>();
        }

        [XmlElement(ElementName = "AdjustParams")]
        public List<DeviceAdjustParam> AdjustParams { get; set; }

        /// <summary>
        /// Access by position with no key check. An index outside 0 to Count-1 throws
        /// ArgumentOutOfRangeException, and so does SetValue.
        /// </summary>
        public DeviceAdjustParam GetValue(int index)
        {
            return AdjustParams[index];
        }

        public void SetValue(int index, DeviceAdjustParam value)
        {
            AdjustParams[index] = value;
        }

        public void AddValue(DeviceAdjustParam param)
        {
            // Re-creates the list if it was assigned null. No duplicate-key check is made, so the
            // same key can be added twice.
            if (AdjustParams == null)
                AdjustParams = new List<DeviceAdjustParam>();

            AdjustParams.Add(param);
        }
    }

    [Serializable]
    public class EOAdjustData
    {
        public EOAdjustData()
        {
            // Unlike DeviceAdjustParams, the kind starts at P2K_EO_ADJCALIB_INVALID here instead
            // of the enum's zero value.
            AdjustParamKind = DEVICE_ADJUSTMENT.P2K_EO_ADJCALIB_INVALID;

            AdjustParams = new List<DeviceAdjustParam>();
        }

        [XmlElement(ElementName = "AdjustParamKind")]
        public DEVICE_ADJUSTMENT AdjustParamKind { get; set; }

        [XmlElement(ElementName = "AdjustParams")]
        public List<DeviceAdjustParam> AdjustParams { get; set; }

        /// <summary>
        /// Not set by the constructor, so it holds 0, GetEOAdjustData, until assigned.
        /// </summary>
        [XmlElement(ElementName = "AdjustFunction")]
        public AdjustmentDefines.ADJUSTMENT_FUNCTION AdjustFunction { get; set; }

        [XmlElement(ElementName = "Technology")]
        public DEVICE_TECHNOLOGY_DESCRIPTION Technology { get; set; }

        public override string ToString()
        {
            string paramValue;
            // The try/catch keeps the dump from throwing. If building it fails, the object's
            // default text, its type name, is returned instead.
            try
            {
                string adjustParams = string.Empty;
                // A null or empty list leaves the AdjustParams section empty. Otherwise each entry
                // becomes a line such as "- DeviceAdjustParam: P2K_EO_ADJ_A1_OFFS=0.5".
                if (AdjustParams != null &&
                    AdjustParams.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (DeviceAdjustParam param in AdjustParams)
                    {
                        sb.AppendLine(String.Format("- {0}", param));
                    }
                    adjustParams = sb.ToString();
                }
                paramValue = string.Format(
                    "Dump:               \r\n| AdjustparamKind:    {0}\r\n| AdjustFunction:     {1}\r\n| AdjustParams:       \r\n{2}---------------------------------",
                    AdjustParamKind,
                    AdjustFunction, adjustParams);
            }
            catch
            {
                paramValue = base.ToString();
            }
            return paramValue;
        }

        public DeviceAdjustParam GetValue(int index)
        {
            return AdjustParams[index];
        }

        /// <summary>
        /// Get value by AdjustParams Key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public double GetAdjustParamValue(AdjustmentDefines.ADJUSTMENT_PARAMS key)
        {
            double value = 0;
            // An absent key, or a null list, is an error here rather than a 0 result, so callers
            // must check ContainsAdjustParam first if absence is normal.
            if (!ContainsAdjustParam(key))
            {
                throw new Exception(string.Format("AdjustParams doesn't contain the key {0}", key));
            }

            if (AdjustParams != null)
            {
                try
                {
                    // SingleOrDefault throws InvalidOperationException when the key appears more
                    // than once, which AddValue in this class allows. That error is rethrown
                    // wrapped, with the key in the message.
                    value = AdjustParams.Where(it => it.Key == key).Select(it => it.Value).SingleOrDefault();
                }
                catch (Exception ex)
                {
                    throw new Exception(string.Format("Exception on EOAdjustData.GetAdjustParamValue with key {0}.", key), ex);
                }
                
            }

            return value;
        }

        public bool ContainsAdjustParam(AdjustmentDefines.ADJUSTMENT_PARAMS key)
        {
            bool isExisting = false;
            // A null list counts as containing no keys.
            if (AdjustParams != null &&
                AdjustParams.Where(it => it.Key == key).Any())
            {
                isExisting = true;
            }
            return isExisting;
        }

        public void SetValue(int index, DeviceAdjustParam value)
        {
            AdjustParams[index] = value;
        }

        public void AddValue(DeviceAdjustParam param)
        {
            if (AdjustParams == null)
                AdjustParams = new List<DeviceAdjustParam>();

            AdjustParams.Add(param);
        }

        /// <summary>
        /// A convenience overload with no duplicate check. Adding a key that is already present
        /// makes later GetAdjustParamValue calls for that key throw.
        /// </summary>
        public void AddValue(AdjustmentDefines.ADJUSTMENT_PARAMS key, double value)
        {
            DeviceAdjustParam param = new DeviceAdjustParam()
            {
                Key = key,
                Value = value
            };
            AddValue(param);
        }
    }

    /// <summary>
    /// The order result form of EOAdjustData. It adds AdjustResult, rejects duplicate keys in
    /// AddValue and can update or merge values by key.
    /// </summary>
    [Serializable]
    [DebuggerDisplay("{DebuggerDisplay}")]
    public class EoAdjustDataResult : DataResult
    {
        public EoAdjustDataResult()
        {
            AdjustParamKind = DEVICE_ADJUSTMENT.P2K_EO_ADJCALIB_INVALID;
            AdjustResult = ADJUSTMENT_RESULT.P2K_EO_ADJ_RESULT_FIRST;
            AdjustParams = new List<DeviceAdjustParam>();
        }

        public override string OrderResultType
        {
            // A fixed string that identifies this kind of order result.
            get { return "EoAdjustDataResult"; }
        }

        [XmlElement(ElementName = "AdjustParamKind")]
        public DEVICE_ADJUSTMENT AdjustParamKind { get; set; }

        [XmlElement(ElementName = "AdjustResult")]
        public ADJUSTMENT_RESULT AdjustResult { get; set; }

        [XmlElement(ElementName = "AdjustParams")]
        public List<DeviceAdjustParam> AdjustParams { get; set; }

        [XmlElement(ElementName = "AdjustFunction")]
        public AdjustmentDefines.ADJUSTMENT_FUNCTION AdjustFunction { get; set; }

        [XmlElement(ElementName = "Technology")]
        public DEVICE_TECHNOLOGY_DESCRIPTION Technology { get; set; }

        /// <summary>Initialisation with empty values.
        /// </summary>
        [XmlIgnore]
        public static EoAdjustDataResult Empty
        {
            // Each read builds a fresh instance, so a caller may change what Empty returns without
            // affecting later reads.
            get { return new EoAdjustDataResult(); }
        }

        /// <summary>
        /// XmlIgnore keeps this property and Empty out of the serialized XML. The class-level
        /// DebuggerDisplay attribute shows this one-line summary, with a count of 0 when the list
        /// is null.
        /// </summary>
        [XmlIgnore]
        public string DebuggerDisplay
        {
            get
            {
                return string.Format(
                    "AdjustparamKind={0} | AdjustFunction={1} | AdjustResult={2} | AdjustParams.Count={3}",
                    AdjustParamKind,
                    AdjustFunction,
                    AdjustResult,
                    AdjustParams == null ? 0 : AdjustParams.Count);
            }
        }

        public override string ToString()
        {
            string paramValue;
            // Same dump as EOAdjustData plus the type name, order result type and result. If
            // formatting fails, it falls back to the base class's text.
            try
            {
                string adjustParams = string.Empty;
                if (AdjustParams != null &&
                    AdjustParams.Count > 0)
                {
                    StringBuilder sb = new StringBuilder();
                    foreach (DeviceAdjustParam param in AdjustParams)
                    {
                        sb.AppendLine(String.Format("- {0}", param));
                    }
                    adjustParams = sb.ToString();
                }
                paramValue = string.Format(
                    "Type {0}           \r\n| OrderResultType:    {1}\r\n| AdjustparamKind:    {2}\r\n| AdjustFunction:     {3}\r\n| AdjustResult:       {4}\r\n| AdjustParams:       \r\n{5}---------------------------------",
                    GetType().Name,
                    OrderResultType,
                    AdjustParamKind,
                    AdjustFunction, AdjustResult, adjustParams);
            }
            catch
            {
                paramValue = base.ToString();
            }
            return paramValue;
        }

        public DeviceAdjustParam GetValue(int index)
        {
            return AdjustParams[index];
        }

        /// <summary>
        /// Get value by AdjustParams Key
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public double GetAdjustParamValue(AdjustmentDefines.ADJUSTMENT_PARAMS key)
        {
            double value = 0;
            // A repeated key can only occur if the list was assigned or deserialized with
            // duplicates, or an entry was replaced by index. In that case the
            // InvalidOperationException from SingleOrDefault surfaces unwrapped.
            if (!ContainsAdjustParam(key))
            {
                throw new Exception(string.Format("AdjustParams doesn't contain the key {0}", key));
            }
            if (AdjustParams != null)
                value = AdjustParams.Where(it => it.Key == key).Select(it => it.Value).SingleOrDefault();
            return value;
        }

        /// <summary>
        /// Returns the stored object itself, so changes made through it alter the list entry.
        /// Single throws if the key appears more than once.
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
            bool isExisting = false;
            if (AdjustParams != null &&
                AdjustParams.Where(it => it.Key == key).Any())
            {
                isExisting = true;
            }
            return isExisting;
        }

        public void SetValue(int index, DeviceAdjustParam value)
        {
            AdjustParams[index] = value;
        }

        /// <summary>
        /// Overwrites the value of the existing entry in place. An absent key throws instead of
        /// adding, so AddValues calls AddValue for keys that are not yet present.
        /// </summary>
        public void SetValue(AdjustmentDefines.ADJUSTMENT_PARAMS key, double value)
        {
            if (!ContainsAdjustParam(key))
            {
                throw new Exception(string.Format("AdjustParams doesn't contain the key {0}", key));
            }
            DeviceAdjustParam param = GetDeviceAdjustParam(key);
            param.Value = value;
        }

        public void AddValue(DeviceAdjustParam param)
        {
            if (AdjustParams == null)
                AdjustParams = new List<DeviceAdjustParam>();
            // Adding a key that is already present throws, which keeps key lookups unambiguous.
            // Use SetValue(key, value) to change an existing entry.
            if (ContainsAdjustParam(param.Key))
            {
                throw new Exception(string.Format("AdjustParams contains already key: {0}", param.Key));
            }
            AdjustParams.Add(param);
        }

        public void AddValue(AdjustmentDefines.ADJUSTMENT_PARAMS key, double value)
        {
            DeviceAdjustParam param = new DeviceAdjustParam()
            {
                Key = key,
                Value = value
            };
            AddValue(param);
        }

        public void AddValues(EoAdjustDataResult adjustDataResult)
        {
            // Merge example: this result holds A1=1 and the source holds A1=2 and A2=3. Afterwards
            // this result holds A1=2, updated in place, and A2=3, the source's own object
            // appended, so both results share that entry. The source's list must not be null.
            foreach (DeviceAdjustParam param in adjustDataResult.AdjustParams)
            {
                if (ContainsAdjustParam(param.Key))
                {
                    SetValue(param.Key, param.Value);
                }
                else
                {
                    AddValue(param);
                }
            }
        }
    }
}
