/*
 * Loads a 3D volume from .sim files or a single .mhd file and returns it with selected acquisition
 * metadata attached. ReadVolumeAsync checks the paths, then on a thread-pool task picks a reader
 * by the shared file extension. It finds the bit depth and chooses ushort storage for 12 or 16
 * bits or float for 32 bits. The matching ReadVolume builds a Volume<T> from the reader's
 * reference metadata block, copies metadata into the VolumeWithMetaData, then fills one axial
 * slice per part after checking that each part's size agrees. Missing size or voxel information
 * raises InvalidArgumentException, while missing optional values are simply not stored.
 */
using Evvovik.Acquisition.Common.Defines.Exceptions;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.Acquisition.Common.Utils;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common.Logging;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.XPath;

namespace Evvovik.DPEvaluation.Shared.IO
{
    /// <summary>
    /// Holds no state besides the logger.
    /// </summary>
    public sealed class VolumeReader : IVolumeReader
    {
        public VolumeReader(ILoggingService<VolumeReader> log = null)
        {
            Log = log ?? new LoggingService<VolumeReader>();
        }


        private ILoggingService<VolumeReader> Log { get; }
        /// <inheritdoc />
        public Task<IVolumeWithMetaData> ReadVolumeAsync(IEnumerable<string> paths)
        {
            // These checks run before Task.Run, so a null or empty collection throws directly from
            // the call instead of faulting the returned task.
            if (paths == null)
            {
                throw new ArgumentNullException(nameof(paths));
            }

            if (!paths.Any())
            {
                throw new ArgumentException("The path collection must contain at least one element", nameof(paths));
            }

            // paths is enumerated several times (extension check, reading, counting), so every
            // pass must yield the same names.
            return Task.Run(() =>
            {
                // All files must share one extension; .tif and .tiff pass that check but fall
                // through to the unsupported-extension exception below.
                string fileExtention = GetFileExtention(paths);

                if (fileExtention == ".sim")
                {
                    // All .sim files are read into one byte array, and SIMReaderLight works on
                    // that blob as a set of parts.
                    SIMReaderLight simReader = new SIMReaderLight(ReadVolumeSlices(paths));

                    int bitDepth = ExtractBitDepth(simReader);

                    switch (bitDepth)
                    {
                        // 12-bit samples occupy two bytes, so they are read exactly like 16-bit
                        // data into ushort elements.
                        case 12:
                        case 16:
                            return ReadVolume<ushort>(simReader, 16);
                        case 32:
                            return ReadVolume<float>(simReader, 32);
                        default:
                            throw new ArgumentException($"Unsupported bit depth of {bitDepth} detected.",
                                "volumeBlob");
                    }
                }
                else if (fileExtention == ".mhd")
                {
                    // Only a single .mhd path is supported; more than one ends in
                    // NotImplementedException.
                    if (paths.Count() != 1)
                    {
                        throw new NotImplementedException(
                            "Number of filenames other than == 1 not implemented yet for MhdReader!");
                    }

                    MhdReader mhdReader = new MhdReader(paths.FirstOrDefault(), null);

                    int bitDepth = ExtractBitDepth(mhdReader);

                    switch (bitDepth)
                    {
                        case 12:
                        case 16:
                            return ReadVolume<ushort>(mhdReader, 16);
                        case 32:
                            return ReadVolume<float>(mhdReader, 32);
                        default:
                            throw new NotImplementedException($"[MhdReader] bitDepth {bitDepth} NOT implemented!");
                    }
                }
                else
                {
                    throw new ArgumentException("Unsupported file extension \"" + fileExtention + "\" detected.");
                }
            });
        }

        /// <summary>
        /// T must match bitDepth (ushort with 16, float with 32) so that bitDepth / 8 equals the
        /// element size. Then each part's byte length equals width × height elements and BlockCopy
        /// fills the slice array exactly.
        /// </summary>
        private IVolumeWithMetaData ReadVolume<T>(SIMReaderLight simReader, int bitDepth)
        {
            int partCount = simReader.GetPartCount();

            if (partCount <= 0)
            {
                throw new ArgumentException(@"Volume is empty", nameof(simReader));
            }

            // The parameterless metadata block supplies the reference size, voxel size and origin;
            // every part below must report the same size.
            XElement metaData = simReader.GetMetaDataBlock();
            var (width, height, depth) = ExtractVolumeSize(metaData);
            var (voxelSizeX, voxelSizeY, voxelSizeZ) = ExtractVoxelSize(metaData);
            double[] origin = ExtractOrigin(metaData);

            Volume<T> volume = new Volume<T>(width, height, depth)
            {
                Origin = origin,
                VoxelSizeX = voxelSizeX,
                VoxelSizeY = voxelSizeY,
                VoxelSizeZ = voxelSizeZ
            };

            VolumeWithMetaData volumeWithMetaData = new VolumeWithMetaData(volume);

            // Metadata comes from the reader's global and reference blocks, not from individual
            // parts.
            ReadAndSetMetadata(ref volumeWithMetaData, simReader);

            for (int iter = 0; iter < partCount; ++iter)
            {
                metaData = simReader.GetMetaDataBlock(iter);
                var (thisWidth, thisHeight, thisDepth) = ExtractVolumeSize(metaData);

                // Width, height and depth are all compared, so a part whose metadata reports a
                // different depth is rejected as well.
                if (thisWidth != width || thisHeight != height || thisDepth != depth)
                {
                    throw new ArgumentException(@"Volumesize is not consistent", nameof(simReader));
                }

                ImageContainer imageContainer = simReader.GetPart(iter);

                // E.g. 512 × 512 at 16 bits must be exactly 524288 bytes; anything longer or
                // shorter throws.
                if (imageContainer.PixelData.Length != thisWidth * thisHeight * bitDepth / 8)
                {
                    throw new ArgumentException(@"Pixel data does not match volume size", nameof(simReader));
                }

                // For that example the array holds 262144 ushort values.
                T[] data = new T[thisWidth * thisHeight];
                Buffer.BlockCopy(imageContainer.PixelData, 0, data, 0, imageContainer.PixelData.Length);

                VolumeSlice<T> volumeSlice =
                    new VolumeSlice<T>(thisWidth, thisHeight, data, iter, VolumeSliceOrientation.Axial);

                // The part index is used as the slice index, so slices are placed in the order the
                // reader returns its parts.
                volume.SetSlice(iter, volumeSlice);
            }

            return volumeWithMetaData;
        }

        /// <summary>
        /// Same steps as the SIMReaderLight overload, applied to an MhdReader.
        /// </summary>
        private IVolumeWithMetaData ReadVolume<T>(MhdReader mhdReader, int bitDepth)
        {
            int partCount = mhdReader.GetPartCount();

            if (partCount <= 0)
            {
                throw new ArgumentException(@"Volume is empty", nameof(mhdReader));
            }

            XElement metaData = mhdReader.GetMetaDataBlock();
            var (width, height, depth) = ExtractVolumeSize(metaData);
            var (voxelSizeX, voxelSizeY, voxelSizeZ) = ExtractVoxelSize(metaData);
            double[] origin = ExtractOrigin(metaData);

            Volume<T> volume = new Volume<T>(width, height, depth)
            {
                Origin = origin,
                VoxelSizeX = voxelSizeX,
                VoxelSizeY = voxelSizeY,
                VoxelSizeZ = voxelSizeZ
            };

            VolumeWithMetaData volumeWithMetaData = new VolumeWithMetaData(volume);

            ReadAndSetMetadata(ref volumeWithMetaData, mhdReader);

            for (short iter = 0; iter < partCount; ++iter)
            {
                metaData = mhdReader.GetMetaDataBlock(iter);
                var (thisWidth, thisHeight, thisDepth) = ExtractVolumeSize(metaData);

                if (thisWidth != width || thisHeight != height || thisDepth != depth)
                {
                    throw new ArgumentException(@"Volumesize is not consistent", nameof(mhdReader));
                }

                ImageContainer imageContainer = mhdReader.GetPart(iter);

                if (imageContainer.PixelData.Length != thisWidth * thisHeight * bitDepth / 8)
                {
                    throw new ArgumentException(@"Pixel data does not match volume size", nameof(mhdReader));
                }

                T[] data = new T[thisWidth * thisHeight];
                Buffer.BlockCopy(imageContainer.PixelData, 0, data, 0, imageContainer.PixelData.Length);

                VolumeSlice<T> volumeSlice =
                    new VolumeSlice<T>(thisWidth, thisHeight, data, iter, VolumeSliceOrientation.Axial);

                volume.SetSlice(iter, volumeSlice);
            }

            return volumeWithMetaData;
        }

        /// <summary>
        /// One file is returned as read; several are concatenated into one buffer in sorted name
        /// order.
        /// </summary>
        private byte[] ReadVolumeSlices(IEnumerable<string> filenames)
        {
            if (filenames.Count() == 1)
            {
                return ReadSingleVolume(filenames.First());
            }

            using (MemoryStream memory = new MemoryStream())
            {
                // OrderBy uses the default culture-aware string comparison, so "vol10.sim" comes
                // before "vol2.sim"; the names have to sort in the intended part order.
                IEnumerable<string> orderedFileNames = filenames.OrderBy(name => name);
                foreach (string filename in orderedFileNames)
                {
                    using (FileStream fileReader = new FileStream(
                               filename,
                               FileMode.Open,
                               FileAccess.Read,
                               FileShare.Read,
                               4096,
                               FileOptions.Asynchronous | FileOptions.SequentialScan))
                    {
                        fileReader.CopyTo(memory);
                    }
                }

                return memory.ToArray();
            }
        }

        private byte[] ReadSingleVolume(string filename)
        {
            return File.ReadAllBytes(filename);
        }

        /// <summary>
        /// Copies known values from the global metadata block and the reference part block into the
        /// volume's metadata cache under fixed keys. A value that is missing or cannot be parsed is
        /// left out rather than stored as a default.
        /// </summary>
        private void ReadAndSetMetadata(ref VolumeWithMetaData volume, SIMReaderLight simReader)
        {
            XElement globalMetaData = simReader.GetGlobalMetaDataXElementBlock();
            XElement globalPartMetaData = simReader.GetMetaDataBlock();

            var stZPos = ExtractNumericMetadata(globalMetaData, "QualityCheck3D_ZPosMM_StructureElement");

            if (stZPos != null)
            {
                volume.AddMetaData("QualityCheck3D_ZPosMM_StructureElement", stZPos.Value);
            }

            var takeTime = ExtractTimeMetadata(globalMetaData, "TakeTime");

            if (takeTime != null)
            {
                volume.AddMetaData("TakeTime", takeTime.Value);
            }

            var deviceSWVersion =
                ExtractNumericMetadata(globalPartMetaData, "Device_SWVersionDevice");

            if (deviceSWVersion != null)
            {
                volume.AddMetaData("Device_SWVersionDevice",
                    deviceSWVersion.Value);
            }

            var deviceSWRevision =
                ExtractNumericMetadata(globalPartMetaData, "Device_SWRevisionDevice");

            if (deviceSWRevision != null)
            {
                volume.AddMetaData("Device_SWRevisionDevice",
                    deviceSWRevision.Value);
            }

            // The full version string is preferred, and the short version is used only when the
            // full one is missing. Either is stored with a fixed product prefix.
            string imageProcessingSoftwareFullVersion =
                ExtractTextMetadata(globalPartMetaData, "RecoXFullVersion");

            string imageProcessingSoftwareVersion =
                ExtractTextMetadata(globalPartMetaData, "RecoXVersion");

            if (!(imageProcessingSoftwareFullVersion is null))
            {
                volume.AddMetaData(
                    "ImageProcessingSoftwareVersion",
                    $"RecoX {imageProcessingSoftwareFullVersion}");
            }
            else if (!(imageProcessingSoftwareVersion is null))
            {
                volume.AddMetaData(
                    "ImageProcessingSoftwareVersion",
                    $"RecoX {imageProcessingSoftwareVersion}");
            }

            // Exposure values come from nested paths under ScanData/ScanDataDTO, while
            // XRayDuration and TakeTime are read as direct children of the global block.
            var exposureKV = ExtractNumericMetadata(globalMetaData, "ScanData/ScanDataDTO/VoltageKV");

            if (exposureKV != null)
            {
                volume.AddMetaData("ExposureKV",
                    exposureKV.Value);
            }

            var exposuremA = ExtractNumericMetadata(globalMetaData, "ScanData/ScanDataDTO/ElectricCurrentMA");

            if (exposuremA != null)
            {
                volume.AddMetaData("ExposuremA",
                    exposuremA.Value);
            }

            var exposuremS = ExtractNumericMetadata(globalMetaData, "XRayDuration");

            if (exposuremS != null)
            {
                volume.AddMetaData("XRayDuration",
                    exposuremS.Value);
            }

            // All keys stored here except the structure element Z position are ones TiffWriter
            // reads back when writing a TIFF.
            var DoseAreaProduct = ExtractNumericMetadata(globalMetaData, "ScanData/ScanDataDTO/DoseAreaProduct");

            if (DoseAreaProduct != null)
            {
                volume.AddMetaData("DoseAreaProduct",
                    DoseAreaProduct.Value);
            }
        }

        /// <summary>
        /// Same mapping as the SIMReaderLight overload, except that a missing structure element Z
        /// position is logged as a warning.
        /// </summary>
        private void ReadAndSetMetadata(ref VolumeWithMetaData volume, MhdReader mhdReader)
        {
            var globalMetaData = mhdReader.GetGlobalMetaDataXElementBlock();
            var globalPartMetaData = mhdReader.GetMetaDataBlock();

            var stZPos = ExtractNumericMetadata(globalMetaData, "QualityCheck3D_ZPosMM_StructureElement");

            if (stZPos != null)
            {
                volume.AddMetaData("QualityCheck3D_ZPosMM_StructureElement", stZPos.Value);
            }
            else
            {
                Log.Warning("QualityCheck3D_ZPosMM_StructureElement ...");
            }

            var takeTime = ExtractTimeMetadata(globalMetaData, "TakeTime");

            if (takeTime != null)
            {
                volume.AddMetaData("TakeTime", takeTime.Value);
            }

            var deviceSWVersion =
                ExtractNumericMetadata(globalPartMetaData, "Device_SWVersionDevice");

            if (deviceSWVersion != null)
            {
                volume.AddMetaData("Device_SWVersionDevice",
                    deviceSWVersion.Value);
            }

            var deviceSWRevision =
                ExtractNumericMetadata(globalPartMetaData, "Device_SWRevisionDevice");

            if (deviceSWRevision != null)
            {
                volume.AddMetaData("Device_SWRevisionDevice",
                    deviceSWRevision.Value);
            }

            string imageProcessingSoftwareFullVersion =
                ExtractTextMetadata(globalPartMetaData, "RecoXFullVersion");

            string imageProcessingSoftwareVersion =
                ExtractTextMetadata(globalPartMetaData, "RecoXVersion");

            if (!(imageProcessingSoftwareFullVersion is null))
            {
                volume.AddMetaData(
                    "ImageProcessingSoftwareVersion",
                    $"RecoX {imageProcessingSoftwareFullVersion}");
            }
            else if (!(imageProcessingSoftwareVersion is null))
            {
                volume.AddMetaData(
                    "ImageProcessingSoftwareVersion",
                    $"RecoX {imageProcessingSoftwareVersion}");
            }

            var exposureKV = ExtractNumericMetadata(globalMetaData, "ScanData/ScanDataDTO/VoltageKV");

            if (exposureKV != null)
            {
                volume.AddMetaData("ExposureKV",
                    exposureKV.Value);
            }

            var exposuremA = ExtractNumericMetadata(globalMetaData, "ScanData/ScanDataDTO/ElectricCurrentMA");

            if (exposuremA != null)
            {
                volume.AddMetaData("ExposuremA",
                    exposuremA.Value);
            }

            var exposuremS = ExtractNumericMetadata(globalMetaData, "XRayDuration");

            if (exposuremS != null)
            {
                volume.AddMetaData("XRayDuration",
                    exposuremS.Value);
            }

            var DoseAreaProduct = ExtractNumericMetadata(globalMetaData, "ScanData/ScanDataDTO/DoseAreaProduct");

            if (DoseAreaProduct != null)
            {
                volume.AddMetaData("DoseAreaProduct",
                    DoseAreaProduct.Value);
            }
        }


        /// <summary>
        /// Starts from the BitDepth element and, when part 0 has pixel data, checks it against
        /// width × height × bitDepth / 8. On a mismatch the depth is recomputed from the byte
        /// count, e.g. metadata 16 with 524288 bytes for 512 × 256 gives 524288 × 8 / 512 / 256 =
        /// 32.
        /// </summary>
        private int ExtractBitDepth(SIMReaderLight simReader)
        {
            XElement metaData = simReader.GetMetaDataBlock();
            // A missing BitDepth element makes the explicit XElement-to-int conversion throw
            // ArgumentNullException, which is not caught here.
            int bitDepth = (int)metaData.XPathSelectElement("BitDepth");
            int? firstImageDataLength = simReader.GetPart(0)?.PixelData?.Length;

            if (firstImageDataLength != null)
            {
                var (width, height, _) = ExtractVolumeSize(metaData);
                if (firstImageDataLength.Value != width * height * bitDepth / 8)
                {
                    Log.Warning(
                        "Mismatch detected in metadata bitdepth, trying to guess bitdepth from image size ...");
                    return firstImageDataLength.Value * 8 / width / height;
                }
            }

            return bitDepth;
        }

        /// <summary>
        /// Takes BitDepth from the metadata as is; unlike the SIM version it is not compared with
        /// the pixel data.
        /// </summary>
        private int ExtractBitDepth(MhdReader mhdReader)
        {
            var metaData = mhdReader.GetMetaDataBlock();

            return (int)metaData.XPathSelectElement("BitDepth");
        }

        /// <summary>
        /// Returns the extension shared by all names, visited in sorted order. The first extension
        /// is accepted when it contains one of the known extensions, ignoring case. Every later one
        /// must equal it exactly, case included, so "a.sim" with "b.SIM" throws.
        /// </summary>
        private string GetFileExtention(IEnumerable<string> filenames)
        {
            var extensions = new List<string> { ".sim", ".mhd", ".tif", ".tiff" };
            string ext = "";
            IEnumerable<string> orderedFileNames = filenames.OrderBy(name => name);
            foreach (var filename in orderedFileNames)
            {
                if (ext == "")
                {
                    ext = Path.GetExtension(filename);

                    // A name without an extension gives an empty string, which contains none of
                    // the listed ones and is rejected.
                    if (!extensions.Any(delegate(string s) { return ext.IndexOf(s, StringComparison.OrdinalIgnoreCase) >= 0; }))
                    {
                        throw new InvalidArgumentException($"ERROR: Unknown file extention {ext} found!");
                    }
                }
                else
                {
                    string newExt = Path.GetExtension(filename);
                    if (ext != newExt)
                    {
                        throw new InvalidArgumentException($"ERROR: File extentions {ext} and {newExt} differ!");
                    }
                }
            }

            return ext;
        }

        /// <summary>
        /// XElement's explicit int conversion throws ArgumentNullException when the XPath finds
        /// nothing, and that case is rethrown as InvalidArgumentException. Non-numeric text still
        /// raises FormatException.
        /// </summary>
        private (int width, int height, int depth) ExtractVolumeSize(XNode metaData)
        {
            try
            {
                return ((int)metaData.XPathSelectElement("VolParam/VolumeParameter/VolSizeX"),
                   (int)metaData.XPathSelectElement("VolParam/VolumeParameter/VolSizeY"),
                   (int)metaData.XPathSelectElement("VolParam/VolumeParameter/VolSizeZ"));
            }
            catch (ArgumentNullException)
            {
                throw new InvalidArgumentException($"Missing size information in volume blob");
            }
        }

        /// <summary>
        /// Same pattern as ExtractVolumeSize, reading the three voxel edge lengths as float.
        /// </summary>
        private (float sizeX, float sizeY, float sizeZ) ExtractVoxelSize(XNode metaData)
        {
            try
            {
                return ((float)metaData.XPathSelectElement("VolParam/VolumeParameter/VoxelSizeX"),
                    (float)metaData.XPathSelectElement("VolParam/VolumeParameter/VoxelSizeY"),
                    (float)metaData.XPathSelectElement("VolParam/VolumeParameter/VoxelSizeZ"));
            }
            catch (ArgumentNullException)
            {
                throw new InvalidArgumentException($"Missing voxel size information in volume blob");
            }
        }


        /// <summary>
        /// Returns one double per child element of Origin in document order; the number of values
        /// is not checked, so the array length follows the file.
        /// </summary>
        private static double[] ExtractOrigin(XNode metaData)
        {
            try
            {
                return (from x in metaData.XPathSelectElement("VolParam/VolumeParameter/Origin").Elements()
                        select (double)x).
                    ToArray();
            }
            catch (ArgumentNullException)
            {
                throw new InvalidArgumentException($"Missing origin information in volume blob");
            }
        }

        /// <summary>
        /// Returns the text of the single matching element, or null when none matches;
        /// SingleOrDefault throws InvalidOperationException if the path matches more than one
        /// element.
        /// </summary>
        private string ExtractTextMetadata(XElement globalMetaData, string metaDataKey)
        {
            var metaDataKeyValue = globalMetaData.XPathSelectElements(metaDataKey).SingleOrDefault();

            return metaDataKeyValue?.Value;
        }

        /// <summary>
        /// Parses with the invariant culture and NumberStyles.Number, which allows a sign, a dot
        /// and thousands separators but no exponent. So "70.5" gives 70.5, "1,200" gives 1200 and
        /// "1e3" gives null; empty or missing text also gives null.
        /// </summary>
        private double? ExtractNumericMetadata(XElement globalMetaData, string metaDataKey)
        {
            var metaDataKeyValue = globalMetaData.XPathSelectElements(metaDataKey).SingleOrDefault();

            if (!string.IsNullOrEmpty(metaDataKeyValue?.Value))
            {
                if (double.TryParse(metaDataKeyValue.Value,
                        System.Globalization.NumberStyles.Number,
                        System.Globalization.CultureInfo.InvariantCulture,
                        out double olValue))
                {
                    return olValue;
                }
            }

            return null;
        }

        /// <summary>
        /// Only the exact dash-and-colon pattern of year-month-day hours:minutes:seconds is
        /// accepted, and the result is marked as local time. Anything else gives null.
        /// </summary>
        private DateTime? ExtractTimeMetadata(XElement globalMetaData, string metaDataKey)
        {
            var metaDataKeyValue = globalMetaData.XPathSelectElements(metaDataKey).SingleOrDefault();

            if (!string.IsNullOrEmpty(metaDataKeyValue?.Value))
            {
                if (DateTime.TryParseExact(metaDataKeyValue.Value, "yyyy-MM-dd HH:mm:ss",
                        System.Globalization.CultureInfo.InvariantCulture,
                        System.Globalization.DateTimeStyles.AssumeLocal, out DateTime olValue))
                {
                    return olValue;
                }
            }

            return null;
        }
    }
}
