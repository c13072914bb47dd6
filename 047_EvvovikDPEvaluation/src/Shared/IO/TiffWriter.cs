/*
 * Serializes an image of 16-bit elements into an uncompressed, single-strip, grayscale TIFF held
 * in memory and returns the file bytes. SerializeTiffImage sets the baseline tags and writes all
 * pixels as strip 0. WriteMetaData then overrides the date and software tags where it can and adds
 * an XML block of acquisition values under a custom tag. Every tag goes through
 * SetTifFieldWithCheck, which logs a warning on a rejected value instead of throwing, so a bad tag
 * does not stop the file from being written.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Xml.Linq;

using BitMiracle.LibTiff.Classic;

using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DPEvaluation.Common.Logging;

namespace Evvovik.DPEvaluation.Shared.IO
{
    // ReSharper disable InconsistentNaming
    public sealed class TiffWriter : ITiffWriter
    {
        /// <summary>
        /// The logger is optional; without one a default LoggingService is created, so Log is never
        /// null.
        /// </summary>
        public TiffWriter(ILoggingService<TiffWriter> log = null)
        {
            Log = log ?? new LoggingService<TiffWriter>();
        }

        private ILoggingService<TiffWriter> Log { get; }

        /// <inheritdoc />
        public byte[] SerializeTiffImage(IImageInfo imageInfo, IMetaDataCache metaData)
        {
            // Only BasicImage<ushort> is accepted; any other IImageInfo, and also null, ends in
            // the ArgumentException below.
            if (imageInfo is BasicImage<ushort> basicImage)
            {
                using (var outMemoryStream = new MemoryStream())
                {
                    // The Tiff writes into outMemoryStream and is disposed before the bytes are
                    // taken, so whatever the library writes when it closes is already in the
                    // stream when ToArray copies it.
                    using (var outTif = Tiff.ClientOpen("in-memory", "w", outMemoryStream, new TiffStream()))
                    {
                        // Local shortcut that binds every tag write to outTif.
                        void SetTiffField(TiffTag field, object value)
                        {
                            SetTifFieldWithCheck(outTif, field, value);
                        }

                        SetTiffField(TiffTag.IMAGEWIDTH, basicImage.Width);
                        SetTiffField(TiffTag.IMAGELENGTH, basicImage.Height);
                        SetTiffField(TiffTag.SAMPLESPERPIXEL, 1);
                        // 12-bit data is stored in 16-bit samples; any other depth is written as
                        // given, e.g. 8 stays 8 and 32 stays 32.
                        SetTiffField(TiffTag.BITSPERSAMPLE, basicImage.BitDepth == 12 ? 16 : basicImage.BitDepth);
                        SetTiffField(TiffTag.SAMPLEFORMAT,
                            basicImage.BitDepth == 32 ? SampleFormat.IEEEFP : SampleFormat.UINT);

                        if (basicImage.BitDepth != 32)
                            // Set the maximum sample value.
                        {
                            // For 12-bit data the range is the full 0..4095 (2^12 − 1) whatever
                            // the content. Other integer depths record the actual data minimum and
                            // maximum, and Max/Min throw InvalidOperationException on an empty
                            // Data array.
                            if (basicImage.BitDepth == 12)
                            {
                                SetTiffField(TiffTag.MAXSAMPLEVALUE, 4095);
                                SetTiffField(TiffTag.MINSAMPLEVALUE, 0);
                            }
                            else
                            {
                                SetTiffField(TiffTag.MAXSAMPLEVALUE, basicImage.Data.Max());
                                SetTiffField(TiffTag.MINSAMPLEVALUE, basicImage.Data.Min());
                            }
                        }

                        SetTiffField(TiffTag.ORIENTATION, Orientation.TOPLEFT);
                        // One strip holds every row, which matches the single WriteEncodedStrip(0,
                        // ...) call below.
                        SetTiffField(TiffTag.ROWSPERSTRIP, basicImage.Height);
                        // Resolution is stored per centimetre as 10 / pixel size; with the pixel
                        // size in millimetres, 0.1 gives 100 pixels per centimetre.
                        SetTiffField(TiffTag.XRESOLUTION, 10f / basicImage.PixelSize.Width);
                        SetTiffField(TiffTag.YRESOLUTION, 10f / basicImage.PixelSize.Height);
                        SetTiffField(TiffTag.RESOLUTIONUNIT, ResUnit.CENTIMETER);
                        SetTiffField(TiffTag.PLANARCONFIG, PlanarConfig.CONTIG);
                        SetTiffField(TiffTag.PHOTOMETRIC, Photometric.MINISBLACK);
                        SetTiffField(TiffTag.COMPRESSION, Compression.NONE);
                        SetTiffField(TiffTag.FILLORDER, FillOrder.MSB2LSB);
                        // This uses the TIFF date format and is replaced in WriteMetaData when the
                        // metadata holds a TakeTime.
                        SetTiffField(TiffTag.DATETIME, DateTime.Now.ToString("yyyy:MM:dd HH:mm:ss"));
                        SetTiffField(TiffTag.HOSTCOMPUTER, Environment.MachineName);
                        SetTiffField(TiffTag.PAGENAME, "-");
                        // Replaced in WriteMetaData when the executing assembly reports a product
                        // version.
                        SetTiffField(TiffTag.SOFTWARE,
                            "Example Imaging Ltd - Magnificent PHOBOS, unknown version");
                        SetTiffField(TiffTag.MAKE, "Example Imaging Ltd");
                        SetTiffField(TiffTag.MODEL, "OPSL");

                        // Two bytes per pixel, e.g. 512 × 512 gives 524288 bytes.
                        var bufferSize = basicImage.Width * basicImage.Height * Marshal.SizeOf(typeof(ushort));

                        // Write the information to the file
                        if (outTif.WriteEncodedStrip(0, basicImage.GetDataAsByteArray(), bufferSize) == 0)
                        {
                            throw new InvalidOperationException("Could not create Tiff from Image");
                        }

                        // Metadata goes in after the pixel strip and before Flush.
                        WriteMetaData(outTif, metaData);

                        outTif.Flush();
                    }

                    // MemoryStream.ToArray still works after the stream is closed, so this is
                    // valid even if disposing the Tiff closed it.
                    return outMemoryStream.ToArray();
                }
            }
            else
            {
                throw new ArgumentException("Unexpected image type");
            }
        }

        /// <summary>
        /// Copies acquisition metadata into the open TIFF. The take time and this assembly's
        /// product version overwrite the DATETIME and SOFTWARE tags set earlier. Selected cache
        /// values are collected into a MetaData XML element, which is stored as ASCII text under
        /// tag 65001.
        /// </summary>
        private void WriteMetaData(Tiff outTiff, IMetaDataCache metaData)
        {
            // Get returns the value and whether the key was found; the default passed in is only a
            // placeholder for the not-found case.
            var (takeTime, hasTakeTime) = metaData.Get<DateTime>("TakeTime", default(DateTime));

            if (hasTakeTime)
            {
                SetTifFieldWithCheck(
                    outTiff,
                    TiffTag.DATETIME, 
                    takeTime.ToString("yyyy:MM:dd HH:mm:ss", CultureInfo.InvariantCulture));
            }

            var productVersion = FileVersionInfo
                .GetVersionInfo(Assembly.GetExecutingAssembly().Location).ProductVersion;

            if (productVersion != null)
            {
                SetTifFieldWithCheck(outTiff, TiffTag.SOFTWARE, $"DPEval {productVersion}");
            }

            // Each found key becomes a child element, e.g. <ExposureKV
            // DataType="System.Double">70</ExposureKV>. Absent keys are left out, so the block may
            // be an empty <MetaData />.
            XElement metaDataElement = new XElement("MetaData");

            AddMetaDataToElement<string>(ref metaDataElement, "ImageProcessingSoftwareVersion");
            AddMetaDataToElement<double>(ref metaDataElement, "Device_SWVersionDevice");
            AddMetaDataToElement<double>(ref metaDataElement, "Device_SWRevisionDevice");
            AddMetaDataToElement<double>(ref metaDataElement, "XRayDuration");
            AddMetaDataToElement<double>(ref metaDataElement, "DoseAreaProduct");
            AddMetaDataToElement<double>(ref metaDataElement, "ExposuremA");
            AddMetaDataToElement<double>(ref metaDataElement, "ExposureKV");

            // This tag is not one the library knows, so it is registered with MergeFieldInfo
            // before SetField can accept it.
            var tag = (TiffTag)65001;

            // Variable read and write counts and the ASCII type let the whole XML string be stored
            // as one text value.
            TiffFieldInfo[] fi = { new TiffFieldInfo(tag, -1, -1, TiffType.ASCII, 65, true, false, "EvvovikMetaData") };

            outTiff.MergeFieldInfo(fi, fi.Length);

            SetTifFieldWithCheck(outTiff, tag, metaDataElement.ToString());

            // Values are converted with the invariant culture so doubles always use a dot as
            // decimal separator, and the CLR type name is kept in a DataType attribute.
            void AddMetaDataToElement<T>(ref XElement element, string metaDataKey)
            {
                // write metadata to tif file. The value must be serialised to string.
                var (value, hasValue) = metaData.Get<T>(metaDataKey, default(T));

                if (hasValue)
                {
                    XElement metaDataEntry = new XElement(metaDataKey,
                    Convert.ToString(value, CultureInfo.InvariantCulture));
                    metaDataEntry.Add(new XAttribute("DataType", typeof(T).FullName));
                    element.Add(metaDataEntry);
                }
            }
        }

        /// <summary>
        /// Forwards the values to SetField and only logs a warning when it returns false, so a
        /// rejected tag is skipped and writing continues.
        /// </summary>
        private void SetTifFieldWithCheck(Tiff outTif,TiffTag tag, params object [] value)
        {
            if (!outTif.SetField(tag, value))
            {
                Log.Warning($"SetField {tag.ToString()} failed with value {value}");
            }
        }

    }
    // ReSharper restore InconsistentNaming
}
