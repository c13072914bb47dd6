/*
 * Writes incoming 16-bit images and volumes as DICOM data for a processing pipeline. It either
 * returns each written file as bytes, or collects everything in a temporary DICOMDIR tree that is
 * zipped and emitted once at the end. Initialize picks the temporary directory. InitActionAsync
 * gathers recording, track and calibration data into a parameter set and creates the wrapper that
 * does the actual DICOM writing. ProcessDataObjectAction routes each object to StoreImage or
 * StoreVolume, and FinishAction finalizes, zips, disposes and cleans up; the wrapper is assigned
 * only in InitActionAsync, so the store methods and FinishAction depend on it having run.
 */
namespace Evvovik.DataProcessing.Plugins.DICOMDataSink
{
        #region usings declarations

        using System;
        using System.Globalization;
        using System.IO;
        using System.IO.Compression;
        using System.Threading;
        using System.Threading.Tasks;
        using System.Xml.Linq;
        using Evvovik.Acquisition.Common.Defines;
        using Evvovik.Acquisition.Common.Defines.Media;
        using Evvovik.DataProcessing.Base.ComponentTypes;
        using Evvovik.DataProcessing.Base.DataTypes;
        using Evvovik.DataProcessing.Base.Definitions;
        using Evvovik.DataProcessing.Base.Exceptions;
        using Evvovik.DataProcessing.Base.Interfaces;
        using Evvovik.DataProcessing.Tools.CommonUtils;
        using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
        using Evvovik.DataProcessing.Tools.RCUCommon;
        using Evvovik.DataProcessing.Tools.TrackDataStorage;
        #endregion

        /// <summary>
        /// Registers the class with the pipeline as a component requiring version 1 that does not
        /// overwrite its input.
        /// </summary>
        [DPComponent(ComponentType = typeof(DICOMDataSink), ReqVersion = 1, OverwritesInput = false)]
        public class DICOMDataSink : BasicDPComponentTQ, IDataSink
        {
                #region Variables

                /// <summary>
                /// Created in InitActionAsync and disposed in FinishAction; every store call and
                /// the DICOMDIR finalization go through this instance.
                /// </summary>
                private DICOMDataSinkWrapper _dicomDataSinkWrapper;
                private DICOMDataSinkParameter _params;

                /// <summary>
                /// In DICOMDIR mode a random subdirectory of the system temp path that is zipped
                /// and deleted at the end; in other modes the system temp path itself, which is why
                /// cleanup checks the mode before deleting.
                /// </summary>
                private string _tmpDicomDir;
                /// <summary>
                /// Index of the next DICOMDIR series; each volume stored in that mode takes the
                /// current value for its SRS_ folder and then advances it.
                /// </summary>
                private int _seriesCounter;
                #endregion

                #region Pipeline related Methods

                /// <param name="name">name of the component instance</param>
                /// <param name="xmlConfig">xml structure containing component parameters</param>
                /// <param name="globalMetaData">reference to the global meta data store of the processing pipeline
                /// </param>
                public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
                {
                        // Initialize base class - this call must be done in all inheriting classes
                        base.Initialize(name, xmlConfig, globalMetaData, 1, 1000);
                        // Create parameter container and fill with default values
                        _params = DeserializeParams<DICOMDataSinkParameter>(xmlConfig,true);
                        _seriesCounter = 0;

                        // init temp dir only if we are in mode Zip
                        _tmpDicomDir = Path.GetTempPath();
                        // Only DICOMDIR mode gets its own directory, because all series must be
                        // collected in one tree before zipping; other modes write single files
                        // into the temp path and read them back at once.
                        if(_params.StorageMode == ImageStorageMode.DICOMDIR)
                        {
                        // A leftover directory with the same random name is removed first, so the
                        // zip holds only files written by this run.
                        _tmpDicomDir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                                try
                                {
                                        if(Directory.Exists(_tmpDicomDir))
                                        {
                                                Logger.Warn("Directory {0} already exists, trying to delete", _tmpDicomDir);
                                                Directory.Delete(_tmpDicomDir, true);
                                        }
                                        Directory.CreateDirectory(_tmpDicomDir);
                                }
                                catch(Exception )
                                {
                                                // Failure is reported through OnError rather than
                                                // thrown from here; the caught exception itself is
                                                // not passed on, only a generic message.
                                                OnError(new DataProcessingException("Error creating tmp Directory"), LogLevel.ERROR,
                                                                GetTranslator().GENERAL_INITIALIZATION);
                                }
                        }

                        // you have to call OnInitialized() at the end of initialization.
                        OnInitialized();
                }

                protected override FilterDataObjectResultType FilterDataObject(object dataObject)
                {
                        // Only 16-bit unsigned volumes and images pass; anything else, including
                        // null, is omitted, which lets ProcessDataObjectAction assume one of its
                        // two casts succeeds.
                        if( !(dataObject is IVolume<ushort>) && !(dataObject is IImage<ushort>))
                        {
                                return FilterDataObjectResultType.OMIT_OBJECT;
                        }

                        return FilterDataObjectResultType.PROCESSOBJECT;
                }

                protected override void ProcessDataObjectAction(object dataObject)
                {
                        byte[] tmpByteArray = null;
                        IVolume<ushort> volume = dataObject as IVolume<ushort>;
                        IImage<ushort> image = dataObject as IImage<ushort>;
                        // In SINGLEFRAME mode a volume is split into slices, each written and
                        // emitted as its own DICOM file; a single image in this mode falls through
                        // to the else branch.
                        if(_params.StorageMode == ImageStorageMode.SINGLEFRAME && volume != null)// save each slice of a stack separate
                        {
                                foreach(IVolumeSlice<ushort> img in volume.GetSlices())
                                {
                                        // Slices pass false for resetStudyID while a standalone
                                        // image below passes true.
                                        tmpByteArray = StoreImage(img, false);
                                        // Null means nothing was read back, so nothing is emitted
                                        // for that slice.
                                        if(tmpByteArray != null)
                                        {
                                                OnDataAvailable(tmpByteArray, DataObjectResultType.DICOM_FILE, _params.BaseFileName);
                                        }

                                }
                        }
                        else // as a stack
                        {
                                // In DICOMDIR mode both store methods return null after writing
                                // into the temp tree, so nothing is emitted here and the whole set
                                // leaves in FinishAction.
                                if(volume != null)
                                {
                                        tmpByteArray = StoreVolume(volume);
                                }
                                else if(image != null)// as an image
                                {
                                        tmpByteArray = StoreImage(image,true);
                                }
                                if (tmpByteArray != null)
                                {
                                    OnDataAvailable(tmpByteArray, DataObjectResultType.DICOM_FILE, _params.BaseFileName);
                                }
                        }

                }

                protected override void FinishAction()
                {
                        if(_params.StorageMode == ImageStorageMode.DICOMDIR)
                        {
                                // Finalization runs before the directory is zipped, so the archive
                                // reflects the finished DICOMDIR state.
                                _dicomDataSinkWrapper.FinalizeDicomDir();

                                // The zip goes to a separate random path outside _tmpDicomDir,
                                // keeping it out of the archive it is built from;
                                // CreateFromDirectory throws if the target file already exists.
                                string zipFile = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
                                ZipFile.CreateFromDirectory(_tmpDicomDir, zipFile);

                                // The whole archive is read into memory and emitted once, under
                                // the base file name, as a single DICOM_FILE result.
                                OnDataAvailable(File.ReadAllBytes(zipFile), DataObjectResultType.DICOM_FILE, _params.BaseFileName);
                                File.Delete(zipFile);

                        }
                        // free dicom Wrapper instance
                        MiscStaticTools.SafeDispose(ref _dicomDataSinkWrapper);

                        try
                        {
                                // The mode check matters because in other modes _tmpDicomDir is
                                // the system temp path itself, which must not be removed.
                                if(_params.StorageMode == ImageStorageMode.DICOMDIR && Directory.Exists(_tmpDicomDir))
                                {
                                        // remove tmp directory
                                        Directory.Delete(_tmpDicomDir, true);
                                }
                        }
                        catch(Exception)
                        {
                                // Cleanup failures are only logged, so a locked file in the temp
                                // tree does not fail the finish step after the data has already
                                // been emitted.
                                Logger.Warn("Error while deleting directory {0}", _tmpDicomDir);
                                // ignore any error
                        }

                }

                /// <summary>
                /// Returns the geometry calibration date for this recording from global metadata,
                /// falling back to the current time when no calibration entry is found or its date
                /// cannot be parsed.
                /// </summary>
                private DateTime GetCalibrationDate(RecordingBeginV2 imageBegin)
                {
                        // Check which geometry calibration applies
                        P2K_EO_FCTID_TYPE pNr = imageBegin.Image.ProgramNr;
                        
                        if(pNr == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_FOLLOWER)
                        {
                                //-> if follower take programNr of preselection
                                pNr = imageBegin.Image.PreselProgramNr;
                        }
                        
                        // Single-detector programs are those in the single XFR range plus four
                        // named programs; they use a calibration keyed by the recording's
                        // GeoCalibId, while all others use the first main geometry calibration.
                        bool isSingleDetector = (((pNr >= P2K_EO_FCTID_TYPE.P2K_FCTID_PMD_SINGLE_XFR_MIN) && (pNr <= P2K_EO_FCTID_TYPE.P2K_FCTID_PMD_SINGLE_XFR_MAX))
                                                 || (pNr == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PMD_SINGLE_FAST) 
                                                 || (pNr == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PMD_SINGLE_HQ)
                                                 || (pNr == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_CT_HIR)
                                                 || (pNr == P2K_EO_FCTID_TYPE.P2K_EO_FCTID_CT_HIR_ZOOM));
                        
                        
                        DeviceCalibrationFile tmpMetaData = null;
                        string calibKey;
                        if(isSingleDetector)
                        {
                                calibKey = CheckPreRequisites.GetGeoFileString((int)imageBegin.Image.GeoCalibId);
                        }
                        else
                        {
                                calibKey = DeviceCalibrationFile.GetMetadataKey(CALIB_MAIN_TYPE.CMtGeometry, CALIB_SUB_TYPE.GEOMETRY_FIRST);
                        }
                        tmpMetaData = GetMetaData<DeviceCalibrationFile>(calibKey, -1,null);
                        
                        DateTime calDate = DateTime.Now;
                        if(tmpMetaData != null) // if we dont find the calib in globalData -> return current date
                        {
                                // The expected format is, for example, "20240131-142530" for 31
                                // Jan 2024 14:25:30. A failed parse falls back to the
                                // current time.
                                if(!DateTime.TryParseExact(tmpMetaData.Info.CreationDate, "yyyyMMdd-HHmmss",
                                        CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out calDate))
                                {
                                        Logger.Warn("Unable to parse date string "+tmpMetaData.Info.CreationDate+". Using Now as last calibration date");
                                        calDate = DateTime.Now;
                                }
                        }
                        return calDate;
                }

                /// <summary>
                /// Prepares the wrapper from the first data object: it awaits recording begin and
                /// end data and optional track data, derives projection count, origin, radiated
                /// ROI, tube kV and calibration date, and returns whether the wrapper initialized.
                /// </summary>
                protected override async Task<bool> InitActionAsync(object dataObject)
                {
                        RecordingBeginV2 recordingBegin = await this.GetRecordingBeginV2Async(GetCancellationToken(), 500);
                        RecordingEnd recordingEnd = await this.GetRecordingEndAsync(GetCancellationToken(), 500);

                        // Negative exposure numbers are kept at zero, and objects without
                        // projection info also use zero.
                        int partEpNum = 0;
                        if(dataObject is IProjectionInfo projectionInfo)
                        {
                                if(projectionInfo.PartialExposureNumber > partEpNum)
                                {
                                        partEpNum = projectionInfo.PartialExposureNumber;
                                }
                        }

                        CTrackData trackData = null;
                        int projectionCount = 1; // normal image
                        // Stays all zero unless a volume supplies its own origin below.
                        double[] Origin = new double[3];

                        //not possible to get trackdata for calibration scans
                        if((int)recordingBegin.Image.RecordingKind != (int)(RecordingClass.RCF_CALIBRATION | RecordingClass.RCF_AGENDA_DEFINITION))
                        {
                                // Track data is requested unless the recording kind equals exactly
                                // the combined calibration and agenda-definition value; a failed
                                // lookup leaves trackData null, so ROI and kV fall back to zero
                                // below.
                                try // ignore exception -> later on set default values
                                {
                                        trackData = await this.GetTrackDataAsync(GetCancellationToken(), partEpNum, false);
                                }
                                catch(Exception ex)
                                {
                                        Logger.Warn("{0}\nContinuing with trackData null", ex.Message);
                                }
                        }

                        // A volume supplies its origin and slice count; a projection object
                        // supplies its total projection count; otherwise the count stays 1 and the
                        // origin zero.
                        if(dataObject is IVolume<ushort> volume)
                        {
                                Origin = volume.Origin;
                                projectionCount = volume.SliceCount;
                        }
                        else if(dataObject is IProjectionInfo initObject)
                        {
                                projectionCount = initObject.TotalProjections;
                        }

                        int startX;
                        int startY;
                        int endX;
                        int endY;
                        float kvValue = 0;

                        if (trackData != null)
                        {
                            // The radiated area is computed over the full sensor size taken from
                            // the track data constants; its start and end coordinates become the
                            // ROI bounds below.
                            IRoi basicRoi = CheckPreRequisites.CalculateRadiatedSensorArea(recordingBegin, trackData,
                                        0, 0, 0, 0,
                                        trackData.GetConstants().GetSensorWidth(), trackData.GetConstants().GetSensorHeight());
                            startX = basicRoi.X;
                            endX = basicRoi.EndX();

                            startY = basicRoi.Y;
                            endY = basicRoi.EndY();
                            kvValue = trackData.GetKvValue_Upper();
                        }
                        else
                        {
                            startX = startY = endX = endY = 0;
                            kvValue = 0;
                        }

                        DateTime lastCalibDate = GetCalibrationDate(recordingBegin);
                        BasicRoi validROI;
                        // Any negative start or negative extent collapses the ROI to an empty
                        // 0,0,0,0 area. For example start 10,20 with end 110,220 gives a 100 by
                        // 200 ROI at 10,20, while endX 5 with startX 10 gives the empty ROI.
                        if(startX < 0 || startY < 0 || endX - startX < 0 || endY - startY < 0)
                        {
                                validROI = new BasicRoi(0, 0, 0, 0);
                        }
                        else
                        {
                                validROI = new BasicRoi(startX, startY, endX - startX, endY - startY);
                        }

                        DICOMDataSinkInternalParameter internalParams = new DICOMDataSinkInternalParameter(recordingBegin,
                                                                                                           recordingEnd, _params, Origin, projectionCount,
                                                                                                           validROI,
                                                                                                           lastCalibDate,
                                                                                                           kvValue);

                        // A new wrapper is created on each call and given _tmpDicomDir, the same
                        // directory where the store methods later look for written files.
                        _dicomDataSinkWrapper = new DICOMDataSinkWrapper();
                        // Failure is returned as false rather than thrown, and the wrapper stays
                        // assigned either way.
                        if(_dicomDataSinkWrapper.Initialize(internalParams, _tmpDicomDir))
                        {
                                return true;
                        }

                        return false;
                }

                #endregion

                #region private methods

                /// <summary>
                /// Writes one image through the wrapper and, outside DICOMDIR mode, returns the
                /// written file's bytes; in DICOMDIR mode the file stays in the temp tree and null
                /// is returned.
                /// </summary>
                private byte[] StoreImage<T>(IImage<T> imageIn, bool resetStudyID)
                {
                        var tmpFileName = Path.GetRandomFileName();
                        _dicomDataSinkWrapper.StoreCTImage(imageIn as IImage<ushort>, tmpFileName, resetStudyID);
                        if(_params.StorageMode != ImageStorageMode.DICOMDIR)
                        {
                                var tmpFilePath = Path.Combine(_tmpDicomDir, tmpFileName);
                                // A missing file is logged as an error and null is returned, so
                                // the caller emits nothing for it.
                                if (File.Exists(tmpFilePath ))
                                {
                                        var imageBytes = File.ReadAllBytes(tmpFilePath);
                                        File.Delete(tmpFilePath);
                                        return imageBytes;
                                }
                                // In non-zip modes the written file is deleted once it has been
                                // read back.
                                Logger.Error("Error storing image");

                        }
                        return null;
                }

                /// <summary>
                /// Works like StoreImage for a whole volume, except that in DICOMDIR mode each call
                /// first opens a new series in its own folder.
                /// </summary>
                private byte[] StoreVolume<T>(IVolume<T> volumeIn)
                {
                        Logger.Debug("Store Volume called");
                        string tmpFileName = Path.GetRandomFileName();

                        // new aim: add all series to DicomDir with appropriate IDs
                        if(_params.StorageMode == ImageStorageMode.DICOMDIR)
                        {

                                // D3 pads the counter to three digits, so counter 0 gives SRS_000
                                // and 12 gives SRS_012; from 1000 on the name simply grows to four
                                // digits.
                                string sDir = string.Format("SRS_{0:D3}", _seriesCounter);
                                if(!Directory.Exists(Path.Combine(_tmpDicomDir, sDir)))
                                {
                                        try
                                        {
                                                Directory.CreateDirectory(Path.Combine(_tmpDicomDir, sDir));
                                        }
                                        catch(Exception e)
                                        {
                                                // On a directory error the volume is not stored and
                                                // the counter is not advanced, so the next volume
                                                // tries the same series name again.
                                                OnError(e, LogLevel.ERROR, GetTranslator().DICOMDS_DIRECTORYERROR);
                                                return null;
                                        }
                                }

                                // The folder name is used for both arguments, and the series is
                                // registered and selected before the counter advances, so the
                                // volume below is written under the folder just created.
                                _dicomDataSinkWrapper.AddDicomDirSeries(sDir, sDir);
                                _dicomDataSinkWrapper.SwitchSeries(_seriesCounter);
                                // The counter is advanced with an atomic increment, after the
                                // current value has been used for this series.
                                Interlocked.Increment(ref _seriesCounter);
                        }

                        _dicomDataSinkWrapper.StoreVolume(volumeIn as IVolume<ushort>, tmpFileName);
                        if(_params.StorageMode != ImageStorageMode.DICOMDIR)
                        {
                                var tmpFilePath = Path.Combine(_tmpDicomDir, tmpFileName);
                                if(File.Exists(tmpFilePath))
                                {
                                        var volumeBytes = File.ReadAllBytes(tmpFilePath);
                                        File.Delete(tmpFilePath);
                                        return volumeBytes;
                                }
                                Logger.Error("Error storing volume");

                        }
                        return null;
                }

                #endregion
        }
}
