using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

using Evvovik.DPEvaluation.Common.Logging;

namespace Evvovik.DPEvaluation.Shared.IO
{
    /// <summary>
    /// Parses a MetaImage (.mhd) text header into properties. Every key that is missing falls back
    /// to a default and a log message.
    /// </summary>
    public class MhdHeader
    {
        #region Public Properties

        // Whether the pixel data is in LSB (Intel) format or MSB (Motorola, AMD, 68k, PPC) format
        public bool DataByteOrderIsIntelLSB
        {
            get;
            set;
        }

        // The post-processing sample position - translation applied
        public double[] CenterOfRotation
        {
            get;
            set;
        }

        // The number of pixels per row of the frame
        public int FrameWidth
        {
            get;
            set;
        }

        // The number of rows per frame
        public int FrameHeight
        {
            get;
            set;
        }

        // The number of frames in the current .raw file
        public int FrameDepth
        {
            get;
            set;
        }

        // The number of frames in the original file.
        public int NumberOfFramesInFile
        {
            get;
            set;
        }

        // The path to the image file.
        public string ElementDataFile
        {
            get;
            set;
        }

        // The size of a pixel in cm, whereby ElementSize[0] = ElementSize[1]. (Only square pixels allowed.)
        public float PixelSizeX
        {
            get;
            set;
        }

        // The size of a pixel in cm, whereby ElementSize[0] = ElementSize[1]. (Only square pixels allowed.)
        public float PixelSizeY
        {
            get;
            set;
        }

        // The size of a voxel in cm, whereby ElementSpacing[0] = ElementSpacing[1] and real spacings in cm are at steps of: ElementSpacing[2] / ElementSpacing[3]. (Only square voxels, and acutal spacings at ratios allowed.)
        public float VoxelSizeX
        {
            get;
            set;
        }

        // The size of a voxel in cm, whereby ElementSpacing[0] = ElementSpacing[1] and real spacings in cm are at steps of: ElementSpacing[2] / ElementSpacing[3]. (Only square voxels, and acutal spacings at ratios allowed.)
        public float VoxelSizeY
        {
            get;
            set;
        }

        // The size of a voxel in cm, whereby ElementSpacing[0] = ElementSpacing[1] and real spacings in cm are at steps of: ElementSpacing[2] / ElementSpacing[3]. (Only square voxels, and acutal spacings at ratios allowed.)
        public float VoxelSizeZ
        {
            get;
            set;
        }

        // The pixel data type expressed in bit depth
        public int BitDepth
        {
            get;
            set;
        }

        // The data origin to use when post-processing the data, given as a MAJOR_AXIS, MIDDLE_AXIS, MINOR_AXIS VCS (Volume-Coordinates-System) origin offset in cm, in NRRD three values only supported: dim (Dimension of data).
        public double[] Origin
        {
            get;
            set;
        }

        // The z-position of the row-column plane containing the FH and SH points in CAR in mm.
        public float StructureElementZPosMM
        {
            get;
            set;
        }

        // The z-offset of the row-column plane containing the FH and SH points in CAR in mm.
        public float StructureOffset
        {
            get;
            set;
        }

        public string ElementType
        {
            get;
            set;
        }

        #endregion


        #region Private Functions

        private void SetBitDepth(string elementType)
        {
            switch (elementType)
            {
                case "MET_UCHAR":
                case "MET_CHAR":
                    BitDepth = 8;
                    break;
                case "MET_USHORT":
                case "MET_SHORT":
                    BitDepth = 16;
                    break;
                case "MET_UINT":
                case "MET_INT":
                case "MET_FLOAT":
                    BitDepth = 32;
                    break;
                case "MET_ULONG_LONG":
                case "MET_LONG_LONG":
                case "MET_DOUBLE":
                    BitDepth = 64;
                    break;
            }
        }

        /// <summary>
        /// -9999 and -1 mark a field that was never read. Read replaces them with defaults after
        /// parsing, so these sentinel values must not be changed independently of those checks.
        /// </summary>
        private MhdHeader(ILoggingService<MhdHeader> log = null)
        {
            Log = log ?? new LoggingService<MhdHeader>();
            DataByteOrderIsIntelLSB = true;
            CenterOfRotation = new double[3];
            CenterOfRotation = CenterOfRotation.Select(i => -9999d).ToArray();
            FrameWidth = -1;
            FrameHeight = -1;
            FrameDepth = -1;
            NumberOfFramesInFile = -1;
            ElementDataFile = null;
            PixelSizeX = -9999F;
            PixelSizeY = -9999F;
            VoxelSizeX = -9999F;
            VoxelSizeY = -9999F;
            VoxelSizeZ = -9999F;
            ElementType = null;
            BitDepth = -1;
            Origin = new double[3];
            Origin = Origin.Select(i => -9999d).ToArray();
            StructureElementZPosMM = -9999F;
            StructureOffset = -9999F;
        }

        #endregion


        #region Public Functions

        public MhdHeader(Stream s, ILoggingService<MhdHeader> log = null) : this(log)
        {
            Read(s);
        }

        public MhdHeader(byte[] buffer, ILoggingService<MhdHeader> log = null) : this(log)
        {
            using (var s = new System.IO.MemoryStream(buffer))
            {
                Read(s);
            }
        }

        private ILoggingService<MhdHeader> Log { get; }

        public void Write(Stream s)
        {
        }

        public void Read(Stream s)
        {
            // Each non-empty line is split at '=' and both sides have commas removed. A line
            // without '=' throws IndexOutOfRangeException. Anything after a second '=' is dropped.
            foreach (var mhdLine in new StreamReader(s, Encoding.UTF8).ReadToEnd().Split(new[] { "\n" }, StringSplitOptions.None).Where(x => !string.IsNullOrEmpty(x.TrimEnd('\r'))).ToArray())
            {
                var keyAndValueSplit = mhdLine.Split('=');
                var key = keyAndValueSplit[0].Trim(' ', '\r', '\n');
                key = key.Replace(",", "");
                var value = keyAndValueSplit[1].Trim(' ', '\r', '\n');
                value = value.Replace(",", "");

                switch (key)
                {
                    case "BinaryDataByteOrderMSB":
                    case "ElementByteOrderMSB":
                        // The header stores MSB, and the property stores LSB, so the parsed value
                        // is inverted.
                        DataByteOrderIsIntelLSB = !bool.Parse(value);
                        break;
                    case "CenterOfRotation":
                        {
                            var valuesSplit = value.Split(' ');
                            CenterOfRotation[0] = double.Parse(valuesSplit[0], CultureInfo.InvariantCulture);
                            CenterOfRotation[1] = double.Parse(valuesSplit[1], CultureInfo.InvariantCulture);
                            CenterOfRotation[2] = double.Parse(valuesSplit[2], CultureInfo.InvariantCulture);
                        }

                        break;
                    case "DimSize":
                        {
                            var valuesSplit = value.Split(' ');
                            // With two sizes a single frame is assumed. With three, the third size
                            // is both the frame count and the depth. int.Parse here uses the
                            // current culture.
                            NumberOfFramesInFile = valuesSplit.Length == 3 ? int.Parse(valuesSplit[2]) : 1;
                            FrameWidth = int.Parse(valuesSplit[0]);
                            FrameHeight = int.Parse(valuesSplit[1]);
                            FrameDepth = NumberOfFramesInFile;
                        }

                        break;
                    case "ElementDataFile":
                        ElementDataFile = value;
                        break;
                    case "ElementSize":
                        {
                            var valuesSplit = value.Split(' ');
                            PixelSizeX = float.Parse(valuesSplit[0], CultureInfo.InvariantCulture);
                            PixelSizeY = float.Parse(valuesSplit[1], CultureInfo.InvariantCulture);
                        }

                        break;
                    case "ElementSpacing":
                        {
                            var valuesSplit = value.Split(' ');
                            VoxelSizeX = float.Parse(valuesSplit[0], CultureInfo.InvariantCulture);
                            VoxelSizeY = float.Parse(valuesSplit[1], CultureInfo.InvariantCulture);
                            VoxelSizeZ = float.Parse(valuesSplit[2], CultureInfo.InvariantCulture);
                        }

                        break;
                    case "ElementType":
                        ElementType = value;
                        SetBitDepth(ElementType);
                        break;
                    case "Offset":
                        {
                            var valuesSplit = value.Split(' ');
                            // Offset values fill Origin from index 0. More than three values
                            // throw.
                            for (var i = 0; i < valuesSplit.Length; i++)
                            {
                                Origin[i] = double.Parse(valuesSplit[i], CultureInfo.InvariantCulture);
                            }
                        }

                        break;
                    case "StructureElementZPosMM":
                        StructureElementZPosMM = float.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    case "StructureOffset":
                        StructureOffset = float.Parse(value, CultureInfo.InvariantCulture);
                        break;
                    case "ObjectType":
                    case "AnatomicalOrientation":
                    case "BinaryData":
                    case "CompressedData":
                    case "ElementNumberOfChannels":
                    case "TransformMatrix":
                        break; // ignore these
                    // Only 3-D headers are accepted. Any other NDims throws
                    // NotImplementedException.
                    case "NDims":
                        {
                            var ndims = int.Parse(value);
                            if (ndims != 3)
                            {
                                throw (new NotImplementedException("[MhdHeader::Read] Cannot handle anything other than 3 dimensions!"));
                            }
                        }

                        break;
                    // Unknown keys are logged and skipped, not rejected.
                    default:
                        Log.Warning("WARNING: Parameter " + key + " in .mhd file NOT regocnized. Ignoring...");
                        break;
                }
            }

            // If any component is still the sentinel, all three components are reset to 0,
            // including those that were read.
            if (CenterOfRotation.Contains(-9999))
            {
                CenterOfRotation = CenterOfRotation.Select(i => 0.0).ToArray();
                Log.Warning("WARNING: Not all or no CenterOfRotation parameters in .mhd defined. Using [0.0, 0.0, 0.0].");
            }

            // A missing DimSize becomes 0×0 with one frame, logged as an error and not thrown, so
            // the caller gets an empty image size.
            if (NumberOfFramesInFile < 0 || FrameWidth < 0 || FrameHeight < 0 || FrameDepth < 0)
            {
                NumberOfFramesInFile = 1;
                FrameWidth = 0;
                FrameHeight = 0;
                FrameDepth = NumberOfFramesInFile;
                Log.Error($"ERROR: Not all or no DimSize parameters in .mhd defined. Using [{FrameWidth} {FrameHeight} {FrameDepth}].");
            }

            // A missing ElementSize or ElementSpacing defaults to 0.2 on every axis. A partial set
            // is overwritten completely.
            if (-9999 == PixelSizeX || -9999 == PixelSizeY)
            {
                PixelSizeX = 0.2F;
                PixelSizeY = 0.2F;
                Log.Warning($"WARNING: Not all or no ElementSize parameters in .mhd defined. Using [{PixelSizeX} {PixelSizeY}].");
            }

            if (-9999 == VoxelSizeX || -9999 == VoxelSizeY || -9999 == VoxelSizeZ)
            {
                VoxelSizeX = 0.2F;
                VoxelSizeY = 0.2F;
                VoxelSizeZ = 0.2F;
                Log.Warning($"WARNING: Not all or no ElementSpacing parameters in .mhd defined. Using [{VoxelSizeX} {VoxelSizeY} {VoxelSizeZ}].");
            }

            // BitDepth also stays negative for an ElementType missing from SetBitDepth, and then
            // it becomes 16 even though the ElementType text is kept.
            if (BitDepth < 0)
            {
                BitDepth = 16;
                Log.Warning("WARNING: No ElementType parameter in .mhd defined. Using MET_USHORT (= 16 bits per pixel).");
            }

            if (Origin.Contains(-9999))
            {
                Origin[0] = 0;
                Origin[1] = 0;
                Origin[2] = 0;
                Log.Warning($"WARNING: Not all or no Offset parameters in .mhd defined. Using [{Origin[0]} {Origin[1]} {Origin[2]}].");
            }

            if (-9999 == StructureElementZPosMM)
            {
                StructureElementZPosMM = 0.0F;
                Log.Warning("WARNING: No StructureElementZPosMM parameter in .mhd defined. Using 0.0.");
            }

            if (-9999 == StructureOffset)
            {
                StructureOffset = 0;
                Log.Warning("WARNING: No StructureOffset parameter in .mhd defined. Using 0.");
            }

            Log.Info("Parameters found in .mhd file (or assigned default values):");
            Log.Info("");
            Log.Info($"DimSize = {FrameWidth} {FrameHeight} {FrameDepth}");
            Log.Info($"Offset = {Origin[0]} {Origin[1]} {Origin[2]}");
            Log.Info($"ElementSize = {PixelSizeX} {PixelSizeY}");
            Log.Info($"ElementSpacing = {VoxelSizeX} {VoxelSizeY} {VoxelSizeZ}");
            Log.Info("ElementType = " + ElementType);
            Log.Info($"BinaryDataByteOrderMSB = {!DataByteOrderIsIntelLSB}");
            Log.Info($"CenterOfRotation = {CenterOfRotation[0]} {CenterOfRotation[1]} {CenterOfRotation[2]}");
            Log.Info($"StructureElementZPosMM = {StructureElementZPosMM}");
            Log.Info($"StructureOffset = {StructureOffset}");
            Log.Info("ElementDataFile = " + ElementDataFile);
            Log.Info("");
            Log.Info("(All other parameters are ignored!)");
            Log.Info("");
        }

        #endregion
    }
}
