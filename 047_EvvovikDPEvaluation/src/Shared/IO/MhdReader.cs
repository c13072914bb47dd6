/*
 * Reads one frame of a volume from an MHD header and its .raw or .tif data file, and returns the
 * frame's pixel bytes with serialized metadata in an ImageContainer. The constructor parses the
 * header and checks that the data file lies inside the header's directory. It builds global
 * metadata from a literal XML block patched with header values, then creates the one slice reader
 * that matches the data file's extension. GetPart builds per-slice metadata the same way, copies
 * one frame of bytes and swaps byte order for big-endian raw data. ReadVolumeSlice then turns the
 * XML into metadata DTOs, and the generic GetMetaData and GetMetaDataArray helpers do the typed
 * lookups for both XML blocks.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DTOs;
using Evvovik.Acquisition.Common.Defines.Exceptions;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.Acquisition.Common.Utils;
using Evvovik.DPEvaluation.Common.Logging;

namespace Evvovik.DPEvaluation.Shared.IO
{
    /// <summary>
    /// Every field is readonly and set in the constructor, so an instance is bound to one header
    /// file and one data file for its whole life.
    /// </summary>
    public sealed class MhdReader
    {
        #region Private Member

        /// <summary>
        /// Header path exactly as the caller passed it; the data file path is resolved relative to
        /// its directory.
        /// </summary>
        private readonly String _actualHeaderFile;
        /// <summary>
        /// Header directory combined with the header's ElementDataFile; checked in the constructor
        /// to resolve inside that directory.
        /// </summary>
        private readonly String _actualDataFile;

        /// <summary>
        /// Parsed once and read by every later call for frame size, bit depth, frame count, byte
        /// order and geometry.
        /// </summary>
        private readonly MhdHeader _header;
        /// <summary>
        /// First child element of the global ScanData tag; null when the global block is null or
        /// the tag is missing, in which case ReadVolumeSlice falls back to the per-slice block.
        /// </summary>
        private readonly XElement _scandata;
        /// <summary>
        /// Global rotation center and incisal point; GetMetaDataArray yields null when the tag is
        /// absent, and ReadVolumeSlice then looks in the per-slice block instead.
        /// </summary>
        private readonly Double[] _rotCenter;
        private readonly Double[] _incisalPoint;
        /// <summary>
        /// Lower-cased extension of the data file, compared by GetPart to choose the reader.
        /// </summary>
        private readonly String _extDataFile;

        /// <summary>
        /// Only the reader matching _extDataFile is created; the other stays null.
        /// </summary>
        private readonly TiffReader _tiffReader;
        private readonly RawReader _rawReader;

        #endregion

        #region Constructor

        public MhdReader(String fileToProcess, ILoggingService<MhdReader> log = null)
        {
            // A default LoggingService is created when no logger is passed.
            Log = log ?? new LoggingService<MhdReader>();

            _actualHeaderFile = fileToProcess;
            if (!File.Exists(_actualHeaderFile))
            {
                throw new FileNotFoundException("File not found", _actualHeaderFile);
            }

            // The stream is disposed as soon as the MhdHeader constructor returns, so the header
            // file is not held open afterwards.
            using (var s = File.OpenRead(_actualHeaderFile))
            {
                _header = new MhdHeader(s);
            }

            // ElementDataFile is treated as relative to the header's directory; Path.Combine
            // returns it unchanged if it is rooted, and the check below then rejects it when it
            // lies elsewhere.
            var headerFileDir = Path.GetDirectoryName(_actualHeaderFile);
            _actualDataFile = Path.Combine(headerFileDir, _header.ElementDataFile);
            // Combining with "." plus a separator and resolving gives the directory with a
            // trailing separator. Example: header C:\data\vol.mhd gives base C:\data\; data file
            // vol.raw resolves to C:\data\vol.raw and passes, while ..\other\vol.raw resolves to
            // C:\other\vol.raw and throws.
            var dataFileBaseDir = Path.GetFullPath(Path.Combine(headerFileDir, "." + Path.DirectorySeparatorChar));
            if (!Path.GetFullPath(_actualDataFile).StartsWith(dataFileBaseDir, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidArgumentException($"[MhdReader::MhdReader] Data file {_header.ElementDataFile} is not located in {dataFileBaseDir}!");
            }

            // Existence is checked after containment, so a path outside the base directory reports
            // the location error first.
            if (!File.Exists(_actualDataFile))
            {
                throw new FileNotFoundException("File not found", _actualDataFile);
            }

            // Null only when the literal XML fails to parse; then none of the three global fields
            // is set.
            var globalMetaData = GetGlobalMetaDataXElementBlock();
            if (globalMetaData != null)
            {
                // GetMetaData for XElement returns the first child of ScanData, the ScanDataDTO
                // element, not ScanData itself.
                _scandata = GetMetaData<XElement>(globalMetaData, "ScanData", null);
                _rotCenter = GetMetaDataArray<Double>(globalMetaData, "RotationCenter");
                _incisalPoint = GetMetaDataArray<Double>(globalMetaData, "IncisalPoint");
            }

            // The extension picks the reader here and is checked again in GetPart. Both checks
            // must list the same extensions. It is lower-cased, so ".RAW" or ".TIF" on disk still match.
            _extDataFile = Path.GetExtension(_actualDataFile).ToLower();

            if (".raw" == _extDataFile)
            {
                // Both readers receive frame width, height and bit depth from the header, so slice
                // sizes follow the header.
                _rawReader = new RawReader(_actualDataFile, _header.FrameWidth, _header.FrameHeight, _header.BitDepth);
            }
            else if (".tif" == _extDataFile)
            {
                _tiffReader = new TiffReader(_actualDataFile, _header.FrameWidth, _header.FrameHeight, _header.BitDepth);
            }
            else
            {
                // An unsupported extension aborts construction, so a constructed reader always has
                // exactly one slice reader.
                throw new InvalidArgumentException($"[MhdReader::MhdReader] File extention {_extDataFile} NOT implemented!");
            }
        }

        #endregion

        #region Public Members (only for testing)

        /// <summary>
        /// partNo_ is zero-based; anything past the last frame returns null, e.g. with 512 frames,
        /// 512 and above return null.
        /// </summary>
        public ImageContainer GetPart(Int16 partNo_ = 0)
        {
            if ((_header.NumberOfFramesInFile - 1) < partNo_)
            {
                return null;
            }

            // Per-slice metadata is built before pixels are read; it carries the header's bit
            // depth, sizes and origin.
            var metaData = GetMetaDataBlock(partNo_);
            // One frame's byte count, computed as width × height × bits, then divided by 8: 512 ×
            // 512 at 16 bits gives 524288 bytes.
            Byte[] dataArray = new Byte[_header.FrameWidth * _header.FrameHeight * _header.BitDepth / 8];
            
            if (".raw" == _extDataFile)
            {
                var slice = _rawReader.GetSlice(partNo_);
                // Copies exactly one frame's bytes starting at the slice's offset; for a byte
                // array ByteLength equals its length.
                Buffer.BlockCopy(slice.Array, slice.Offset, dataArray, 0, Buffer.ByteLength(dataArray));

                // Only raw data is swapped; the .tif path hands its bytes on in the order the
                // reader returns them.
                if (!_header.DataByteOrderIsIntelLSB)
                {
                    dataArray = ChangeByteOrder(dataArray);
                }

                // The header's frame width and height are the slice dimensions stored in the image
                // metadata.
                return ReadVolumeSlice(metaData, dataArray, _header.FrameWidth, _header.FrameHeight);
            }

            if (".tif" == _extDataFile)
            {
                var slice = _tiffReader.GetSlice(partNo_);
                Buffer.BlockCopy(slice.Array, slice.Offset, dataArray, 0, Buffer.ByteLength(dataArray));

                return ReadVolumeSlice(metaData, dataArray, _header.FrameWidth, _header.FrameHeight);
            }

            // Same extension set the constructor accepts.
            throw new InvalidArgumentException($"ERROR: File extention {_extDataFile} UNKNOWN! Only .raw and .tif supported for image data file with .mhd.");
        }

        /// <summary>
        /// Reverses the bytes inside each pixel, using the header's frame size and bit depth.
        /// One-byte pixels return the input array itself; two- and four-byte pixels go into a new
        /// array; any other width throws. Example: a 16-bit pixel stored as 0x12 0x34 becomes 0x34
        /// 0x12.
        /// </summary>
        private Byte[] ChangeByteOrder(Byte[] inputFrameData_)
        {
            var pixelCount = _header.FrameWidth * _header.FrameHeight;
            var bytesPerPixel = _header.BitDepth / 8;

            var resultData = new Byte[pixelCount * bytesPerPixel];

            if (1 == bytesPerPixel)
            {
                return inputFrameData_;
            }

            if (2 == bytesPerPixel)
            {
                for (var i = 0; i < pixelCount; i++)
                {
                    // Pixel i starts at byte 2·i, so pixel 3 occupies bytes 6 and 7.
                    var index = (i * 2);

                    var byVal = inputFrameData_[index + 0];
                    var byVal2 = inputFrameData_[index + 1];

                    resultData[index + 0] = byVal2;
                    resultData[index + 1] = byVal;
                }

                return resultData;
            }

            if (4 == bytesPerPixel)
            {
                for (var i = 0; i < pixelCount; i++)
                {
                    var index = (i * 4);

                    var byVal0 = inputFrameData_[index + 0];
                    var byVal1 = inputFrameData_[index + 1];
                    var byVal2 = inputFrameData_[index + 2];
                    var byVal3 = inputFrameData_[index + 3];

                    // Full reversal within the pixel: byte 0 swaps with 3 and byte 1 with 2.
                    resultData[index + 0] = byVal3;
                    resultData[index + 1] = byVal2;
                    resultData[index + 2] = byVal1;
                    resultData[index + 3] = byVal0;
                }

                return resultData;
            }

            throw new InvalidArgumentException($"[ChangeByteOrder] ERROR: Changing Byte order of {bytesPerPixel} Bytes per Pixel not implemented!");
        }

        /// <summary>
        /// Builds the container and adds metadata in this order: DataProcessing when a RecoXVersion
        /// parses, then VolumeSliceMetaData, then ScanData when found, then GeneralImageMetaData.
        /// The pixel array is stored as passed.
        /// </summary>
        private ImageContainer ReadVolumeSlice(XElement metaData_, Byte[] imageRawData_, Int32 width_, Int32 height_)
        {
            var result = new ImageContainer();
            var imageMd = new ImageMetaData();

            imageMd.PhysicalPixelSizeX = null;
            imageMd.PhysicalPixelSizeY = null;
            // PixelFormat and Stride are fixed for 16-bit grayscale, two bytes per pixel, e.g.
            // stride 1024 for width 512; BitsPerPixel below instead takes the slice's BitDepth
            // value.
            imageMd.PixelFormat = System.Drawing.Imaging.PixelFormat.Format16bppGrayScale;
            imageMd.PixelHeight = height_;
            imageMd.PixelWidth = width_;
            imageMd.Stride = width_ * 2;

            // Defaults apply only when a tag is absent: slice 0, Axial and 16 bits;
            // GetMetaDataBlock always writes BitDepth from the header.
            var formerSliceNumber = GetMetaData(metaData_, "SliceNumber", 0);
            var sliceOrientation = GetMetaData(metaData_, "Orientation", VolumeSliceOrientation.Axial);
            var bitDepth = GetMetaData(metaData_, "BitDepth", 16);

            imageMd.BitsPerPixel = bitDepth;

            // Custom orientation is rejected before any metadata is added to the result.
            if (VolumeSliceOrientation.Custom == sliceOrientation)
            {
                throw new NotImplementedException(nameof(ReadVolumeSlice) + ": Reading VolumeSliceOrientation.Custom not implemented");
            }

            // The return value is ignored; a missing or malformed version just leaves out the
            // DataProcessing entry.
            AddRecoXVersion(metaData_, result);
            // VolParam may hold a child element or XML written as text; the element form is tried
            // first.
            var volParam = GetMetaData<XElement>(metaData_, "VolParam", null);
            if (null == volParam)
            {
                // Fallback that parses the VolParam text as an XML document; a parse error is
                // swallowed and leaves volParam null.
                var volParamStr = GetMetaData<String>(metaData_, "VolParam", string.Empty);
                try
                {
                    volParam = XDocument.Parse(volParamStr).Root;
                }
                catch (XmlException)
                {
                }
            }

            // Voxel counts, voxel sizes and origin for the slice metadata below all come from this
            // deserialized VolumeParameter.
            var volParamDeserialized = XmlHelper<VolumeParameter>.DeserializeFromXml(volParam);

            imageMd.MediaClassification = MediaClassification.ExtraoralXRayVolume;

            var volMdsl = new VolumeSliceMetaData();

            volMdsl.VoxelCountX = volParamDeserialized.VolSizeX;
            volMdsl.VoxelCountY = volParamDeserialized.VolSizeY;
            volMdsl.VoxelCountZ = volParamDeserialized.VolSizeZ;

            volMdsl.VoxelSizeX = volParamDeserialized.VoxelSizeX;
            volMdsl.VoxelSizeY = volParamDeserialized.VoxelSizeY;
            volMdsl.VoxelSizeZ = volParamDeserialized.VoxelSizeZ;

            // Origin is a homogeneous four-vector, so each axis is divided by the fourth value.
            // GetMetaDataBlock writes 1 there, leaving x, y and z unchanged; (2, 4, 6, 2) would
            // give (1, 2, 3).
            volMdsl.OriginX = volParamDeserialized.Origin[0] / volParamDeserialized.Origin[3];
            volMdsl.OriginY = volParamDeserialized.Origin[1] / volParamDeserialized.Origin[3];
            volMdsl.OriginZ = volParamDeserialized.Origin[2] / volParamDeserialized.Origin[3];

            volMdsl.VolumeSliceNumber = formerSliceNumber;
            volMdsl.DataBitsPerVoxel = bitDepth;
            // BitsPerVoxel is fixed at 16, while DataBitsPerVoxel keeps the slice's own bit depth.
            volMdsl.BitsPerVoxel = 16;

            // Global values win; the per-slice block is read only when the global field is null.
            var rotationCenter = _rotCenter ?? GetMetaDataArray<Double>(metaData_, "RotationCenter");
            var incisalPoint = _incisalPoint ?? GetMetaDataArray<Double>(metaData_, "IncisalPoint");

            // Missing points are marked by Double.MinValue on all three axes rather than left at
            // zero.
            if (null != rotationCenter)
            {
                volMdsl.RotationCenterX = rotationCenter[0];
                volMdsl.RotationCenterY = rotationCenter[1];
                volMdsl.RotationCenterZ = rotationCenter[2];
            }
            else
            {
                volMdsl.RotationCenterX = Double.MinValue;
                volMdsl.RotationCenterY = Double.MinValue;
                volMdsl.RotationCenterZ = Double.MinValue;
            }

            if (null != incisalPoint)
            {
                volMdsl.IncisalPointX = incisalPoint[0];
                volMdsl.IncisalPointY = incisalPoint[1];
                volMdsl.IncisalPointZ = incisalPoint[2];
            }
            else
            {
                volMdsl.IncisalPointX = Double.MinValue;
                volMdsl.IncisalPointY = Double.MinValue;
                volMdsl.IncisalPointZ = Double.MinValue;
            }

            result.AddMetaData(new GenericMetaData
            {
                Key = MetaDataKind.VolumeSliceMetaData,
                Value = SerializeToBlob(volMdsl)
            });

            // Global ScanData first, per-slice ScanData second; with neither present no ScanData
            // entry is added.
            var scanDataXElem = _scandata ?? GetMetaData<XElement>(metaData_, "ScanData", null);
            if (null != scanDataXElem)
            {
                // The element is loaded into an XmlDocument through a reader and passed in that
                // form to DeserializeFromXml, unlike VolParam, which is passed as an XElement.
                var scanDataXmlDoc = new XmlDocument();
                using (var xmlReader = scanDataXElem.CreateReader())
                {
                    scanDataXmlDoc.Load(xmlReader);
                }

                var scanData = XmlHelper<ScanDataDTO>.DeserializeFromXml(scanDataXmlDoc);

                result.AddMetaData(new GenericMetaData
                {
                    Key = MetaDataKind.ScanData,
                    Value = SerializeToBlob(scanData)
                });
            }

            var imageMdBlob = SerializeToBlob(imageMd);
            result.AddMetaData(new GenericMetaData
            {
                Key = MetaDataKind.GeneralImageMetaData,
                Value = imageMdBlob
            });

            // The caller's byte array is stored by reference, so later writes to it show in the
            // container.
            result.PixelData = imageRawData_;

            return result;
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Parses the literal block and overwrites StructureOffset, the three RotationCenter values
        /// and the QualityCheck3D element with header values; all other elements keep the literal's
        /// content. Each call returns a new tree, and an XmlException yields null.
        /// </summary>
        public XElement GetGlobalMetaDataXElementBlock()
        {
            var globalMetaDataStr = @"<GlobalMetaData>
                        <MaterialInformation DataType=""System.Xml.Linq.XElement"">
                            <MaterialInformation>
                                <StructureOffset>-250</StructureOffset>
                                <MaterialParameters/>
                            </MaterialInformation>
                        </MaterialInformation>
                        <RotationCenter Count=""3"" DataType=""System.Double"">
                            <RotationCenter_0 DataType = ""System.Double"">-2.42459135527631</RotationCenter_0>
                            <RotationCenter_1 DataType = ""System.Double"">-16.2537999095494</RotationCenter_1>
                            <RotationCenter_2 DataType = ""System.Double"">-32.1581140193689</RotationCenter_2>
                        </RotationCenter>
                        <IncisalPoint Count = ""3"" DataType = ""System.Double"">
                            <IncisalPoint_0 DataType = ""System.Double"">0</IncisalPoint_0>
                            <IncisalPoint_1 DataType = ""System.Double"">-43.5</IncisalPoint_1>
                            <IncisalPoint_2 DataType = ""System.Double"">0</IncisalPoint_2>
                        </IncisalPoint>
                        <QualityCheck3D_ZPosMM_StructureElement DataType=""System.Single"">-5.34</QualityCheck3D_ZPosMM_StructureElement>
                        <TakeTime DataType = ""System.String"">2021 - 01 - 22 12:26:13</TakeTime>
                        <XRayDuration DataType = ""System.Int64"">2500</XRayDuration>
                        <Global_GPU_Disabled DataType = ""System.Boolean"">False</Global_GPU_Disabled>
                        <StitchingDpInfoBlob DataType = ""System.Byte[]"">35128 bytes encoded binary content removed by XSenstest</StitchingDpInfoBlob>
                        <ScanData DataType = ""System.Xml.Linq.XElement"">
                            <ScanDataDTO>
                                <Version>2</Version>
                                <MigratedFromVersion d2p1:nil=""true"" xmlns:d2p1=""http://www.w3.org/2001/XMLSchema-instance""/>
                                <ScanDataID>00000000-0000-0000-0000-000000000000</ScanDataID>
                                <Trackgen>10100 bytes encoded binary content removed by XSenstest</Trackgen>
                                <IsRecoDataComplete>true</IsRecoDataComplete>
                                <DoseAreaProduct>2.04</DoseAreaProduct>
                                <VoltageKV>85</VoltageKV>
                                <ElectricCurrentMA>7</ElectricCurrentMA>
                            </ScanDataDTO>
                        </ScanData>
                        </GlobalMetaData>";

            XElement globalMetaData = null;
            try
            {
                globalMetaData = XElement.Parse(globalMetaDataStr);
                // Path is GlobalMetaData, then the outer MaterialInformation, then the inner one
                // that holds StructureOffset.
                globalMetaData.Elements("MaterialInformation")
                    .Elements("MaterialInformation")
                    .SingleOrDefault()
                    .SetElementValue("StructureOffset", _header.StructureOffset);

                var rotationCenter = globalMetaData.Elements("RotationCenter").SingleOrDefault();

                // Only the text of RotationCenter_0 to _2 changes; Count stays 3, so
                // GetMetaDataArray reads back the header's three center values. XElement writes
                // doubles in invariant form, matching the invariant parse there.
                rotationCenter.SetElementValue("RotationCenter_0", _header.CenterOfRotation[0]);
                rotationCenter.SetElementValue("RotationCenter_1", _header.CenterOfRotation[1]);
                rotationCenter.SetElementValue("RotationCenter_2", _header.CenterOfRotation[2]);

                globalMetaData.SetElementValue("QualityCheck3D_ZPosMM_StructureElement", _header.StructureElementZPosMM);

            }
            catch (XmlException)
            {
                globalMetaData = null;
            }

            return globalMetaData;
        }

        #region private helper

        /// <summary>
        /// Adds a DataProcessing entry built from the RecoXVersion tag. Returns false for null
        /// arguments, a missing tag or a string System.Version cannot parse, and true once the
        /// entry is added.
        /// </summary>
        private bool AddRecoXVersion(XElement metaDataElement, ImageContainer result)
        {
            if (null == metaDataElement || null == result)
            {
                return false;
            }

            var recoXVersionStr = GetMetaData<String>(metaDataElement, "RecoXVersion", null);
            Version recoXVersion = null;
            // ReferenceEquals is a plain null check; an empty string still reaches the parse and
            // ends up null through the ArgumentException catch.
            if (!object.ReferenceEquals(recoXVersionStr, null))
            {
                try
                {
                    recoXVersion = new Version(recoXVersionStr);
                }
                catch (ArgumentException)
                {
                    recoXVersion = null;
                }
                catch (FormatException)
                {
                    recoXVersion = null;
                }
                catch (OverflowException)
                {
                    recoXVersion = null;
                }
            }

            if (null == recoXVersion)
            {
                return false;
            }

            var dataProcessingDto = GetDataProcessingDTO(recoXVersion);
            result.AddMetaData(new GenericMetaData
            {
                Key = MetaDataKind.DataProcessing,
                Value = dataProcessingDto
            });
            return true;
        }

        /// <summary>
        /// Copies the four version parts into the DTO and serializes it. Example: "2.5" yields
        /// Major 2, Minor 5, and Build and Revision of -1, because System.Version leaves unset
        /// parts at -1.
        /// </summary>
        private static Byte[] GetDataProcessingDTO(Version version)
        {
            var dpInfo = new DataProcessingDTO()
            {
                VersionMajor = version.Major,
                VersionMinor = version.Minor,
                VersionBuild = version.Build,
                VersionRevision = version.Revision,
            };

            return XmlHelper<DataProcessingDTO>.SerializeToBlob(dpInfo);
        }

        /// <summary>
        /// Wrapper that lets the type argument be inferred from the object passed.
        /// </summary>
        private static Byte[] SerializeToBlob<T>(T obj)
        {
            return XmlHelper<T>.SerializeToBlob(obj);
        }

        /// <summary>
        /// Parse Single typed meta data information from an XElement
        ///     if type is not supported attempt to parse it using XmlSerializer
        /// </summary>
        /// <param name="metaDataDoc">Xml document containing metadata information</param>
        /// <param name="tag">the key of the desired metadata eg. HeightInformation</param>
        /// <param name="defaultValue">The metadata returned if it cannot be parsed</param>
        /// <returns>the value</returns>
        private static T GetMetaData<T>(XElement metaDataDoc, String tag, T defaultValue)
        {
            // Both arguments are required; nulls throw rather than returning the default.
            if (tag == null)
            {
                throw new ArgumentNullException(nameof(tag));
            }

            if (metaDataDoc == null)
            {
                throw new ArgumentNullException(nameof(metaDataDoc));
            }

            // Descendants searches the whole subtree, so a matching tag at any depth counts, taken
            // in document order.
            var metaNodeRaw = from metaDataNode in metaDataDoc.Descendants(tag)
                              select metaDataNode;

            // With no matching element the loop never runs and defaultValue is returned unchanged.
            var result = defaultValue;

            // Only the first match is used, since every branch inside either returns or throws.
            foreach (var raw in metaNodeRaw)
            {
                try
                {
                    // Enums parse from the element text by name, e.g. "Axial"; Enum.Parse also
                    // accepts numeric text.
                    if (typeof(T).IsEnum)
                    {
                        result = (T)Enum.Parse(typeof(T), raw.Value);
                        return result;
                    }

                    // For XElement the first child element is returned, not the tag element
                    // itself; a tag with no child element throws, and the catch below turns that
                    // into InvalidCastException.
                    if (typeof(T) == typeof(XElement))
                    {
                        result = (T)Convert.ChangeType(raw.Elements().First(), typeof(T), CultureInfo.InvariantCulture);
                        return result;
                    }

                    // Byte arrays are read as base64 text.
                    if (typeof(T) == typeof(Byte[]))
                    {
                        result = (T)Convert.ChangeType(Convert.FromBase64String(raw.Value), typeof(T), CultureInfo.InvariantCulture);
                        return result;
                    }

                    try
                    {
                        // Invariant culture makes "0.16" parse with a dot whatever the machine's
                        // locale is.
                        result = (T)Convert.ChangeType(raw.Value, typeof(T), CultureInfo.InvariantCulture);
                        return result;
                    }
                    catch (InvalidCastException)
                    {
                        // Types that Convert.ChangeType cannot produce are deserialized with
                        // XmlSerializer from the matching element itself.
                        var serializer = new XmlSerializer(typeof(T));
                        return (T)serializer.Deserialize(raw.CreateReader());
                    }
                }
                catch (Exception e)
                {
                    // Any failure, including in the XmlSerializer fallback, is rethrown as
                    // InvalidCastException naming the tag, the type and the raw text.
                    throw new InvalidCastException($"Error while querying metadata {tag}, T = {typeof(T)}, value = {raw.Value} ({e.Message})", e);
                }
            }

            return result;
        }

        /// <summary>
        /// Reads an array stored as a tag with Count and DataType attributes and children named
        /// tag_0 up to tag_(Count−1). Returns null when the tag is absent; otherwise only the first
        /// match is read.
        /// </summary>
        private static T[] GetMetaDataArray<T>(XElement metaDataDoc, String tagName)
        {
            var metaNodeRaw = from metaDataNode in metaDataDoc.Descendants(tagName)
                              select metaDataNode;

            if (0 == metaNodeRaw.Count())
            {
                return null;
            }

            var raw = metaNodeRaw.First();

            // Count must parse as an int; "3" gives an array of three elements.
            var attrCountStr = raw.Attribute("Count").Value;
            var attrCount = 0;
            if (!int.TryParse(attrCountStr, out attrCount))
            {
                throw new InvalidCastException($"Unable to parse count Attribute \"{attrCountStr}\"");
            }

            var attrTypeStr = raw.Attribute("DataType").Value;
            var attrType = typeof(T);
            // A DataType equal to T's full name, ignoring case (e.g. "System.Double" for Double),
            // converts straight to T. Any other name is resolved with Type.GetType, which throws
            // if it is unknown, and is used as the conversion target before the cast to T.
            if (String.Compare(attrTypeStr, typeof(T).ToString(), StringComparison.OrdinalIgnoreCase) != 0)
            {
                attrType = Type.GetType(attrTypeStr, true, true);
            }


            var result = new T[attrCount];

            for (var i = 0; i < attrCount; i++)
            {
                // Child names are built with invariant digits, e.g. RotationCenter_2 for i = 2; a
                // missing child fails here.
                result[i] = (T)Convert.ChangeType(raw.Element(tagName + "_" + i.ToString(CultureInfo.InvariantCulture)).Value, attrType, CultureInfo.InvariantCulture);
            }

            return result;
        }

        #endregion

        /// <summary>
        /// Set only in the constructor, to the caller's logger or a default instance.
        /// </summary>
        private ILoggingService<MhdReader> Log { get; }

        #endregion

        #region TestMethods

        /// <summary>
        /// Valid part numbers for GetPart and GetMetaDataBlock are 0 up to this count minus 1.
        /// </summary>
        public int GetPartCount()
        {
            return _header.NumberOfFramesInFile;
        }

        /// <summary>
        /// Uses the same bound check as GetPart, then parses the literal per-slice block. It
        /// overwrites BitDepth, pixel sizes, SliceNumber, TotalSlices and the VolParam sizes and
        /// origin with header values; other elements keep the literal's content, and each call
        /// returns a new tree.
        /// </summary>
        public XElement GetMetaDataBlock(Int32 partNo = 0)
        {
            if ((_header.NumberOfFramesInFile - 1) < partNo)
            {
                return null;
            }

            var metaDataString = @"<MetaData>
                            <ObjectType DataType = ""System.String"">Evvovik.DataProcessing.Base.DataTypes.VolumeSlice`1[[System.Single, mscorlib, Version = 4.0.0.0, Culture = neutral, PublicKeyToken = b77a5c561934e089]], Evvovik.DataProcessing.Base.DataTypes, Version = 1.3.1.0, Culture = neutral, PublicKeyToken = null</ObjectType>
                            <BitDepth DataType = ""System.Int32"">32</BitDepth>
                            <PixelSizeX DataType = ""System.Single"">0.16</PixelSizeX>
                            <PixelSizeY DataType = ""System.Single"">0.16</PixelSizeY>
                            <Roi DataType = ""Evvovik.DataProcessing.Base.DataTypes.BasicRoi"">0; 0; 512; 512</Roi>
                            <Offset DataType = ""System.Single"">0</Offset>
                            <OriginalWidth DataType = ""System.Int32"">0</OriginalWidth>
                            <OriginalHeight DataType = ""System.Int32"">0</OriginalHeight>
                            <IsPostProcessed DataType = ""System.Boolean"">False</IsPostProcessed>
                            <ProjectionsComplete DataType = ""System.Boolean"">False</ProjectionsComplete>
                            <LRDescriptionLetter DataType = ""Evvovik.DataProcessing.Base.Definitions.LRDescriptionType+LetterType"">UNKNOWN</LRDescriptionLetter>
                            <LRDescriptionPosition DataType = ""Evvovik.DataProcessing.Base.Definitions.LRDescriptionType+PositionType"">UNKNOWN</LRDescriptionPosition>
                            <SliceNumber DataType = ""System.Int32"">193</SliceNumber>
                            <TotalSlices DataType = ""System.Int32"">512</TotalSlices>
                            <Orientation DataType = ""Evvovik.Acquisition.Common.Defines.Media.VolumeSliceOrientation"">Axial</Orientation>
                            <HeightVector Count = ""4"" DataType = ""System.Double"">
                                <HeightVector_0 DataType = ""System.Double"">0</HeightVector_0>
                                <HeightVector_1 DataType = ""System.Double"">1</HeightVector_1>
                                <HeightVector_2 DataType = ""System.Double"">0</HeightVector_2>
                                <HeightVector_3 DataType = ""System.Double"">1</HeightVector_3>
                            </HeightVector>
                                <WidthVector Count = ""4"" DataType = ""System.Double"">
                                <WidthVector_0 DataType = ""System.Double"">1</WidthVector_0>
                                <WidthVector_1 DataType = ""System.Double"">0</WidthVector_1>
                                <WidthVector_2 DataType = ""System.Double"">0</WidthVector_2>
                                <WidthVector_3 DataType = ""System.Double"">1</WidthVector_3>
                            </WidthVector>
                            <VolParam DataType = ""System.Xml.Linq.XElement"">
                                <VolumeParameter>
                                    <VolSizeX>512</VolSizeX>
                                    <VolSizeY>512</VolSizeY>
                                    <VolSizeZ>512</VolSizeZ>
                                    <VoxelSizeX>0.16</VoxelSizeX>
                                    <VoxelSizeY>0.16</VoxelSizeY>
                                    <VoxelSizeZ>0.16</VoxelSizeZ>
                                    <Origin>
                                        <double>-40.959999084472656</double>
                                        <double>-57.213798994022056</double>
                                        <double>-41.979974332784444</double>
                                        <double>1</double>
                                    </Origin>
                                    <Complete>1</Complete>
                                </VolumeParameter>
                            </VolParam>
                            <RecoXFrameworkVersion DataType = ""System.String"">1.3.1 - beta.4.79724f - rel / DPF_1.3</RecoXFrameworkVersion>
                            <RecoXFrameworkVersionCompact DataType = ""System.String"">1.3.1 - beta.4.79724f - rel / DPF_1.3</RecoXFrameworkVersionCompact>
                            <RecoXFullVersion DataType = ""System.String"">3.7.0.0 - 7ec91d32f1--master</RecoXFullVersion>
                            <RecoXVersion DataType = ""System.String"">3.7.0.0</RecoXVersion>
                            <Device_SerialNo DataType = ""System.String"">001400335</Device_SerialNo>
                            <Device_SensorSerialNo DataType = ""System.String"">2008025</Device_SensorSerialNo>
                            <Device_SensorType DataType = ""Evvovik.Acquisition.Common.Defines.P2K_SENSOR_TYPE"">P2K_SENSOR_EO_FP_HAMAMATSU</Device_SensorType>
                            <Device_SensorTypeLong DataType = ""System.Int64"">11</Device_SensorTypeLong>
                            <Device_TubeSerialNo DataType = ""System.String"">1557634</Device_TubeSerialNo>
                            <Device_TubeType DataType = ""System.Int64"">4</Device_TubeType>
                            <Device_HWVersionSensor DataType = ""System.Int64"">3</Device_HWVersionSensor>
                            <Device_HWRevisionSensor DataType = ""System.Int64"">14</Device_HWRevisionSensor>
                            <Device_SWVersionSensor DataType = ""System.Int64"">3</Device_SWVersionSensor>
                            <Device_SWRevisionSensor DataType = ""System.Int64"">5</Device_SWRevisionSensor>
                            <Device_SWSubRevisionSensor DataType = ""System.Int64"">0</Device_SWSubRevisionSensor>
                            <Device_FWVersionSensor DataType = ""System.Int64"">2</Device_FWVersionSensor>
                            <Device_FWRevisionSensor DataType = ""System.Int64"">5</Device_FWRevisionSensor>
                            <Device_SWVersionDevice DataType = ""System.Int64"">5</Device_SWVersionDevice>
                            <Device_SWRevisionDevice DataType = ""System.Int64"">14</Device_SWRevisionDevice>
                            <Device_CephArm DataType = ""System.Int64"">0</Device_CephArm>
                            <Device_ScintillatorType DataType = ""Evvovik.Acquisition.Common.Defines.P2K_SCINTILLATOR_TYP"">SCI_PC_6</Device_ScintillatorType>
                            <Device_ScintillatorTypeLong DataType = ""System.Int64"">0</Device_ScintillatorTypeLong>
                       </MetaData>";

            XElement metaData = null;
            try
            {
                metaData = XElement.Parse(metaDataString);
            }
            catch (XmlException)
            {
                metaData = null;
            }

            // BitDepth comes from the header, so the bit depth ReadVolumeSlice reads always
            // matches the header.
            metaData.SetElementValue("BitDepth", _header.BitDepth);
            metaData.SetElementValue("PixelSizeX", _header.VoxelSizeX);
            metaData.SetElementValue("PixelSizeY", _header.VoxelSizeY);
            // SliceNumber becomes the requested part, which ReadVolumeSlice copies into
            // VolumeSliceNumber.
            metaData.SetElementValue("SliceNumber", partNo);
            metaData.SetElementValue("TotalSlices", _header.NumberOfFramesInFile);

            var volParam = metaData.Elements("VolParam").Elements("VolumeParameter").SingleOrDefault();

            // X and Y take the frame width and height; Z takes the header's FrameDepth.
            volParam.SetElementValue("VolSizeX", _header.FrameWidth);
            volParam.SetElementValue("VolSizeY", _header.FrameHeight);
            volParam.SetElementValue("VolSizeZ", _header.FrameDepth);

            volParam.SetElementValue("VoxelSizeX", _header.VoxelSizeX);
            volParam.SetElementValue("VoxelSizeY", _header.VoxelSizeY);
            volParam.SetElementValue("VoxelSizeZ", _header.VoxelSizeZ);

            var oldOrigin = volParam.Element("Origin");
            // Origin is rebuilt with four double children in the literal's form, the fourth fixed
            // at 1, so the division in ReadVolumeSlice returns the header origin unchanged.
            var newOrigin = new XElement("Origin",
                    new XElement("double", _header.Origin[0]),
                    new XElement("double", _header.Origin[1]),
                    new XElement("double", _header.Origin[2]),
                    new XElement("double", 1));

            oldOrigin.ReplaceWith(newOrigin);
            return metaData;
        }

        #endregion
    }
}
