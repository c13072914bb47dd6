/*
 * Takes float volumes, rescales their voxel intensities into a 0–4096 range, passes the rescaled
 * data to the surface extraction wrapper with progress reporting, and forwards two results: an STL
 * surface and a new volume rebuilt from the rescaled data. Any other input object is omitted by
 * the filter. Extraction parameters are read once in Initialize and reused for every processed
 * volume.
 */
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.SurfaceExtraction.Wrapper;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;

namespace Evvovik.DataProcessing.Plugins.SurfaceExtraction
{
    [DPComponent(ComponentType = typeof(SurfaceExtraction), ReqVersion = 1, OverwritesInput = false,
        AcceptImageStack = true)]
    public class SurfaceExtraction : BasicDPComponentTQ, IExtractor
    {
        private SurfaceExtractionParameter _extractionParams;

        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);
            // Parameters come from the component's XML config and must be set here, because every
            // ProcessDataObjectAction call passes them to the wrapper.
            _extractionParams = DeserializeParams<SurfaceExtractionParameter>(xmlConfig, true);
            OnInitialized();
        }

        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            // Only float volumes reach ProcessDataObjectAction, which is why the cast there is not
            // checked for null.
            return dataObject is IVolume<float> ? FilterDataObjectResultType.PROCESSOBJECT : FilterDataObjectResultType.OMIT_OBJECT;
        }

        // main step: do surface extraction, forward results
        protected override void ProcessDataObjectAction(object dataObject)
        {
            try
            {
                var dataObjAsVolume = dataObject as IVolume<float>;

                // The flat array holds Width*Height*SliceCount voxels, read back by
                // CreateVolumeFromData with x fastest, then y, then slice.
                var volData = new float[dataObjAsVolume.Width * dataObjAsVolume.Height * dataObjAsVolume.SliceCount];
                dataObjAsVolume.CopyAllData(volData);

                // The rescaling works in place, so both the wrapper and the forwarded volume see
                // the scaled values.
                ClipAndScaleIntensities(volData);

                OnProgress(ProgressHelper.VolumePreProDone);

                var wrapper = SurfaceExtractionWrapper.ProcessVolume(volData, dataObjAsVolume.VolParameter, _extractionParams,
                    surfExProgress => OnProgress(ProgressHelper.SurfExOverallProgress(surfExProgress)));

                // forward surface object after completion
                var stlSurfResult = new StlSurface(wrapper.StlBlob);
                ForwardDataObject(stlSurfResult);

                // for use of processed volume afterwards
                var preProcVol = CreateVolumeFromData(dataObjAsVolume.VolParameter, volData);
                ForwardDataObject(preProcVol);
            }
            catch (DataProcessingException exc)
            {
                // Only DataProcessingException is reported here; other exceptions propagate to the
                // caller.
                OnError(exc, LogLevel.ERROR, GetTranslator().GENERAL_INTERNALERROR);
            }
        }
        
        /// <summary>
        /// Clip intensities into [0,4096] range (Voxel = mu * m_VoxelSize * 10000 / 0.5858)
        /// </summary>
        private void ClipAndScaleIntensities(float[] volumeData)
        {
            for (int i = 0; i < volumeData.Length; i++)
            {
                // Values below -0.015 become 0 and values above 0.120 become 4095; in between, the
                // mapping is linear, e.g. 0.0525 gives 0.0675/0.135*4096 = 2048.
                if (volumeData[i] < -0.015f)
                    volumeData[i] = 0;
                else if (volumeData[i] > 0.120f)
                    volumeData[i] = 4095;
                else
                    volumeData[i] = (volumeData[i] - -0.015f) / (0.120f - -0.015f) * 4096f;
            }
        }

        private static Volume<float> CreateVolumeFromData(VolumeParameter volParams, float[] volData)
        {
            var resVol = new Volume<float>(volParams);

            // copy data into array-object
            int planeIdx = resVol.Width * resVol.Height;

            for (int s = 0; s < resVol.SliceCount; s++)
            {
                int sliceOffset = s * planeIdx;
                for (int y = 0; y < resVol.Height; y++)
                {
                    int yOffset = sliceOffset + y * resVol.Width;
                    for (int x = 0; x < resVol.Width; x++)
                    {
                        // offset = s*W*H + y*W + x, e.g. with W=4 and H=3, the voxel at x=1, y=2,
                        // s=1 is 12+8+1 = 21.
                        int offset = yOffset + x;
                        resVol.Set(x, y, s, volData[offset]);
                    }
                }
            }

            return resVol;
        }

        // inner class to help manage/structure progresses
        private class ProgressHelper
        {
            public const double VolumePreProDone = 0.1;

            public static double SurfExOverallProgress(float surfExInnerProgress)
            {
                // Progress is 0.1 after preprocessing, and the wrapper's own progress p fills the
                // next 0.8, so p=0.5 reports 0.5 and p=1 reports 0.9.
                return VolumePreProDone + surfExInnerProgress * 0.8;
            }
        }
    }

}
