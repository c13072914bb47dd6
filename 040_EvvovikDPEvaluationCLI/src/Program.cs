/*
 * Parses one command-line verb, builds a quality-check definition and startup options from it,
 * runs the matching evaluation and writes the result to an output folder. Main logs build
 * information, then MapResult hands the parsed verb to its lambda. The per-standard verbs validate
 * their options and build the definition directly. The two container verbs get their options from
 * a data container; the dev variant infers the volume size from the volume itself when the
 * container holds no definition. Apart from the file-formats verb, every verb ends in
 * ExecuteQualityCheck, which reads the inputs concurrently, picks the evaluation by the runtime
 * options type and writes the TIFF and result files; exceptions that escape a verb become exit
 * codes in Main.
 */
using CommandLine;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.CLI.DataContainerParsing;
using Evvovik.DPEvaluation.Common.Logging;
using Evvovik.DPEvaluation.PhantomDIN;
using Evvovik.DPEvaluation.PhantomDIN.Steps.ContrastToNoiseRatio;
using Evvovik.DPEvaluation.PhantomDIN.Steps.ModulationTransferFunction;
using Evvovik.DPEvaluation.Shared.IO;
using Evvovik.Phobos.Common;
using Evvovik.Phobos.Common.DefinitionTypes;
using Evvovik.Phobos.Common.ExceptionHandling;
using Evvovik.Phobos.Common.Results;
using Evvovik.Phobos.Common.StatusCodes;
using Evvovik.Phobos.DPInformation;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace Evvovik.DPEvaluation.CLI
{
    internal class Program
    {
        /// <summary>
        /// One static logger, created when the type initializes and shared by Main,
        /// ExecuteQualityCheck and every verb handler.
        /// </summary>
        private static ILoggingService<Program> Log { get; } = new LoggingService<Program>();

        /// <summary>
        /// Returns the process exit code. On success this is StatusCode.Success.Value. Each verb
        /// handler returns its own code. Only the two outer catch blocks route their code through
        /// ToExitCode.
        /// </summary>
        public static int Main(string[] args)
        {
            try
            {
                // The version and file-version details below are written to the log only. They do
                // not affect how arguments are parsed or which check runs.
                Assembly executingAssembly = Assembly.GetEntryAssembly();
                Log.Info("****************************************************************");
                Log.Info("DPEvaluation starting up...");
                Log.Info($"Version: {executingAssembly.GetName().Version}");
                FileVersionInfo versionInfo = FileVersionInfo.GetVersionInfo(executingAssembly.Location);
                Log.Info("File: " + versionInfo.FileName);
                Log.Info("InternalName: " + versionInfo.InternalName);
                Log.Info("OriginalFilename: " + versionInfo.OriginalFilename);
                Log.Info("FileDescription: " + versionInfo.FileDescription);
                Log.Info("Product: " + versionInfo.ProductName);
                Log.Info("ProductVersion: " + versionInfo.ProductVersion);
                Log.Info($"Debug: {versionInfo.IsDebug}");
                Log.Info($"Patched: {versionInfo.IsPatched}");
                Log.Info($"PreRelease: {versionInfo.IsPreRelease}");
                Log.Info($"PrivateBuild: {versionInfo.IsPrivateBuild}");
                Log.Info($"SpecialBuild: {versionInfo.IsSpecialBuild}");
                Log.Info("Language: " + versionInfo.Language);
                Log.Info("****************************************************************");

                // MapResult pairs each verb type, in the order listed, with the lambda that takes
                // that type as its parameter. Only the lambda for the parsed verb runs, and its
                // int return value becomes Main's return value. Parse failures go to the final
                // errors lambda instead.
                return Parser.Default.ParseArguments(
                        args,
                        typeof(FileFormatsStartupOptions),
                        typeof(DataContainerStartupOptions),
                        typeof(DevContainerStartupOptions),
                        typeof(EvvovikAcceptanceStartupOptions),
                        typeof(EvvovikConstancyStartupOptions),
                        typeof(DinAcceptanceStartupOptions),
                        typeof(DinConstancyStartupOptions),
                        typeof(CfrAcceptanceStartupOptions),
                        typeof(CfrConstancyStartupOptions),
                        typeof(UkAcceptanceStartupOptions),
                        typeof(UkConstancyStartupOptions))
                    .MapResult(
                        (FileFormatsStartupOptions options) =>
                        {
                            // The file-formats verb only prints text. It reads no volume and runs
                            // no evaluation.
                            WriteText(options);
                            return StatusCode.Success.Value;
                        },
                        (DataContainerStartupOptions options) =>
                        {
                            // Validate throws StartupOptionsException before the try below, so a
                            // missing container path reaches Main's catch blocks. It is not
                            // reported as a parser error.
                            Validate(options);

                            // Only the first container path is used; any further paths are
                            // ignored. Validate has already ensured that at least one exists.
                            string dataContainerPath = options.DataContainerPaths.FirstOrDefault();

                            try
                            {
                                // Unlike the dev verb, this path never falls back to inference. A
                                // container without a quality-check definition throws from
                                // GetQualityCheckDefinition, and the catch below turns that into
                                // the parser error code.
                                DataContainerParser parser = new DataContainerParser(dataContainerPath, false);

                                QualityCheckDefinition qualityCheckDefinition = parser.GetQualityCheckDefinition();

                                // The runtime type of the options returned by GetStartupOptions
                                // decides which case ExecuteQualityCheck runs. These options do
                                // not pass through any of the Validate overloads.
                                ExecuteQualityCheck(parser.GetStartupOptions(qualityCheckDefinition, null), qualityCheckDefinition);

                                return StatusCode.Success.Value;
                            }
                            catch (Exception ex)
                            {
                                Log.Error(ex, "Could not parse data container");
                                return StatusCode.Technical.DataContainerParserException.Value;
                            }
                        },
                        (DevContainerStartupOptions options) =>
                        {
                            Validate(options);
                            string dataContainerPath = options.DataContainerPaths.FirstOrDefault();

                            // The constructor sits outside both try blocks, so a failure here
                            // reaches Main's catch blocks. The second argument is false here and
                            // true for the fallback parser below.
                            DataContainerParser parser = new DataContainerParser(dataContainerPath, false);

                            QualityCheckDefinition qualityCheckDefinition = null;
                            try
                            {
                                // Only an ArgumentException counts as "no definition in the
                                // container". Any other exception from this call propagates out of
                                // the verb to Main.
                                qualityCheckDefinition = parser.GetQualityCheckDefinition();
                            }
                            catch (ArgumentException)
                            {
                                Log.Warning("No quality check definition detected in datacontainer --> trying to determine values automatically");
                            }

                            if (qualityCheckDefinition == null)
                            {
                                // Fallback path. A new parser is created with the flag set to true
                                // and the optional subfolder. VolumeSize starts as Unused, and the
                                // QA definition and variant are filled in by the switches that
                                // follow.
                                parser = new DataContainerParser(dataContainerPath, true, options.SubFolder);
                                qualityCheckDefinition = new QualityCheckDefinition()
                                {
                                    VolumeSize = VolumeSize.Unused,
                                };

                                // The volume is read from the slice files, and the thread blocks
                                // until the read finishes. Only its dimensions and voxel sizes are
                                // used here, to choose the volume size.
                                var volumeSlicePaths = parser.GetVolumeFileNames();

                                Task<IVolumeWithMetaData> header = new VolumeReader(null).ReadVolumeAsync(volumeSlicePaths);

                                Task.WaitAll(new Task[] { header });

                                // Only ushort and float voxel types are handled. Both go to the
                                // same generic DetermineVolumeSize. Any other type throws
                                // NotSupportedException, which lies outside the try below and so
                                // ends in Main's generic catch as UnknownException.
                                if (header.Result.HasPrecision<ushort>())
                                {
                                    IVolume<ushort> volume = header.Result.AsVolume<ushort>();
                                    qualityCheckDefinition.VolumeSize = DetermineVolumeSize(volume);
                                }
                                else if (header.Result.HasPrecision<float>())
                                {
                                    IVolume<float> volume = header.Result.AsVolume<float>();
                                    qualityCheckDefinition.VolumeSize = DetermineVolumeSize(volume);
                                }
                                else
                                {
                                    throw new NotSupportedException("Unsupported volume voxel type.");
                                }
                            }

                            try
                            {
                                // The match is exact and case-sensitive. A Definition other than
                                // these four strings leaves QADefinition at whatever the container
                                // or the fallback definition set.
                                switch (options.Definition)
                                {
                                    case "UK":
                                        qualityCheckDefinition.QADefinition = QADefinition.QA_HPA_RPD0653;
                                        break;

                                    case "DIN":
                                        qualityCheckDefinition.QADefinition = QADefinition.QA_DIN_6868;
                                        break;

                                    case "Evvovik":
                                        qualityCheckDefinition.QADefinition = QADefinition.QA_EVVOVIK;
                                        break;
                                        
                                    case "Cfr":
                                        qualityCheckDefinition.QADefinition = QADefinition.QA_21CFR1020;
                                        break;
                                }

                                // Likewise, a Check value other than "acceptance" or "constancy"
                                // leaves Variant and Interval unchanged.
                                switch (options.Check)
                                {
                                    case "acceptance":
                                        qualityCheckDefinition.Variant = QualityCheckVariant.AcceptanceTest;
                                        break;

                                    // Constancy from the dev container is always treated as
                                    // Interval.Yearly. For DIN this selects the annual rather than the
                                    // monthly calculation in ExecuteQualityCheck.
                                    case "constancy":
                                        qualityCheckDefinition.Variant = QualityCheckVariant.ConstancyTest;
                                        qualityCheckDefinition.Interval = Interval.Yearly;
                                        break;
                                }

                                // options.PreviousResult is passed through to the parser. The
                                // data-container verb passes null in the same position.
                                var qualityCheckOptions = parser.GetStartupOptions(qualityCheckDefinition,
                                    options.PreviousResult);

                                // A null OutputPath makes the ?. expression null, and null > 0 is
                                // false, so null and empty strings both take the else branch
                                // below.
                                if (options.OutputPath?.Length > 0)
                                {
                                    // An absolute argument replaces the container-derived path. A
                                    // relative one is placed beneath it: container path "out" with
                                    // argument "run1" gives "out/run1" (with the platform
                                    // separator). With no argument the results go to
                                    // "out/DevDPEval".
                                    if (Path.IsPathRooted(options.OutputPath))
                                    {
                                        qualityCheckOptions.OutputPath =
                                            options.OutputPath;
                                    }
                                    else
                                    {
                                        qualityCheckOptions.OutputPath =
                                            Path.Combine(qualityCheckOptions.OutputPath, options.OutputPath);
                                    }
                                }
                                else
                                {
                                    qualityCheckOptions.OutputPath = Path.Combine(
                                        qualityCheckOptions.OutputPath, "DevDPEval");
                                }

                                ExecuteQualityCheck(qualityCheckOptions, qualityCheckDefinition);

                                return StatusCode.Success.Value;
                            }
                            catch (Exception ex)
                            {
                                Log.Error(ex, "Could not parse data container or use additional arguments appropriately");
                                return StatusCode.Technical.DataContainerParserException.Value;
                            }
                        },
                        (EvvovikAcceptanceStartupOptions options) =>
                        {
                            Validate(options);

                            // The command-line verbs pass their own options object to
                            // ExecuteQualityCheck. Its runtime type then selects the matching case
                            // there.
                            QualityCheckDefinition qualityCheckDefinition = new QualityCheckDefinition()
                            {
                                QADefinition = QADefinition.QA_EVVOVIK,
                                VolumeSize = options.VolumeSize
                            };

                            ExecuteQualityCheck(options, qualityCheckDefinition);

                            return StatusCode.Success.Value;
                        },
                        (EvvovikConstancyStartupOptions options) =>
                        {
                            Validate(options);

                            // Only QADefinition and VolumeSize are set here, so Variant and
                            // Interval keep the defaults of QualityCheckDefinition.
                            QualityCheckDefinition qualityCheckDefinition = new QualityCheckDefinition()
                            {
                                QADefinition = QADefinition.QA_EVVOVIK,
                                VolumeSize = options.VolumeSize,
                            };

                            ExecuteQualityCheck(options, qualityCheckDefinition);

                            return StatusCode.Success.Value;
                        },
                        (DinAcceptanceStartupOptions options) =>
                        {
                            Validate(options);

                            QualityCheckDefinition qualityCheckDefinition = new QualityCheckDefinition()
                            {
                                QADefinition = QADefinition.QA_DIN_6868,
                                VolumeSize = options.VolumeSize
                            };

                            ExecuteQualityCheck(options, qualityCheckDefinition);

                            return StatusCode.Success.Value;
                        },
                        (DinConstancyStartupOptions options) =>
                        {
                            Validate(options);

                            // Interval is not set for this verb, so ExecuteQualityCheck takes the
                            // monthly DIN branch unless QualityCheckDefinition defaults to Yearly.
                            QualityCheckDefinition qualityCheckDefinition = new QualityCheckDefinition()
                            {
                                QADefinition = QADefinition.QA_DIN_6868,
                                VolumeSize = options.VolumeSize
                            };

                            ExecuteQualityCheck(options, qualityCheckDefinition);

                            return StatusCode.Success.Value;
                        },
                        (CfrAcceptanceStartupOptions options) =>
                        {
                            Validate(options);

                            QualityCheckDefinition qualityCheckDefinition = new QualityCheckDefinition()
                            {
                                QADefinition = QADefinition.QA_21CFR1020,
                                VolumeSize = options.VolumeSize
                            };

                            ExecuteQualityCheck(options, qualityCheckDefinition);


                            return StatusCode.Success.Value;
                        },
                        (CfrConstancyStartupOptions options) =>
                        {
                            Validate(options);

                            QualityCheckDefinition qualityCheckDefinition = new QualityCheckDefinition()
                            {
                                QADefinition = QADefinition.QA_21CFR1020,
                                VolumeSize = options.VolumeSize,
                            };

                            ExecuteQualityCheck(options, qualityCheckDefinition);

                            return StatusCode.Success.Value;
                        },
                        (UkAcceptanceStartupOptions options) =>
                        {
                            Validate(options);

                            QualityCheckDefinition qualityCheckDefinition = new QualityCheckDefinition()
                            {
                                QADefinition = QADefinition.QA_HPA_RPD0653,
                                VolumeSize = options.VolumeSize
                            };

                            ExecuteQualityCheck(options, qualityCheckDefinition);

                            return StatusCode.Success.Value;
                        },
                        (UkConstancyStartupOptions options) =>
                        {
                            Validate(options);

                            QualityCheckDefinition qualityCheckDefinition = new QualityCheckDefinition()
                            {
                                QADefinition = QADefinition.QA_HPA_RPD0653,
                                VolumeSize = options.VolumeSize
                            };

                            ExecuteQualityCheck(options, qualityCheckDefinition);

                            return StatusCode.Success.Value;
                        },
                        errors =>
                        {
                            // Any parse error produces this code. That includes a help or version
                            // request, which the CommandLineParser library reports as an error.
                            // The library's default parser has already written the message to the
                            // console.
                            return StatusCode.Technical.CommandLineParserException.Value;
                        });
            }
            catch (StatusCodeException ex)
            {
                Log.Error(ex);
                // The code carried by the exception is used, passed through ToExitCode for
                // non-Windows platforms.
                return ToExitCode(ex.Code.Value);
            }
            catch (Exception ex)
            {
                Log.Error(ex);
                // Exceptions without their own status code include AggregateException from
                // Task.WaitAll and NotSupportedException. They all map to UnknownException.
                return ToExitCode(StatusCode.Technical.UnknownException.Value);
            }
        }

        /// <summary>
        /// Outside Windows only the low byte of the exit code survives, and for the unknown
        /// exceptions (0x01000000, 0x02000000) that byte is 0, which reads as success. Such codes
        /// leave as 255 there.
        /// </summary>
        private static int ToExitCode(int statusCode)
        {
            // Example: the code 0x01000000 has a low byte of 0, so outside Windows the process
            // returns 255. A code such as 0x0100002A keeps its value because its low byte is
            // non-zero. Success passes unchanged on every platform.
            if (OperatingSystem.IsWindows() || statusCode == StatusCode.Success.Value || (statusCode & 0xFF) != 0)
            {
                return statusCode;
            }

            return 0xFF;
        }

        /// <summary>
        /// Physical extent along each axis is voxel count times voxel size, in whatever unit the
        /// voxel size uses. For example, 512 voxels of 0.2 give 102.4 on each axis, which is
        /// Vol_11x10. Every bound is exclusive, so an extent of exactly 90 or 70 matches no band.
        /// Mixed axes also match nothing and give Unused: x = 100 with y = 80 fails all three
        /// tests.
        /// </summary>
        private static VolumeSize DetermineVolumeSize<T>(IVolume<T> volume)
        {
            float xSize = volume.VolSizeX * volume.VoxelSizeX;
            float ySize = volume.VolSizeY * volume.VoxelSizeY;

            // The z extent is never considered. Only the two in-plane axes choose the size.
            if (xSize > 90 && xSize < 120 && ySize > 90 && ySize < 120)
            {
                return VolumeSize.Vol_11x10;
            }
            else if (xSize > 70 && xSize < 90 && ySize > 70 && ySize < 90)
            {
                return VolumeSize.Vol_8x8;
            }
            else if (xSize < 70 && ySize < 70)
            {
                return VolumeSize.Vol_5x5;
            }

            return VolumeSize.Unused;
        }

        /// <summary>
        /// Expects options of one of the six per-standard types; any other type throws
        /// NotSupportedException after the output folder exists. options.OutputPath must be set,
        /// because every output location is derived from it.
        /// </summary>
        private static void ExecuteQualityCheck(CommonMandatoryStartupOptions options, QualityCheckDefinition qualityCheckDefinition)
        {
            Log.Info($"Using output path '{options.OutputPath}'");

            // The progress callback only prints to the console. With no synchronization context in
            // a console process, Progress<T> posts to the thread pool, so lines can interleave
            // with the log output.
            var module = new EvaluationModuleGuard(new global::Evvovik.DPEvaluation.DPEvaluation(new Infrastructure()
            {
                Progress = new Progress<float>((progress) =>
                {
                    Console.WriteLine($"Progress: {progress}");
                })
            }));

            TiffReader tiffReader = new TiffReader(null);
            VolumeReader volumeReader = new VolumeReader(null);

            var qualityCheckResultFolder = Path.Combine(options.OutputPath, "qualityCheckResult");

            // Directory.CreateDirectory also creates any missing parents, including OutputPath
            // itself. The folder therefore exists before any reading or evaluation starts.
            if (!Directory.Exists(qualityCheckResultFolder))
            {
                Directory.CreateDirectory(qualityCheckResultFolder);
            }

            DPEvalResult result;
            switch (options)
            {
                case EvvovikAcceptanceStartupOptions evvovikStartupOptions:

                    Log.Info($"*** Start executing Evvovik acceptance test");

                    // Every read is started before any wait, so the volume and image reads run
                    // concurrently. Task.WaitAll throws an AggregateException if any read fails.
                    Task<IVolumeWithMetaData> taskReadEvvovikVolume =
                        volumeReader.ReadVolumeAsync(evvovikStartupOptions.Volumes);

                    // The Evvovik acceptance Validate requires a projection image, but options
                    // built from a data container skip Validate. Here a null image means only the
                    // volume is read, and null is passed for the projection.
                    if (evvovikStartupOptions.ProjectionImage == null)
                    {
                        Task.WaitAll(new Task[] { taskReadEvvovikVolume });

                        result = module.CalculateEvvovikAcceptanceResult(qualityCheckDefinition,
                            taskReadEvvovikVolume.Result, null);
                    }
                    else
                    {
                        Task<IProjectionInfo> taskReadEvvovikTiff =
                            tiffReader.ReadTiffImageAsync(evvovikStartupOptions.ProjectionImage);

                        Task.WaitAll(new Task[] { taskReadEvvovikVolume, taskReadEvvovikTiff });

                        result = module.CalculateEvvovikAcceptanceResult(qualityCheckDefinition,
                            taskReadEvvovikVolume.Result, taskReadEvvovikTiff.Result);
                    }

                    break;

                case EvvovikConstancyStartupOptions evvovikStartupOptions:

                    Log.Info($"*** Start executing Evvovik constancy test");

                    Task<IProjectionInfo> taskReadEvvovikTiffConstancy =
                        tiffReader.ReadTiffImageAsync(evvovikStartupOptions.ProjectionImage);

                    Task<IVolumeWithMetaData> taskReadEvvovikVolumeConstancy =
                        volumeReader.ReadVolumeAsync(evvovikStartupOptions.Volumes);

                    Task.WaitAll(new Task[] { taskReadEvvovikTiffConstancy, taskReadEvvovikVolumeConstancy });

                    result = module.CalculateEvvovikConstancyResult(qualityCheckDefinition,
                        taskReadEvvovikVolumeConstancy.Result, taskReadEvvovikTiffConstancy.Result);

                    break;

                case DinAcceptanceStartupOptions dinStartupOptions:

                    Log.Info($"*** Start executing DIN acceptance test");

                    Task<IProjectionInfo> taskReadDinTiff =
                        tiffReader.ReadTiffImageAsync(dinStartupOptions.ProjectionImage);

                    Task<IVolumeWithMetaData> taskReadDinVolume =
                        volumeReader.ReadVolumeAsync(dinStartupOptions.Volumes);

                    Task<IVolumeWithMetaData> taskReadDinRotatedVolume =
                        volumeReader.ReadVolumeAsync(dinStartupOptions.RotatedVolumes);

                    Task.WaitAll(new Task[] { taskReadDinTiff, taskReadDinVolume, taskReadDinRotatedVolume });

                    result = module.CalculateDIN6868AcceptanceResult(qualityCheckDefinition, taskReadDinVolume.Result,
                        taskReadDinRotatedVolume.Result, taskReadDinTiff.Result, dinStartupOptions.MeanMeasuredDose);

                    break;

                case DinConstancyStartupOptions dinStartupOptions:

                    Log.Info($"*** Start executing DIN constancy test");

                    Task<IProjectionInfo> taskReadDinTiffConstancy =
                        tiffReader.ReadTiffImageAsync(dinStartupOptions.ProjectionImage);

                    Task<IVolumeWithMetaData> taskReadDinVolumeConstancy =
                        volumeReader.ReadVolumeAsync(dinStartupOptions.Volumes);

                    Task<IVolumeWithMetaData> taskReadDinRotatedVolumeConstancy =
                        volumeReader.ReadVolumeAsync(dinStartupOptions.RotatedVolumes);

                    Task.WaitAll(new Task[]
                        { taskReadDinTiffConstancy, taskReadDinVolumeConstancy, taskReadDinRotatedVolumeConstancy });

                    var projection = taskReadDinTiffConstancy.Result;

                    // These result objects carry only the previous MTF50, CNR and
                    // dose-reproducibility values from the command line. Their measured fields are
                    // empty lists, zero or default. They are passed in the shape the constancy
                    // calculation takes as its parameter.
                    ModulationTransferFunctionResult mtf = new ModulationTransferFunctionResult(new List<double>(), new List<double>(),
                        new ParamBaseClass(), new ParamBaseClass(default, default, default,
                            dinStartupOptions.PreviousMtf50, 3), new RoiBaseClass(), null);

                    ContrastToNoiseRatioResult cnr = new ContrastToNoiseRatioResult(0.0d,
                        new ParamBaseClass(default, default, default, dinStartupOptions.PreviousCnr, 3));

                    global::Evvovik.DPEvaluation.DIN6868.Steps.AcceptanceStepsParam evaluationParam =
                        new global::Evvovik.DPEvaluation.DIN6868.Steps.AcceptanceStepsParam(mtf,
                            new global::Evvovik.DPEvaluation.DIN6868.Steps.DoseReproducibility.DoseReproducibilityResult(
                                0.0d,
                                new ParamBaseClass(dinStartupOptions.PreviousDoseReproducibilityValue, default, default,
                                    dinStartupOptions.PreviousDoseReproducibilityValue, 3),
                                new ParamBaseClass(0.0d, 0.0d, 0.0d, 0, 3), 
                                0.0d),
                            cnr);

                    // Interval.Yearly selects the annual calculation, which also uses the dose
                    // measurement. Every other interval uses the monthly one.
                    if (qualityCheckDefinition.Interval == Interval.Yearly)
                    {
                        // Only the annual path receives dinStartupOptions.DoseMeasurement. The
                        // monthly path gets the same volumes, projection and previous values but
                        // no dose measurement.
                        result = module.CalculateDIN6868AnnualConstancyResult(qualityCheckDefinition,
                            taskReadDinVolumeConstancy.Result, taskReadDinRotatedVolumeConstancy.Result,
                            projection, evaluationParam, dinStartupOptions.DoseMeasurement);
                    }
                    else
                    {
                        result = module.CalculateDIN6868MonthlyConstancyResult(qualityCheckDefinition,
                            taskReadDinVolumeConstancy.Result, taskReadDinRotatedVolumeConstancy.Result,
                            projection, evaluationParam);
                    }
                    break;

                case CfrAcceptanceStartupOptions cfrStartupOptions:

                    Log.Info($"*** Start executing Cfr acceptance test");

                    // The Cfr cases do not call Task.WaitAll. GetAwaiter().GetResult() blocks and
                    // rethrows the reader's own exception rather than wrapping it in an
                    // AggregateException. A StatusCodeException from the reader therefore keeps
                    // its code in Main.
                    var taskReadCfrVolume =
                        volumeReader.ReadVolumeAsync(cfrStartupOptions.Volumes).ConfigureAwait(false);

                    result = module.Calculate21CFR1020AcceptanceResult(qualityCheckDefinition, taskReadCfrVolume.GetAwaiter().GetResult());
                    break;

                case CfrConstancyStartupOptions cfrStartupOptions:

                    Log.Info($"*** Start executing Cfr constancy test");

                    var dataCfrMTFCon = volumeReader.ReadVolumeAsync(cfrStartupOptions.Volumes).ConfigureAwait(false);

                    var volumeConstancyCfr = dataCfrMTFCon.GetAwaiter().GetResult();

                    result = module.Calculate21CFR1020ConstancyResult(qualityCheckDefinition, volumeConstancyCfr);
                    
                    break;

                case UkAcceptanceStartupOptions ukStartupOptions:

                    Log.Info($"*** Start executing UK acceptance test");

                    Task<IVolumeWithMetaData> taskReadUKVolume =
                        volumeReader.ReadVolumeAsync(ukStartupOptions.Volumes);

                    Task<IVolumeWithMetaData> taskReadUKRotatedVolume =
                        volumeReader.ReadVolumeAsync(ukStartupOptions.RotatedVolumes);

                    Task.WaitAll(new Task[] { taskReadUKVolume, taskReadUKRotatedVolume });

                    result = module.CalculateUkAcceptanceResult(qualityCheckDefinition, taskReadUKVolume.Result,
                        taskReadUKRotatedVolume.Result);

                    break;

                case UkConstancyStartupOptions ukStartupOptions:

                    Log.Info($"*** Start executing UK constancy test");

                    Task<IVolumeWithMetaData> taskReadUKVolumeConstancy =
                        volumeReader.ReadVolumeAsync(ukStartupOptions.Volumes);

                    Task<IVolumeWithMetaData> taskReadUKRotatedVolumeConstancy =
                        volumeReader.ReadVolumeAsync(ukStartupOptions.RotatedVolumes);

                    Task.WaitAll(new Task[] { taskReadUKVolumeConstancy, taskReadUKRotatedVolumeConstancy });

                    // As with DIN, each UK result object carries only the previous value for its
                    // step, for MTF50, CNR, noise at three positions, uniformity means and
                    // material intensities. The uniformity result receives its three previous
                    // means a second time as a tuple.
                    global::Evvovik.DPEvaluation.UkHpaRpd065.Steps.AcceptanceStepsParam evaluationParamUK =
                        new global::Evvovik.DPEvaluation.UkHpaRpd065.Steps.AcceptanceStepsParam(
                            new ModulationTransferFunctionResult(new List<double>(), new List<double>(), new ParamBaseClass(), new ParamBaseClass(default, default, default, ukStartupOptions.PreviousMtf50, 3), new RoiBaseClass(), null), 
                            new ContrastToNoiseRatioResult(0.0d, new ParamBaseClass(default, default, default, ukStartupOptions.PreviousCnr, 3)),
                            new global::Evvovik.DPEvaluation.UkHpaRpd065.Steps.ImageNoise.ImageNoiseResult(new ParamBaseClass(default, default, default, ukStartupOptions.PreviousNoiseAboveCenter, 3),
                            new ParamBaseClass(default, default, default, ukStartupOptions.PreviousNoiseBelowCenter, 3),
                            new ParamBaseClass(default, default, default, ukStartupOptions.PreviousNoiseBottom, 3)),
                            
                            new global::Evvovik.DPEvaluation.UkHpaRpd065.Steps.Uniformity.UniformityResult(new ParamBaseClass(default, default, default, ukStartupOptions.PreviousUniformityAboveCenterMean, 3),
                            new ParamBaseClass(default, default, default, ukStartupOptions.PreviousUniformityBelowCenterMean, 3),
                            new ParamBaseClass(default, default, default, ukStartupOptions.PreviousUniformityBottomMean, 3),
                            (ukStartupOptions.PreviousUniformityAboveCenterMean, ukStartupOptions.PreviousUniformityBelowCenterMean, ukStartupOptions.PreviousUniformityBottomMean)),
                            
                            new global::Evvovik.DPEvaluation.UkHpaRpd065.Steps.MaterialIntensity.MaterialIntensityResult(new ParamBaseClass(default, default, default, ukStartupOptions.PreviousMaterialAir, 3),
                            new ParamBaseClass(default, default, default, ukStartupOptions.PreviousMaterialPMMA, 3),
                            new ParamBaseClass(default, default, default, ukStartupOptions.PreviousMaterialPVC, 3)));

                    result = module.CalculateUkConstancyResult(qualityCheckDefinition,
                        taskReadUKVolumeConstancy.Result, taskReadUKRotatedVolumeConstancy.Result,
                        evaluationParamUK);

                    break;

                default:
                    // Reached only for an options type outside the six cases above. By this point
                    // the output folder has already been created.
                    throw new NotSupportedException($"Unsupported startup options type '{options.GetType().Name}'.");
            }

            // The writer uses options.OutputPath. The TIFF is written before the result, and each
            // Wait() blocks until its write finishes; a failure surfaces as an AggregateException.
            DataContainerWriter dataContainerWriter = new DataContainerWriter(options.OutputPath);

            dataContainerWriter.WriteTiff(result.TifImageBytes).Wait();
            dataContainerWriter.WriteDpEvalResult(result).Wait();

            // Only the first byte of the TIFF data is logged, or "null"/"empty" when there is
            // none. The full image goes only to the file written above.
            if (result.TifImageBytes != null && result.TifImageBytes.Length != 0)
            {
                Log.Info($"Result: {result.TifImageBytes[0]}");
            }
            else
            {
                Log.Info($"Result: " + (result.TifImageBytes == null
                    ? "null"
                    : "empty"));
            }

            Log.Info("That's all, folks!");
        }

        /// <summary>
        /// Builds a DIN 6868 definition for a 3D, 8x8 volume and a device with one generic 3D
        /// technology, then asks InformationalModule for the exposure configuration. The result is
        /// XML-serialized to out.xml in the temp folder. File.Create overwrites any existing file
        /// there.
        /// </summary>
        private static void TestInfoModule()
        {
            InformationalModule infoModule = new InformationalModule();

            QualityCheckDefinition qualityCheckDefinition = new QualityCheckDefinition()
            {
                QADefinition = QADefinition.QA_DIN_6868,
                Modality = ModalityType.THREEDEE,
                VolumeSize = VolumeSize.Vol_8x8
            };

            var caps = new Acquisition.Common.Defines.DeviceCaps()
            {
                TechnologyList = new List<Acquisition.Common.Defines.DeviceTechnology>()
                {
                    new Acquisition.Common.Defines.DeviceTechnology()
                    {
                        TechnologyDesc = Acquisition.Common.Defines.DEVICE_TECHNOLOGY_DESCRIPTION.P2K_VOL3D_TECHNOLOGY_GENERIC
                    }
                }
            };
            var device = new Acquisition.Common.Defines.Device()
            {
                DeviceCaps = caps
            };

            Phobos.DPInformation.Types.AcqSrvConfiguration exposureConfiguration = infoModule.GetExposureInformation(qualityCheckDefinition, device);

            using (FileStream file = File.Create(Path.Combine(Path.GetTempPath(), "out.xml")))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(exposureConfiguration.GetType());
                xmlSerializer.Serialize(file, exposureConfiguration);
            }
        }

        /// <summary>
        /// Passes the options straight to their WriteText method and adds nothing.
        /// </summary>
        private static void WriteText(FileFormatsStartupOptions options)
        {
            options.WriteText();
        }

        /// <summary>
        /// Each Validate overload checks its fields in order, and the first failure throws
        /// StartupOptionsException. The exception leaves the verb lambda and reaches Main's catch
        /// blocks. Overload resolution picks the overload from the static type of the argument.
        /// </summary>
        private static void Validate(EvvovikAcceptanceStartupOptions options)
        {
            if (options == null)
            {
                throw new StartupOptionsException(
                    "Invalid evvovik acceptance test startup options: cannot be null");
            }
            // Count() enumerates the sequence, so an empty list is rejected the same way as a null
            // one.
            if (options.Volumes == null || options.Volumes.Count() == 0)
            {
                throw new StartupOptionsException(
                    "Invalid evvovik acceptance test startup options: at least 1 volume path must be specified");
            }
            if (string.IsNullOrEmpty(options.ProjectionImage))
            {
                throw new StartupOptionsException(
                    "Invalid evvovik acceptance test startup options: projection image path cannot be null or empty");
            }
            if (string.IsNullOrEmpty(options.OutputPath))
            {
                throw new StartupOptionsException(
                    "Invalid evvovik acceptance test startup options: output path cannot be null or empty");
            }
            if (options.VolumeSize == VolumeSize.Unused)
            {
                throw new StartupOptionsException(
                    "Invalid evvovik acceptance test startup options: volume size cannot be unused");
            }
        }

        private static void Validate(EvvovikConstancyStartupOptions options)
        {
            if (options == null)
            {
                throw new StartupOptionsException(
                    "Invalid evvovik constancy test startup options: cannot be null");
            }
            if (options.Volumes == null || options.Volumes.Count() == 0)
            {
                throw new StartupOptionsException(
                    "Invalid evvovik constancy test startup options: at least 1 volume path must be specified");
            }
            if (string.IsNullOrEmpty(options.ProjectionImage))
            {
                throw new StartupOptionsException(
                    "Invalid evvovik constancy test startup options: projection image path cannot be null or empty");
            }
            if (string.IsNullOrEmpty(options.OutputPath))
            {
                throw new StartupOptionsException(
                    "Invalid evvovik constancy test startup options: output path cannot be null or empty");
            }
            if (options.VolumeSize == VolumeSize.Unused)
            {
                throw new StartupOptionsException(
                    "Invalid evvovik constancy test startup options: volume size cannot be unused");
            }
        }

        /// <summary>
        /// For DIN only the rotated volume paths, output path and volume size are checked here.
        /// Volumes and ProjectionImage are passed to the readers unchecked.
        /// </summary>
        private static void Validate(DinAcceptanceStartupOptions options)
        {
            if (options == null)
            {
                throw new StartupOptionsException(
                    "Invalid DIN6868 acceptance test startup options: cannot be null");
            }
            if (options.RotatedVolumes == null || options.RotatedVolumes.Count() == 0)
            {
                throw new StartupOptionsException(
                    "Invalid DIN6868 acceptance test startup options: at least 1 rotated volume path must be specified");
            }
            if (string.IsNullOrEmpty(options.OutputPath))
            {
                throw new StartupOptionsException(
                    "Invalid DIN6868 acceptance test startup options: output path cannot be null or empty");
            }
            if (options.VolumeSize == VolumeSize.Unused)
            {
                throw new StartupOptionsException(
                    "Invalid DIN6868 acceptance test startup options: volume size cannot be unused");
            }
        }

        private static void Validate(DinConstancyStartupOptions options)
        {
            if (options == null)
            {
                throw new StartupOptionsException(
                    "Invalid DIN6868 constancy test startup options: cannot be null");
            }
            if (options.RotatedVolumes == null || options.RotatedVolumes.Count() == 0)
            {
                throw new StartupOptionsException(
                    "Invalid DIN6868 constancy test startup options: at least 1 rotated volume path must be specified");
            }
            if (string.IsNullOrEmpty(options.OutputPath))
            {
                throw new StartupOptionsException(
                    "Invalid DIN6868 constancy test startup options: output path cannot be null or empty");
            }
            if (options.VolumeSize == VolumeSize.Unused)
            {
                throw new StartupOptionsException(
                    "Invalid DIN6868 constancy test startup options: volume size cannot be unused");
            }
        }

        /// <summary>
        /// The Cfr checks need at least one volume path, an output path and a volume size other
        /// than Unused. No projection image or rotated volume is involved in these cases.
        /// </summary>
        private static void Validate(CfrAcceptanceStartupOptions options)
        {
            if (options == null)
            {
                throw new StartupOptionsException(
                    "Invalid 21CFR1020 acceptance test startup options: cannot be null");
            }
            if (options.Volumes == null || options.Volumes.Count() == 0)
            {
                throw new StartupOptionsException(
                    "Invalid 21CFR1020 acceptance test startup options: at least 1 volume path must be specified");
            }
            if (string.IsNullOrEmpty(options.OutputPath))
            {
                throw new StartupOptionsException(
                    "Invalid 21CFR1020 acceptance test startup options: output path cannot be null or empty");
            }
            if (options.VolumeSize == VolumeSize.Unused)
            {
                throw new StartupOptionsException(
                    "Invalid 21CFR1020 acceptance test startup options: volume size cannot be unused");
            }
        }

        private static void Validate(CfrConstancyStartupOptions options)
        {
            if (options == null)
            {
                throw new StartupOptionsException(
                    "Invalid 21CFR1020 constancy test startup options: cannot be null");
            }
            if (options.Volumes == null || options.Volumes.Count() == 0)
            {
                throw new StartupOptionsException(
                    "Invalid 21CFR1020 constancy test startup options: at least 1 volume path must be specified");
            }
            if (string.IsNullOrEmpty(options.OutputPath))
            {
                throw new StartupOptionsException(
                    "Invalid 21CFR1020 constancy test startup options: output path cannot be null or empty");
            }
            if (options.VolumeSize == VolumeSize.Unused)
            {
                throw new StartupOptionsException(
                    "Invalid 21CFR1020 constancy test startup options: volume size cannot be unused");
            }
        }

        /// <summary>
        /// The UK overloads check the same fields as the DIN ones: rotated volumes, output path and
        /// volume size.
        /// </summary>
        private static void Validate(UkAcceptanceStartupOptions options)
        {
            if (options == null)
            {
                throw new StartupOptionsException(
                    "Invalid UK HPA-RPD-065 acceptance test startup options: cannot be null");
            }
            if (options.RotatedVolumes == null || options.RotatedVolumes.Count() == 0)
            {
                throw new StartupOptionsException(
                    "Invalid UK HPA-RPD-065 acceptance test startup options: at least 1 rotated volume path must be specified");
            }
            if (string.IsNullOrEmpty(options.OutputPath))
            {
                throw new StartupOptionsException(
                    "Invalid UK HPA-RPD-0656 acceptance test startup options: output path cannot be null or empty");
            }
            if (options.VolumeSize == VolumeSize.Unused)
            {
                throw new StartupOptionsException(
                    "Invalid UK HPA-RPD-065 acceptance test startup options: volume size cannot be unused");
            }
        }

        private static void Validate(UkConstancyStartupOptions options)
        {
            if (options == null)
            {
                throw new StartupOptionsException(
                    "Invalid UK HPA-RPD-065 constancy test startup options: cannot be null");
            }
            if (options.RotatedVolumes == null || options.RotatedVolumes.Count() == 0)
            {
                throw new StartupOptionsException(
                    "Invalid UK HPA-RPD-065 constancy test startup options: at least 1 rotated volume path must be specified");
            }
            if (string.IsNullOrEmpty(options.OutputPath))
            {
                throw new StartupOptionsException(
                    "Invalid UK HPA-RPD-0656 constancy test startup options: output path cannot be null or empty");
            }
            if (options.VolumeSize == VolumeSize.Unused)
            {
                throw new StartupOptionsException(
                    "Invalid UK HPA-RPD-065 constancy test startup options: volume size cannot be unused");
            }
        }

        /// <summary>
        /// Only the presence of at least one container path is checked. Output path and volume size
        /// come later from the container through DataContainerParser.
        /// </summary>
        private static void Validate(DataContainerStartupOptions options)
        {
            if (options == null)
            {
                throw new StartupOptionsException("Invalid data container startup options: cannot be null");
            }
            if (options.DataContainerPaths == null || options.DataContainerPaths.Count() == 0)
            {
                throw new StartupOptionsException(
                    "Invalid data container startup options: at least 1 data container path must be specified");
            }
        }

        /// <summary>
        /// Performs the same checks as the data-container overload. Definition, Check and
        /// OutputPath are optional for the dev verb, and unmatched values leave the definition as
        /// parsed.
        /// </summary>
        private static void Validate(DevContainerStartupOptions options)
        {
            if (options == null)
            {
                throw new StartupOptionsException("Invalid data container startup options: cannot be null");
            }
            if (options.DataContainerPaths == null || options.DataContainerPaths.Count() == 0)
            {
                throw new StartupOptionsException(
                    "Invalid data container startup options: at least 1 data container path must be specified");
            }
        }
    }
}
