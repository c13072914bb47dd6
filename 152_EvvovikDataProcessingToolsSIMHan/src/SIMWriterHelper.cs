/*
 * Serializes images, OPG images, pan frames and volume slices into SIM byte packages. Each package
 * holds a header, a table of frame offsets, then for each frame a frame header, UTF-8 XML metadata
 * and pixel data, and optionally a global XML metadata block at the end. The public Store* methods
 * check their arguments, build a frame header and metadata element through the matching Store*Meta
 * helper, convert global metadata with ConvertMetaData and pass everything to ToSIMFormat.
 * ToSIMFormat keeps the open package in _outMS, _table and _framesInPkg between calls, so the
 * frames of one package must go through the same instance in order. It returns null until the
 * package is full or finalized; ToSIMFormatFinalize then rewrites the header and table, returns
 * the bytes and clears that state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.Acquisition.Common.Defines.DTOs;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.HalfLib;


namespace Evvovik.DataProcessing.Tools.SIMHandler
{
    /// <summary>
    /// Helper Class for Writing SIMFiles
    /// </summary>
    public class SIMWriterHelper
    {
        #region constant fields
        // note: the following field is an internal specification from SIM format
        // do be changed when sim file format changes, but now it is a part of specification
        private const int SIMHeaderReservedSize = 0x80;
        #endregion

        #region fields
        /// <summary>
        /// Optional component whose Logger receives debug, info and error messages. Each use checks
        /// it for null, so a helper built without a logger simply skips logging.
        /// </summary>
        private Evvovik.DataProcessing.Base.ComponentTypes.BasicDPComponent _comp; 
        /// <summary>
        /// Number of frames written into the open package. It is set to 1 when a new stream is
        /// created, raised for each further non-null frame and reset to 0 after finalizing.
        /// ToSIMFormat compares it with the header frame count to decide when the package is
        /// complete.
        /// </summary>
        private int _framesInPkg;
        /// <summary>
        /// Stream of the package being built. It is null between packages, and that null is how
        /// ToSIMFormat knows it must start a new package.
        /// </summary>
        private MemoryStream _outMS;
        /// <summary>
        /// Sized to the package frame count when the stream is created. Entry i receives the stream
        /// position where frame i's header starts, and the whole table is written again at
        /// finalize.
        /// </summary>
        private long[] _table;       // array of frame start offsets

        #endregion

        #region construction

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="logger">BasicDPComponent for debug logging (optional)</param>
        public SIMWriterHelper(Evvovik.DataProcessing.Base.ComponentTypes.BasicDPComponent logger = null)
        {
            _comp = logger;
        }

        #endregion

        #region methods

        /// <summary>
        ///  Stores Image to Byte Array
        /// </summary>
        /// <typeparam name="T">Image Datatype (float or ushort)</typeparam>
        /// <param name="imageIn">Image</param>
        /// <param name="parameters">SIMWriter Parameter</param>
        /// <param name="pkgCounter">Package Counter</param>
        /// <param name="recordingDataDevice">RecordingDataDevice Info</param>
        /// <param name="globalMetaData">Global MetaData</param>
        /// <param name="localMetaData">local MetaData</param>
        /// <param name="finalize">finalize Flag</param>
        public byte[] StoreImageToByteArray<T>(IImage<T> imageIn, SIMWriterParameter parameters, ref int pkgCounter, RecordingBeginV2.DeviceType recordingDataDevice = null, IEnumerable<KeyValuePair<string, object>> globalMetaData = null, IEnumerable<KeyValuePair<string, object>> localMetaData = null, bool finalize = false)
        {
            // --- Sanity Check ---
            if (imageIn == null)
            {
                throw new ArgumentNullException("imageIn");
            }
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            // --- Convert Image ---
            SIMFrameHeader frameHead;
            XElement entryMetaDataDoc;

            // Bit depth and data length follow T and Use16BitFloat. localMetaData is appended
            // after the built-in image keys.
            StoreImageMeta(imageIn, parameters.Use16BitFloat, recordingDataDevice, out frameHead, out entryMetaDataDoc, localMetaData);
            // A null globalMetaData yields null, so no global block is written when this package
            // is finalized.
            XElement globalMetaDataDoc = ConvertMetaData(globalMetaData, "GlobalMetaData");

            bool singleSlice = parameters.StorageMode == ImageStorageMode.SINGLEFRAME;
            // SINGLEFRAME always closes the package at once. In PACKAGE or MULTIFRAME mode, the
            // non-short-circuit OR lets the caller force the package closed with finalize before
            // FrameCount frames are collected. While the package stays open, the result is null.
            return ToSIMFormat(frameHead, entryMetaDataDoc, globalMetaDataDoc, imageIn.Data, parameters.StorageMode, parameters.FrameCount, ref pkgCounter, singleSlice | finalize);
        }

        /// <summary>
        /// Stores OPGImage To Byte Array
        /// </summary>
        /// <typeparam name="T">OPGImage Datatype (float or ushort)</typeparam>
        /// <param name="imageIn">OPGImage</param>
        /// <param name="parameters">SIMWriter Parameter</param>
        /// <param name="pkgCounter">Package Counter</param>
        /// <param name="recordingDataDevice">RecordingDataDevice Info</param>
        /// <param name="globalMetaData">Global MetaData</param>
        /// <param name="localMetaData">local MetaData</param>
        /// <param name="finalize">finalize Flag</param>
        public byte[] StoreOPGImageToByteArray<T>(IOPGImage<T> imageIn, SIMWriterParameter parameters, ref int pkgCounter, RecordingBeginV2.DeviceType recordingDataDevice = null, IEnumerable<KeyValuePair<string, object>> globalMetaData = null, IEnumerable<KeyValuePair<string, object>> localMetaData = null, bool finalize = false)
        {
            // --- Sanity Check ---
            if (imageIn == null)
            {
                throw new ArgumentNullException("imageIn");
            }
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            // --- Convert Image ---
            SIMFrameHeader frameHead;
            XElement entryMetaDataDoc;

            // OPG values are gathered as key/value pairs and merged through StoreImageMeta, so the
            // encoding rules match plain images and the OPG keys follow the generic ones.
            StoreOPGImageMeta(imageIn, parameters.Use16BitFloat, recordingDataDevice, out frameHead, out entryMetaDataDoc);
            XElement globalMetaDataDoc = ConvertMetaData(globalMetaData, "GlobalMetaData");

            bool singleSlice = parameters.StorageMode == ImageStorageMode.SINGLEFRAME;
            return ToSIMFormat(frameHead, entryMetaDataDoc, globalMetaDataDoc, imageIn.Data, parameters.StorageMode, parameters.FrameCount, ref pkgCounter, singleSlice | finalize);
        }

        /// <summary>
        /// Stores PanFrame To to ByteArray
        /// </summary>
        /// <typeparam name="T">PanFrame Datatype (float or ushort)</typeparam>
        /// <param name="frameIn">PanFrame</param>
        /// <param name="parameters">SIMWriter Parameter</param>
        /// <param name="pkgCounter">Package Counter</param>
        /// <param name="recordingDataDevice">RecordingDataDevice Info</param>
        /// <param name="globalMetaData">Global MetaData</param>
        public byte[] StorePanFrameToByteArray<T>(IPanFrame<T> frameIn, SIMWriterParameter parameters, ref int pkgCounter, RecordingBeginV2.DeviceType recordingDataDevice = null, IEnumerable<KeyValuePair<string, object>> globalMetaData = null)
        {
            // --- Sanity Check ---
            if (frameIn == null)
            {
                throw new ArgumentNullException("frameIn");
            }
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            // --- Convert Image ---
            SIMFrameHeader frameHead;
            XElement entryMetaDataDoc;

            StorePanFrameMeta(frameIn, parameters.Use16BitFloat, recordingDataDevice, out frameHead, out entryMetaDataDoc);
            XElement globalMetaDataDoc = ConvertMetaData(globalMetaData, "GlobalMetaData");

            bool singleSlice = parameters.StorageMode == ImageStorageMode.SINGLEFRAME;
            // There is no finalize flag here. In PACKAGE or MULTIFRAME mode, a package of pan
            // frames is only returned once FrameCount frames have been added.
            return ToSIMFormat(frameHead, entryMetaDataDoc, globalMetaDataDoc, frameIn.Data, parameters.StorageMode, parameters.FrameCount, ref pkgCounter, singleSlice);
        }

        /// <summary>
        /// Stores Volume to ByteArray
        /// </summary>
        /// <typeparam name="T">Volume Datatype</typeparam>
        /// <param name="volumeIn">Volume</param>
        /// <param name="parameters">SIMWriter Parameter</param>
        /// <param name="pkgCounter">Package Counter</param>
        /// <param name="recordingData">RecorgindData</param>
        /// <param name="recordingDataEnd">RecordingData End</param>
        /// <param name="trackgen">Trackgen</param>
        /// <param name="voxelMask">MarVoxelmask</param>
        /// <param name="xraycountvalid">xRayCountValid</param>
        public List<byte[]> StoreVolumeToByteArray<T>(IVolume<T> volumeIn, SIMWriterParameter parameters, ref int pkgCounter, Evvovik.Acquisition.Common.Defines.RecordingBeginV2 recordingData, Evvovik.Acquisition.Common.Defines.RecordingEnd recordingDataEnd, byte[] trackgen, byte[] voxelMask, bool xraycountvalid = true)
        {
            // --- Sanity Check ---
            if (volumeIn == null)
            {
                throw new ArgumentNullException("volumeIn");
            }
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            // In this overload the global element always exists, so every package closed with the
            // finalize flag gets a GlobalMetaData block, even an empty one when voxelMask is null.
            XElement globalMetaDataDoc = new XElement("GlobalMetaData");

            if (voxelMask != null)
            {
                // The mask bytes are stored as base64 text under MAR_Voxelmask.
                AddMetaData(ref globalMetaDataDoc, "MAR_Voxelmask", voxelMask);
            }

            List<byte[]> retList = new List<byte[]>();

            SIMFrameHeader frameHead;
            XElement sliceMetaDocHeader;

            // Slices are written in the order GetSlices yields them. Frame metadata is rebuilt for
            // each slice, while the global element is shared by all packages.
            foreach (var slice in volumeIn.GetSlices())
            {
                StoreVolumeSliceMeta(slice, parameters.Use16BitFloat, recordingData, recordingDataEnd, trackgen, out frameHead, out sliceMetaDocHeader, xraycountvalid: xraycountvalid);

                bool singleSlice;
                // In SINGLEFRAME mode each slice becomes its own package, so every ToSIMFormat
                // call returns bytes and pkgCounter rises once per slice.
                if (parameters.StorageMode == ImageStorageMode.SINGLEFRAME)
                {
                    singleSlice = true;
                    var retOneFramePackage = ToSIMFormat(frameHead, sliceMetaDocHeader, globalMetaDataDoc, slice.Data, parameters.StorageMode, parameters.FrameCount, ref pkgCounter, singleSlice);
                    var sliceNr = slice.SliceNr;
                    // Slice numbers must run 0, 1, 2, ... in yield order, because the expected
                    // number is the count of packages already collected. The check runs after the
                    // slice has been serialized, so on a mismatch pkgCounter has already been
                    // incremented.
                    if (sliceNr != retList.Count)
                    {
                        throw new DataProcessingException(string.Format("Unexpected SliceNr in volumeIn. Found: {0} Expected: {1}", sliceNr, retList.Count));
                    }
                    AddIfNotNull(retList, retOneFramePackage);
                    continue;
                }

                // Only the last slice (SliceNr equal to SliceCount - 1) finalizes, closing a
                // partial package. Example: 5 slices with FrameCount 3 give one package of slices
                // 0 to 2 when the count is reached. Slices 3 and 4 form a second package, closed
                // at slice 4 by the finalize flag with frame count 2.
                singleSlice = slice.SliceNr == volumeIn.SliceCount - 1;
                if (singleSlice && _comp != null)
                {
                    _comp.Logger.Debug("StoreVolumeToByteArray: lastSlice");
                }
                var retMultipleFrames = ToSIMFormat(frameHead, sliceMetaDocHeader, globalMetaDataDoc, slice.Data, parameters.StorageMode, parameters.FrameCount, ref pkgCounter, singleSlice);
                // Calls that leave the package open return null and are dropped, so the list holds
                // only completed packages.
                AddIfNotNull(retList, retMultipleFrames);
                continue;
            }
            return retList;
        }

        /// <summary>
        /// Stores Volume to ByteArray
        /// </summary>
        /// <typeparam name="T">Volume Datatype</typeparam>
        /// <param name="volumeIn">Volume</param>
        /// <param name="parameters">SIMWriter Parameter</param>
        /// <param name="pkgCounter">Package Counter</param>
        /// <param name="recordingData">RecorgindData</param>
        /// <param name="recordingDataEnd">RecordingData End</param>
        /// <param name="trackgen">Trackgen</param>
        /// <param name="globalMetaData">Global MetaData</param>
        /// <param name="sliceMetaData">SliceMetaData</param>
        /// <param name="xraycountvalid">xRayCountValid</param>
        public List<byte[]> StoreVolumeToByteArray<T>(IVolume<T> volumeIn, SIMWriterParameter parameters, ref int pkgCounter, RecordingBeginV2 recordingData, RecordingEnd recordingDataEnd, byte[] trackgen, IEnumerable<KeyValuePair<string, object>> globalMetaData, IEnumerable<KeyValuePair<string, object>> sliceMetaData, bool xraycountvalid = true)
        {
            // --- Sanity Check ---
            if (volumeIn == null)
            {
                throw new ArgumentNullException("volumeIn");
            }
            if (parameters == null)
            {
                throw new ArgumentNullException("parameters");
            }

            // Unlike the voxel-mask overload, a null globalMetaData here produces no global block
            // at all.
            XElement globalMetaDataDoc = ConvertMetaData(globalMetaData, "GlobalMetaData");

            List<byte[]> retList = new List<byte[]>();
            
            SIMFrameHeader frameHead;
            XElement sliceMetaDocHeader;

            foreach (var slice in volumeIn.GetSlices())
            {
                // sliceMetaData is appended to every slice's metadata, after the device keys and
                // before ScanData.
                StoreVolumeSliceMeta(slice, parameters.Use16BitFloat, recordingData, recordingDataEnd, trackgen, out frameHead, out sliceMetaDocHeader, sliceMetaData, xraycountvalid: xraycountvalid);

                bool singleSlice;
                // Same package rules as the voxel-mask overload: one package per slice here, with
                // the sequential SliceNr check below.
                if (parameters.StorageMode == ImageStorageMode.SINGLEFRAME)
                {
                    singleSlice = true;
                    var retOneFramePackage = ToSIMFormat(frameHead, sliceMetaDocHeader, globalMetaDataDoc, slice.Data, parameters.StorageMode, parameters.FrameCount, ref pkgCounter, singleSlice);
                    var sliceNr = slice.SliceNr;
                    if (sliceNr != retList.Count)
                    {
                        throw new DataProcessingException(string.Format("Unexpected SliceNr in volumeIn. Found: {0} Expected: {1}", sliceNr, retList.Count));
                    }
                    AddIfNotNull(retList, retOneFramePackage);
                    continue;
                }

                // In multi-frame modes only the last slice finalizes; earlier slices close a
                // package only when FrameCount is reached.
                singleSlice = slice.SliceNr == volumeIn.SliceCount - 1;
                if (singleSlice && _comp != null)
                {
                    _comp.Logger.Debug("StoreVolumeToByteArray: lastSlice");
                }
                var retMultipleFrames = ToSIMFormat(frameHead, sliceMetaDocHeader, globalMetaDataDoc, slice.Data, parameters.StorageMode, parameters.FrameCount, ref pkgCounter, singleSlice);
                AddIfNotNull(retList, retMultipleFrames);
                continue;
            }
            return retList;
        }

        /// <summary>
        /// Converts Image byte[] to SIMFile Format
        /// </summary>
        /// <typeparam name="T">Image DataType</typeparam>
        /// <param name="frameHead">Frame Header Info</param>
        /// <param name="entryMetaData">MetaData Header Info</param>
        /// <param name="globalMetaData">Global MetaData</param>
        /// <param name="dataIn">Image Data</param>
        /// <param name="storeMode">StorageMode</param>
        /// <param name="frameCount">Number of Frames</param>
        /// <param name="pkgCounter">Package Counter</param>
        /// <param name="finalize">Finalize Flag</param>
        public byte[] ToSIMFormat<T>(SIMFrameHeader frameHead, XElement entryMetaData, XElement globalMetaData, T[] dataIn, ImageStorageMode storeMode, int frameCount, ref int pkgCounter, bool finalize = false)
        {
            // --- MetaData Size ---
            var header = new SIMHeader(storeMode)
            {
                TablePos = SIMHeaderReservedSize,
                NumberOfFramesInFile = frameCount
            };
            // Each table entry is an 8-byte offset. With TablePos at the reserved header size
            // 0x80, a frameCount of 3 gives a 24-byte table and FirstFramePos 0x80 + 24 = 152.
            header.TableByteSize = header.NumberOfFramesInFile*8;
           
            header.FirstFramePos = header.TablePos + header.TableByteSize;
            switch (storeMode)
            {
                case ImageStorageMode.SINGLEFRAME:
                    // A single-frame package always holds exactly one frame, whatever frameCount
                    // says.
                    header.NumberOfFramesInFile = 1;
                    break;
                case ImageStorageMode.PACKAGE:
                case ImageStorageMode.MULTIFRAME:
                    // The first frame of a package is counted when the stream is created (set to 1
                    // below). So only frames added to an existing stream increment here, and null
                    // data is never counted.
                    if ((_outMS != null) && (dataIn != null))
                    {
                        _framesInPkg++;
                    }
                    // Finalizing shrinks the expected frame count to what the package holds, so
                    // the completeness check below passes and the package closes early.
                    if (finalize)
                    {
                        header.NumberOfFramesInFile = _framesInPkg;
                    }
                    break;
                default:
                    // Only the three modes above are accepted; any other storage mode throws.
                    throw new ArgumentOutOfRangeException("StorageMode", storeMode, "Invalid Storage Mode");
            }

            // A finalize call with no data and no open package has nothing to close. It returns
            // null and leaves pkgCounter unchanged.
            if ((_outMS == null) && (dataIn == null) && finalize)
            {
                return null;
            }

            // Starting a package: the frame counter restarts at 1 for the frame about to be
            // written, and pkgCounter is incremented atomically. The header and a placeholder
            // offset table are written first.
            if (_outMS == null)
            {
                _framesInPkg = 1;
                Interlocked.Increment(ref pkgCounter);
                _outMS = ToSIMFormatCreateMemoryStream(header, out _table);
            }
            // Appends this frame and records its start offset. The header's MetaDataOffset
            // receives the stream end here, though ToSIMFormatFinalize sets it again from the
            // stream position.
            ToSIMFormatCopyDataToStream(frameHead, entryMetaData, dataIn, ref header.MetaDataOffset);

            // Equality, not greater-or-equal, closes the package. With frameCount 2 the first call
            // returns null and the second returns the finished bytes.
            if (_framesInPkg == header.NumberOfFramesInFile)
            {
                return ToSIMFormatFinalize(header, globalMetaData, finalize);
            }
            return null;
        }
        

        #endregion

        #region private helpers

        /// <summary>
        /// Writes a sequence as one element named tagName, with a Count attribute and a DataType
        /// attribute naming the element type T. Inside it, each item becomes a child named
        /// tagName_index, added through AddMetaData. Example: a float[3] under RayDirection gives
        /// children RayDirection_0, RayDirection_1 and RayDirection_2. The sequence is enumerated
        /// twice, once for Count and once for the items.
        /// </summary>
        private static void AddArrayMetaData<T>(ref XElement metaDataDoc, string tagName, IEnumerable<T> valEnum)
        {
            var tagRoot = new XElement(tagName);
            tagRoot.Add(new XAttribute("Count", valEnum.Count()));
            tagRoot.Add(new XAttribute("DataType", typeof(T)));
            var i = 0;
            foreach (var elem in valEnum)
            {
                AddMetaData(ref tagRoot, tagName + "_" + i, elem);
                i++;
            }
            metaDataDoc.Add(tagRoot);
        }

        /// <summary>
        /// Appends one child element named tagName, with a DataType attribute naming the value's
        /// runtime type. The value must not be null, because both its type and its text are read
        /// from it. ConvertMetaData skips null values before calling here.
        /// </summary>
        internal static void AddMetaData<T>(ref XElement metaDataDoc, string tagName, T value)
        {
            var tempCult = Thread.CurrentThread.CurrentCulture;
            // Switching the thread to the invariant culture makes ToString write numbers
            // culture-independently, for example 0.5 rather than 0,5. The previous culture is
            // restored at the end.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

            XElement tag = null;
            
            // The branch is picked by the compile-time T, not the runtime type. That is why
            // ConvertMetaData casts byte[] and XElement values before calling.
            if (typeof(T) == typeof(XElement))
            {
                var x = value as XElement;
                // Removes the attributes of the caller's own element before nesting it under the
                // new tag.
                x.RemoveAttributes();
                tag = new XElement(tagName, value);
            }
            else if (typeof(T) == typeof(byte[]))
            {
                var x = value as byte[];
                // Byte arrays become base64 text.
                tag = new XElement(tagName, Convert.ToBase64String(x));
            }
            else
            {
                // Everything else is stored as its ToString text under the invariant culture.
                tag = new XElement(tagName, value.ToString());
            }
            
            tag.Add(new XAttribute("DataType", value.GetType()));
            metaDataDoc.Add(tag);

            Thread.CurrentThread.CurrentCulture = tempCult;
        }

        /// <summary>
        /// Wraps the pairs in a new element named mainKey. Null input returns null, and
        /// ToSIMFormatFinalize then writes no global block.
        /// </summary>
        internal static XElement ConvertMetaData(IEnumerable<KeyValuePair<string, object>> metaData, string mainKey)
        {            
            if (metaData == null)
            {
                return null;
            }

            XElement xelementMetaData = new XElement(mainKey);

            ConvertMetaData(metaData, xelementMetaData);

            return xelementMetaData;
        }

        /// <summary>
        /// Appends each pair to an existing element. Null values are skipped, so a key with a null
        /// value leaves no element at all.
        /// </summary>
        internal static void ConvertMetaData(IEnumerable<KeyValuePair<string, object>> metaData, XElement xelementMetaData)
        {
            if (metaData == null)
            {
                return;
            }

            foreach (var dataPair in metaData)
            {
                if (dataPair.Value == null)
                {
                    continue;
                }

                // Strings and byte arrays implement IEnumerable but are kept as single values; any
                // other sequence is written item by item.
                if (dataPair.Value is IEnumerable && dataPair.Value.GetType() != typeof(string) && dataPair.Value.GetType() != typeof(byte[]))
                {
                    // AddArrayMetaData needs the element type as a generic argument, so it is
                    // taken from the runtime type's generic interfaces and the method is invoked
                    // through reflection. A value implementing IEnumerable<> for several element
                    // types gets one block per type. A value with only non-generic IEnumerable
                    // gets no element.
                    foreach (Type intType in dataPair.Value.GetType().GetInterfaces().Where(it => it.IsGenericType))
                    {
                        var genTypeDef = intType.GetGenericTypeDefinition();
                        var genType = intType.GenericTypeArguments[0];
                        if (genTypeDef == typeof(IEnumerable<>))
                        {
                            var method = typeof(SIMWriterHelper).GetMethod("AddArrayMetaData", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Instance);
                            if (method == null)
                            {
                                throw new NotImplementedException("ConvertMetaData GetMethod: not found");
                            }
                            var generic = method.MakeGenericMethod(genType);
                            // The element goes in the argument array. AddArrayMetaData adds its
                            // children to that same instance, so xelementMetaData shows them
                            // afterwards.
                            generic.Invoke(null, new[] {(object) xelementMetaData, dataPair.Key, dataPair.Value});
                        }
                    }
                }
                else if (dataPair.Value.GetType() == typeof(byte[]))
                {
                    // Casting makes T byte[], so AddMetaData takes its base64 branch; as object it
                    // would fall through to ToString.
                    AddMetaData(ref xelementMetaData, dataPair.Key, (byte[])dataPair.Value);
                }
                else if (dataPair.Value.GetType() == typeof(XElement))
                {
                    // Casting makes T XElement, so the element is nested as XML rather than
                    // written as text.
                    AddMetaData(ref xelementMetaData, dataPair.Key, (XElement)dataPair.Value);
                }
                else
                {
                    // Here T is object, so AddMetaData writes the value's ToString text.
                    AddMetaData(ref xelementMetaData, dataPair.Key, dataPair.Value);
                }
            }
        }       

        /// <summary>
        /// Builds the frame header and per-frame metadata for a 2D image. For ushort, data is 2
        /// bytes per pixel, tagged 12-bit only when BitDepth is exactly 12 and 16-bit otherwise.
        /// For float, data is half float at 2 bytes per pixel when use16BitFloat is set, otherwise
        /// 4 bytes. Example: a 100 x 50 float image stored as half floats gets DataLength 10000.
        /// </summary>
        private static void StoreImageMeta<T>(IImage<T> imageIn, bool use16BitFloat, RecordingBeginV2.DeviceType device, out SIMFrameHeader frameHeader, out XElement metaData, IEnumerable<KeyValuePair<string, object>> frameMetaData = null)
        {
            frameHeader = new Evvovik.Acquisition.Common.Defines.Media.SIMFrameHeader(imageIn.Width, imageIn.Height);
            metaData = new XElement("MetaData");

            if (typeof(T) == typeof(ushort))
            {
                if (imageIn.BitDepth == 12)
                {
                    frameHeader.BitDepth = SIMFormat.BIT_12;
                }
                else
                {
                    frameHeader.BitDepth = SIMFormat.BIT_16;
                }
                frameHeader.DataLength = imageIn.Width * imageIn.Height * 2;
            }
            else if (typeof(T) == typeof(float))
            {
                if (use16BitFloat)
                {
                    frameHeader.BitDepth = SIMFormat.HALF_FLOAT;
                    frameHeader.DataLength = imageIn.Width * imageIn.Height * 2;                    
                }
                else
                {
                    frameHeader.BitDepth = SIMFormat.FLOAT_FORMAT;
                    frameHeader.DataLength = imageIn.Width * imageIn.Height * 4;                    
                }                
            }
            else
            {
                // Any pixel type other than ushort or float is rejected before any metadata is
                // built.
                throw new ArgumentOutOfRangeException("T", typeof(T), "StoreImageMeta: Unknown IImage Datatype");
            }
            
            AddMetaData(ref metaData, "ObjectType", imageIn.GetType().AssemblyQualifiedName);
            AddMetaData(ref metaData, "BitDepth", imageIn.BitDepth);
            AddMetaData(ref metaData, "PixelSizeX", imageIn.PixelSizeX);
            AddMetaData(ref metaData, "PixelSizeY", imageIn.PixelSizeY);
            AddMetaData(ref metaData, "IsPostProcessed", imageIn.IsPostProcessed);
            AddMetaData(ref metaData, "Roi", imageIn.Roi);
            AddMetaData(ref metaData, "Offset", imageIn.Offset);
            AddMetaData(ref metaData, "OriginalWidth", imageIn.OriginalWidth);
            AddMetaData(ref metaData, "OriginalHeight", imageIn.OriginalHeight);
            // Projection images also record index, total, frame type, time stamp and the row-wise
            // projection matrix as an array block.
            var projectionImage = imageIn as IProjection;
            if (projectionImage != null)
            {
                AddMetaData(ref metaData, "Index", projectionImage.Index);
                AddMetaData(ref metaData, "Total", projectionImage.Total);
                AddMetaData(ref metaData, "FrameTypeSi", projectionImage.FrameTypeSi);
                AddMetaData(ref metaData, "TimeStamp", projectionImage.TimeStamp);
                AddArrayMetaData(ref metaData, "ProjectionMatrix", projectionImage.ProjMat.MatrixDataRowWise());
            }
            
            // The executing assembly's version is recorded under RecoXVersion.
            var codeBase = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            AddMetaData(ref metaData, "RecoXVersion", codeBase);
            if (device != null)
            {
                // Device values come from MiscStaticTools as key/value pairs and are added one by
                // one.
                var deviceKeyValuePairs = MiscStaticTools.GetDeviceMetaDataList(device);
                foreach (var dataPair in deviceKeyValuePairs)
                {
                    AddMetaData(ref metaData, dataPair.Key, dataPair.Value);
                }
            }
            // Caller-supplied frame metadata goes last. XElement.Add never replaces, so a key
            // already present produces a second element.
            if (frameMetaData != null)
            {
                ConvertMetaData((frameMetaData), metaData);
            }
        }

        /// <summary>
        /// Collects OPG-specific values as key/value pairs and lets StoreImageMeta append them
        /// after the generic image metadata, so header encoding follows the image rules.
        /// </summary>
        private static void StoreOPGImageMeta<T>(IOPGImage<T> frameIn, bool use16BitFloat, RecordingBeginV2.DeviceType device, out SIMFrameHeader frameHeader, out XElement metaData)
        {
            var frameMetaData = new List<KeyValuePair<string, object>>();
            frameMetaData.Add(new KeyValuePair<string,object>("AutoCorrFactorX", frameIn.AutoCorrFactorX));
            frameMetaData.Add(new KeyValuePair<string,object>("AutoCorrFactorY", frameIn.AutoCorrFactorY));
            frameMetaData.Add(new KeyValuePair<string,object>("ProjectionsComplete", frameIn.ReconstructionComplete));
            frameMetaData.Add(new KeyValuePair<string,object>("IsAutoFocus", frameIn.IsAutoFocus));
            frameMetaData.Add(new KeyValuePair<string,object>("IsGapImage", frameIn.IsGapImage));
            frameMetaData.Add(new KeyValuePair<string,object>("IsConstantProjectionRatio", frameIn.IsConstantProjectionRatio));
            frameMetaData.Add(new KeyValuePair<string,object>("IsReferenceLayer", frameIn.IsReferenceLayer));
            frameMetaData.Add(new KeyValuePair<string,object>("LRDescriptionLetter", frameIn.LRDescription.Letter));
            frameMetaData.Add(new KeyValuePair<string,object>("LRDescriptionPosition", frameIn.LRDescription.Position));
            // Layer angle and layer shift are added only when the image also implements the
            // matching pre-calculated interface.
            var opgAngleImage = frameIn as IOPGPreCalcAngleImage<T>;
            if (opgAngleImage != null)
            {
                frameMetaData.Add(new KeyValuePair<string,object>("LayerAngle", opgAngleImage.LayerAngle));                
            }
            var opgLayerImage = frameIn as IOPGPreCalcLayerImage<T>;
            if (opgLayerImage != null)
            {
                frameMetaData.Add(new KeyValuePair<string,object>("LayerShift", opgLayerImage.LayerShift));                
            }
            StoreImageMeta(frameIn, use16BitFloat, device, out frameHeader, out metaData, frameMetaData);
        }

        /// <summary>
        /// Collects pan-frame exposure and position values, plus extra fields for IAjatFrame, and
        /// passes them to StoreImageMeta as frame metadata.
        /// </summary>
        private static void StorePanFrameMeta<T>(IPanFrame<T> frameIn, bool use16BitFloat, RecordingBeginV2.DeviceType device, out SIMFrameHeader frameHeader, out XElement metaData)
        {
            var frameMetaData = new List<KeyValuePair<string, object>>();
            frameMetaData.Add(new KeyValuePair<string, object>("ExposureKV", frameIn.ExposurekV));
            frameMetaData.Add(new KeyValuePair<string, object>("ExposuremA", frameIn.ExposuremA));
            frameMetaData.Add(new KeyValuePair<string, object>("FramePosition", frameIn.FramePosition));
            frameMetaData.Add(new KeyValuePair<string, object>("PartImage", frameIn.PartialImageNumber));
            frameMetaData.Add(new KeyValuePair<string, object>("PartialExposureNumber", frameIn.PartialExposureNumber));
            frameMetaData.Add(new KeyValuePair<string, object>("TotalPartExposures", frameIn.TotalPartExposures));
            frameMetaData.Add(new KeyValuePair<string, object>("TotalPartImages", frameIn.TotalPartImages));
            Point3D rayDirection = frameIn.RayDirection;
            // A null ray direction is omitted. Otherwise it is stored as a three-element float
            // array, which ConvertMetaData writes as a RayDirection block with three children.
            if (rayDirection != null)
            {
                float[] rayDirectionArray = new [] { rayDirection.X, rayDirection.Y, rayDirection.Z };
                frameMetaData.Add(new KeyValuePair<string, object>("RayDirection", rayDirectionArray));
            }
            frameMetaData.Add(new KeyValuePair<string, object>("FramePosition", frameIn.FramePosition));

            // The extra acquisition fields are added only for frames that implement IAjatFrame<T>.
            if (frameIn is IAjatFrame<T>)
            {
                IAjatFrame<T> frame = frameIn as IAjatFrame<T>;
                frameMetaData.Add(new KeyValuePair<string, object>("DepthInBytes", frame.DepthInBytes));
                frameMetaData.Add(new KeyValuePair<string, object>("Exposure", frame.Exposure));
                frameMetaData.Add(new KeyValuePair<string, object>("FrameNumber", frame.FrameNumber));
                frameMetaData.Add(new KeyValuePair<string, object>("FrameState", frame.FrameState));
                frameMetaData.Add(new KeyValuePair<string, object>("FrameType", frame.FrameType));
                frameMetaData.Add(new KeyValuePair<string, object>("PacketsMap", frame.PacketsMap));
                frameMetaData.Add(new KeyValuePair<string, object>("PacketsReceived", frame.PacketsReceived));
                frameMetaData.Add(new KeyValuePair<string, object>("PitchInBytes", frame.PitchInBytes));
                frameMetaData.Add(new KeyValuePair<string, object>("Step", frame.Step));
            }
            StoreImageMeta(frameIn, use16BitFloat, device, out frameHeader, out metaData, frameMetaData);
        }

        /// <summary>
        /// Builds the frame header and metadata for one volume slice, using the same T and
        /// use16BitFloat encoding rules as StoreImageMeta. It adds slice numbering, orientation
        /// vectors, volume parameters, device values, caller metadata and, when the recording data
        /// allows, a ScanData block.
        /// </summary>
        private static void StoreVolumeSliceMeta<T>(IVolumeSlice<T> volSlice, bool use16BitFloat, RecordingBeginV2 recordingData, RecordingEnd recordingDataEnd, byte[] trackgen,
            out SIMFrameHeader frameHeader, out XElement sliceMetaData, IEnumerable<KeyValuePair<string, object>> inputMetadata = null, bool xraycountvalid = true)
        {
            frameHeader = new Evvovik.Acquisition.Common.Defines.Media.SIMFrameHeader(volSlice.Width, volSlice.Height);
            sliceMetaData = new XElement("MetaData");


            if (typeof(T) == typeof(ushort))
            {
                if (volSlice.BitDepth == 12)
                {
                    frameHeader.BitDepth = SIMFormat.BIT_12;
                }
                else
                {
                    frameHeader.BitDepth = SIMFormat.BIT_16;
                }
                frameHeader.DataLength = volSlice.Width * volSlice.Height * 2;
            }
            else if (typeof(T) == typeof(float))
            {
                if (use16BitFloat)
                {
                    frameHeader.BitDepth = SIMFormat.HALF_FLOAT;
                    frameHeader.DataLength = volSlice.Width * volSlice.Height * 2;
                }
                else
                {
                    frameHeader.BitDepth = SIMFormat.FLOAT_FORMAT;
                    frameHeader.DataLength = volSlice.Width * volSlice.Height * 4;
                }
            }
            else
            {
                throw new ArgumentOutOfRangeException("T", typeof(T), "StoreVolumeSliceMeta: Unknown IVolumeSlice Datatype");
            }

            AddMetaData(ref sliceMetaData, "ObjectType", volSlice.GetType().AssemblyQualifiedName);
            AddMetaData(ref sliceMetaData, "SliceNumber", volSlice.SliceNr);
            AddMetaData(ref sliceMetaData, "TotalSlices", volSlice.TotalSlices);            
            AddMetaData(ref sliceMetaData, "BitDepth", volSlice.BitDepth);
            AddMetaData(ref sliceMetaData, "IsPostProcessed", volSlice.IsPostProcessed);
            // Without VolumeParameter, no pixel sizes or VolParam are written, and ScanData
            // reports the data as incomplete.
            if (volSlice.VolumeParameter != null)
            {
                AddMetaData(ref sliceMetaData, "PixelSizeX", volSlice.VolumeParameter.VoxelSizeX);
                AddMetaData(ref sliceMetaData, "PixelSizeY", volSlice.VolumeParameter.VoxelSizeY);
            }
            AddMetaData(ref sliceMetaData, "Orientation", volSlice.Orientation);
            // Height and width vectors are written as array blocks via AddArrayMetaData.
            AddArrayMetaData(ref sliceMetaData, "HeightVector", volSlice.HeightVector);
            AddArrayMetaData(ref sliceMetaData, "WidthVector", volSlice.WidthVector);
            if (volSlice.VolumeParameter != null)
            {
                // The parameter object is serialized to XML and nested under VolParam. AddMetaData
                // strips the attributes of that serialized root first.
                var volDoc = XmlHelper<IVolumeParameter>.SerializeToXmlElement(volSlice.VolumeParameter);
                AddMetaData(ref sliceMetaData, "VolParam", volDoc);
            }
            var codeBase = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            AddMetaData(ref sliceMetaData, "RecoXVersion", codeBase);

            if (recordingData != null)
            {
                var deviceKeyValuePairs = MiscStaticTools.GetDeviceMetaDataList(recordingData.Device);
                foreach (var dataPair in deviceKeyValuePairs)
                {
                    AddMetaData(ref sliceMetaData, dataPair.Key, dataPair.Value);
                }
            }

            // A null inputMetadata is tolerated and adds nothing.
            ConvertMetaData(inputMetadata, sliceMetaData);

            // additional crs specific metadata: ScanData
            if (recordingDataEnd != null && recordingDataEnd.Dose != null && recordingData != null && recordingData.Image != null)
            {
                // ScanData is built only when dose and image information are both present.
                // IsRecoDataComplete needs a normal termination state and VolumeParameter.Complete
                // above zero. MA and KV are divided by 100, so a KV value of 8500 becomes 85.0.
                var scanData = new ScanDataDTO
                {
                    Trackgen = trackgen,
                    SensorParameters = null,
                    IsRecoDataComplete = recordingDataEnd.Dose.TerminationState == P2K_TAKE_TERMINATION_STATE.P2K_TERMINATION_OK 
                        && volSlice.VolumeParameter != null && volSlice.VolumeParameter.Complete > 0,
                    DoseAreaProduct = recordingDataEnd.Dose.DoseAreaProduct,
                    ElectricCurrentMA = recordingData.Image.MA / 100.0f,
                    VoltageKV = recordingData.Image.KV / 100.0f,
                };
                // A false xraycountvalid forces IsRecoDataComplete to false whatever the
                // termination state; true leaves the computed result.
                if (!xraycountvalid)
                {
                    scanData.IsRecoDataComplete = xraycountvalid;
                }
                // The DTO is serialized to XML and nested under ScanData.
                var scanDataXml = XmlHelper<ScanDataDTO>.SerializeToXmlElement(scanData);
                AddMetaData(ref sliceMetaData, "ScanData", scanDataXml);
            }
        }

        /// <summary>
        /// Converts floats to half precision via HalfLib and copies 2 bytes per value into a new
        /// byte array, so 10000 floats give 20000 bytes. The copy length assumes the HalfLib result
        /// holds one 2-byte element per input value.
        /// </summary>
        private static byte[] ToHalfFloatByteArray(float[] dataIn)
        {
            var dataOutHalfFloat = HalfLib.HalfLib.FloatToHalfArray(dataIn);
            var bytesOutHalfFloat = new byte[dataIn.Length*2];
            Buffer.BlockCopy(dataOutHalfFloat, 0, bytesOutHalfFloat, 0, dataIn.Length*2);
            return bytesOutHalfFloat;
        }

        /// <summary>
        /// Opens a package stream and writes the header and an offset table of NumberOfFramesInFile
        /// 8-byte entries. Only the first entry is set, to where frame data begins (reserved header
        /// size plus table size); the rest stay zero. ToSIMFormatFinalize later rewrites both
        /// header and table with the real values.
        /// </summary>
        private static MemoryStream ToSIMFormatCreateMemoryStream(SIMHeader header, out Int64[] table)
        {
            var outMs = new MemoryStream();
            // A frame count of 0 is raised to 1, so the table always has a first entry.
            if (header.NumberOfFramesInFile == 0)
            {
                header.NumberOfFramesInFile = 1;
            }
            table = new Int64[header.NumberOfFramesInFile];
            header.TableByteSize = header.NumberOfFramesInFile*sizeof (Int64);
           
            table.Initialize();
            table[0] = SIMHeaderReservedSize + header.TableByteSize;
            header.FirstFramePos = table[0];
            // MetaDataOffset starts as the new stream's capacity and MetaDataLen as 0;
            // ToSIMFormatFinalize sets the offset again.
            header.MetaDataOffset = outMs.Capacity;
            header.MetaDataLen = 0;

            header.Write(outMs);

            foreach (var frameStart in table)
            {
                outMs.Write(BitConverter.GetBytes(frameStart), 0, sizeof (Int64));
            }

            return outMs;
        }

        /// <summary>
        /// Skips null results, which ToSIMFormat returns while a package is still open.
        /// </summary>
        private void AddIfNotNull(List<byte[]> arrayList, byte[] data)
        {
            if (data != null)
            {
                arrayList.Add(data);
            }
        }

        // --- Copy to Memory Stream ---
        private void ToSIMFormatCopyDataToStream<T>(SIMFrameHeader frameHead, XElement entryMetaData, T[] dataIn, ref long headerMetaDataOffset)
        {
            // Null data writes nothing and leaves the offset table alone, so a finalize call
            // without a frame can close the package.
            if (dataIn == null)
            {
                return;
            }
            // Frame i's table entry (i = _framesInPkg - 1) is the stream position where its frame
            // header starts. The conversion below does not write to the stream, so setting it
            // again afterwards stores the same value.
            _table[_framesInPkg - 1] = _outMS.Position;

            byte[] bytesOutHalfFloat = null;
            if (frameHead.BitDepth == SIMFormat.HALF_FLOAT)
            {
                bytesOutHalfFloat = ToHalfFloatByteArray(dataIn as float[]);
            }

            _table[_framesInPkg - 1] = _outMS.Position;

            // write meta frame in UTF8
            byte[] utf8MFBytes = Encoding.UTF8.GetBytes(entryMetaData.ToString());
            // The frame header carries the UTF-8 byte length of the metadata. DataPos, counted
            // from the frame start, is the reserved header size plus that length, because the
            // metadata directly follows the frame header.
            frameHead.MetaDataLength = utf8MFBytes.Length;
            frameHead.DataPos = SIMHeaderReservedSize + frameHead.MetaDataLength;

            // write data frame header to SIM format
            frameHead.Write(_outMS);

            // write data frame meta data as UTF8
            _outMS.Write(utf8MFBytes, 0, (int)frameHead.MetaDataLength);

            // write data frame image data as SIM format
            if (bytesOutHalfFloat != null)
            { 
                // Half-float bytes were prepared above; exactly DataLength bytes are written.
                _outMS.Write(bytesOutHalfFloat, 0, (int)frameHead.DataLength);
            }
            else if (typeof(T) == typeof(ushort))
            {
                // BinaryWriter writes each value little-endian at 2 bytes per ushort. It is built
                // to leave _outMS open when it is disposed.
                using (var writer = new BinaryWriter(_outMS, Encoding.Default, true))
                {
                    foreach (var val in dataIn as ushort[])
                    {
                        writer.Write(val);
                    }
                }
            }
            else if (typeof(T) == typeof(float))
            {
                // Full floats are written at 4 bytes each through a writer that also leaves _outMS
                // open.
                using (var writer = new BinaryWriter(_outMS, Encoding.Default, true))
                {
                    foreach (var val in dataIn as float[])
                    {
                        writer.Write(val);
                    }
                }
            }
            else
            {
                // Any other element type is block-copied as raw bytes, DataLength bytes from the
                // start of the array.
                byte[] bytesOutHalfFloatOther = new byte[frameHead.DataLength];
                Buffer.BlockCopy(dataIn, 0, bytesOutHalfFloatOther, 0, (int) frameHead.DataLength);
                _outMS.Write(bytesOutHalfFloatOther, 0, (int) frameHead.DataLength);
            }
 
            // update reserved area to write global meta data to the end
            headerMetaDataOffset = _outMS.Position;
        }

        /// <summary>
        /// Completes the open package. Global metadata goes after the last frame; then the header
        /// and offset table at the start of the stream are overwritten with their final values.
        /// Finally the buffer is trimmed and the instance state cleared for the next package.
        /// </summary>
        private byte[] ToSIMFormatFinalize(SIMHeader header, XElement globalMetaData, bool finalize)
        {
            // Global metadata starts at the current stream end, after the last frame.
            header.MetaDataOffset = _outMS.Position;
            // Global metadata is written only with the finalize flag. A multi-frame package closed
            // by reaching its frame count carries none.
            if ((globalMetaData != null) && finalize)
            {
                byte[] gmtByteArray = Encoding.UTF8.GetBytes(globalMetaData.ToString());
                header.MetaDataLen = gmtByteArray.Length;
                _outMS.Write(gmtByteArray, 0, gmtByteArray.Length);
            }
            // Rewinding overwrites the header and the placeholder table in place. It is the same
            // table array written at creation, so the frame data after it is not moved.
            _outMS.Seek(0, SeekOrigin.Begin);
            header.Write(_outMS);

            foreach (long frameStart in _table)
            {
                _outMS.Write(BitConverter.GetBytes(frameStart), 0, sizeof (Int64));
            }
            try
            {
                if (_comp != null)
                {
                    _comp.Logger.Info("ToSIMFormat: Change _outMS.Capacity from {0} ({0:x}h) to {1}.", _outMS.Capacity, (int)_outMS.Length);
                }
                // Shrinking Capacity to Length makes GetBuffer return an array of exactly the
                // package size rather than the stream's larger growth buffer.
                _outMS.Capacity = (int)_outMS.Length;
            }
            catch (OutOfMemoryException)
            {
                // The error is logged and rethrown. The fields are not reset on this path, so the
                // package stays open in the instance.
                if (_comp != null)
                {
                    _comp.Logger.Error("ToSIMFormat: Out of memory trying to set _outMS.Capacity to {0}, was {1}", _outMS.Length, _outMS.Capacity);
                }
                throw;
            }
            // The buffer is taken from the closed stream. Clearing the fields makes the next
            // ToSIMFormat call start a new package and increment pkgCounter.
            _outMS.Close();
            var buffer = _outMS.GetBuffer();
            _outMS.Dispose();
            _outMS = null;
            _framesInPkg = 0;
            _table = null;
 
            return buffer;
        }

        #endregion

        /// <summary>
        /// Settings read by the Store* methods: frames per package, storage mode and whether float
        /// data is stored as half float. The defaults give single-frame packages of half floats
        /// with FrameCount 1.
        /// </summary>
        [Serializable]
        public class SIMWriterParameter
        {
            private int _frameCount;
            private ImageStorageMode _storageMode;
            private bool _use16BitFloat;

            /// <summary>
            ///  Sets default parameters
            /// </summary>
            public SIMWriterParameter()
            {
                _use16BitFloat = true;
                _storageMode = ImageStorageMode.SINGLEFRAME;
                _frameCount = 1;
            }

            /// <summary>
            /// Number of frames per SIM File
            /// </summary>
            public int FrameCount
            {
                get { return _frameCount; }
                // Not validated. In PACKAGE and MULTIFRAME mode it sizes the offset table and sets
                // when a package is full; SINGLEFRAME always uses one frame.
                set { _frameCount = value; }
            }

            /// <summary>
            /// SIM File Format Enumeration - Object mode default. 
            /// </summary>
            public ImageStorageMode StorageMode
            {
                get { return _storageMode; }
                set
                {
                    // DICOMDIR is refused at assignment, so ToSIMFormat only ever sees SIM storage
                    // modes from these parameters.
                    if (value == ImageStorageMode.DICOMDIR)
                    {
                        throw new ArgumentException("DICOMDIR Mode not allowed for SIM Format Storage");
                    }
                    _storageMode = value;
                }
            }

            /// <summary>
            ///  Store float data as 16 bit half float
            /// </summary>
            public bool Use16BitFloat
            {
                get { return _use16BitFloat; }
                // Affects only float data; ushort pixels are always written as 2-byte values.
                set { _use16BitFloat = value; }
            }
        }
    }
}
