/*
 * Holds shared server helpers: the upload chunk size, the temp-folder path for a named memory
 * mapped file, certificate lookup from a Windows certificate store or from a file, and a mapping
 * from processing result types to the file types used when results are delivered. The methods keep
 * no state between calls. CertificateExistsInStore is built on the store overload of
 * LoadCertificate and turns its not-found exception into false.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.DPManagerServer
{
    public static class ServerStatics
    {
        /// <summary>
        /// 1024 * 1024 * 25 = 26,214,400 bytes, so each upload chunk is 25 MiB.
        /// </summary>
        public const int UPLOAD_CHUNK_SIZE = 1024 * 1024 * 25;

        /// <summary>
        /// Path of the file that backs the memory mapped file with the given name
        /// </summary>
        public static string GetMMFPath(string name)
        {
            // Path.Combine returns name unchanged when name is already a rooted path, so an
            // absolute name bypasses the temp folder.
            return System.IO.Path.Combine(System.IO.Path.GetTempPath(), name);
        }

        /// <summary>
        /// Opens the store read-only and returns the first match for searchString under findType,
        /// which defaults to a subject-name search. It throws InvalidOperationException when
        /// nothing matches.
        /// </summary>
        public static X509Certificate2 LoadCertificate(StoreLocation storeLocation, string searchString, X509FindType findType = X509FindType.FindBySubjectName)
        {
            using (var store = new X509Store(storeLocation))
            {
                store.Open(OpenFlags.ReadOnly);
                // Passing false for validOnly means expired or untrusted certificates are returned
                // too. A subject-name search matches any subject that contains the string, so
                // several certificates can come back.
                var keys = store.Certificates.Find(findType, searchString, false);
                if (keys.Count == 0)
                {
                    throw new InvalidOperationException($"Certificate not found for {searchString}.");
                }
                // When several certificates match, the first in the store's result order is
                // returned.
                return keys[0];
            }
        }

        /// <summary>
        /// Searches by the certificate's FriendlyName used as a subject-name filter (or by thumbprint
        /// when the friendly name is empty), so a certificate whose friendly name differs from its
        /// subject may be reported as absent.
        /// </summary>
        public static bool CertificateExistsInStore(StoreLocation storeLocation, X509Certificate2 certificate)
        {
            try
            {
                var useThumbprint = string.IsNullOrEmpty(certificate.FriendlyName);
                LoadCertificate(storeLocation, useThumbprint ? certificate.Thumbprint : certificate.FriendlyName,
                    useThumbprint ? X509FindType.FindByThumbprint : X509FindType.FindBySubjectName);
                return true;
            } catch (InvalidOperationException)
            {
                return false;
            }
        }

    
        /// <summary>
        /// Loads the certificate file with the given password through the X509Certificate2
        /// constructor. When no file exists at filePath it throws InvalidOperationException before
        /// anything is read.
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
        /// Several result types share one file type (the 2D images all go out as processed image
        /// data), so the mapping cannot be reversed. Any unlisted value maps to FILE_TYPE_UNKNOWN.
        /// </summary>
        public static FileType ConvertDORTToFileType(DataObjectResultType dort)
        {
            switch (dort)
            {
                case DataObjectResultType.BYTE_ARRAY:
                    return FileType.FILE_TYPE_BYTE_ARRAY;
                case DataObjectResultType.PROJECTION:
                    return FileType.FILE_TYPE_PROJECTION;
                case DataObjectResultType.CORRECTED_RAW_DATA:
                    return FileType.FILE_TYPE_CORRECTEDRAWIMAGEDATA;
                case DataObjectResultType.VOLUME_COMPLETE:
                    return FileType.FILE_TYPE_VOLUMEDATABLOB;
                case DataObjectResultType.VOLUME_SLICE:
                    return FileType.FILE_TYPE_VOLUMESLICE;
                case DataObjectResultType.VOLUME_ROTATE:
                    return FileType.FILE_TYPE_VOLUMESLICE_ROTATED;
                case DataObjectResultType.VOLUME_SLICE_IMAGE:
                    return FileType.FILE_TYPE_VOLUMESLICE_TIFF;
                case DataObjectResultType.VOLUME_META_DATA:
                    return FileType.FILE_TYPE_VOLUMEMETADATA;
                case DataObjectResultType.IMAGE_OPG:
                case DataObjectResultType.IMAGE_CEPH:
                case DataObjectResultType.TIF_IMAGE:
                    return FileType.FILE_TYPE_PROCESSEDIMAGEDATA;
                case DataObjectResultType.CALIBRATION_DATA:
                    return FileType.FILE_TYPE_CALIBDATA;
                case DataObjectResultType.DICOM_FILE:
                    return FileType.FILE_TYPE_DICOM;
                // Both pre-calculation outputs, layer and angles, share one file type, as the
                // image types above do.
                case DataObjectResultType.PRECALC_LAYER:
                case DataObjectResultType.PRECALC_ANGLES:
                    return FileType.FILE_TYPE_PAN_PRECALC;
                case DataObjectResultType.VIA_RESULT:
                    return FileType.FILE_TYPE_VIA_RESULT;
                default:
                    return FileType.FILE_TYPE_UNKNOWN;
            }
        }
    }
}
