using System;
using System.Security.Cryptography.X509Certificates;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.DPManagerServer
{
    public static class ServerStatics
    {
        /// <summary>
        /// 25 MiB, i.e. 1024 * 1024 * 25 = 26,214,400 bytes.
        /// </summary>
        public const int UPLOAD_CHUNK_SIZE = 1024 * 1024 * 25;

        /// <summary>
        /// Returns the first match from the store; throws InvalidOperationException when nothing
        /// matches, so callers can tell "absent" from a found certificate.
        /// </summary>
        public static X509Certificate2 LoadCertificate(StoreLocation storeLocation, string searchString, X509FindType findType = X509FindType.FindBySubjectName)
        {
            using (var store = new X509Store(storeLocation))
            {
                store.Open(OpenFlags.ReadOnly);
                // The false argument keeps expired or untrusted certificates in the results, so
                // matching ignores chain validity.
                var keys = store.Certificates.Find(findType, searchString, false);
                if (keys.Count == 0)
                {
                    throw new InvalidOperationException($"Certificate not found for {searchString}.");
                }
                return keys[0];
            }
        }

        /// <summary>
        /// Searches by the certificate's FriendlyName used as a subject-name filter, so a
        /// certificate whose friendly name differs from its subject may be reported as absent.
        /// </summary>
        public static bool CertificateExistsInStore(StoreLocation storeLocation, X509Certificate2 certificate)
        {
            try
            {
                LoadCertificate(storeLocation, certificate.FriendlyName, X509FindType.FindBySubjectName);
                return true;
            } catch (InvalidOperationException)
            {
                return false;
            }
        }

    
        /// <summary>
        /// Throws InvalidOperationException when the file does not exist; a wrong password surfaces
        /// as the exception raised by the X509Certificate2 constructor.
        /// </summary>
        public static X509Certificate2 LoadCertificate(string filePath, string password)
        {
            if (System.IO.File.Exists(filePath))
            {
                return new X509Certificate2(filePath, password);
            }

            throw new InvalidOperationException("FilePath or Password not specified for certificate");
        }

        /// <summary>
        /// Several result types share one file type (OPTE, OPRC3DS, CRC3D), so the mapping cannot
        /// be reversed. OP_MODEL maps to UNKNOWN, while any unlisted value maps to NONE.
        /// </summary>
        public static FileType ConvertDORTToFileType(DataObjectResultType dort)
        {
            switch (dort)
            {
                case DataObjectResultType.OP:
                    return FileType.OP3D;
                case DataObjectResultType.OP_MODEL:
                    return FileType.UNKNOWN;
                case DataObjectResultType.OP_ARCHED:
                    return FileType.OPRC3D;
                case DataObjectResultType.OP_ARCHED_SEPERATE_TEETH:
                    return FileType.OPRC3DS;
                case DataObjectResultType.OP_ARCHED_SPLIT_TEETH:
                    return FileType.OPRC3DP;
                case DataObjectResultType.OP_COLOR_SEGMENT_MAP:
                    return FileType.OPCL3D;
                case DataObjectResultType.OP_TEXTURE_MAP:
                    return FileType.OPTE;
                case DataObjectResultType.OP_CLINICAL_AIDS:
                    return FileType.OPTE;
                case DataObjectResultType.FUSION:
                    return FileType.SFUS3D; 
                case DataObjectResultType.XRAY_SET:
                    return FileType.SRAW3D;
                case DataObjectResultType.OP_SEGMENTATION:
                    return FileType.SEG3D;
                case DataObjectResultType.OP_SEGMENTATION_SCREEN:
                    return FileType.MD3D;
                case DataObjectResultType.IMPLANT_VOLUME:
                    return FileType.OPIM;
                case DataObjectResultType.IMPLANT_VARIANT:
                    return FileType.OPRC3DS;
                case DataObjectResultType.SET_DESIGN_SEGMENTATION_INPUT:
                    return FileType.SD3DSEG;
                case DataObjectResultType.SET_DESIGN_GINGIVAL_PARAMETER:
                    return FileType.SD3DGG;
                case DataObjectResultType.CEREC3D_IMAGE:
                case DataObjectResultType.SURFACE_DESCRIPTION:
                    return FileType.CRC3D;
                case DataObjectResultType.MODAiImages:
                    return FileType.MODAi;
                case DataObjectResultType.SCHEMA3D:
                    return FileType.S3D;
                case DataObjectResultType.VPC_TRANSFORM_BET_ONOFF:
                    return FileType.VPC;
                default:
                    return FileType.NONE;
            }
        }
    }
}
