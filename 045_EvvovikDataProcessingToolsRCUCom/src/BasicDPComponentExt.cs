/*
 * Extension methods on BasicDPComponent that fetch prerequisite data from the component's metadata
 * store: a projection matrix storage, recording begin and end records, track data, and the raw
 * blobs behind them. The synchronous getters register a blob converter and then ask the stored
 * DPConvertibleBlob to convert itself. The async variants call those getters in a loop with
 * Task.Delay until data appears or until CheckDataCompleteReceived has been seen often enough,
 * then report through OnError and return null. Each private converter logs success, or reports a
 * decode failure through OnError and rethrows it.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.ProjectionMatrixStorage;
using Evvovik.DataProcessing.Tools.TrackDataStorage;


namespace Evvovik.DataProcessing.Tools.RCUCommon
{
    using ProjectionMatrixStorage = Evvovik.DataProcessing.Tools.ProjectionMatrixStorage.ProjectionMatrixStorage;

    /// <summary>
    /// Some common convenience methods for DentalProcessing.
    /// </summary>
    /// <remarks>
    /// Extensions defined in this file
    /// * Task&lt;ProjectionMatrixStorage&gt; GetProjectionMatrixStorageAsync(this BasicDPComponent comp, CancellationToken token, string geoFileKey = null);
    /// * RecordingBeginV2 GetRecordingBeginV2(this BasicDPComponent comp);
    /// * Task&lt;RecordingBeginV2&gt; GetRecordingBeginV2Async(this BasicDPComponent comp, CancellationToken token, int pollDelay = 500);
    /// * byte[] GetRecordingBeginV2Blob(this BasicDPComponent comp);
    /// * RecordingEnd GetRecordingEnd(this BasicDPComponent comp);
    /// * Task&lt;RecordingEnd&gt; GetRecordingEndAsync(this BasicDPComponent comp, CancellationToken token, int pollDelay = 500);
    /// * byte[] GetRecordingEndBlob(this BasicDPComponent comp);
    /// * double[] GetRotationCenter(this BasicDPComponent comp, ProjectionMatrixStorage matStore, int radWidth);
    /// * CTrackData GetTrackData(this BasicDPComponent comp, int partialExposureNumber, bool withCircLogifAvailable = false, bool throwOnError = false);
    /// * Task&lt;CTrackData&gt; GetTrackDataAsync(this BasicDPComponent comp, CancellationToken token,
    ///                                         int partialExposureNumber, bool withCircLogifAvailable = false);
    /// * byte[] GetTrackDataBlob(this BasicDPComponent comp);
    /// </remarks>
    public static class BasicDPComponentExt
    {
        /// <summary>
        /// Returns the storage cached under "ProjectionMatrixStore" if present; otherwise, when
        /// geoFileKey is given, it builds one from that calibration file's metadata and caches it.
        /// The loop ends on an error, or after the data-complete check has been counted eleven
        /// times (0 through 10).
        /// </summary>
        public static async Task<ProjectionMatrixStorage> GetProjectionMatrixStorageAsync(this BasicDPComponent comp,
                                                                                          CancellationToken token,
                                                                                          string geoFileKey = null)
        {
            CheckCompArgument(comp);

            const string MatrixKey = "ProjectionMatrixStore";
            bool Error = false;
            int DataCompleteReceived = 0;
            while (!Error && DataCompleteReceived <= 10)
            {
                var matStor = comp.GetMetaData<ProjectionMatrixStorage>(MatrixKey);
                if (matStor != null)
                {
                    return matStor;
                }

                // With a key, each pass either builds the storage or fails at once, so only the
                // keyless path ever loops to wait.
                if (!string.IsNullOrEmpty(geoFileKey))
                {
                    DeviceCalibrationFile calFile = comp.GetMetaData<DeviceCalibrationFile>(geoFileKey);
                    if (calFile == null)
                    {
                        // A missing calibration file sets Error, which ends the loop and leads to
                        // the report after it as well.
                        var exc = new DataProcessingException(comp.Logger.Format("Missing geofile: {0}",
                                                                                 geoFileKey));
                        comp.OnError(exc, LogLevel.ERROR, comp.GetTranslator().GENERAL_MISSINGPREREQ);
                        Error = true;
                    }
                    else
                    {
                        try
                        {
                            // The constructor signals an undecodable calibration file with
                            // ArgumentException, which is reported as PROJMAT_DECODEERROR.
                            matStor = new ProjectionMatrixStorage(calFile);
                        }
                        catch (ArgumentException exc)
                        {
                            comp.OnError(exc, LogLevel.ERROR, comp.GetTranslator().PROJMAT_DECODEERROR);
                            Error = true;
                        }

                        // Caching under MatrixKey lets later calls return at the first lookup
                        // without rebuilding from the calibration file.
                        comp.SetMetaData(MatrixKey, matStor);

                        comp.Logger.Info("ProjectionMatrixStore received");
                        return matStor;
                    }
                }
                else
                {
                    // Without a geofile key the method can only wait for the storage to be set
                    // under MatrixKey; cancelling the token ends the wait by throwing from
                    // Task.Delay.
                    await Task.Delay(100, token);
                }

                // The counter only advances on passes where the component reports all data
                // received, so without a key, and until that happens, the loop runs until
                // cancellation.
                if (comp.CheckDataCompleteReceived())
                {
                    DataCompleteReceived++;
                }
            }

            // Reached on error or exhaustion; geoFileKey may be null here and is formatted as
            // such.
            DataProcessingException exception = new DataProcessingException(comp.Logger.Format("Missing geofile: {0}",
                                                                                               geoFileKey));
            comp.OnError(exception, LogLevel.ERROR, comp.GetTranslator().GENERAL_MISSINGPREREQ);
            return null;
        }

        //--

        public static RecordingBeginV2 GetRecordingBeginV2(this BasicDPComponent comp)
        {
            CheckCompArgument(comp);

            // Registration must precede GetConvertedObject so a RecordingBeginV2 converter is
            // available; it is done on every call.
            RegisterRecordingBeginV2BlobConverter();

            var recBeginBlobObj = comp.GetMetaData<DPConvertibleBlob<byte[]>>("RecordingDataBeginV2Blob");
            if (recBeginBlobObj != null)
            {
                // Conversion runs RecordingBeginV2BlobConverter, which rethrows decode errors, so
                // this getter can throw.
                return recBeginBlobObj.GetConvertedObject<RecordingBeginV2, BasicDPComponent>(comp);
            }

            return null;
        }

        /// <summary>
        /// Retries GetRecordingBeginV2 every pollDelay milliseconds. Once data-complete has been
        /// seen twice the counter reaches 2, the delay is skipped and the loop exits, so the record
        /// gets at least one more lookup after completion is first seen.
        /// </summary>
        public static async Task<RecordingBeginV2> GetRecordingBeginV2Async(this BasicDPComponent comp,
                                                                            CancellationToken token,
                                                                            int pollDelay = 500)
        {
            CheckCompArgument(comp);

            int DataCompleteReceived = 0;
            while (DataCompleteReceived <= 1)
            {
                var recordBegin = GetRecordingBeginV2(comp);
                if (recordBegin != null)
                {
                    return recordBegin;
                }

                if (comp.CheckDataCompleteReceived())
                {
                    DataCompleteReceived++;
                }

                // Skipping the delay when the counter has passed 1 avoids a wait right before
                // giving up.
                if (DataCompleteReceived <= 1)
                {
                    await Task.Delay(pollDelay, token);
                }
            }

            DataProcessingException exception = new DataProcessingException("Missing RecordingDataBeginV2");
            comp.OnError(exception, LogLevel.ERROR, comp.GetTranslator().GENERAL_MISSINGPREREQ);
            return null;
        }

        /// <summary>
        /// Returns the undecoded bytes, so no converter is registered and no decode error can occur
        /// here.
        /// </summary>
        public static byte[] GetRecordingBeginV2Blob(this BasicDPComponent comp)
        {
            CheckCompArgument(comp);

            var recBeginBlobObj = comp.GetMetaData<DPConvertibleBlob<byte[]>>("RecordingDataBeginV2Blob");
            if (recBeginBlobObj != null)
            {
                return recBeginBlobObj.GetBlob();
            }

            return null;
        }

        //--

        public static RecordingEnd GetRecordingEnd(this BasicDPComponent comp)
        {
            CheckCompArgument(comp);

            // Same registration-before-conversion order as for RecordingBeginV2.
            RegisterRecordingEndBlobConverter();

            var recEndBlobObj = comp.GetMetaData<DPConvertibleBlob<byte[]>>("RecordingDataEndBlob");
            if (recEndBlobObj != null)
            {
                return recEndBlobObj.GetConvertedObject<RecordingEnd, BasicDPComponent>(comp);
            }

            return null;
        }

        /// <summary>
        /// Same polling scheme as GetRecordingBeginV2Async; a missing end record is reported at
        /// WARN level rather than ERROR.
        /// </summary>
        public static async Task<RecordingEnd> GetRecordingEndAsync(this BasicDPComponent comp,
                                                                    CancellationToken token,
                                                                    int pollDelay = 500)
        {
            CheckCompArgument(comp);

            int DataCompleteReceived = 0;
            while (DataCompleteReceived <= 1)
            {
                var recordEnd = GetRecordingEnd(comp);
                if (recordEnd != null)
                {
                    return recordEnd;
                }

                if (comp.CheckDataCompleteReceived())
                {
                    DataCompleteReceived++;
                }

                if (DataCompleteReceived <= 1)
                {
                    await Task.Delay(pollDelay, token);
                }
            }

            DataProcessingException exception = new DataProcessingException("Missing RecordingDataEnd");
            comp.OnError(exception, LogLevel.WARN, comp.GetTranslator().GENERAL_MISSINGPREREQ);
            return null;
        }

        public static byte[] GetRecordingEndBlob(this BasicDPComponent comp)
        {
            CheckCompArgument(comp);

            var recEndBlobObj = comp.GetMetaData<DPConvertibleBlob<byte[]>>("RecordingDataEndBlob");
            if (recEndBlobObj != null)
            {
                return recEndBlobObj.GetBlob();
            }

            return null;
        }

        //--

        public static double[] GetRotationCenter(this BasicDPComponent comp, ProjectionMatrixStorage matStore,
                                                 int radWidth)
        {
            // Unlike the other extensions, a null component or storage yields null instead of an
            // ArgumentNullException.
            if (comp == null || matStore == null)
            {
                return null;
            }

            // Only the first calibrated matrix (index 0) is decomposed; of K, R and T only k is
            // used below.
            matStore.GetCalibratedMatrix(0).CalcKRT(out var k, out var r, out var t);

            var uiFixPoint = k[7];  //Hotspot ZCenterLine Position
            // The fixed point's first coordinate is half of radWidth, e.g. radWidth 1024 gives
            // 512.0.
            comp.Logger.Debug($"fixPoint = {radWidth * 0.5};{uiFixPoint}");

            var centerOfRotation2 =
                matStore.CalculateCenterOfRotationTriangulated(new[]
                {
                    radWidth * 0.5, uiFixPoint
                });

            return centerOfRotation2;
        }

        /// <summary>
        /// Walks track data generations and returns the first decoded track with more parts than
        /// partialExposureNumber (so a track with 3 parts serves numbers 0 to 2). With
        /// withCircLogifAvailable, a version-3 or newer track with no LB transition position is
        /// only kept as a fallback, and the last such fallback is returned once the generations run
        /// out. Decode failures either rethrow or return null depending on throwOnError.
        /// </summary>
        public static CTrackData GetTrackData(this BasicDPComponent comp,
                                              int partialExposureNumber,
                                              bool withCircLogifAvailable = false,
                                              bool throwOnError = false)
        {
            /* Create a converter from the blob byte[] of the managed object CTrackData that replicates
             * the current invariance. */
            CheckCompArgument(comp);

            // The converter is registered before the first GetConvertedObject call so CTrackData
            // blobs can be decoded.
            DPConvertibleBlob<byte[]>.RegisterConverter<CTrackData, BasicDPComponent>(TrackDataBlobConverter);
            CTrackData trackDataReturnValue = null;
            int generation = -1;
            while (true)
            {
                // Fetch the converted data as CTrackData
                var trackBlobObj = comp.GetMetaData<DPConvertibleBlob<byte[]>>("TrackDataBlob", generation++);
                if (trackBlobObj != null)
                {
                    CTrackData track = null;
                    try
                    {
                        track = trackBlobObj.GetConvertedObject<CTrackData, BasicDPComponent>(comp);
                    }
                    catch (DataProcessingException)
                    {
                        // TrackDataBlobConverter has already reported the failure through OnError;
                        // throwOnError only decides whether the caller sees the exception or null.
                        // Either way the search stops at the first undecodable generation.
                        if (throwOnError)
                        {
                            throw;
                        }
                        else
                        {
                            return null;
                        }
                    }

                    if (track.GetTrackPartCount() > partialExposureNumber)
                    {
                        if (withCircLogifAvailable)
                        {
                            //minimum trackdata version with circlog is 3
                            if (track.GetLBTransitionPos() > 0 || !track.CheckTrackDataVersion(3u))
                            {
                                // This can be used in any case
                                return track;
                            }
                            // This CTrackData object has no CircLog data, can only be used if nothing better is available
                            // Search further for trackdata with CircLog data
                            trackDataReturnValue = track;
                        }
                        else
                        {
                            // Otherwise return any TrackData
                            return track;
                        }
                    }
                    // Otherwise try the next trackdata generation
                }
                else
                {
                    // No blob for this generation ends the search; the result is the stored
                    // fallback, or null if none matched.
                    return trackDataReturnValue;
                }
            }
        }

        /// <summary>
        /// Polls GetTrackData with throwOnError true, so decode failures propagate to the caller
        /// instead of being retried.
        /// </summary>
        public static async Task<CTrackData> GetTrackDataAsync(this BasicDPComponent comp,
                                                               CancellationToken token,
                                                               int partialExposureNumber,
                                                               bool withCircLogifAvailable = false)
        {
            CheckCompArgument(comp);

            CTrackData trackData = null;
            // The countdown drops by 100 only on passes where the recording end exists or
            // data-complete is reported: from 1000 it reaches 0 after ten such passes and -100
            // after eleven, which ends the loop. Passes without either condition do not count, so
            // the wait is unbounded until one holds or the token is cancelled.
            int endCountdown = 1000;
            int millisecondsDelay = 100;
            uint CIRCLOGMINTRACKDATVERSION = 3;  //minimum trackdata version with circlog
            while (trackData == null && endCountdown >= 0)
            {
                trackData = GetTrackData(comp, partialExposureNumber, withCircLogifAvailable, true);

                //queue CircLog retry if enabled
                if (trackData != null && endCountdown >= millisecondsDelay
                                      && withCircLogifAvailable
                                      && trackData.CheckTrackDataVersion(CIRCLOGMINTRACKDATVERSION)
                                      && !trackData.HasCircLog()
                    )
                {
                    trackData = null;
                }

                if (trackData == null && endCountdown >= 0)
                {
                    if (GetRecordingEnd(comp) != null || comp.CheckDataCompleteReceived())
                    {
                        endCountdown -= millisecondsDelay;
                    }

                    await Task.Delay(millisecondsDelay, token);
                }
            }

            // Only the missing case is reported; a found track is returned without logging.
            if (trackData == null)
            {
                DataProcessingException exception =
                    new DataProcessingException(comp.Logger.Format("TrackData not received, partialExposureNumber = {0}", partialExposureNumber));
                comp.OnError(exception, LogLevel.ERROR, comp.GetTranslator().GENERAL_MISSINGPREREQ);
            }
            return trackData;
        }
        
        public static byte[] GetTrackDataBlob(this BasicDPComponent comp)
        {
            CheckCompArgument(comp);

            var trackBlobObj = comp.GetMetaData<DPConvertibleBlob<byte[]>>("TrackDataBlob");
            if (trackBlobObj != null)
            {
                return trackBlobObj.GetBlob();
            }

            return null;
        }

        /// <summary>
        /// Shared null guard so each public getter, except GetRotationCenter, throws
        /// ArgumentNullException before touching the component.
        /// </summary>
        private static void CheckCompArgument(BasicDPComponent comp)
        {
            if (comp == null)
            {
                throw new ArgumentNullException(nameof(comp));
            }
        }

        /// <summary>
        /// Its signature matches what RegisterConverter expects: the blob bytes plus the component,
        /// used here for logging and error reporting. The blob is XML-deserialized through
        /// XmlHelper.
        /// </summary>
        private static RecordingBeginV2 RecordingBeginV2BlobConverter(byte[] recordBlob, BasicDPComponent c)
        {
            // Decoding can fail!
            try
            {
                // Convert the blob to a RecordingBeginV2 object
                RecordingBeginV2 obj =
                    XmlHelper<RecordingBeginV2>.DeserializeFromBlob(recordBlob);
                c.Logger.Info("RecordingBeginV2Blob successfully converted");
                return obj;
            }
            catch (Exception e)
            {
                // The error is reported with RECORDINGBEGIN_DECODEERROR and then rethrown, so
                // GetRecordingBeginV2 and its async variant propagate the exception rather than
                // returning null.
                c.OnError(e, LogLevel.ERROR, c.GetTranslator().RECORDINGBEGIN_DECODEERROR);
                throw;
            }
        }

        /// <summary>
        /// Same pattern as the RecordingBeginV2 converter, for RecordingEnd blobs.
        /// </summary>
        private static RecordingEnd RecordingEndBlobConverter(byte[] recordBlob, BasicDPComponent c)
        {
            // Decoding can fail!
            try
            {
                // Convert the blob to a RecordEnd object
                RecordingEnd obj =
                    XmlHelper<RecordingEnd>.DeserializeFromBlob(recordBlob);
                c.Logger.Info("RecordingEndBlob successfully converted");
                return obj;
            }
            catch (Exception e)
            {
                // Reported with RECORDINGEND_DECODEERROR, then rethrown to the caller of
                // GetRecordingEnd.
                c.OnError(e, LogLevel.ERROR, c.GetTranslator().RECORDINGEND_DECODEERROR);
                throw;
            }
        }

        /// <summary>
        /// These wrappers keep the converter method and its result type paired in one place for the
        /// getters that call them.
        /// </summary>
        private static void RegisterRecordingBeginV2BlobConverter()
        {
            DPConvertibleBlob<byte[]>.RegisterConverter<RecordingBeginV2, BasicDPComponent>(RecordingBeginV2BlobConverter);
        }

        private static void RegisterRecordingEndBlobConverter()
        {
            DPConvertibleBlob<byte[]>.RegisterConverter<RecordingEnd, BasicDPComponent>(RecordingEndBlobConverter);
        }

        /// <summary>
        /// Decodes a CTrackData blob with CTrackData.Decode and logs its generation and part
        /// counts.
        /// </summary>
        private static CTrackData TrackDataBlobConverter(byte[] blob, BasicDPComponent c)
        {
            // Decoding can fail!
            try
            {
                // Convert the blob to a CTrackData object
                CTrackData obj = CTrackData.Decode(blob);
                // A null decode result becomes a DataProcessingException so it takes the same
                // report-and-rethrow path as a thrown failure.
                if (obj == null)
                {
                    // treated as conversion error
                    throw new DataProcessingException("TrackData Decode error");
                }
                c.Logger.Info("TrackDataBlob successfully converted Generation = {0}, partCount = {1}, partImageCount = {2}",
                              obj.GetGeneration(),
                              obj.GetTrackPartCount(),
                              obj.GetPartImageCount());
                return obj;
            }
            catch (Exception e)
            {
                c.OnError(e, LogLevel.ERROR, c.GetTranslator().TRACKDATA_DECODEERROR);
                // Other exception types from Decode are rethrown unchanged; GetTrackData only
                // catches DataProcessingException, so those propagate whatever throwOnError is.
                throw;
            }
        }
    }
}
