/*
 * Decodes SIM container byte arrays, which hold a header, a table of frame offsets, a sequence of
 * frames and a trailing XML block of global metadata. A reader instance keeps the raw bytes, the
 * parsed header and the offset table. GetPart uses the table to cut out one frame, reads its frame
 * header and XML metadata, and picks the image class named in ObjectType. It then copies the
 * pixels and hands them to a Read* builder, which fills properties through GetMetaData and
 * GetMetaDataArray. The static GetVolume overloads collect one file or a numbered series, read
 * every part as a volume slice, and can register the mask and material information in a metadata
 * storage.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Serialization;

using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.Acquisition.Common.Defines.DTOs;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Definitions.FFPAjatWrapperDefinitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.HalfLib;

namespace Evvovik.DataProcessing.Tools.SIMHandler
{
    /// <summary>
    /// Each instance serves one SIM blob. The constructor parses the header and the offset table
    /// once, and later calls slice frames out of the shared byte array on demand.
    /// </summary>
    public class SIMReader
    {
        /// <summary>
        /// The blob passed to the constructor, held by reference; every frame, frame header and
        /// metadata block is read from it by absolute offset.
        /// </summary>
        private readonly byte[] _dataBytes;

        /// <summary>
        /// Absolute byte offsets of each frame's start, indexed by part number; a frame ends where
        /// the next entry begins, or at MetaDataOffset for the last frame.
        /// </summary>
        private readonly long[] _table;

        private SIMHeader _header;

        /// <summary>
        /// Reads a byte array which should contain a valid SIM volume file and extracts the header and frametable.
        /// </summary>
        /// <param name="dataObject">byte array which should contain a valid SIM volume</param>
        public SIMReader(byte[] dataObject)
        {
            if (dataObject == null) throw new ArgumentNullException("dataObject");

            // The header supplies the frame count, the position and size of the offset table, and
            // the global metadata location used by every other member.
            _header = new SIMHeader(dataObject);
            // Each table entry is an 8-byte long, so a TableByteSize of 64, for example, gives 8
            // frame offsets.
            var cnt = _header.TableByteSize/8;
            _table = new long[cnt];
            // BlockCopy copies raw bytes into the long array, so the offsets are taken in the
            // machine's byte order.
            Buffer.BlockCopy(dataObject, (int) _header.TablePos, _table, 0, (int) _header.TableByteSize);
            _dataBytes = dataObject;
        }

        #region public static Methods

        /// <summary>
        /// All parts of all blobs must be volume slices of element type T, and they are appended in
        /// blob order, then part order. Global metadata is only inspected when a storage is
        /// supplied.
        /// </summary>
        public static IVolume<T> GetVolume<T>(byte[][] simFileBlobs, DPMetaDataStorage.DPMetaDataStorage metaDataStorage = null)
        {
            if (simFileBlobs == null)
            {
                throw new ArgumentNullException("simFileBlobs");
            }

            var volumeSlices = new List<IVolumeSlice<T>>();

            byte[] maskBlob = null;
            MaterialInformation materialInfo = null;

            foreach (var simFileBlob in simFileBlobs)
            {
                // building our reader
                if (simFileBlob == null)
                {
                    throw new ArgumentException("simFileBlobs contains null value(s)", "simFileBlobs");
                }
                var reader = new SIMReader(simFileBlob);
                for (var i = 0; i < reader.GetPartCount(); i++)
                {
                    var slice = reader.GetPart(i);

                    // A slice of a different element type, e.g. float when T is ushort, is
                    // reported with both type names; any non-slice part means the file is not
                    // volume storage.
                    if (slice is IVolumeSlice<T>)
                    {
                        volumeSlices.Add(slice as IVolumeSlice<T>);
                    }
                    else
                    {
                        if (
                            slice.GetType().GetInterface(typeof (IVolumeSlice<>).FullName) != null)
                        {
                            var type = slice.GetType().GetInterface(typeof (IVolumeSlice<>).FullName).GenericTypeArguments[0];
                            throw new FormatException(string.Format("Stored volume is of type {0}, expected was type {1}", type.ToString(), typeof (T).ToString()));
                        }
                        throw new FileFormatException("Not a Volume Storage file");
                    }
                }

                var globalMetaData = reader.GetGlobalMetaDataXElementBlock();

                // maskBlob and materialInfo are reassigned for every blob whose global metadata
                // parses, so the values from the last such blob are the ones registered, and a
                // missing tag resets maskBlob to null.
                if (metaDataStorage != null && globalMetaData != null)
                {
                    maskBlob = GetMetaData(globalMetaData, "MAR_Voxelmask", (byte[])null);
                    var materialInfoXe = GetMetaData(globalMetaData, "MaterialInformation", (XElement)null);
                    if (materialInfoXe != null)
                    {
                        materialInfo = XmlHelper<MaterialInformation>.DeserializeFromXml(materialInfoXe);
                    }
                }
            }
            var v = new Volume<T>(volumeSlices.ToArray());

            // The index returned by the storage is recorded on the volume under the same key, so a
            // consumer can later look up the stored object from the volume.
            if (metaDataStorage != null)
            {
                int index = 0;
                if (maskBlob != null)
                {
                    index = metaDataStorage.SetMetaData("MAR_Voxelmask", maskBlob, false);
                    v.SetMetaDataIndex("MAR_Voxelmask", index);
                }
                if (materialInfo != null)
                {
                    index = metaDataStorage.SetMetaData("MaterialInformation", materialInfo, false);
                    v.SetMetaDataIndex("MaterialInformation", index);
                }
            }

            return v;
        }

        public static IVolume<T> GetVolume<T>(byte[] simFileBlob, DPMetaDataStorage.DPMetaDataStorage metaDataStorage = null)
        {
            if (simFileBlob == null)
            {
                throw new ArgumentNullException("simFileBlob");
            }

            return GetVolume<T>(new[] {simFileBlob}, metaDataStorage);
        }

        /// <summary>
        /// Accepts either a single file or one member of a numbered series such as scan0001.sim,
        /// scan0002.sim; a numbered name pulls in all siblings sharing the same prefix and
        /// extension.
        /// </summary>
        public static IVolume<T> GetVolume<T>(string path, DPMetaDataStorage.DPMetaDataStorage metaDataStorage = null)
        {
            //split path to filename,extension and directory
            string filename = System.IO.Path.GetFileName(path);
            string ext = System.IO.Path.GetExtension(path);

            string directory = System.IO.Path.GetDirectoryName(path);

            //search for the last occurrence of a 4 digit number followed by the file extension
            var digitExtensionRegexPattern = @"\d{4}" + ext + "$";
            // With filename scan0001.sim the pattern matches 0001.sim at the end, so Split yields
            // "scan" and an empty string (length 2). A name without four trailing digits is not
            // split and yields length 1.
            string[] fileParts = Regex.Split(filename, digitExtensionRegexPattern);

            var simFiles = new List<byte[]>();

            if (fileParts.Length == 1) //we only got one sim file or single part file
            {
                simFiles.Add(System.IO.File.ReadAllBytes(path));
            }
            else if (fileParts.Length == 2) //it is a splitted part sim file, repeat for all similar files
            {
                var dirFiles = System.IO.Directory.GetFiles(directory);
                // Sorting the directory listing makes the series parts load in name order, e.g.
                // 0001 before 0002, which becomes slice order in the volume.
                Array.Sort(dirFiles);
                // The prefix is escaped so characters such as brackets or dots in the base name
                // are matched literally, and the anchors stop other files that merely contain the
                // prefix from joining the series.
                var multiFileRegexPattern = string.Format("^{0}{1}", Regex.Escape(fileParts[0]), digitExtensionRegexPattern);
                foreach (var file in dirFiles)
                {
                    if (Regex.IsMatch(System.IO.Path.GetFileName(file), multiFileRegexPattern))
                    {
                        simFiles.Add(System.IO.File.ReadAllBytes(System.IO.Path.Combine(directory, file)));
                    }
                }
            }
            
            return GetVolume<T>(simFiles.ToArray(), metaDataStorage);
        }

        #endregion

        #region public Methods

        /// <summary>
        /// Unlike the private GetMetaData, this throws when the global block is absent, empty or
        /// not parseable XML rather than returning the default.
        /// </summary>
        public T GetGlobalMetaData<T>(string key, T defaultValue)
        {
            var globalMetaDataBlock = GetGlobalMetaDataXElementBlock();
            if (globalMetaDataBlock == null) throw new InvalidOperationException("GlobalMetaDataXElementBlock missing");

            return GetMetaData(globalMetaDataBlock, key, defaultValue);
        }

        /// <summary>
        /// Returns a fresh copy of the global metadata bytes, or null when the header records a
        /// length of zero.
        /// </summary>
        public byte[] GetGlobalMetaDataBlock()
        {
            if (_header.MetaDataLen == 0) return null;

            var bits = new byte[_header.MetaDataLen];
            Buffer.BlockCopy(_dataBytes, (int) _header.MetaDataOffset, bits, 0, (int) _header.MetaDataLen);
            return bits;
        }

        /// <summary>
        /// returns the global metadata as XML element
        /// </summary>
        /// <returns></returns>
        public XElement GetGlobalMetaDataXElementBlock()
        {
            XElement globalMetaData = null;
            var metaBlockData = GetGlobalMetaDataBlock();
            // Absent, empty and malformed metadata all end up as null, so callers such as
            // GetVolume simply skip global metadata instead of failing.
            if (metaBlockData != null)
            {
                var strMetadata = Encoding.UTF8.GetString(metaBlockData);
                if (!string.IsNullOrEmpty(strMetadata))
                {
                    try
                    {
                        globalMetaData = XElement.Parse(strMetadata);
                    }
                    catch (XmlException)
                    {
                        // if xml could not parsed properlly, proceed with null value
                    }
                }
            }
            return globalMetaData;
        }

        /// <summary>
        /// returns a the meta data blob of a single image as an XMLElement
        /// </summary>
        /// <param name="partNo"></param>
        /// <returns></returns>
        public XElement GetMetaDataXElementBlock(int partNo = 0)
        {
            // A part number past the last frame yields null. The number is not checked against
            // zero, so a negative value fails on the table lookup.
            if (_header.NumberOfFramesInFile - 1 < partNo) return null;
            var framePos = _table[partNo];
            long framhLen;
            // Example: with table entries 256 and 8448 and MetaDataOffset 16640, part 0 spans 8192
            // bytes and the last part, part 1, also spans 8192 bytes up to where the global
            // metadata starts.
            if (partNo == _header.NumberOfFramesInFile - 1)
                //if its the last frame we have to use the Metadata offset
                framhLen = _header.MetaDataOffset - _table[partNo];
            else
            {
                framhLen = _table[partNo + 1] - _table[partNo];
            }
            SIMFrameHeader frameHeader;
            // The stream is limited to this frame's window, so the frame header parser cannot read
            // into the next frame.
            using (var ms = new MemoryStream(_dataBytes, (int) framePos, (int) framhLen))
            {
                frameHeader = new SIMFrameHeader(ms);
            }
            XElement headerXML = null;
            // The frame's XML metadata starts at a fixed 128 bytes past the frame start and its
            // length comes from the frame header. Unlike the global block, parse errors here are
            // not caught.
            var metaDataXml = Encoding.UTF8.GetString(_dataBytes, (int) framePos + 128,
                (int) frameHeader.MetaDataLength);
            if (!string.IsNullOrEmpty(metaDataXml))
            {
                headerXML = XElement.Parse(metaDataXml);
            }
            return headerXML;
        }

        /// <summary>
        /// Returns null for a part number past the end; otherwise builds a fully populated image
        /// object or throws. It repeats the frame window calculation of GetMetaDataXElementBlock
        /// because it also needs the frame header's DataPos and dimensions.
        /// </summary>
        public IImageInfo GetPart(int partNo = 0)
        {
            if (_header.NumberOfFramesInFile - 1 < partNo) return null;

            var framePos = _table[partNo];
            long framhLen;
            if (partNo == _header.NumberOfFramesInFile - 1)
                //if its the last frame we have to use the Metadata offset
                framhLen = _header.MetaDataOffset - _table[partNo];
            else
            {
                framhLen = _table[partNo + 1] - _table[partNo];
            }
            SIMFrameHeader frameHeader;
            using (var ms = new MemoryStream(_dataBytes, (int) framePos, (int) framhLen))
            {
                frameHeader = new SIMFrameHeader(ms);
            }

            //read metadata
            var metaData = GetMetaDataXElementBlock(partNo);

            //calculate
            var dataPos = framePos + frameHeader.DataPos;

            Type imgClass = null;
            var imageTypeString = string.Empty;
            try
            {
                // ObjectType holds an assembly-qualified type name; GetFullType strips version,
                // culture and key token so the type is resolved by name only, and the lookup
                // ignores case and throws if the type cannot be found.
                imageTypeString = metaData.Descendants("ObjectType").Select(component => component).First().Value;
                imgClass = Type.GetType(GetFullType(imageTypeString), true, true);
            }
            catch (Exception ex)
            {
                // Missing metadata, a missing ObjectType element or an unresolvable type all
                // surface as this single exception, with the original kept as the inner exception.
                throw new Exception(string.Format("GetPart: Unknown Image Class {0}; {1}", imageTypeString, ex.Message), ex);
            }



            var imgWidth = frameHeader.FrameWidth;
            var imgHeight = frameHeader.FrameHeight;

            dynamic imageData = null;

            // 12- and 16-bit pixels share a ushort buffer; half-float frames are handled after the
            // switch because they are read as ushort and then widened to float.
            switch (frameHeader.BitDepth)
            {
                case SIMFormat.BIT_16:
                case SIMFormat.BIT_12:
                    imageData = new ushort[imgWidth * imgHeight];
                    break;
                case SIMFormat.FLOAT_FORMAT:
                    imageData = new float[imgWidth * imgHeight];
                    break;

                case SIMFormat.BIT_8:
                case SIMFormat.BIT_32:
                    throw new NotImplementedException();

            }

            if (frameHeader.BitDepth == SIMFormat.HALF_FLOAT)
            {
                var imgData = new ushort[imgWidth * imgHeight];
                // Buffer.ByteLength gives the exact byte count to copy, e.g. 512 × 512 ushort
                // pixels are 524288 bytes starting at dataPos.
                Buffer.BlockCopy(_dataBytes, (int) dataPos, imgData, 0, Buffer.ByteLength(imgData));
                // convert data to float
                imageData = HalfLib.HalfLib.HalfToFloatArray(imgData);
            }
            else
            {
                // imageData is dynamic, so the Read* call below binds at run time and infers T
                // from the actual array, ushort[] or float[].
                Buffer.BlockCopy(_dataBytes, (int) dataPos, imageData, 0, Buffer.ByteLength(imageData));
            }

            IImageInfo img = null;

            // The checks run from the most specific kind to the most general. An AJAT frame is
            // also a pan frame, and pan frames and OPG images are also IImage, so plain IImage is
            // tested last as the fallback. Each name lookup matches any closed form of the generic
            // interface.
            if (imgClass.GetInterface(typeof (IAjatFrame<>).FullName) != null)
                img = ReadAjatFrame(metaData, imageData, imgWidth, imgHeight, imgClass);
            else if (imgClass.GetInterface(typeof (IPanFrame<>).FullName) != null)
                img = ReadPanFrame(metaData, imageData, imgWidth, imgHeight, imgClass);
            else if (imgClass.GetInterface(typeof (IVolumeSlice<>).FullName) != null)
                img = ReadVolumeSlice(metaData, imageData, imgWidth, imgHeight, imgClass);
            else if (imgClass.GetInterface(typeof (IOPGImage<>).FullName) != null)
                img = ReadOPGImage(metaData, imageData, imgWidth, imgHeight, imgClass);
            else if (imgClass.GetInterface(typeof (IImage<>).FullName) != null)
                img = ReadImage(metaData, imageData, imgWidth, imgHeight, imgClass);
            else
            {
                throw new NotImplementedException(string.Format("Unknown Image Class {0}", imageTypeString));
            }
            return img;
        }

        public int GetPartCount()
        {
            return _header.NumberOfFramesInFile;
        }

        #endregion public Methods

        #region private methods

        /// <summary>
        /// Returns false when either argument is null, RecoXVersion is absent, or its text is not a
        /// valid version. Otherwise it attaches a DataProcessing metadata entry carrying the
        /// serialized version.
        /// </summary>
        private static bool AddRecoXVersion(XElement metaData, ImageContainer result)
        {
            if (metaData == null || result == null)
                return false;

            var recoXVersionString = GetMetaData(metaData, "RecoXVersion", default(string));
            Version recoXVersion = null;
            if (recoXVersionString != null)
            {
                // Malformed, out-of-range or too short version strings are ignored by leaving
                // recoXVersion null, which makes the method report false.
                try
                {
                    recoXVersion = new Version(recoXVersionString);
                }
                catch (ArgumentException)
                {
                }
                catch (FormatException)
                {
                }
                catch (OverflowException)
                {
                }
            }
            if (recoXVersion == null)
            {
                return false;
            }

            var dataCasing = new GenericMetaData
            {
                Key = MetaDataKind.DataProcessing,
                Value = GetDataProcessingDTO(recoXVersion),
            };
            result.AddMetaData(dataCasing);

            return true;
        }

        /// <summary>
        /// Deserializes T from an XML node by wrapping the node in an XmlReader; the reader is
        /// disposed once deserialization returns.
        /// </summary>
        private static T DeserializeFromXml<T>(XNode xmlDoc)
        {
            var xmlSerializer = new XmlSerializer(typeof (T));
            using (var xmlDocumentReader = xmlDoc.CreateReader())
            {
                return (T) xmlSerializer.Deserialize(xmlDocumentReader);
            }
        }

        /// <summary>
        /// Version reports unset components as -1, so a string like 5.2 produces Build and Revision
        /// values of -1 in the DTO.
        /// </summary>
        private static byte[] GetDataProcessingDTO(Version version)
        {
            var dto = new DataProcessingDTO
            {
                VersionMajor = version.Major,
                VersionMinor = version.Minor,
                VersionBuild = version.Build,
                VersionRevision = version.Revision
            };

            return XmlHelper<DataProcessingDTO>.SerializeToBlob(dto);
        }

        private static string GetFullType(string assemblyQualifiedName)
        {
            return Regex.Replace(
                                Regex.Replace(
                                    Regex.Replace(assemblyQualifiedName, ", Version=\\d+.\\d+.\\d+.\\d+", String.Empty),
                                    ", Culture=\\w+", String.Empty),
                                ", PublicKeyToken=\\w+",
                                String.Empty
                );
        }

        /// <summary>
        /// Looks up tag at any depth below metaDataDoc and returns defaultValue when no element
        /// matches. Enums, XElement and scalar types take the first match, while byte[] keeps
        /// overwriting localValue, so the last matching element wins for blobs.
        /// </summary>
        private static T GetMetaData<T>(XElement metaDataDoc, string tag, T defaultValue)
        {
            if (tag == null) throw new ArgumentNullException("tag");
            if (metaDataDoc == null) throw new ArgumentNullException("metaDataDoc");

            var metaDatas =
                metaDataDoc.Descendants(tag).Select(metaDataNode => metaDataNode);
            var localValue = defaultValue;
            foreach (var metaData in metaDatas)
            {
                try
                {
                    if (typeof (T).IsEnum)
                    {
                        // Enum.Parse here is case-sensitive and accepts either a member name or
                        // its numeric value.
                        return (T) Enum.Parse(typeof (T), metaData.Value);
                    }
                    if (typeof (T) == typeof (XElement))
                    {
                        // The result is the tag's first child element, not the tag itself, so an
                        // element stored as <Tag><Inner/></Tag> yields Inner; a tag with no
                        // children throws and is wrapped below.
                        return (T) Convert.ChangeType(metaData.Elements().First(), typeof(T),  CultureInfo.InvariantCulture);
                    }
                    if (typeof (T) == typeof (byte[]))
                    {
                        localValue = (T) (object) Convert.FromBase64String(metaData.Value);
                    }
                    else
                    {
                        try
                        {
                            // Invariant culture keeps decimal points stable, so "0.12" parses to
                            // 0.12 on any machine locale.
                            return (T) Convert.ChangeType(metaData.Value, typeof (T), CultureInfo.InvariantCulture);
                        }
                        catch (InvalidCastException)
                        {
                            // Types that Convert cannot handle fall back to XML deserialization of
                            // the tag element itself.
                            var serializer = new XmlSerializer(typeof (T));
                            return (T) serializer.Deserialize(metaData.CreateReader());
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Every failure, including format errors and unparsable enums, is rethrown as
                    // InvalidCastException naming the tag, target type and raw value.
                    throw new InvalidCastException(
                        string.Format("Error while querying metadata {0}, T = {1}, value = {2} ({3})", tag, typeof (T), metaData.Value, ex.Message), ex);
                }
            }

            return localValue;
        }

        /// <summary>
        /// Reads an array stored as an element with Count and DataType attributes and children
        /// named tag_0, tag_1 and so on; e.g. RayDirection with Count="3" reads RayDirection_0 to
        /// RayDirection_2. Returns null when the tag is absent.
        /// </summary>
        private static T[] GetMetaDataArray<T>(XElement metaDataDoc, string tagName)
        {
            var metaDatas =
                metaDataDoc.Descendants(tagName).Select(metaDataNode => metaDataNode);

            if (metaDatas.Count() == 0) return null;

            var metaData = metaDatas.First();
            var count = 1;

            var sCount = metaData.Attribute("Count").Value;
            if (!int.TryParse(sCount, out count))
            {
                throw new InvalidCastException(string.Format("Unable to parse count Attribute \"{0}\"", sCount));
            }
            var type = metaData.Attribute("DataType").Value;
            Type metaType = typeof (T);
            // DataType is compared with the CLR name of T, such as System.Single for float; only a
            // different name triggers a type lookup for the conversion.
            if (string.Compare(type, typeof (T).ToString(), StringComparison.OrdinalIgnoreCase) != 0)
            {
                metaType = Type.GetType(type, true, true);
            }
            var arr = new T[count];
            for (var i = 0; i < count; i++)
            {
                arr[i] = (T) Convert.ChangeType(metaData.Element(tagName + "_" + i).Value, metaType, CultureInfo.InvariantCulture);
            }
            return arr;
        }

        /// <summary>
        /// Fills the properties common to all images. Missing tags fall back to neutral values, and
        /// the default ROI covers the whole image, e.g. "0;0;512;512" for a 512 × 512 frame.
        /// </summary>
        private void AddIImageSharedData<T>(XElement metaData, IImage<T> image)
        {
            image.PixelSizeX = GetMetaData(metaData, "PixelSizeX", 0.0F);
            image.PixelSizeY = GetMetaData(metaData, "PixelSizeY", 0.0F);
            image.BitDepth = GetMetaData(metaData, "BitDepth", 16);
            image.IsPostProcessed = GetMetaData(metaData, "IsPostProcessed", false);
            image.Roi = new BasicRoi(GetMetaData(metaData, "Roi", string.Format("{0};{1};{2};{3}", 0, 0, image.Width, image.Height)));
            image.Offset = GetMetaData(metaData, "Offset", default(T));
            // Width and Height must already be set by the image constructor, because they serve as
            // defaults when no original size was stored.
            image.OriginalWidth = GetMetaData(metaData, "OriginalWidth", image.Width);
            image.OriginalHeight = GetMetaData(metaData, "OriginalHeight", image.Height);
        }

        /// <summary>
        /// Fills pan-frame data, then projection data, then image data. Because AddIImageSharedData
        /// runs last, its PixelSizeX and PixelSizeY reads with a default of 0 are applied after any
        /// pixel size the caller assigned earlier.
        /// </summary>
        private void AddIPanFrameSharedData<T>(XElement metaData, IPanFrame<T> frame)
        {
            frame.Total = GetMetaData(metaData, "Total", 0);
            frame.ExposurekV = GetMetaData(metaData, "ExposureKV", 0.0F);
            frame.ExposuremA = GetMetaData(metaData, "ExposuremA", 0.0F);
            frame.FramePosition = GetMetaData(metaData, "FramePosition", 0.0F);
            frame.PartialImageNumber = GetMetaData(metaData, "PartImage", 0);
            frame.PartialExposureNumber = GetMetaData(metaData, "PartialExposureNumber", 0);
            frame.TotalPartExposures = GetMetaData(metaData, "TotalPartExposures", 1);
            frame.TotalPartImages = GetMetaData(metaData, "TotalPartImages", 1);
            frame.FramePosition = GetMetaData(metaData, "FramePosition", 0.0F);

            var rayDirection = GetMetaDataArray<float>(metaData, "RayDirection");
            // A ray direction is only taken when exactly three components are stored; anything
            // else leaves a zero vector.
            if (rayDirection != null && rayDirection.Count() == 3)
            {
                frame.RayDirection = new Point3D(rayDirection[0], rayDirection[1], rayDirection[2]);
            }
            else
            {
                // Initialize to null vector
                frame.RayDirection = new Point3D(0, 0, 0);
            }
            AddIProjectionSharedData(metaData, frame);

            AddIImageSharedData(metaData, frame);
        }

        private void AddIProjectionSharedData(XElement metaData, IProjection proj)
        {
            // Fills the projection properties. Total defaults to the projection's own Index when
            // the tag is missing.
            proj.Index = GetMetaData(metaData, "Index", 0);
            proj.TimeStamp = GetMetaData(metaData, "TimeStamp", 0.0);
            // ProjectionMatrix is null when the tag is absent and is passed to the
            // ProjectionMatrix constructor as is.
            var projectionMatrix = GetMetaDataArray<double>(metaData, "ProjectionMatrix");
            proj.ProjMat = new ProjectionMatrix(projectionMatrix, true);
            proj.Total = GetMetaData(metaData, "Total", proj.Index);
            proj.FrameTypeSi = GetMetaData(metaData, "FrameTypeSi", FRAME_TYPE.FT_UNKNOWN);
        }

        private IAjatFrame<T> ReadAjatFrame<T>(XElement metaData, T[] imageData, int width, int height, Type imageType)
        {
            // Activator requires imageType to have a constructor taking width, height and the
            // pixel array; the same holds for ReadImage, ReadOPGImage and ReadPanFrame.
            IAjatFrame<T> ajatImage = (IAjatFrame<T>) Activator.CreateInstance(imageType, width, height, imageData);

            ajatImage.DepthInBytes = GetMetaData(metaData, "DepthInBytes", 2);
            ajatImage.Exposure = GetMetaData(metaData, "Exposure", 0);
            ajatImage.FrameNumber = GetMetaData(metaData, "FrameNumber", 0);
            ajatImage.FrameState = GetMetaData(metaData, "FrameState", AjatReorderFrameStateWrapper.AJAT_RFS_EMPTY);
            ajatImage.FrameType = GetMetaData(metaData, "FrameType", AjatFrameTypeWrapper.AJAT_FT_UNKNOWN);
            // The 0ul default makes T resolve to ulong, so PacketsMap is converted as an unsigned
            // 64-bit value.
            ajatImage.PacketsMap = GetMetaData(metaData, "PacketsMap", 0ul);
            ajatImage.PacketsReceived = GetMetaData(metaData, "PacketsReceived", 0);
            ajatImage.PitchInBytes = GetMetaData(metaData, "PitchInBytes", 0);

            ajatImage.Step = GetMetaData(metaData, "Step", 0);

            ajatImage.PixelSizeX = GetMetaData(metaData, "PixelSizeX", 0.1F);
            ajatImage.PixelSizeY = GetMetaData(metaData, "PixelSizeY", 0.1F);

            AddIPanFrameSharedData(metaData, ajatImage);

            return ajatImage;
        }

        private IImage<T> ReadImage<T>(XElement metaData, T[] imageData, int width, int height, Type imageType)
        {
            // Builds a plain image. Shared image data is filled first, then projection data when
            // the concrete class also implements IProjection.
            var img = (IImage<T>) Activator.CreateInstance(imageType, width, height, imageData);

            AddIImageSharedData(metaData, img);

            if (img is IProjection)
            {
                var proj = img as IProjection;
                AddIProjectionSharedData(metaData, proj);
            }

            return img;
        }

        private IOPGImage<T> ReadOPGImage<T>(XElement metaData, T[] imageData, int width, int height, Type imageType)
        {
            IOPGImage<T> opg = (IOPGImage<T>) Activator.CreateInstance(imageType, width, height, imageData);

            opg.AutoCorrFactorX = GetMetaData(metaData, "AutoCorrFactorX", 0.0F);
            opg.AutoCorrFactorY = GetMetaData(metaData, "AutoCorrFactorY", 0.0F);
            // The ProjectionsComplete tag is what populates ReconstructionComplete.
            opg.ReconstructionComplete = GetMetaData(metaData, "ProjectionsComplete", true);
            opg.IsAutoFocus = GetMetaData(metaData, "IsAutoFocus", false);
            opg.IsGapImage = GetMetaData(metaData, "IsGapImage", false);
            opg.IsConstantProjectionRatio = GetMetaData(metaData, "IsConstantProjectionRatio", false);
            opg.IsReferenceLayer = GetMetaData(metaData, "IsReferenceLayer", true);
            var lrDesc = new LRDescriptionType();
            lrDesc.Letter = GetMetaData(metaData, "LRDescriptionLetter", LRDescriptionType.LetterType.L);
            lrDesc.Position = GetMetaData(metaData, "LRDescriptionPosition", LRDescriptionType.PositionType.LEFT);
            opg.LRDescription = lrDesc;

            AddIImageSharedData(metaData, opg);

            // Layer shift and layer angle are only read for the OPG subtypes that carry them.
            if (opg is IOPGPreCalcLayerImage<T>)
            {
                (opg as IOPGPreCalcLayerImage<T>).LayerShift = GetMetaData(metaData, "LayerShift", 0.0F);
            }
            if (opg is IOPGPreCalcAngleImage<T>)
            {
                (opg as IOPGPreCalcAngleImage<T>).LayerAngle = GetMetaData(metaData, "LayerAngle", 0.0F);
            }


            return opg;
        }

        private IPanFrame<T> ReadPanFrame<T>(XElement metaData, T[] imageData, int width, int height, Type imageType)
        {
            // Builds a pan frame: sets the frame type and pixel sizes, then fills the shared pan,
            // projection and image data.
            IPanFrame<T> img = (IPanFrame<T>) Activator.CreateInstance(imageType, width, height, imageData);

            img.FrameTypeSi = GetMetaData(metaData, "FrameTypeSi", FRAME_TYPE.FT_UNKNOWN);
            img.PixelSizeX = GetMetaData(metaData, "PixelSizeX", 0.12F);
            img.PixelSizeY = GetMetaData(metaData, "PixelSizeY", 0.12F);

            AddIPanFrameSharedData(metaData, img);
            return img;
        }

        private IVolumeSlice<T> ReadVolumeSlice<T>(XElement metaData, T[] imageData, int width, int height,
            Type imageType)
        {
            // Slice number and orientation are read before construction because this constructor
            // takes them as extra arguments.
            var sliceNumber = GetMetaData(metaData, "SliceNumber", 0);
            var orientation = GetMetaData(metaData, "Orientation", VolumeSliceOrientation.Axial);
            var img = (IVolumeSlice<T>) Activator.CreateInstance(imageType, width, height, imageData, sliceNumber,
                orientation);
            img.BitDepth = GetMetaData(metaData, "BitDepth", 16);
            img.IsPostProcessed = GetMetaData(metaData, "IsPostProcessed", false);

            // Only custom orientations carry explicit height and width vectors; other orientations
            // leave them unset.
            if (img.Orientation == VolumeSliceOrientation.Custom)
            {
                img.HeightVector = GetMetaDataArray<double>(metaData, "HeightVector");
                img.WidthVector = GetMetaDataArray<double>(metaData, "WidthVector");
            }
            string sVolParam = GetMetaData(metaData, "VolParam", string.Empty);
            XElement volParam = null;
            try
            {
                // VolParam may be stored as escaped XML text or as a nested element. Text that
                // does not parse, including the empty default when the tag is missing, falls back
                // to the tag's first child element.
                volParam = XDocument.Parse(sVolParam).Root;
            }
            catch (XmlException)
            {
                volParam = GetMetaData(metaData, "VolParam", default(XElement));
            }
            img.VolumeParameter = DeserializeFromXml<VolumeParameter>(volParam);

            return img;
        }

        #endregion private methods
    }
}
