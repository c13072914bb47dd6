/*
 * Parses a binary geometry calibration file into projection matrices and a start/end timestamp
 * range. The file overload loads all bytes and passes them to the buffer overload. That overload
 * reads an optional "CH" extension header for the format index and checks it against the accepted
 * geometry calibration types. It then validates the "GP11"/"GP12" tag, the matrix size and the
 * matrix count, obtains the timestamps and copies each matrix out as 12 row-major doubles. The
 * format index is returned to the caller.
 */
using Evvovik.DataProcessing.Base.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using Definitions = Evvovik.DataProcessing.Base.Definitions;
using DataTypes = Evvovik.DataProcessing.Base.DataTypes;

namespace Evvovik.DataProcessing.Tools.ProjectionMatrixStorage
{
    public static class ReadGeometricTools
    {
        public static int ReadGeometricPreEO2(string filename, out int numMats, out IEnumerable<IProjectionMatrix> projMats,
            out double startTimeStamp, out double endTimeStamp)
        {
            byte[] buffer = File.ReadAllBytes(filename);

            return ReadGeometricPreEO2(buffer, out numMats, out projMats, out startTimeStamp, out endTimeStamp);
        }

        public static int ReadGeometricPreEO2(byte[] buffer, out int numMats, out IEnumerable<IProjectionMatrix> projMats,
            out double startTimeStamp, out double endTimeStamp)
        {
            numMats = 0;
            startTimeStamp = 0;
            endTimeStamp = 0;

            MemoryStream memStr = new MemoryStream(buffer);

            using (BinaryReader br = new BinaryReader(memStr))
            {
                char[] header;

                // After this call the stream sits just past the real 4-character tag, so the
                // reserved 64-bit field is read next.
                ushort formatIdx = ReadCHHeader(br, out header);
                Definitions.TagP2K_CB_CALIBRATION_TYPE calibType = (Definitions.TagP2K_CB_CALIBRATION_TYPE)formatIdx;
                switch (calibType)
                {
                    case Definitions.TagP2K_CB_CALIBRATION_TYPE.P2K_CALIBRATION_3D_GEO_1: // Vision
                    case Definitions.TagP2K_CB_CALIBRATION_TYPE.P2K_CALIBRATION_3D_GEO_2: // Primus M, V2+ ECO
                    case Definitions.TagP2K_CB_CALIBRATION_TYPE t when t >= Definitions.TagP2K_CB_CALIBRATION_TYPE.P2K_CALIBRATION_3D_GEO_3 && t <= Definitions.TagP2K_CB_CALIBRATION_TYPE.P2K_CALIBRATION_3D_GEO_20: // Orbit V2++ IORT
                        break;

                    default:
                        throw new InvalidDataException($"No geometry data: {calibType}");
                }

                // reserved u64
                br.ReadInt64();

                bool isPreEO2 = false;
                // Only "GP12" files carry recorded timestamps ahead of the matrix data; "GP11"
                // files take fixed ranges chosen by calibration type.
                switch (new string(header))
                {
                    case "GP11":
                        isPreEO2 = false;
                        break;

                    case "GP12":
                        isPreEO2 = true;
                        break;

                    default:
                        throw new InvalidDataException($"Unknown Geo File Format: {new string(header)}");
                }

                int szMat = br.ReadInt32();
                numMats = br.ReadInt32();

                if(szMat != 12)
                {
                    throw new InvalidDataException($"Expecting a matrix Size of 12, found {szMat}");
                }

                int szMatByte = szMat * sizeof(double);
                // For "GP12" the two timestamp doubles (16 bytes) are excluded, so only bytes
                // usable for matrices are counted.
                long remainingBytes = br.BaseStream.Length - br.BaseStream.Position - (isPreEO2 ? 2 * sizeof(double) : 0);
                // Rejects negative or oversized counts before the list is allocated, e.g. 976
                // remaining bytes in a "GP12" file leave 960, and 960 / 96 allows at most 10
                // matrices.
                if (numMats < 0 || numMats > remainingBytes / szMatByte)
                {
                    throw new InvalidDataException($"Invalid number of projection matrices: {numMats}");
                }

                List<DataTypes.ProjectionMatrix> temp;
                projMats = temp = new List<DataTypes.ProjectionMatrix>(numMats);

                if(isPreEO2) // from pre-recorded projections into geometric file
                {
                    // Stored values are divided by 1000, so a stored 3500 becomes 3.5.
                    startTimeStamp = br.ReadDouble() / 1000;
                    endTimeStamp = br.ReadDouble() / 1000;
                }
                else // actual systems for spotscan file
                {
                    // Without recorded timestamps, the range depends only on the calibration type
                    // that passed the earlier switch.
                    if (calibType >= Definitions.TagP2K_CB_CALIBRATION_TYPE.P2K_CALIBRATION_3D_GEO_3 && calibType <= Definitions.TagP2K_CB_CALIBRATION_TYPE.P2K_CALIBRATION_3D_GEO_20)
                    {
                        startTimeStamp = 3.49757906;
                        endTimeStamp = 17.71184854;
                    }else if (calibType == Definitions.TagP2K_CB_CALIBRATION_TYPE.P2K_CALIBRATION_3D_GEO_1)
                    {
                        startTimeStamp = 0.14628746;
                        endTimeStamp = 14.3609323;
                    }
                    else // EO2 (and probably Primus)
                    {
                        startTimeStamp = 3.49757906;
                        endTimeStamp = 17.71184854;
                    }
                }

                // The earlier count check ensures the stream holds at least this many bytes.
                byte[] projData = br.ReadBytes(numMats * szMatByte);

                for (int i = 0; i < numMats; i++)
                {
                    double[] matdat = new double[szMat];
                    // BlockCopy offsets are in bytes, so matrix i starts at byte i * 96 of
                    // projData.
                    Buffer.BlockCopy(projData, i * szMatByte, matdat, 0, szMatByte);

                    temp.Add(new DataTypes.ProjectionMatrix(matdat, rowmajor: true));
                }

                return formatIdx;
            }
        }

        /// <summary>
        /// Reads the 4-character tag; when it starts with "CH", reads the extension length and
        /// format index, skips the rest of the extension and reads the real tag after it. Otherwise
        /// returns 0 with the first four characters as the tag.
        /// </summary>
        private static ushort ReadCHHeader(BinaryReader br, out char[] header)
        {
            header = br.ReadChars(4);

            string extrheader = new string(header);
            if (!extrheader.StartsWith("CH"))
                return 0;

            // has some extra header

            ulong CHSize = br.ReadUInt32();
            if (CHSize < sizeof(ushort))
                throw new InvalidDataException("Additional Header length in CHHeader is smaller than sizeof(ushort)");

            ushort formatIdx = br.ReadUInt16();
            // The length covers the 2-byte index, so a length of 6 skips 4 further bytes to reach
            // the real tag.
            br.BaseStream.Seek((long)(CHSize - sizeof(ushort)), SeekOrigin.Current);

            // read real header
            header = br.ReadChars(4);
            
            return formatIdx;
        }
    }
}
