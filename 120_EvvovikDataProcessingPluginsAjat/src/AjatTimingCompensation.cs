/*
 * Corrects Ajat projection images, either single or as image stacks, by blending each frame row by
 * row with the frame received just before it. Initialize builds a per-row weight table from the
 * sensor geometry and creates an empty queue. ProcessDataObjectAction routes each accepted object
 * to ProcessSingleImage or ProcessImageStack, and both pass every image through ProcessImage.
 * After the first call, ProcessImage keeps exactly one claimed frame in the queue, so results
 * depend on images arriving in acquisition order. FinishAction releases that held frame and drops
 * the queue and weights.
 */
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Parameter;
using Evvovik.DataProcessing.Tools.CalibrationFileHandler;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.Logging;
using Evvovik.DataProcessing.Tools.Translation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.AjatTimingCompensation
{
    /// <summary>
    /// Declared as overwriting its input and accepting image stacks: a stack is changed slice by
    /// slice and then forwarded as the same object.
    /// </summary>
    [DPComponent(ComponentType = typeof(AjatTimingCompensation), ReqVersion = 1, OverwritesInput = true, AcceptImageStack = true)]
    public class AjatTimingCompensation : BasicDPComponentTQ, ICorrector
    {
        private AjatTimingCompensationParameter _params;
        /// <summary>
        /// Weight given to the current frame for each sensor row. One minus it goes to the previous
        /// frame.
        /// </summary>
        private float[] _weights;
        /// <summary>
        /// Holds the previous frame, still claimed, between calls to ProcessImage.
        /// </summary>
        private Queue<IImageInfo> _frameQueue;

        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);
            // The parameter class has no members, so this step only checks that the configuration
            // can be deserialized.
            _params = DeserializeParams<AjatTimingCompensationParameter>(xmlConfig, true);
            
            _weights = GetWeights();

            _frameQueue = new Queue<IImageInfo>();

            OnInitialized();
        }

        protected override BasicDPComponent.FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            // Only the four Ajat projection types that ProcessDataObjectAction dispatches on are
            // processed. Every other object is omitted.
            if ((dataObject is IAjatProjectionImage<ushort>) ||
                (dataObject is IAjatProjectionImage<float>) ||
                (dataObject is IImageStack<ushort, IAjatProjectionImage<ushort>>) ||
                (dataObject is IImageStack<float, IAjatProjectionImage<float>>))
                return FilterDataObjectResultType.PROCESSOBJECT;

            return FilterDataObjectResultType.OMIT_OBJECT;
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {
            switch (dataObject)
            {
                case IAjatProjectionImage<ushort> uImage:
                    ProcessSingleImage(uImage);
                    break;
                case IAjatProjectionImage<float> fImage:
                    ProcessSingleImage(fImage);
                    break;
                case IImageStack<ushort, IAjatProjectionImage<ushort>> imagestack:
                    ProcessImageStack(imagestack);
                    break;
                case IImageStack<float, IAjatProjectionImage<float>> imagestack:
                    ProcessImageStack(imagestack);
                    break;
                default:
                    // Reached only if FilterDataObject admitted a type that this switch does not
                    // handle.
                    OnError(new DataProcessingException("Unknown datatype encountered: " + dataObject.GetType().ToString()),
                            LogLevel.ERROR,
                            GetTranslator().GENERAL_INTERNALERROR);
                    break;
            }
        }

        private void ProcessImageStack<T>(IImageStack<T, IAjatProjectionImage<T>> imagestack)
        {
            // Each slice goes through ProcessImage in index order, so within a stack slice i is
            // blended with slice i-1, or with the last frame of the previous object when i is 0.
            for (int i = 0; i < imagestack.SliceCount; i++)
            {
                IAjatProjectionImage<T> oldSlice = imagestack.GetSlice(i);
                IAjatProjectionImage<T> newSlice = ProcessImage(oldSlice);
                imagestack.SetSlice(i, newSlice);

                // ProcessImage returns a different object only when it interpolated. That new
                // image is released here after it has been stored into the stack.
                if (oldSlice != newSlice)
                {
                    newSlice.Release("ProcessImageStack");
                }
            }
        ForwardDataObject(imagestack);
        }

        private void ProcessSingleImage<T>(IAjatProjectionImage<T> image)
        {
            IAjatProjectionImage<T> resultImg = ProcessImage(image);

            ForwardDataObject(resultImg);
        }

        /// <summary>
        /// Correct the image using techniques relating the order the projection images are obtained and the sensor setup
        /// </summary>
        ///
        /// <param name="image">the correction image</param>
        ///
        /// <returns>the corrected image</returns>
        private IAjatProjectionImage<T> ProcessImage<T>(IAjatProjectionImage<T> image)
        {
            _frameQueue.Enqueue(image);
            image.Claim("ProcessImage");

            // The very first frame has no predecessor. It is returned unchanged and stays queued
            // to serve as the predecessor for the next call.
            if (_frameQueue.Count == 1)
                return image;

            // The dequeued frame is the previous image. The queue now holds only the current
            // image, which Peek returns below.
            IImageInfo first = _frameQueue.Dequeue();
            // Blending happens only when the previous and current frames have the same
            // PartialImageNumber. Otherwise the current frame is returned unchanged.
            bool firstlast = (((IProjectionInfo)first).PartialImageNumber == image.PartialImageNumber);

            switch (first)
            {
                case IAjatProjectionImage<ushort> ufirst:
                    var ulast = _frameQueue.Peek() as IAjatProjectionImage<ushort>;
                    IAjatProjectionImage<ushort> uResult = firstlast ? Interpolate(ufirst, ulast) : ulast;
                    ((IDPDataObject)first).Release("ProcessImage");
                    return (IAjatProjectionImage<T>)(object)uResult;
                case IAjatProjectionImage<float> ffirst:
                    var flast = _frameQueue.Peek() as IAjatProjectionImage<float>;
                    IAjatProjectionImage<float> fResult = firstlast ? Interpolate(ffirst, flast) : flast;
                    ((IDPDataObject)first).Release("ProcessImage");
                    return (IAjatProjectionImage<T>)(object)fResult;
                default:
                    OnError(new DataProcessingException("Unknown datatype encountered: Expected ushort or float"),
                            LogLevel.FATAL,
                            GetTranslator().GENERAL_INTERNALERROR);
                    return (IAjatProjectionImage<T>)first;
            }
        }

        protected override void FinishAction()
        {
            // After any non-empty run the queue holds exactly the last frame. Any other count
            // means no image was ever processed.
            if (_frameQueue.Count != 1)
            {
                Logger.Error("FinishProcessing: FrameQueue contains {0} elements, 1 expected.", _frameQueue.Count);

                OnError(new DataProcessingException("Found #elements != 1 in FrameQueue, this is unexpected"),
                                LogLevel.FATAL,
                                GetTranslator().GENERAL_INTERNALERROR);
            }

            foreach (IImageInfo frame in _frameQueue)
                ((IDPDataObject)frame).Release("ProcessImage");

            // After this the component holds no queue or weights, so Initialize must run again
            // before any further image is processed.
            _weights = null;
            _frameQueue = null;
        }

        private IAjatProjectionImage<ushort> Interpolate(IAjatProjectionImage<ushort> last, IAjatProjectionImage<ushort> actual)
        {
            // Builds a new object of the same runtime type by passing the current image to its
            // constructor, then overwrites its Data with the blend.
            var output = (IAjatProjectionImage<ushort>)Activator.CreateInstance(actual.GetType(), actual);
            ushort[] actualData = actual.Data;
            ushort[] lastData = last.Data;
            ushort[] outData = output.Data;

            // Rows run in parallel and each row writes only its own range starting at row*Width.
            // The image Height must not exceed the length of the weight table.
            Parallel.For(0, output.Height, row =>
            {
                int offset = row * output.Width;
                float w0 = _weights[row];
                float w1 = 1f - w0;

                for (int i = 0; i < output.Width; i++)
                {
                    // Adding 0.5 before the cast rounds to the nearest value. For example, with w0
                    // 0.6, actual 100 and last 200: 60 + 80 + 0.5 = 140.5, which is cast to 140.
                    outData[offset] = (ushort)(w0 * actualData[offset] + w1 * lastData[offset] + 0.5f);
                    offset++;
                }
            });

            return output;
        }

        private IAjatProjectionImage<float> Interpolate(IAjatProjectionImage<float> last, IAjatProjectionImage<float> actual)
        {
            var output = (IAjatProjectionImage<float>)Activator.CreateInstance(actual.GetType(), actual);
            float[] actualData = actual.Data;
            float[] lastData = last.Data;
            float[] outData = output.Data;

            Parallel.For(0, output.Height, row =>
            {
                int offset = row * output.Width;
                float w0 = _weights[row];
                float w1 = 1f - w0;

                for (int i = 0; i < output.Width; i++)
                {
                    // This is the same blend as the ushort version, but kept in float with no
                    // rounding.
                    outData[offset] = w0 * actualData[offset] + w1 * lastData[offset];
                    offset++;
                }
            });

            return output;
        }

        private float[] GetWeights()
        {
            // These defaults apply when no sensor parameters are available.
            int hybridHeight = 250;
            int frameHeight = 1510;
            int gapHeight = 2;


            FFPAjatWrapperSensorParams param = this.GetFFPAjatWrapperSensorParams(false);
            if (param != null)
            {
                hybridHeight = param.HybridHeight;
                frameHeight = param.FrameHeight;
                gapHeight = param.GapHeight;
            }

            // Array entries start at zero, so gap rows that no hybrid loop writes keep weight 0
            // and copy the previous frame unchanged.
            _weights = new float[frameHeight];

            // With the defaults, 1510 / 250 gives 6 hybrids. Integer division drops any partial
            // hybrid at the bottom.
            int hybridCount = frameHeight / hybridHeight;
            float factor = 1f / hybridHeight;

            Parallel.For(0, hybridCount, hybrid =>
            {
                // Hybrids are separated by gap rows. With the defaults, the offsets are 0, 252,
                // 504, 756, 1008 and 1260, and the last hybrid ends exactly at row 1509.
                int offset = hybrid * (hybridHeight + gapHeight);
                for (int row = 0; row < hybridHeight; row++)
                {
                    // The weight falls linearly down each hybrid: row 0 gets 1, row 100 gets 0.6,
                    // and row 249 gets 0.004.
                    _weights[offset + row] = 1f - row * factor;
                }
                if (offset < frameHeight)
                {
                    // The first two rows of each hybrid are overwritten with 1/3 and 2/3 instead
                    // of 1 and 0.996.
                    _weights[offset] = 1.0f / 3f;
                    _weights[offset + 1] = 2 * _weights[offset];
                }
            });

            return _weights;
        }
    }

    /// <summary>
    /// parameter defining what the AjatTimingCompensation plugin needs to run
    /// </summary>
    [Serializable]
    [XmlRoot(ElementName = "Params")]
    public class AjatTimingCompensationParameter
    {        
    }
}
