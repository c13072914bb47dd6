/*
 * Reads a SIM container and turns its frames into ImageContainer objects with volume-slice
 * metadata. The source is either a byte array kept in memory or a file path that is reopened on
 * each read. A SIMHeader gives the frame count, the location of a table of 8-byte frame start
 * offsets, and the offset and length of a global UTF-8 XML metadata block that follows the frames.
 * Each frame begins with a SIMFrameHeader, carries its own XML metadata at byte 128 and holds
 * pixel data at the header's data position. The constructors parse the header, table and global
 * metadata once; GetPart then cuts out a frame, decodes it, and ReadVolumeSlice packs the results
 * into keyed metadata blobs. CheckRange tests each offset and length taken from the file before
 * bytes are copied.
 */
using Evvovik.Acquisition.Common.Defines.DTOs;
using Evvovik.Acquisition.Common.Defines.Media;
using System;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Utils
{
    public class SIMReaderLight
    {
        /// <summary>
        /// Start offset of each frame, indexed by frame number. A frame ends where the next one
        /// begins, and the last frame ends at the global metadata offset.
        /// </summary>
        private readonly long[] _table;
        /// <summary>
        /// Holds the whole file content when built from a byte array, and null otherwise. Each read
        /// method tests it to choose between slicing this array and reopening _actualFile.
        /// </summary>
        private readonly byte[] _dataBytes;
        private readonly string _actualFile;
        private SIMHeader _header;

        /// <summary>
        /// Parsed global metadata, or null when the block is absent, empty or not valid XML. The
        /// three fields below are filled only when it is not null.
        /// </summary>
        private readonly XElement _globalMetaDataXElement;
        /// <summary>
        /// These global values, when present, take precedence over the per-frame values of the same
        /// tags in ReadVolumeSlice.
        /// </summary>
        private readonly XElement _scandata;
        private readonly double[] _rotCenter;
        private readonly double[] _incisalPoint;

        public SIMReaderLight(byte[] dataObject)
        {
            _header = new SIMHeader(dataObject);
            CheckRange((long)_header.TablePos, (long)_header.TableByteSize, dataObject.Length, "table");
            // Each entry takes 8 bytes, so a TableByteSize of 24 gives three frame offsets.
            long tableCount = _header.TableByteSize / 8;
            _table = new long[tableCount];
            // BlockCopy moves raw bytes, so each long is read in the machine's byte order.
            Buffer.BlockCopy(dataObject, (int)_header.TablePos, _table, 0, (int)_header.TableByteSize);
            // Both data sources must be assigned before the metadata read below, because that read
            // picks array or file by testing _dataBytes.
            _dataBytes = dataObject;
            _actualFile = null;

            // read metadata
            _globalMetaDataXElement = GetGlobalMetaDataXElementBlock();
            if (_globalMetaDataXElement != null)
            {
                _scandata = GetMetaData(_globalMetaDataXElement, "ScanData", (XElement)null);
                _rotCenter = GetMetaDataArray<double>(_globalMetaDataXElement, "RotationCenter");
                _incisalPoint = GetMetaDataArray<double>(_globalMetaDataXElement, "IncisalPoint");
            }
        }

        /// <summary>
        /// Reads only the header and the table eagerly and then closes the stream. Frames and
        /// metadata are read later by reopening the path.
        /// </summary>
        public SIMReaderLight(string fileToProcess)
        {
            // Set before the metadata read further down, which reopens this path because
            // _dataBytes is null.
            _actualFile = fileToProcess;
            _dataBytes = null;
            if (!File.Exists(_actualFile))
                throw new FileNotFoundException("File not found", _actualFile);

            // Open FileStream

            using (var sg = File.OpenRead(_actualFile))
            {
                _header = new SIMHeader(sg);

                // Load Table
                CheckRange(sg.Position, (long)_header.TableByteSize, sg.Length, "table");
                // On this path the table is read from the stream position where SIMHeader stopped
                // reading; TablePos is not consulted.
                long tableCount = _header.TableByteSize / 8;
                _table = new long[tableCount];
                var dataBytes = new byte[_header.TableByteSize];
                sg.Read(dataBytes, 0, (int)_header.TableByteSize);
                Buffer.BlockCopy(dataBytes, 0, _table, 0, (int)_header.TableByteSize);
            }

            // read metadata
            _globalMetaDataXElement = GetGlobalMetaDataXElementBlock();
            if (_globalMetaDataXElement != null)
            {
                _scandata = GetMetaData(_globalMetaDataXElement, "ScanData", (XElement)null);
                _rotCenter = GetMetaDataArray<double>(_globalMetaDataXElement, "RotationCenter");
                _incisalPoint = GetMetaDataArray<double>(_globalMetaDataXElement, "IncisalPoint");
            }
        }

        private SIMReaderLight()
        {
        }

        /// <summary>
        /// Frame count as stored in the header, not the length of the table.
        /// </summary>
        public int GetPartCount()
        {
            return _header.NumberOfFramesInFile;
        }

        /// <summary>
        /// Finds frame partNo through the table and takes its bytes. In memory they are a view into
        /// the array; from a file they are a fresh copy. Both are handed to the segment overload.
        /// Returns null when partNo is past the last frame.
        /// </summary>
        public ImageContainer GetPart(int partNo = 0)
        {
            if (_header.NumberOfFramesInFile - 1 < partNo)
            {
                return null;
            }

            long partSchollPos = _table[partNo];
            long partLength;
            // Frame length is the distance to the next table entry, and the last frame runs up to
            // the global metadata. For example, table {100, 5000, 9000} with MetaDataOffset 12000
            // gives lengths 4900, 4000 and 3000.
            if (partNo == (_header.NumberOfFramesInFile - 1))
            {
                partLength = _header.MetaDataOffset - _table[partNo];
            }
            else
            {
                partLength = _table[partNo + 1] - _table[partNo];
            }

            ArraySegment<byte> buffer;
            byte[] data = null;

            // In memory, the segment shares the stored array, so no frame bytes are copied at this
            // point.
            if (_dataBytes != null)
            {
                CheckRange(partSchollPos, partLength, _dataBytes.Length, "frame");
                buffer = new ArraySegment<byte>(_dataBytes, (int)partSchollPos, (int)partLength);
            }
            else
            {
                using (var sg = File.OpenRead(_actualFile))
                {
                    CheckRange(partSchollPos, partLength, sg.Length, "frame");
                    sg.Seek(partSchollPos, SeekOrigin.Begin);
                    data = new byte[partLength];
                    sg.Read(data, 0, (int)partLength);
                    buffer = new ArraySegment<byte>(data, 0, (int)partLength);
                    partSchollPos = 0;
                }
            }

            return GetPart(buffer);
        }

        /// <summary>
        /// Decodes one frame from a segment that starts at the frame's first byte. Offsets in its
        /// SIMFrameHeader, such as the data position and the metadata at 128, are relative to
        /// buffer.Offset. Pixel bytes are copied into a new array, and the metadata XML is parsed
        /// only when it is not empty.
        /// </summary>
        public ImageContainer GetPart(ArraySegment<byte> buffer)
        {
            SIMFrameHeader fh;
            using (var ms = new MemoryStream(buffer.Array, buffer.Offset, buffer.Count))
            {
                fh = new SIMFrameHeader(ms);
            }

            int width = fh.FrameWidth;
            int height = fh.FrameHeight;
            byte[] imageRawData = null;
            int bytesPerPixel;
            // 12-bit frames are stored in 2 bytes per pixel, like 16-bit frames. A depth other
            // than the three listed throws NotImplementedException.
            switch (fh.BitDepth)
            {
                case SIMFormat.BIT_16:
                case SIMFormat.BIT_12:
                    bytesPerPixel = 2;
                    break;

                case SIMFormat.FLOAT_FORMAT:
                    bytesPerPixel = 4;
                    break;

                default:
                    throw new NotImplementedException();
            }

            if (width < 0 || height < 0)
            {
                throw new FileFormatException($"Invalid frame size in SIM file: {width} x {height}");
            }
            // Computed as long so large frames do not wrap in int. For example, 40000 x 40000 x 2
            // = 3,200,000,000 exceeds int.MaxValue and is then rejected by CheckRange against the
            // int-sized segment.
            long imageByteCount = (long)width * height * bytesPerPixel;
            CheckRange((long)fh.DataPos, imageByteCount, buffer.Count, "pixel data");
            imageRawData = new byte[imageByteCount];

            // DataPos is relative to the frame, so the segment offset is added to address the
            // underlying array.
            Buffer.BlockCopy(buffer.Array, (int)fh.DataPos + buffer.Offset, imageRawData, 0,
                Buffer.ByteLength(imageRawData));
            XElement metaData = null;
            // Metadata lesen
            // 128 Byte Vorne weg
            CheckRange(128, (long)fh.MetaDataLength, buffer.Count, "frame metadata");
            // An empty metadata string leaves metaData null.
            string xmlMeta = Encoding.UTF8.GetString(buffer.Array, buffer.Offset + 128, (int)fh.MetaDataLength);
            if (!string.IsNullOrEmpty(xmlMeta))
            {
                metaData = XElement.Parse(xmlMeta);
            }
            return ReadVolumeSlice(metaData, imageRawData, width, height, bytesPerPixel);
        }

        /// <summary>
        /// Returns null when there is no global metadata or no MaterialInformation tag. Otherwise
        /// the tag's first child element is deserialized.
        /// </summary>
        public MaterialInformation GetGlobalMetaDataMaterialInformation()
        {
            MaterialInformation result = null;
            if (_globalMetaDataXElement != null)
            {
                XElement materialInformation = GetMetaData(_globalMetaDataXElement, "MaterialInformation",
                    (XElement)null);

                // if not available return null
                if (materialInformation != null)
                {
                    result = XmlHelper<MaterialInformation>.DeserializeFromXml(materialInformation);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the Base64-decoded content of the first StitchingDpInfoBlob tag, or null when
        /// the tag is missing. This needs global metadata: with none, GetMetaData throws
        /// ArgumentNullException.
        /// </summary>
        public byte[] GetGlobalMetaDataStitchingDPInformationBlob()
        {
            return GetMetaData(_globalMetaDataXElement, "StitchingDpInfoBlob", (byte[])null);
        }

        /// <summary>
        /// Returns the raw bytes of the global metadata block, or null when the header gives it
        /// zero length. It copies from the in-memory array or reopens the file, and checks the
        /// range in both cases.
        /// </summary>
        public byte[] GetGlobalMetaDataBlock()
        {
            if (_header.MetaDataLen == 0)
            {
                return null;
            }

            byte[] data;
            if (_dataBytes != null)
            {
                CheckRange((long)_header.MetaDataOffset, (long)_header.MetaDataLen, _dataBytes.Length, "metadata");
                data = new byte[_header.MetaDataLen];
                Buffer.BlockCopy(_dataBytes, (int)_header.MetaDataOffset, data, 0, (int)_header.MetaDataLen);
            }
            else
            {
                using (var sg = File.OpenRead(_actualFile))
                {
                    CheckRange((long)_header.MetaDataOffset, (long)_header.MetaDataLen, sg.Length, "metadata");
                    data = new byte[_header.MetaDataLen];
                    sg.Seek(_header.MetaDataOffset, SeekOrigin.Begin);
                    sg.Read(data, 0, (int)_header.MetaDataLen);
                }
            }
            return data;
        }

        /// <summary>
        /// Decodes the global block as UTF-8 and parses it. An absent block, an empty string or
        /// invalid XML all give null, so callers only need to test for null.
        /// </summary>
        public XElement GetGlobalMetaDataXElementBlock()
        {
            byte[] data = GetGlobalMetaDataBlock();
            if (data == null)
            {
                return null;
            }
            string xml = Encoding.UTF8.GetString(data);
            if (xml == string.Empty)
            {
                return null;
            }
            try
            {
                return XElement.Parse(xml);
            }
            catch (XmlException)
            {
                // xml is broken
                // has to be returned as null here to maintain compatibility to old AM recordings
                return null;
            }
        }

        /// <summary>
        /// Uses the same frame lookup as GetPart(int) but returns only the frame's XML metadata. It
        /// returns null when partNo is past the last frame or the metadata text is empty. The frame
        /// is always copied, because its header is parsed from a MemoryStream over that copy.
        /// </summary>
        public XElement GetMetaDataBlock(int partNo = 0)
        {
            if (_header.NumberOfFramesInFile - 1 < partNo)
            {
                return null;
            }
            long partSchollPos = _table[partNo];
            long partLength;
            if (partNo == (_header.NumberOfFramesInFile - 1))
            {
                partLength = _header.MetaDataOffset - _table[partNo];
            }
            else
            {
                partLength = _table[partNo + 1] - _table[partNo];
            }
            byte[] data;
            if (_dataBytes != null)
            {
                CheckRange(partSchollPos, partLength, _dataBytes.Length, "frame");
                data = new byte[partLength];
                Buffer.BlockCopy(_dataBytes, (int)partSchollPos, data, 0, (int)partLength);
            }
            else
            {
                using (var sg = File.OpenRead(_actualFile))
                {
                    CheckRange(partSchollPos, partLength, sg.Length, "frame");
                    data = new byte[partLength];
                    sg.Seek(partSchollPos, SeekOrigin.Begin);
                    sg.Read(data, 0, (int)partLength);
                }
            }

            // Metadata lesen
            XElement metaData = null;

            // den Header lesen
            SIMFrameHeader fh;
            using (var ms = new MemoryStream(data, 0, (int)partLength))
            {
                fh = new SIMFrameHeader(ms);
            }

            // 128 Bye im Header sind fuer MetaDataOffset wegen Alignment reserviert
            CheckRange(128, (long)fh.MetaDataLength, partLength, "frame metadata");
            string xmlMeta = Encoding.UTF8.GetString(data, 128, (int)fh.MetaDataLength);
            if (!string.IsNullOrEmpty(xmlMeta))
            {
                metaData = XElement.Parse(xmlMeta);
            }
            return metaData;
        }

        /// <summary>
        /// Throws FileFormatException unless offset to offset+length lies within 0..available. The
        /// last test uses available - offset instead of offset + length so large values cannot
        /// overflow. For example, offset 100, length 50 and available 120 fail because 50 &gt; 20.
        /// </summary>
        private static void CheckRange(long offset, long length, long available, string what)
        {
            if (offset < 0 || length < 0 || offset > available || length > available - offset)
            {
                throw new FileFormatException($"Invalid {what} range in SIM file: offset {offset}, length {length}, available {available}");
            }
        }

        private static byte[] SerializeToBlob<T>(T obj)
        {
            return XmlHelper<T>.SerializeToBlob(obj);
        }

        /// <summary>
        /// Returns the raw bytes of a blittable array in the machine's byte order; three doubles
        /// give 3 * 8 = 24 bytes.
        /// </summary>
        private static byte[] GetDataAsByteArray<T>(T[] data)
        {
            byte[] dataRaw = new byte[data.Length * Marshal.SizeOf(typeof(T))];
            Buffer.BlockCopy(data, 0, dataRaw, 0, dataRaw.Length);
            return dataRaw;
        }

        /// <summary>
        /// Version.Build and Version.Revision are -1 when the string has fewer parts, so "6.4"
        /// stores build and revision as -1.
        /// </summary>
        private static byte[] GetDataProcessingDTO(Version version)
        {
            return XmlHelper<DataProcessingDTO>.SerializeToBlob(new DataProcessingDTO
            {
                VersionMajor = version.Major,
                VersionMinor = version.Minor,
                VersionBuild = version.Build,
                VersionRevision = version.Revision,
            });
        }

        /// <summary>
        /// Adds a DataProcessing entry built from the RecoXVersion tag and returns true. It adds
        /// nothing and returns false when either argument is null, or when the tag is missing or is
        /// not a valid version string.
        /// </summary>
        private static bool AddRecoXVersion(XElement metaData, ImageContainer result)
        {
            if (metaData == null || result == null)
            {
                return false;
            }

            // RecoXVersion, i.e. "6.4.1.17015"
            string recoXVersionString = GetMetaData(metaData, "RecoXVersion", (string)null);
            Version recoXVersion = null;
            if (recoXVersionString != null)
            {
                try
                {
                    recoXVersion = new Version(recoXVersionString);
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
            if (recoXVersion == null)
            {
                return false;
            }

            GenericMetaData dataProcessingDTOContainer = new GenericMetaData();
            dataProcessingDTOContainer.Key = MetaDataKind.DataProcessing;
            dataProcessingDTOContainer.Value = GetDataProcessingDTO(recoXVersion);
            result.AddMetaData(dataProcessingDTOContainer);

            return true;
        }

        /// <summary>
        /// Converts the first descendant named tag to T and returns it, or returns defaultValue
        /// when no such descendant exists. A conversion failure is rethrown as InvalidCastException
        /// naming the tag and value, so a malformed first match is never skipped in favor of a
        /// later one.
        /// </summary>
        private static T GetMetaData<T>(XElement metaDataDoc, string tag, T defaultValue)
        {
            if (tag == null)
            {
                throw new ArgumentNullException("tag");
            }
            if (metaDataDoc == null)
            {
                throw new ArgumentNullException("metaDataDoc");
            }
            var descendants = metaDataDoc.Descendants(tag)
                .Select(metaDataNode => metaDataNode);
            T returnValue = defaultValue;
            foreach (var metaDataNode in descendants)
            {
                try
                {
                    if (typeof(T).IsEnum)
                    {
                        // Enum.Parse without ignoreCase is case-sensitive, and it also accepts
                        // numeric strings.
                        returnValue = (T)Enum.Parse(typeof(T), metaDataNode.Value);
                    }
                    else if (typeof(T) == typeof(XElement))
                    {
                        // For XElement the first child of the tag is returned, not the tag itself,
                        // and a tag with no children gives null.
                        returnValue = (T)Convert.ChangeType(metaDataNode.Elements().FirstOrDefault(), typeof(T), CultureInfo.InvariantCulture);
                    }
                    else if (typeof(T) == typeof(byte[]))
                    {
                        returnValue = (T)Convert.ChangeType(Convert.FromBase64String(metaDataNode.Value), typeof(T), CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        // Convert.ChangeType throws InvalidCastException for types that do not
                        // implement IConvertible. Such types are deserialized from the element
                        // itself with XmlSerializer, and failures there are wrapped by the outer
                        // catch.
                        try
                        {
                            returnValue = (T)Convert.ChangeType(metaDataNode.Value, typeof(T), CultureInfo.InvariantCulture);
                        }
                        catch (InvalidCastException)
                        {
                            XmlSerializer serializer = new XmlSerializer(typeof(T));
                            return (T)serializer.Deserialize(metaDataNode.CreateReader());
                        }
                    }
                    break;
                }
                catch (Exception e)
                {
                    throw new InvalidCastException(string.Format("Error while querying metadata {0}, T = {1}, value = {2} ({3})", tag, typeof(T), metaDataNode.Value, e.Message), e);
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Reads an array stored as the first element named tagName, which has Count and DataType
        /// attributes and children tagName_0, tagName_1 and so on. For example, RotationCenter with
        /// Count="3" reads RotationCenter_0 to RotationCenter_2. Returns null when the tag is
        /// absent.
        /// </summary>
        private static T[] GetMetaDataArray<T>(XElement metaDataDoc, string tagName)
        {
            var nodes = metaDataDoc.Descendants(tagName)
                .Select(metaDataNode => metaDataNode);

            if (nodes.Count() == 0)
            {
                return null;
            }

            XElement node = nodes.First();
            int count = 1;
            string countValue = node.Attribute("Count").Value;
            if (!int.TryParse(countValue, out count))
            {
                throw new InvalidCastException(string.Format("Unable to parse count Attribute \"{0}\"", countValue));
            }
            // Count may not exceed the number of child elements, so values that no children could
            // hold are rejected.
            if (count < 0 || count > node.Elements().Count())
            {
                throw new InvalidCastException(string.Format("Invalid count Attribute \"{0}\"", countValue));
            }

            string typeValue = node.Attribute("DataType").Value;
            Type datatype = typeof(T);
            // DataType is compared case-insensitively with the full name of T, such as
            // "System.Double". Any other name is resolved with Type.GetType, which throws when the
            // name is unknown.
            if (string.Compare(typeValue, typeof(T).ToString(), StringComparison.OrdinalIgnoreCase) != 0)
            {
                datatype = Type.GetType(typeValue, true, true);
            }

            T[] result = new T[count];
            for (int i = 0; i < count; i++)
            {
                result[i] = (T)Convert.ChangeType(node.Element(tagName + "_" + i.ToString()).Value, datatype, CultureInfo.InvariantCulture);
            }

            return result;
        }

        /// <summary>
        /// Wraps the pixel bytes in an ImageContainer and attaches metadata blobs in this order:
        /// DataProcessing when a RecoX version is present, VolumeSliceMetaData, ScanData when
        /// available, and GeneralImageMetaData.
        /// </summary>
        private ImageContainer ReadVolumeSlice(XElement metaData, byte[] imageRawData, int width, int height, int bytesPerPixel)
        {
            var result = new ImageContainer();

            var imageMetaData = new ImageMetaData();
            imageMetaData.PhysicalPixelSizeX = null;
            imageMetaData.PhysicalPixelSizeY = null;
            // 16-bit frames are described as 16-bit grayscale; float frames (4 bytes per pixel) have
            // no matching pixel format. The stride is width*bytesPerPixel.
            imageMetaData.PixelFormat = bytesPerPixel == 2 ? PixelFormat.Format16bppGrayScale : PixelFormat.Undefined;
            imageMetaData.PixelHeight = height;
            imageMetaData.PixelWidth = width;
            imageMetaData.Stride = width * bytesPerPixel /*LÃ¤ngeInBytes*/;

            // Missing tags fall back to slice 0, axial orientation and 16 bits. BitDepth feeds
            // both BitsPerPixel and DataBitsPerVoxel, while BitsPerVoxel stays 16.
            int sliceNumber = GetMetaData(metaData, "SliceNumber", 0);
            int totalSlices = GetMetaData(metaData, "TotalSlices", 0);
            VolumeSliceOrientation orientation = GetMetaData(metaData, "Orientation", VolumeSliceOrientation.Axial);
            int bitDepth = GetMetaData(metaData, "BitDepth", 16);
            imageMetaData.BitsPerPixel = bitDepth;

            if (orientation == VolumeSliceOrientation.Custom)
            {
                throw new NotImplementedException("ReadVolumeSlice: Reading VolumeSliceOrientation.Custom not implemented");
            }

            AddRecoXVersion(metaData, result);

            // VolumenParameter lesen
            XElement volParam = GetMetaData(metaData, "VolParam", (XElement)null);
            // VolParam is first taken as a child element. When the tag has no child element, its
            // text is parsed as an XML document instead, and a parse failure leaves volParam null
            // for the deserializer.
            if (volParam == null)
            {
                var volParamString = GetMetaData(metaData, "VolParam", String.Empty);
                try
                {
                    volParam = XDocument.Parse(volParamString).Root;
                }
                catch (XmlException)
                {
                }
            }
            var volumeParams = XmlHelper<VolumeParameter>.DeserializeFromXml(volParam);

            imageMetaData.MediaClassification = MediaClassification.ExtraoralXRayVolume;

            VolumeSliceMetaData volumeSliceMetaData = new VolumeSliceMetaData();
            volumeSliceMetaData.VoxelCountX = volumeParams.VolSizeX;
            volumeSliceMetaData.VoxelCountY = volumeParams.VolSizeY;
            volumeSliceMetaData.VoxelCountZ = volumeParams.VolSizeZ;
            volumeSliceMetaData.VoxelSizeX = volumeParams.VoxelSizeX;
            volumeSliceMetaData.VoxelSizeY = volumeParams.VoxelSizeY;
            volumeSliceMetaData.VoxelSizeZ = volumeParams.VoxelSizeZ;
            // Origin is homogeneous: the first three components are divided by the fourth, so {10,
            // 20, 30, 2} gives 5, 10, 15.
            volumeSliceMetaData.OriginX = volumeParams.Origin[0] / volumeParams.Origin[3];
            volumeSliceMetaData.OriginY = volumeParams.Origin[1] / volumeParams.Origin[3];
            volumeSliceMetaData.OriginZ = volumeParams.Origin[2] / volumeParams.Origin[3];
            volumeSliceMetaData.VolumeSliceNumber = sliceNumber;
            volumeSliceMetaData.DataBitsPerVoxel = bitDepth;
            volumeSliceMetaData.BitsPerVoxel = 16;

            // Global values win over per-frame ones. When neither exists, each coordinate is set
            // to double.MinValue below.
            var rotationCenter = _rotCenter ?? GetMetaDataArray<double>(metaData, "RotationCenter");
            var incisalPoint = _incisalPoint ?? GetMetaDataArray<double>(metaData, "IncisalPoint");

            if (rotationCenter != null)
            {
                volumeSliceMetaData.RotationCenterX = rotationCenter[0];
                volumeSliceMetaData.RotationCenterY = rotationCenter[1];
                volumeSliceMetaData.RotationCenterZ = rotationCenter[2];
            }
            else
            {
                volumeSliceMetaData.RotationCenterX = double.MinValue;
                volumeSliceMetaData.RotationCenterY = double.MinValue;
                volumeSliceMetaData.RotationCenterZ = double.MinValue;
            }
            if (incisalPoint != null)
            {
                volumeSliceMetaData.IncisalPointX = incisalPoint[0];
                volumeSliceMetaData.IncisalPointY = incisalPoint[1];
                volumeSliceMetaData.IncisalPointZ = incisalPoint[2];
            }
            else
            {
                volumeSliceMetaData.IncisalPointX = double.MinValue;
                volumeSliceMetaData.IncisalPointY = double.MinValue;
                volumeSliceMetaData.IncisalPointZ = double.MinValue;
            }

            var volumeMetaDataContainer = new GenericMetaData();
            volumeMetaDataContainer.Key = MetaDataKind.VolumeSliceMetaData;
            volumeMetaDataContainer.Value = SerializeToBlob(volumeSliceMetaData);
            result.AddMetaData(volumeMetaDataContainer);

            var sd = _scandata ?? GetMetaData(metaData, "ScanData", (XElement)null);
            if (sd != null)
            {
                // The scan data element is loaded into an XmlDocument, deserialized to ScanDataDTO
                // and serialized again as the stored blob.
                XmlDocument doc = new XmlDocument();
                using (var newReader = sd.CreateReader())
                {
                    doc.Load(newReader);
                    var scanData = XmlHelper<ScanDataDTO>.DeserializeFromXml(doc);
                    var scanDataContainer = new GenericMetaData();
                    scanDataContainer.Key = MetaDataKind.ScanData;
                    scanDataContainer.Value = SerializeToBlob(scanData);
                    result.AddMetaData(scanDataContainer);
                }
            }

            var imageMetaDataKey = new GenericMetaData();
            imageMetaDataKey.Key = MetaDataKind.GeneralImageMetaData;
            var newReader1 = SerializeToBlob(imageMetaData);
            imageMetaDataKey.Value = newReader1;
            result.AddMetaData(imageMetaDataKey);

            result.PixelData = imageRawData;
            return result;
        }
    }
}
