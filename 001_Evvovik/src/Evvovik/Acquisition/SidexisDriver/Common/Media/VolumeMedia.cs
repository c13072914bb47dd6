/*
 * Collects volume slices into one preallocated byte array and hashes them with MD5 as they are
 * copied in. AddVolumeSlice sizes the buffer from the first slice's metadata, puts each slice at
 * an offset derived from its index, and appends selected metadata entries to MetaData.
 * IntegrityHash finishes the MD5 state on first read, caches the hex string and disposes the
 * hasher. The hash therefore covers the slices added before that read, in call order rather than
 * slice index order.
 */
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using Evvovik.Acquisition.Common.Defines.DTOs.Volume;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.Acquisition.Common.Utils;
using Evvovik.Acquisition.SidexisDriver.Common.DTOs;
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;



namespace Evvovik.Acquisition.SidexisDriver.Common.Media
{
    /// <summary>
    /// Container for arbitrary raw or volume data.
    /// </summary>
    public class VolumeMedia : MediaBase
    {
        public List<GenericMetaData> MetaData;

        public VolumeMetaDataDTO VolumeMetaDataDto;

        public MaterialInformation MaterialInformation;

        public StitchingDTO StitchingDto;

        public byte[] Volume;

        public RawImageDTO RawImageDto;

        /// <summary>
        /// Incremental hasher shared by AddVolumeSlice and IntegrityHash; it is created in the
        /// constructor and disposed when the hash is first computed.
        /// </summary>
        private readonly MD5 _md5;

        /// <summary>
        /// Cached result; it stays null until IntegrityHash is first read.
        /// </summary>
        private string _hash;


        #region Computed PropertyImpl

        public List<string> ViaVolumeComplementaryJson { get; set; }


        public string IntegrityHash
        {
            get

            {
                if(_hash == null)
                {
                    // An empty final block closes the MD5 computation without adding data, which
                    // makes Hash available; bytes 0x0A,0xFF format as "0A-FF" and become "0AFF"
                    // once the dashes are removed.
                    _md5.TransformFinalBlock(new byte[0], 0, 0);
                    _hash = BitConverter.ToString(_md5.Hash).Replace("-", "");
                    _md5.Dispose();
                }
                return _hash;
            }
        }


      #endregion

      #region Public Methods and Operators

        #region Public Methods and Operators



      /// <summary>
        /// adds corrected raw data 
        /// </summary>
        public void AddCorrectedRawData(
            byte[] blob)
        {
            this.RawImageDto.AddCorrectedRawData(blob);
        }



      /// <summary>
        /// Adds a single slice to the volume memory. Meta data need to be provided.
        /// The volume memory is allocated with the first slice.
        /// </summary>
        /// <param name="imageContainer">must contain at least Volume Slice Meta Data</param>
        public void AddVolumeSlice(ImageContainer imageContainer)
        {
            long   volumeCapacity;
            if(MetaData == null)
                MetaData = new List<GenericMetaData>();
            byte[] sliceData = imageContainer.PixelData;
            VolumeSliceMetaData volumeSliceMd = null;
            // Only the first VolumeSliceMetaData entry is kept and deserialized; it supplies the
            // slice count and this slice's index.
            foreach(var metaData in imageContainer.MetaData)
            {
                if(metaData.MetaDataKind == MetaDataKind.VolumeSliceMetaData)
                {
                    this.MetaData.Add(metaData);
                    volumeSliceMd = XmlHelper<VolumeSliceMetaData>.DeserializeFromBlob(metaData.MetaDataBlob);
                    break;
                }
            }
            foreach(var metaData in imageContainer.MetaData)
            {
                if(metaData.MetaDataKind == MetaDataKind.VolumeScanData)
                {
                    this.MetaData.Add(metaData);
                    break;
                }
            }
            var    md        = imageContainer.MetaData.Find(metaData => metaData.MetaDataKind == MetaDataKind.DataProcessing);
            if(md != null)
                this.MetaData.Add(md);
            if(volumeSliceMd == null)
                throw new ArgumentException("Volume slice meta data missing.", nameof(imageContainer));
            // compute complete volume capacity
            if(this.Volume == null)
            {
                // The size assumes every slice has the first slice's length: 512-byte slices with
                // NumOfSlices 100 give 51200 bytes.
                volumeCapacity = (long)sliceData.Length * volumeSliceMd.NumOfSlices;
                this.Volume    = new byte[volumeCapacity];
            }
            // With 512-byte slices, slice index 3 starts at byte 1536.
            var sliceOffset = sliceData.Length * volumeSliceMd.SliceIndex;
            // safe copy to volume
            try
            {
                // TransformBlock both feeds the slice to the hash and copies it into Volume at
                // sliceOffset, so a slice that does not fit raises ArgumentException.
                this._md5.TransformBlock(sliceData, 0, sliceData.Length, this.Volume, sliceOffset);
            }
            catch(ArgumentException ex)
            {
                // Rethrows with the buffer capacity and the (slice length, slice count, slice
                // index) tuple so the size mismatch is visible.
                throw new ArgumentException($"VolumeContains capaticy: {(long)this.Volume.Length}, MetaData: {((long)sliceData.Length, volumeSliceMd.NumOfSlices, volumeSliceMd.SliceIndex)}", nameof(imageContainer), ex);
            }
        }

            #endregion

      #endregion

      public VolumeMedia()
      {
        RawImageDto = new RawImageDTO(0L);
        ViaVolumeComplementaryJson = new List<string>();
        this._md5                  = MD5.Create();
        }

    }
}
