/*
 * Reads a quality-check data container directory and turns its contents into the startup options
 * for one check. GetQualityCheckDefinition loads and caches the definition file from the container
 * root. GetStartupOptions then switches on the definition's QA definition and variant and fills
 * input file lists through the volume, rotated-volume and projection getters. For constancy checks
 * it also copies previous values out of an earlier acceptance result. File lists come from the
 * container's registered data packages, and a filename search is used only when none are
 * registered and searching was enabled at construction.
 */
using System;
using System.IO;
using System.Linq;
using Evvovik.Acquisition.Common.DataStorage;
using Evvovik.Acquisition.Common.Defines;
using DataContainer = Evvovik.Acquisition.Common.DataStorage.DataContainer;
using Evvovik.Phobos.Common;
using Evvovik.Phobos.Common.DefinitionTypes;
using Evvovik.Phobos.Common.Results;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.Phobos.Common.Serialization;

namespace Evvovik.DPEvaluation.CLI.DataContainerParsing
{
    /// <summary>
    /// Create one instance per container directory; the subfolder and search flag given to the
    /// constructor apply to every later lookup.
    /// </summary>
    public sealed class DataContainerParser
    {
        /// <summary>
        /// Static, so a single logger is shared by all parser instances.
        /// </summary>
        private static ILoggingService<DataContainerParser> Log { get; } = new LoggingService<DataContainerParser>();
        
        /// <summary>
        /// Cache for the definition file; it stays null until a load returns a non-null object.
        /// </summary>
        private QualityCheckDefinition _qualityCheckDefinition;
        /// <summary>
        /// Opened with the resolved full path and used only to query registered packages.
        /// </summary>
        private readonly DataContainer _dataContainer;
        /// <summary>
        /// Kept exactly as passed, so a relative argument yields relative file paths and a relative
        /// OutputPath.
        /// </summary>
        private readonly string _dataContainerPath;
        /// <summary>
        /// Enables the filename-search fallback used when a lookup finds no registered packages.
        /// </summary>
        private readonly bool _allowSearch;
        /// <summary>
        /// Null means the search pattern is applied to the whole container tree without a folder
        /// prefix.
        /// </summary>
        private readonly string _subFolder;

        public DataContainerParser(string dataContainerPath, bool allowSearch = false, string subFolder = null)
        {
            // An existence check runs before the container object is built, so a bad path fails
            // early with the path named in the message.
            if (!Directory.Exists(dataContainerPath))
                throw new DirectoryNotFoundException($"The provided directory '{dataContainerPath}' was not found");

            _dataContainer = new DataContainer(Path.GetFullPath(dataContainerPath));
            _dataContainerPath = dataContainerPath;
            _allowSearch = allowSearch;
            _subFolder = subFolder;
        }

        public System.Collections.Generic.IEnumerable<string> GetVolumeFileNames()
        {
            // Selects the packages of processing origin whose file type marks them as normal
            // volume slices.
            var packages = _dataContainer.DataPackages.GetEmpty(DataPackageOrigin.DataProcessing, FileType.FILE_TYPE_VOLUMESLICE);

            // Each package's Dest is joined to the container path, for example container "run1"
            // and Dest "Normal_0000.sim" give "run1" plus separator plus "Normal_0000.sim".
            var result = packages.Select(package => Path.Combine(_dataContainerPath, package.Dest));

            // Any registered package wins. With search disabled, an empty result is returned
            // as-is, so the caller gets an empty list rather than a search.
            if(result.Count() > 0 || !_allowSearch)
                return result;

            // Reached only with no registered volume packages and search enabled.
            return SearchFiles("Normal_*.sim");
        }

        /// <summary>
        /// Same lookup order as GetVolumeFileNames, but for rotated volume slices and the
        /// "Rotated_*.sim" pattern.
        /// </summary>
        public System.Collections.Generic.IEnumerable<string> GetRotatedVolumeFileNames()
        {
            var packages = _dataContainer.DataPackages.GetEmpty(DataPackageOrigin.DataProcessing, FileType.FILE_TYPE_VOLUMESLICE_ROTATED);

            var result = packages.Select(package => Path.Combine(_dataContainerPath, package.Dest));

            if(result.Count() > 0 || !_allowSearch)
                return result;

            return SearchFiles("Rotated_*.sim");
        }

        /// <summary>
        /// Returns a single path, or null when nothing is found.
        /// </summary>
        public string GetProjectionImage()
        {
            var packages = _dataContainer.DataPackages.GetEmpty(DataPackageOrigin.DataProcessing, FileType.FILE_TYPE_PROJECTION);

            var result = packages.Select(package => Path.Combine(_dataContainerPath, package.Dest));

            // Of several registered projections only the first is used, and null comes back when
            // none exist and search is off.
            if(result.Count() > 0 || !_allowSearch)
                return result.FirstOrDefault();

            // Enumeration order of the file system is unspecified, so with several matches the
            // chosen file is not fixed.
            return SearchFiles("xrayOutProjection_*.tif").FirstOrDefault();
        }

        /// <summary>
        /// The argument is a file name pattern with wildcards, not a full path.
        /// </summary>
        private System.Collections.Generic.IEnumerable<string> SearchFiles(string path)
        {
            // The warning is logged on every fallback, even when no file matches, and it names the
            // pattern before the subfolder is added.
            Log.Warning($"{path} was not specified in the container files definition and is searched by filename instead.");
            // For subfolder "Recon2" and pattern "Normal_*.sim", the pattern becomes "Recon2" plus
            // separator plus "Normal_*.sim".
            if (_subFolder != null)
                path = Path.Combine(_subFolder, path);

            // The search is recursive and lazy: the directory is read only when the caller
            // enumerates the result.
            return Directory.EnumerateFiles(_dataContainerPath, path, SearchOption.AllDirectories);
        }

        /// <summary>
        /// Must be called to obtain the definition that GetStartupOptions takes as its argument.
        /// </summary>
        public QualityCheckDefinition GetQualityCheckDefinition()
        {
            // Once loaded, the same instance is returned; a null load result is not cached, so the
            // file is read again on the next call.
            if (_qualityCheckDefinition != null)
                return _qualityCheckDefinition;

            string path = Path.Combine(_dataContainerPath, QualityCheckMetaDataFileNames.QualityCheckDefinition);

            // Unlike the acceptance-result and dose readers, this call catches nothing, so
            // deserialization failures reach the caller.
            _qualityCheckDefinition = PhobosConvert.DeserializeFromFile<QualityCheckDefinition>(path);

            return _qualityCheckDefinition;
        }

        /// <summary>
        /// pathOverwrite is used only by the DIN and UK constancy branches, where it replaces the
        /// default acceptance result file name.
        /// </summary>
        public CommonMandatoryStartupOptions GetStartupOptions(QualityCheckDefinition qualityCheckDefinition, string pathOverwrite = null)
        {
            // Two-level selection: the QA definition picks the case, and the variant picks the
            // options type inside it.
            switch (qualityCheckDefinition.QADefinition)
            {
                case QADefinition.QA_EVVOVIK:
                    // The Evvovik checks take the projection image and the normal volumes;
                    // OutputPath points back into the container.
                    if (qualityCheckDefinition.Variant == QualityCheckVariant.AcceptanceTest)
                        return new EvvovikAcceptanceStartupOptions
                        {
                            OutputPath = _dataContainerPath,
                            ProjectionImage = GetProjectionImage(),
                            Volumes = GetVolumeFileNames(),
                            VolumeSize = qualityCheckDefinition.VolumeSize
                        };
                    if (qualityCheckDefinition.Variant == QualityCheckVariant.ConstancyTest)
                        return new EvvovikConstancyStartupOptions
                        {
                            OutputPath = _dataContainerPath,
                            ProjectionImage = GetProjectionImage(),
                            Volumes = GetVolumeFileNames(),
                            VolumeSize = qualityCheckDefinition.VolumeSize
                        };
                    // A variant other than acceptance or constancy breaks out of the switch and
                    // ends in the NotSupportedException below.
                    break;
                case QADefinition.QA_DIN_6868:
                    // DIN acceptance also needs rotated volumes and the measured dose, which is
                    // 0.0 when the dose file is missing or unreadable.
                    if (qualityCheckDefinition.Variant == QualityCheckVariant.AcceptanceTest)
                        return new DinAcceptanceStartupOptions
                        {
                            OutputPath = _dataContainerPath,
                            ProjectionImage = GetProjectionImage(),
                            Volumes = GetVolumeFileNames(),
                            RotatedVolumes = GetRotatedVolumeFileNames(),
                            VolumeSize = qualityCheckDefinition.VolumeSize,
                            MeanMeasuredDose = GetDoseMeasurementFromFile()
                        };
                    if (qualityCheckDefinition.Variant == QualityCheckVariant.ConstancyTest)
                    {
                        var result = new DinConstancyStartupOptions
                        {
                            OutputPath = _dataContainerPath,
                            ProjectionImage = GetProjectionImage(),
                            Volumes = GetVolumeFileNames(),
                            RotatedVolumes = GetRotatedVolumeFileNames(),
                            VolumeSize = qualityCheckDefinition.VolumeSize
                        };

                        // Null when the file is missing or fails to deserialize; the
                        // null-conditional reads below then leave every previous value at 0.0.
                        var acceptanceResult = GetAcceptanceResultFromFile<DIN3DEvalResult>(pathOverwrite);
                        // Null either when there is no acceptance result or when it lacks the dose
                        // reproducibility parameter.
                        var doseReprValue = acceptanceResult?.DoseReproducibilityQualityParam;
                        if (doseReprValue != null)
                        {
                            // The dose file is read only when the previous result carries a dose
                            // reproducibility parameter; otherwise DoseMeasurement stays 0.0.
                            result.DoseMeasurement = GetDoseMeasurementFromFile();
                            // A parameter that is present but holds no value leaves the previous
                            // value at 0.0 while the dose is still read.
                            if(doseReprValue.Value.HasValue)
                                result.PreviousDoseReproducibilityValue = doseReprValue.Value.Value;
                        }
                        // CNR and MTF50 follow the same rule: a stored CNR of 2.5 becomes
                        // PreviousCnr 2.5, and an empty or missing one stays 0.0.
                        var cnr = acceptanceResult?.CNRQualityParam;
                        if (cnr != null)
                        {
                            if (cnr.Value.HasValue)
                                result.PreviousCnr = cnr.Value.Value;
                        }

                        var mtf50 = acceptanceResult?.Mtf50QualityParam;
                        if (mtf50 != null)
                        {
                            if (mtf50.Value.HasValue)
                                result.PreviousMtf50 = mtf50.Value.Value;
                        }
                        
                        return result;
                    }
                    break;
                // The fda checks use only the normal volumes, with no projection image, rotated
                // volumes or previous values.
                case QADefinition.QA_21CFR1020:
                    if (qualityCheckDefinition.Variant == QualityCheckVariant.AcceptanceTest)
                        return new CfrAcceptanceStartupOptions
                        {
                            OutputPath = _dataContainerPath,
                            Volumes = GetVolumeFileNames(),
                            VolumeSize = qualityCheckDefinition.VolumeSize
                        };
                    if (qualityCheckDefinition.Variant == QualityCheckVariant.ConstancyTest)
                        return new CfrConstancyStartupOptions
                        {
                            OutputPath = _dataContainerPath,
                            Volumes = GetVolumeFileNames(),
                            VolumeSize = qualityCheckDefinition.VolumeSize
                        };
                    break;
                // UK acceptance uses normal and rotated volumes but no projection image.
                case QADefinition.QA_HPA_RPD0653:
                    if (qualityCheckDefinition.Variant == QualityCheckVariant.AcceptanceTest)
                        return new UkAcceptanceStartupOptions
                        {
                            OutputPath = _dataContainerPath,
                            Volumes = GetVolumeFileNames(),
                            VolumeSize = qualityCheckDefinition.VolumeSize,
                            RotatedVolumes = GetRotatedVolumeFileNames()
                        };
                    if (qualityCheckDefinition.Variant == QualityCheckVariant.ConstancyTest)
                    {
                        // The previous result is read before the options object is built, using
                        // the same file rules as the DIN branch.
                        var acceptanceResult = GetAcceptanceResultFromFile<UK3DEvalResult>(pathOverwrite);

                        var result = new UkConstancyStartupOptions();
                        result.OutputPath = _dataContainerPath;
                        result.Volumes = GetVolumeFileNames();
                        result.VolumeSize = qualityCheckDefinition.VolumeSize;
                        result.RotatedVolumes = GetRotatedVolumeFileNames();

                        // Each previous value below is copied only when its parameter exists and
                        // holds a value; otherwise it stays 0.0, although the command line marks
                        // these options as required.
                        var cnr = acceptanceResult?.CNRQualityParam;
                        if (cnr != null)
                        {
                            if (cnr.Value.HasValue)
                                result.PreviousCnr = cnr.Value.Value;
                        }

                        var mtf50 = acceptanceResult?.Mtf50QualityParam;
                        if (mtf50 != null)
                        {
                            if (mtf50.Value.HasValue)
                                result.PreviousMtf50 = mtf50.Value.Value;
                        }

                        var airMaterial = acceptanceResult?.MaterialAir;
                        if (airMaterial != null)
                        {
                            if (airMaterial.Value.HasValue)
                                result.PreviousMaterialAir = airMaterial.Value.Value;
                        }

                        var pmmaMaterial = acceptanceResult?.MaterialPMMA;
                        if (pmmaMaterial != null)
                        {
                            if (pmmaMaterial.Value.HasValue)
                                result.PreviousMaterialPMMA = pmmaMaterial.Value.Value;
                        }

                        var pvcMaterial = acceptanceResult?.MaterialPVC;
                        if (pvcMaterial != null)
                        {
                            if (pvcMaterial.Value.HasValue)
                                result.PreviousMaterialPVC = pvcMaterial.Value.Value;
                        }

                        var noiseAboveCenter = acceptanceResult?.NoiseAboveCenter;
                        if (noiseAboveCenter != null)
                        {
                            if (noiseAboveCenter.Value.HasValue)
                                result.PreviousNoiseAboveCenter = noiseAboveCenter.Value.Value;
                        }

                        var noiseBelowCenter = acceptanceResult?.NoiseBelowCenter;
                        if (noiseBelowCenter != null)
                        {
                            if (noiseBelowCenter.Value.HasValue)
                                result.PreviousNoiseBelowCenter = noiseBelowCenter.Value.Value;
                        }

                        var noiseBottom = acceptanceResult?.NoiseBottom;
                        if (noiseBottom != null)
                        {
                            if (noiseBottom.Value.HasValue)
                                result.PreviousNoiseBottom = noiseBottom.Value.Value;
                        }

                        // The three uniformity means are copied together and without a HasValue
                        // check, since this parameter exposes them directly.
                        var uniformityRoiMean = acceptanceResult?.UniformityRoiMean;
                        if (uniformityRoiMean != null)
                        {
                            result.PreviousUniformityAboveCenterMean = uniformityRoiMean.AboveCenter;
                            result.PreviousUniformityBelowCenterMean = uniformityRoiMean.BelowCenter;
                            result.PreviousUniformityBottomMean = uniformityRoiMean.Bottom;
                        }

                        return result;
                    }
                    break;
            }
            
            // Reached for unknown definitions and for known ones with an unsupported variant; the
            // message names only the definition.
            throw new NotSupportedException($"The mode {qualityCheckDefinition.QADefinition} is not supported");
        }

        /// <summary>
        /// Shared by both constancy branches; the type argument picks the result class to
        /// deserialize.
        /// </summary>
        private TDpEvalResult GetAcceptanceResultFromFile<TDpEvalResult>(string pathOverwrite = null)
            where TDpEvalResult : DPEvalResult
        {
            // pathOverwrite replaces the default file name and is resolved against the container;
            // an absolute override passes through Path.Combine unchanged.
            var path = pathOverwrite ?? QualityCheckMetaDataFileNames.AcceptanceTestResult;
            var acceptanceResultPath = Path.Combine(
                _dataContainerPath, 
                path);

            TDpEvalResult acceptanceResult;
            // A missing file is only a warning, because callers treat a null result as no previous
            // values.
            if (File.Exists(acceptanceResultPath))
            {
                try
                {
                    acceptanceResult = PhobosConvert.DeserializeFromFile<TDpEvalResult>(acceptanceResultPath);
                }
                catch (Exception e)
                {
                    // Any deserialization exception is logged and turned into null instead of
                    // stopping the run.
                    Log.Error(e, "Deserializing acceptance test result failed.");
                    acceptanceResult = null;
                }
            }
            else
            {
                Log.Warning("Acceptance test file does not exist.");
                return null;
            }

            return acceptanceResult;
        }

        /// <summary>
        /// Reads the measured dose from the container's dose metadata file, using 0.0 as the
        /// fallback value.
        /// </summary>
        private double GetDoseMeasurementFromFile()
        {
            var doseMeasurementPath = Path.Combine(
                _dataContainerPath,
                QualityCheckMetaDataFileNames.DoseMeasurement);

            double result;
            if (File.Exists(doseMeasurementPath))
            {
                try
                {
                    result = PhobosConvert.DeserializeFromFile<double>(doseMeasurementPath);
                }
                catch (Exception e)
                {
                    Log.Error(e, "Something went wrong deserializing dose reproducibility value.");
                    // 0.0 after a failure cannot be told apart from a stored dose of zero.
                    result = 0.0;
                }
            }
            else
            {
                Log.Warning("Metadata file with dose reproducibility value does not exist.");
                // A missing file also yields 0.0, with a warning instead of an error.
                return 0.0;
            }

            return result;
        }
    }
}
