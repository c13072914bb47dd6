/*
 * Replicates each voxel of a float volume into a cube of UpsamplingFactor voxels per side,
 * producing a nearest-neighbour enlarged copy. Initialize reads the factor from the XML
 * configuration before any data arrives. FilterDataObject sends float volumes to
 * ProcessDataObjectAction and passes everything else through unchanged. The new volume keeps the
 * source metadata and origin, and its voxel spacing is divided by the factor so the physical
 * extent stays the same. It is then forwarded downstream instead of the input.
 */
using System.ComponentModel.Design;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using System.Xml.Linq;
using System.Xml.Serialization;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Base.ComponentTypes;

namespace Evvovik.DataProcessing.Plugins.UpsamplingPostFilter
{
    [DPComponent(ComponentType = typeof(UpsamplingPostFilter), ReqVersion = 1, OverwritesInput = false, AcceptImageStack = false, UseGpu = GPU_OPTIONS.None)]
    public class UpsamplingPostFilter : BasicDPComponentTQ, IPostFilter
        
    {
        // the internal containers for external parameters
        private UpsamplingPostFilterParameter _parameter;

        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);
            // The factor must be loaded here, before any object is processed, because
            // ProcessDataObjectAction reads it for every size, spacing and index.
            _parameter = DeserializeParams<UpsamplingPostFilterParameter>(xmlConfig, true);
            OnInitialized();
        }

        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            if (dataObject is IVolume<float>)
                return FilterDataObjectResultType.PROCESSOBJECT;

            return FilterDataObjectResultType.FORWARD;
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {            
            IVolume<float> volume = (IVolume<float>)dataObject;
            Volume<float> upsampledVolume = new Volume<float>((int)(volume.VolSizeX * _parameter.UpsamplingFactor), (int)(volume.VolSizeY * _parameter.UpsamplingFactor), (int)(volume.VolSizeZ * _parameter.UpsamplingFactor));
            ImageGenericConverter.CopyMetaData(volume, upsampledVolume);
            upsampledVolume.VoxelSizeX = volume.VoxelSizeX / _parameter.UpsamplingFactor;
            upsampledVolume.VoxelSizeY = volume.VoxelSizeY / _parameter.UpsamplingFactor;
            upsampledVolume.VoxelSizeZ = volume.VoxelSizeZ / _parameter.UpsamplingFactor;
            upsampledVolume.Origin = volume.Origin; 

            for (int z = 0; z < volume.VolSizeZ; z++)
            {
                IVolumeSlice<float> slice = volume.GetSlice(z);
                // Slice data is read as a flat row-major array with x varying fastest, so the
                // index restarts at zero for each slice and advances once per source voxel.
                int pixIdx = 0;
                for (int y = 0; y < volume.VolSizeY; y++)
                {
                    for (int x = 0; x < volume.VolSizeX; x++)
                    {
                        float val = slice.Data[pixIdx];
                        for (int k = 0; k < _parameter.UpsamplingFactor; k++)
                        {
                            for (int l = 0; l < _parameter.UpsamplingFactor; l++)
                            {
                                for (int m = 0; m < _parameter.UpsamplingFactor; m++)
                                {
                                        // For example, with factor 2 the source voxel (1,2,3)
                                        // fills x 2–3, y 4–5 and z 6–7 of the output, giving eight
                                        // copies of its value.
                                        upsampledVolume.Set(x * _parameter.UpsamplingFactor + m, y * _parameter.UpsamplingFactor + l, z * _parameter.UpsamplingFactor + k, val);
                                }
                            }
                        }
                        pixIdx++;
                    }
                }
            }

            ForwardDataObject(upsampledVolume);
        }
    }
}
