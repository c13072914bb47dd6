// Stand-in for the absent native DICOM encoder (C++/CLI DICOMDataSinkWrapper): writes minimal DICOM Part-10 files (explicit VR little endian, CT image storage) with the pixel data and the acquisition tags of DICOMDataSinkInternalParameter, and a flat DICOMDIR.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Numerics;
using System.Text;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.DICOMDataSink
{
    public class DICOMDataSinkWrapper : IDisposable
    {
        private const string CTImageStorage = "1.2.840.10008.5.1.4.1.1.2";
        private const string MediaStorageDirectoryStorage = "1.2.840.10008.1.3.10";
        private const string ExplicitVRLittleEndian = "1.2.840.10008.1.2.1";
        private const string ImplementationClassUID = "2.25.229584328740927457125963434315113650117";

        private DICOMDataSinkInternalParameter _params;
        private string _dir;
        private string _studyUID;
        private string _seriesUID;
        private int _seriesNumber;
        private int _instanceNumber;
        private readonly List<(string dir, string id, string uid)> _series = new List<(string, string, string)>();
        private int _currentSeries = -1;
        // DICOMDIR image records: series index (-1: none), file id, SOP instance uid
        private readonly List<(int series, string fileId, string uid)> _images = new List<(int, string, string)>();

        /// <summary>
        /// False when the target directory does not exist.
        /// </summary>
        public bool Initialize(DICOMDataSinkInternalParameter internalParams, string dir)
        {
            _params = internalParams;
            _dir = dir;
            _studyUID = NewUID();
            _seriesUID = NewUID();
            _seriesNumber = 1;
            return Directory.Exists(dir);
        }

        public void StoreCTImage(IImage<ushort> image, string file, bool resetStudy)
        {
            if (resetStudy)
            {
                _studyUID = NewUID();
                _seriesUID = NewUID();
                _seriesNumber++;
            }
            Write(file, image.Width, image.Height, 1, image.PixelSizeX, image.PixelSizeY, 0, null, image.DataView.ToArray());
        }

        public void StoreVolume(IVolume<ushort> volume, string file)
        {
            var pixels = new List<ushort>(volume.VolSizeX * volume.VolSizeY * volume.VolSizeZ);
            foreach (IVolumeSlice<ushort> slice in volume.GetSlices())
            {
                pixels.AddRange(slice.DataView);
            }
            Write(file, volume.VolSizeX, volume.VolSizeY, volume.SliceCount, volume.VoxelSizeX, volume.VoxelSizeY, volume.VoxelSizeZ, volume.Origin, pixels.ToArray());
        }

        public void AddDicomDirSeries(string seriesDir, string seriesId)
        {
            _series.Add((seriesDir, seriesId, NewUID()));
        }

        /// <summary>
        /// Files stored from now on go into the directory of the series with this index.
        /// </summary>
        public void SwitchSeries(int index)
        {
            _currentSeries = index;
            _seriesUID = _series[index].uid;
            _seriesNumber = index + 1;
        }

        /// <summary>
        /// DICOMDIR with one PATIENT, one STUDY, a SERIES record per series and an IMAGE record per stored file
        /// (records in hierarchy order; offsets left 0).
        /// </summary>
        public void FinalizeDicomDir()
        {
            var records = new List<byte[]>
            {
                Record("PATIENT", Str(0x0010, 0x0020, "LO", _params.PatientID)),
                Record("STUDY", Date(0x0008, 0x0020, _params.AcqDateTime), Time(0x0008, 0x0030, _params.AcqDateTime),
                    Str(0x0008, 0x0050, "SH", _params.OrderID), Str(0x0020, 0x000D, "UI", _studyUID), Str(0x0020, 0x0010, "SH", _params.SequenceID.ToString(CultureInfo.InvariantCulture)))
            };
            for (int s = -1; s < _series.Count; s++)
            {
                var images = _images.Where(i => i.series == s).ToList();
                if (s >= 0 || images.Count > 0)
                {
                    records.Add(Record("SERIES", Str(0x0008, 0x0060, "CS", "CT"), Str(0x0020, 0x000E, "UI", s >= 0 ? _series[s].uid : _seriesUID),
                        Str(0x0020, 0x0011, "IS", (s + 1).ToString(CultureInfo.InvariantCulture))));
                }
                foreach (var image in images)
                {
                    records.Add(Record("IMAGE", Str(0x0004, 0x1500, "CS", image.fileId), Str(0x0004, 0x1510, "UI", CTImageStorage),
                        Str(0x0004, 0x1511, "UI", image.uid), Str(0x0004, 0x1512, "UI", ExplicitVRLittleEndian)));
                }
            }
            byte[] dataset = Concat(
                Str(0x0004, 0x1130, "CS", "DICOMDIR"),
                Element(0x0004, 0x1200, "UL", BitConverter.GetBytes(0u)),
                Element(0x0004, 0x1202, "UL", BitConverter.GetBytes(0u)),
                Element(0x0004, 0x1212, "US", BitConverter.GetBytes((ushort)0)),
                Sequence(0x0004, 0x1220, records));
            File.WriteAllBytes(Path.Combine(_dir, "DICOMDIR"), Part10(MediaStorageDirectoryStorage, NewUID(), dataset));
        }

        public void Dispose()
        {
        }

        private void Write(string file, int columns, int rows, int frames, float spacingX, float spacingY, float sliceThickness, double[] position, ushort[] pixels)
        {
            string uid = NewUID();
            _instanceNumber++;
            DICOMDataSinkInternalParameter p = _params;
            var pixelBytes = new byte[pixels.Length * 2];
            Buffer.BlockCopy(pixels, 0, pixelBytes, 0, pixelBytes.Length);

            var elements = new List<byte[]>
            {
                Str(0x0008, 0x0008, "CS", p.IsFBPReko ? @"DERIVED\PRIMARY\AXIAL" : @"ORIGINAL\PRIMARY"),
                Str(0x0008, 0x0016, "UI", CTImageStorage),
                Str(0x0008, 0x0018, "UI", uid),
                Date(0x0008, 0x0020, p.AcqDateTime),
                Date(0x0008, 0x0022, p.AcqDateTime),
                Time(0x0008, 0x0030, p.AcqDateTime),
                Time(0x0008, 0x0032, p.AcqDateTime),
                Str(0x0008, 0x0050, "SH", p.OrderID),
                Str(0x0008, 0x0060, "CS", "CT"),
                Str(0x0008, 0x1010, "SH", p.StationName),
                Str(0x0008, 0x103E, "LO", p.IsQualityControl ? "QUALITY CONTROL" : p.ExternalParameter?.BaseFileName),
                Str(0x0010, 0x0020, "LO", p.PatientID),
                Str(0x0018, 0x0060, "DS", Ds(p.PeakKV)),
                Str(0x0018, 0x1000, "LO", p.DeviceSerial),
                Str(0x0018, 0x1020, "LO", p.SwVersionDevice),
                Str(0x0018, 0x1150, "IS", p.ExposureTime_mSec.ToString(CultureInfo.InvariantCulture)),
                Str(0x0018, 0x1151, "IS", p.TubeCurrent_mA.ToString(CultureInfo.InvariantCulture)),
                Str(0x0018, 0x1152, "IS", p.Exposure_mAs.ToString(CultureInfo.InvariantCulture)),
                Str(0x0018, 0x1160, "SH", ((long)p.FilterType).ToString("X8", CultureInfo.InvariantCulture)),
                Date(0x0018, 0x1200, p.LastCalibration),
                Time(0x0018, 0x1201, p.LastCalibration),
            };
            if (sliceThickness > 0)
            {
                elements.Add(Str(0x0018, 0x0050, "DS", Ds(sliceThickness)));
            }
            if (p.CollimatorRoi != null)
            {
                elements.Add(Str(0x0018, 0x1700, "CS", "RECTANGULAR"));
                elements.Add(Str(0x0018, 0x1702, "IS", p.CollimatorRoi.X.ToString(CultureInfo.InvariantCulture)));
                elements.Add(Str(0x0018, 0x1704, "IS", (p.CollimatorRoi.X + p.CollimatorRoi.Width).ToString(CultureInfo.InvariantCulture)));
                elements.Add(Str(0x0018, 0x1706, "IS", p.CollimatorRoi.Y.ToString(CultureInfo.InvariantCulture)));
                elements.Add(Str(0x0018, 0x1708, "IS", (p.CollimatorRoi.Y + p.CollimatorRoi.Height).ToString(CultureInfo.InvariantCulture)));
            }
            elements.Add(Str(0x0018, 0x700A, "SH", ((long)p.SensorType).ToString(CultureInfo.InvariantCulture)));
            elements.Add(Str(0x0020, 0x000D, "UI", _studyUID));
            elements.Add(Str(0x0020, 0x000E, "UI", _seriesUID));
            elements.Add(Str(0x0020, 0x0010, "SH", p.SequenceID.ToString(CultureInfo.InvariantCulture)));
            elements.Add(Str(0x0020, 0x0011, "IS", _seriesNumber.ToString(CultureInfo.InvariantCulture)));
            elements.Add(Str(0x0020, 0x0013, "IS", _instanceNumber.ToString(CultureInfo.InvariantCulture)));
            if (position != null)
            {
                elements.Add(Str(0x0020, 0x0032, "DS", string.Join(@"\", position.Take(3).Select(Ds))));
            }
            elements.Add(Str(0x0020, 0x1002, "IS", p.TotalImages.ToString(CultureInfo.InvariantCulture)));
            elements.Add(Element(0x0028, 0x0002, "US", BitConverter.GetBytes((ushort)1)));
            elements.Add(Str(0x0028, 0x0004, "CS", "MONOCHROME2"));
            if (frames > 1)
            {
                elements.Add(Str(0x0028, 0x0008, "IS", frames.ToString(CultureInfo.InvariantCulture)));
            }
            elements.Add(Element(0x0028, 0x0010, "US", BitConverter.GetBytes((ushort)rows)));
            elements.Add(Element(0x0028, 0x0011, "US", BitConverter.GetBytes((ushort)columns)));
            elements.Add(Str(0x0028, 0x0030, "DS", Ds(spacingY) + @"\" + Ds(spacingX)));
            elements.Add(Element(0x0028, 0x0100, "US", BitConverter.GetBytes((ushort)16)));
            elements.Add(Element(0x0028, 0x0101, "US", BitConverter.GetBytes((ushort)16)));
            elements.Add(Element(0x0028, 0x0102, "US", BitConverter.GetBytes((ushort)15)));
            elements.Add(Element(0x0028, 0x0103, "US", BitConverter.GetBytes((ushort)0)));
            elements.Add(Element(0x7FE0, 0x0010, "OW", pixelBytes));

            string seriesDir = _currentSeries >= 0 ? _series[_currentSeries].dir : string.Empty;
            File.WriteAllBytes(Path.Combine(_dir, seriesDir, file), Part10(CTImageStorage, uid, Concat(elements.OrderBy(e => ((uint)BitConverter.ToUInt16(e, 0) << 16) | BitConverter.ToUInt16(e, 2)).ToArray())));
            _images.Add((_currentSeries, seriesDir.Length > 0 ? seriesDir + @"\" + file : file, uid));
        }

        private static byte[] Part10(string sopClass, string sopInstance, byte[] dataset)
        {
            byte[] meta = Concat(
                Element(0x0002, 0x0001, "OB", new byte[] { 0, 1 }),
                Str(0x0002, 0x0002, "UI", sopClass),
                Str(0x0002, 0x0003, "UI", sopInstance),
                Str(0x0002, 0x0010, "UI", ExplicitVRLittleEndian),
                Str(0x0002, 0x0012, "UI", ImplementationClassUID));
            return Concat(new byte[128], Encoding.ASCII.GetBytes("DICM"),
                Element(0x0002, 0x0000, "UL", BitConverter.GetBytes((uint)meta.Length)), meta, dataset);
        }

        private static byte[] Record(string type, params byte[][] keys)
        {
            return Concat(new[]
            {
                Element(0x0004, 0x1400, "UL", BitConverter.GetBytes(0u)),
                Element(0x0004, 0x1410, "US", BitConverter.GetBytes((ushort)0xFFFF)),
                Element(0x0004, 0x1420, "UL", BitConverter.GetBytes(0u)),
                Str(0x0004, 0x1430, "CS", type)
            }.Concat(keys).ToArray());
        }

        /// <summary>
        /// Sequence of items, each of defined length.
        /// </summary>
        private static byte[] Sequence(ushort group, ushort element, List<byte[]> items)
        {
            var content = new List<byte[]>();
            foreach (byte[] item in items)
            {
                content.Add(Tag(0xFFFE, 0xE000));
                content.Add(BitConverter.GetBytes((uint)item.Length));
                content.Add(item);
            }
            return Element(group, element, "SQ", Concat(content.ToArray()));
        }

        private static byte[] Str(ushort group, ushort element, string vr, string value)
        {
            value = value ?? string.Empty;
            // longest values of the short and long string VRs
            int max = vr == "SH" ? 16 : vr == "LO" ? 64 : int.MaxValue;
            byte[] bytes = Encoding.ASCII.GetBytes(value.Length > max ? value.Substring(0, max) : value);
            if (bytes.Length % 2 == 1)
            {
                bytes = Concat(bytes, new[] { vr == "UI" ? (byte)0 : (byte)' ' });
            }
            return Element(group, element, vr, bytes);
        }

        private static byte[] Date(ushort group, ushort element, DateTime value) => Str(group, element, "DA", value.ToString("yyyyMMdd", CultureInfo.InvariantCulture));

        private static byte[] Time(ushort group, ushort element, DateTime value) => Str(group, element, "TM", value.ToString("HHmmss", CultureInfo.InvariantCulture));

        private static string Ds(double value) => value.ToString("0.######", CultureInfo.InvariantCulture);

        private static byte[] Element(ushort group, ushort element, string vr, byte[] value)
        {
            bool longLength = vr == "OB" || vr == "OW" || vr == "SQ" || vr == "UN" || vr == "UT";
            byte[] header = longLength
                ? Concat(Tag(group, element), Encoding.ASCII.GetBytes(vr), new byte[2], BitConverter.GetBytes((uint)value.Length))
                : Concat(Tag(group, element), Encoding.ASCII.GetBytes(vr), BitConverter.GetBytes((ushort)value.Length));
            return Concat(header, value);
        }

        private static byte[] Tag(ushort group, ushort element) => Concat(BitConverter.GetBytes(group), BitConverter.GetBytes(element));

        private static byte[] Concat(params byte[][] parts)
        {
            var result = new byte[parts.Sum(p => p.Length)];
            int offset = 0;
            foreach (byte[] part in parts)
            {
                Buffer.BlockCopy(part, 0, result, offset, part.Length);
                offset += part.Length;
            }
            return result;
        }

        /// <summary>
        /// A UID under the 2.25 root: the decimal value of a random UUID.
        /// </summary>
        private static string NewUID()
        {
            byte[] bytes = Guid.NewGuid().ToByteArray();
            return "2.25." + new BigInteger(bytes, isUnsigned: true, isBigEndian: true).ToString(CultureInfo.InvariantCulture);
        }
    }
}
