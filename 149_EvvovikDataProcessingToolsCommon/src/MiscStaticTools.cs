/*
 * Collects stateless helpers for the data-processing tools: ASCII and culture checks, atomic
 * disposal, waiting on cancelled tasks, assembly-qualified type-name rewriting, reflection checks
 * on interface shapes, fixed-key metadata dictionaries built from recording records, device and
 * filter enum mappings, and numeric guards and conversions. The class has no fields. Its one
 * process-wide side effect is the environment variable written by SetOmpWaitPolicyPassive. Error
 * handling chains three methods: WaitForCancelledTask calls GetExceptionsWithoutCancellation,
 * which uses GetExceptionEnumerable to flatten aggregates before dropping the cancellations.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Tools.CommonUtils
{
    public static class MiscStaticTools
    {
        public static bool CheckStringIsASCII(string value)
        {
            // Pure ASCII encodes to one UTF-8 byte per char, so equal counts mean no char above
            // 0x7F. For example, "é" gives 2 bytes for 1 char and returns false, and a surrogate
            // pair gives 4 bytes for 2 chars. A null string counts as ASCII.
            return value == null || (Encoding.UTF8.GetByteCount(value) == value.Length);
        }

        public static CultureInfo GetCulture(int culture, out string warning)
        {
            warning = null;

            // The value -1 selects en-US directly; any other number is passed on as a culture
            // identifier.
            if (culture == -1)
            {
                return CultureInfo.CreateSpecificCulture("en-US");
            }

            try
            {
                // GetCultureInfo returns a cached read-only culture, whereas the
                // CreateSpecificCulture branches return a new writable instance.
                return CultureInfo.GetCultureInfo(culture);
            }
            catch (CultureNotFoundException ex)
            {
                // An unknown identifier does not fail the caller: the warning carries the
                // exception text, and en-US is returned in its place.
                warning = string.Format("Unknown culture string, setting it to {0}. Exception: {1}", "en-US", ex);
                return CultureInfo.CreateSpecificCulture("en-US");
            }
        }

        /// <summary>
        /// Atomically extracts a thread-shared object, then disposes it.
        /// This is intended to prevent races between Dispose and use on objects shared across threads.  
        /// </summary>
        /// <typeparam name="T">Type of object to dispose</typeparam>
        /// <param name="objIn">Reference to thread-shared object to dispose</param>
        public static void SafeDispose<T>(ref T objIn) where T : class, IDisposable
        {
            // Exchange stores null in the shared variable and returns its previous value in one
            // atomic step. When several threads call this at once, only one of them receives the
            // object and disposes it; the others get null and do nothing.
            T localObj = Interlocked.Exchange(ref objIn, null);
            if (localObj != null)
            {
                localObj.Dispose();
            }
        }

        public static void WaitForCancelledTask(Task task, string context)
        {
            if (task == null)
            {
                return;
            }

            try
            {
                // Wait reports both a fault and a cancellation of the task as an
                // AggregateException.
                task.Wait();
            }
            catch (AggregateException e)
            {
                // Cancellation is the outcome expected here, so OperationCanceledException
                // entries, TaskCanceledException among them, are dropped. A new exception, with
                // the task status in its message, is thrown only when other exceptions remain.
                e = GetExceptionsWithoutCancellation(e);

                if (e != null)
                {
                    throw new AggregateException(
                        string.Format(
                            "WaitAndDisposeCancelledTask ({0}): Task failed (status={1})",
                            context,
                            task.Status),
                        e.InnerExceptions);
                }
            }
            finally
            {
                // Disposal runs whether the wait completed, ended in cancellation only, or threw.
                task.Dispose();
            }
        }

        public static List<Exception> GetExceptionEnumerable(Exception ex, Predicate<Exception> filter = null)
        {
            List<Exception> listResult = new List<Exception>();
            // A plain exception becomes a one-item list. An aggregate is flattened, so nested
            // aggregates contribute their leaf exceptions and not themselves:
            // Aggregate(Aggregate(A, B), C) yields A, B and C. A null ex yields a list holding one
            // null.
            AggregateException aggEx = ex as AggregateException;

            if (aggEx == null)
            {
                listResult.Add(ex);
            }
            else
            {
                listResult.AddRange(aggEx.Flatten().InnerExceptions);
            }

            // FindAll builds a new list of the matches in their existing order; without a filter,
            // the flattened list itself is returned.
            return filter == null ? listResult : listResult.FindAll(filter);
        }

        public static AggregateException GetExceptionsWithoutCancellation(Exception ex, string errMessage = null)
        {
            List<Exception> listResult = GetExceptionEnumerable(ex, e => !(e is OperationCanceledException));
            // Null means that nothing but cancellations was found, and WaitForCancelledTask checks
            // for exactly that before deciding whether to throw.
            return listResult.Count == 0 ? null : new AggregateException(errMessage, listResult);
        }

        public static Dictionary<string, object> GetVersionList(string version)
        {
            return new Dictionary<string, object>(StringComparer.Ordinal) { { "RecoXVersion", version } };
        }

        /// <summary>
        /// Strips version, culture and key from an assembly-qualified type name, and maps the former base assemblies
        /// that are now built as one (Evvovik.DataProcessing.Base) to it, so Type.GetType resolves the name.
        /// </summary>
        public static string GetFullType(this string typeName)
        {
            var name = Regex.Replace(typeName, @", (Version|Culture|PublicKeyToken)=[^,\]]+", String.Empty);
            // The second pass replaces an assembly part that names a Base sub-assembly, or one of
            // the three listed Tools assemblies, with the single Base assembly. The \b keeps
            // longer names such as ...CommonUtilsX from matching.
            return Regex.Replace(name, @", Evvovik\.DataProcessing\.(Base\.\w+|Tools\.(CommonUtils|DPMetaDataStorage|TaskQueue))\b", ", Evvovik.DataProcessing.Base");
        }

        public static Dictionary<string, object> GetImageMetaData(RecordingBeginV2.ImageType image)
        {
            if (image == null)
            {
                throw new ArgumentNullException("image");
            }

            // Property values are stored boxed and unchanged, nulls included. The "Image_" prefix
            // keeps these keys apart from the "Dose_" and "Device_" keys built by the sibling
            // methods.
            return new Dictionary<string, object>(StringComparer.Ordinal)
            {
                {"Image_TakeDate", image.TakeDate},
                {"Image_TakeTime", image.TakeTime},
                {"Image_ProgramNr", image.ProgramNr},
                {"Image_PreselProgramNr", image.PreselProgramNr},
                {"Image_NrOfPartialImages", image.NrOfPartialImages},
                {"Image_GeoCalibId", image.GeoCalibId},
                {"Image_KV", image.KV},
                {"Image_MA", image.MA},
                {"Image_Pulsewidth", image.Pulsewidth},
                {"Image_ResolutionMode", image.ResolutionMode},
                {"Image_SequenceID", image.SequenceID}
            };
        }

        public static Dictionary<string, object> GetDoseInformationList(RecordingEnd.DoseType dose)
        {
            if (dose == null)
            {
                throw new ArgumentNullException("dose");
            }

            return new Dictionary<string, object>(StringComparer.Ordinal)
            {
                {"Dose_TerminationState", dose.TerminationState},
                {"Dose_XrayDuration", dose.XrayDuration},
                {"Dose_TotalDose", dose.TotalDose},
                {"Dose_DoseAreaProduct", dose.DoseAreaProduct},
                {"Dose_CRCErrorCount", dose.CRCErrorCount},
                {"Dose_ARCCount", dose.ARCCount}
            };
        }

        public static bool ImplementsAnyGenericInterface(this object obj, Type[] genericInterfaces)
        {
            // Each implemented interface is reduced to its open generic definition before the
            // lookup, so typeof(IList<>) matches an object implementing IList<int>. A closed type
            // in genericInterfaces never matches, and a null obj throws.
            return obj.GetType().GetInterfaces().Any(i => i.IsGenericType && genericInterfaces.Contains(i.GetGenericTypeDefinition()));
        }

        public static string AssemblyVersion(this Assembly assembly)
        {
            return AssemblyInfoHelper.AssemblyVersion(assembly);
        }

        /// <summary>
        /// Generic program numbers carry no settings of their own; callers then use the preselected program.
        /// </summary>
        public static bool IsGeneric(this P2K_EO_FCTID_TYPE program)
        {
            return program == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SRVFCT_GENERIC_PAN
                || program == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SRVFCT_GENERIC_CEPH
                || program == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_SRVFCT_3D_GENERIC;
        }

        /// <summary>
        /// Widens via the shortest decimal text of the float, so 0.1f becomes 0.1 and not 0.100000001490116.
        /// </summary>
        public static double ConvertFloatToDouble(float value)
        {
            // Formatting with "R" gives the shortest text that parses back to the same float, and
            // parsing that text as a double yields the double nearest to it. Invariant culture on
            // both sides keeps the decimal separator a period.
            return double.Parse(value.ToString("R", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Copper thickness in mm that a collimator filter adds; 0 for a filter without copper.
        /// </summary>
        public static float GetFilterThickness(this P2K_EO_FCTID_TYPE filterType)
        {
            switch (filterType)
            {
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_CU100:
                    return 0.1f;
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_CU300:
                    return 0.3f;
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_COLL_FILTER_ID_3D_1CU:
                    return 1.0f;
                case P2K_EO_FCTID_TYPE.P2K_EO_FCTID_COLL_FILTER_ID_3D_05CU:
                    return 0.5f;
                // Every filter not listed here yields 0, and so does any other value of the enum.
                default:
                    return 0f;
            }
        }

        public static P2K_SENSOR_TYPE ConvertVendorDeviceIDToSensorType(this VendorDeviceID vendorDeviceId)
        {
            switch (vendorDeviceId)
            {
                case VendorDeviceID.AJAT_XS150:
                    return P2K_SENSOR_TYPE.P2K_SENSOR_EO_FF_AJATSNAP150;
                case VendorDeviceID.HAMAMATSU_11700DK:
                case VendorDeviceID.HAMAMATSU_14402DK:
                case VendorDeviceID.HAMAMATSU_14400DK:
                    return P2K_SENSOR_TYPE.P2K_SENSOR_EO_FP_HAMAMATSU;
                case VendorDeviceID.EVVOVIK_SPCS:
                    return P2K_SENSOR_TYPE.P2K_SENSOR_EO_FF_SIRONAPCS;
                case VendorDeviceID.HPCS_PAN:
                    return P2K_SENSOR_TYPE.P2K_SENSOR_EO_HPCS_PAN;
                case VendorDeviceID.HPCS_CEPH:
                    return P2K_SENSOR_TYPE.P2K_SENSOR_EO_HPCS_CEPH;
                // Devices without a mapping fall back to P2K_SENSOR_NULL instead of throwing.
                default:
                    return P2K_SENSOR_TYPE.P2K_SENSOR_NULL;
            }
        }

        public static Dictionary<string, object> GetDeviceMetaDataList(RecordingBeginV2.DeviceType device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            //Note we do not care if one (or more) of the fields are missing
            Dictionary<string, object> rawMetaDataList = new Dictionary<string, object>(18, StringComparer.Ordinal)
                                                             {
                                                                 {"Device_SerialNo", device.DeviceSerialNo},
                                                                 {"Device_SensorSerialNo", device.SensorSerialNo},
                                                                 {"Device_SensorType", device.SensorType},
                                                                 {"Device_SensorTypeLong", device.SensorTypeLong},
                                                                 {"Device_TubeSerialNo", device.TubeSerialNo},
                                                                 {"Device_TubeType", device.TubeType},
                                                                 {"Device_HWVersionSensor", device.HWVersionSensor},
                                                                 {"Device_HWRevisionSensor", device.HWRevisionSensor},
                                                                 {"Device_SWVersionSensor", device.SWVersionSensor},
                                                                 {"Device_SWRevisionSensor", device.SWRevisionSensor},
                                                                 {
                                                                     "Device_SWSubRevisionSensor",
                                                                     device.SWSubRevisionSensor
                                                                 },
                                                                 {"Device_FWVersionSensor", device.FWVersionSensor},
                                                                 {"Device_FWRevisionSensor", device.FWRevisionSensor},
                                                                 {"Device_SWVersionDevice", device.SWVersionDevice},
                                                                 {"Device_SWRevisionDevice", device.SWRevisionDevice},
                                                                 {"Device_CephArm", device.CephArm},
                                                                 {"Device_ScintillatorType", device.ScintillatorType},
                                                                 {"Device_ScintillatorTypeLong", device.ScintillatorTypeLong}
                                                             };
            // The dictionary was created with capacity 18, equal to its 18 entries, so filling it
            // needs no resize.
            return rawMetaDataList;
        }

        /// <summary>
        /// Checks if value is valid using given bool parameter or throws an informative exception.
        /// Intended use is in property setters for asserting new property value.
        /// </summary>
        /// <example> MyValue = PropertyCheck(value, validExpression, ValueErrorMessage) </example>
        /// <typeparam name="T">Type of the value being checked</typeparam>
        /// <param name="value">Value to check. Intended use is a property's value.</param>
        /// <param name="valid">Expression yielding a bool value of if the value if valid.</param>
        /// <param name="message">Message to include in an ArgumentOutOfRangeException on failure.</param>
        /// <returns>Value if valid</returns>
        public static T PropertyCheck<T>(T value, bool valid, string message)
        {
            if (!valid)
            {
                // The reported parameter name is always "value", and the rejected value travels
                // with the exception as its ActualValue.
                throw new ArgumentOutOfRangeException("value", value, message);
            }
            return value;
        }

        /// <summary>
        /// Sets the OpenMP wait policy of the current process to PASSIVE.
        /// </summary>
        public static void SetOmpWaitPolicyPassive()
        {
            string str = Environment.GetEnvironmentVariable("OMP_WAIT_POLICY");
            // The comparison is case-sensitive, so the write is skipped only when the value is
            // exactly "PASSIVE". The Process target changes only this process's own environment
            // block.
            if (str == null || !(str == "PASSIVE"))
                Environment.SetEnvironmentVariable("OMP_WAIT_POLICY", "PASSIVE", EnvironmentVariableTarget.Process);
        }

        /// <summary>
        /// True for any IImageStack&lt;,&gt; (whatever its pixel and slice types).
        /// </summary>
        public static bool IsImageStack(this object dataObject)
        {
            // The check matches on the open generic definition, so any type arguments qualify. A
            // null object returns false instead of throwing.
            return dataObject != null && dataObject.GetType().GetInterfaces()
                .Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IImageStack<,>));
        }

        /// <summary>
        /// True for an image stack with pixel type T.
        /// </summary>
        public static bool IsImageStack<T>(object dataObject)
        {
            // Only the first type argument, the pixel type, is compared; the slice type may be
            // anything.
            return dataObject != null && dataObject.GetType().GetInterfaces()
                .Any(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IImageStack<,>) && i.GetGenericArguments()[0] == typeof(T));
        }

        /// <summary>
        /// True for a single TSlice image or an IImageStack&lt;T, TSlice&gt;.
        /// </summary>
        public static bool IsImageOrStack<T, TSlice>(object dataObject)
        {
            // The `is` tests work on closed types, so a bare TSlice also qualifies, and a stack
            // must have exactly these type arguments. Null gives false.
            return dataObject is TSlice || dataObject is IImageStack<T, TSlice>;
        }

        /// <summary>
        /// The first slice of the stack (default when the stack has none).
        /// </summary>
        public static TSlice ExtractFirstSliceFromStack<T, TSlice>(IImageStack<T, TSlice> imageStack)
        {
            if (imageStack == null)
            {
                throw new ArgumentNullException("imageStack");
            }
            // FirstOrDefault stops after the first slice. An empty sequence gives default(TSlice),
            // which is null for reference types.
            return imageStack.GetSlices().FirstOrDefault();
        }

        /// <summary>
        /// Throws when width * height * count elements of T do not fit into one array.
        /// </summary>
        public static void CheckArraySize<T>(int width, int height, int count)
        {
            // Widening the first factor to long makes the whole product long arithmetic. For
            // example, 50000 x 50000 x 1 = 2500000000 exceeds the limit and throws, where int
            // arithmetic would have wrapped around.
            long elements = (long)width * height * count;
            // Negative dimensions are rejected separately, because two negative factors would give
            // a positive product. The limit counts elements, not bytes; typeof(T) only names the
            // type in the message.
            if (width < 0 || height < 0 || count < 0 || elements > 0x7FFFFFC7)
            {
                throw new OverflowException(string.Format("Array of {0}x{1}x{2} elements of {3} is too large", width, height, count, typeof(T).Name));
            }
        }

        public static T Clamp<T>(T value, T min, T max) where T : IComparable<T>
        {
            // The lower bound is checked first. If min is greater than max, a value below min
            // returns min and any other value returns max.
            if (value.CompareTo(min) < 0)
            {
                return min;
            }
            return value.CompareTo(max) > 0 ? max : value;
        }

        public static double ConvertByteToGigaByte(ulong bytes)
        {
            // The divisor is 1024^3, so 2147483648 bytes give 2.0; the double literal makes the
            // division floating-point.
            return bytes / 1073741824.0;
        }
    }
}
