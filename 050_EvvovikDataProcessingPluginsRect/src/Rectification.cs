/*
 * Rectifies float and ushort projection images in place, either single images or every slice of an
 * image stack, and then forwards the same object. Initialize reads the parameters, creates the
 * wrapper and publishes a "RectificationDone" flag as false. For each image, ProcessImage builds a
 * per-row column mask from metadata, or from the ROI if none is stored. It hands the image, its
 * projection matrix, the mask and an identity camera response to the wrapper. It then narrows the
 * ROI rows to the span the mask marks, stores the mask as new metadata and replaces the image's
 * projection matrix with the one the wrapper returns.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.Logging;


namespace Evvovik.DataProcessing.Plugins.Rectification
{
    [DPComponent(ComponentType = typeof(Rectification), ReqVersion = 1, OverwritesInput = true, AcceptImageStack = true)]
    public class Rectification : BasicDPComponentTQ, ICorrector
    {
        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);
            _params = DeserializeParams<RectificationParameter>(xmlConfig, true);

            _wrapper = new RectificationWrapper();

            SetMetaData("RectificationDone", false, false);
            OnInitialized();
        }



        protected override void FinishAction()
        {
            DisposeMembers();
        }

        /// <summary>
        /// Both this method and FinishAction release the wrapper through DisposeMembers.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                DisposeMembers();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Only float or ushort projection images and image stacks are processed; any other object
        /// is omitted.
        /// </summary>
        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            if ((dataObject is IProjectionImage<float>)
                || (dataObject is IProjectionImage<ushort>)
                || MiscStaticTools.IsImageStack(dataObject))
            {
                return FilterDataObjectResultType.PROCESSOBJECT;
            }

            return FilterDataObjectResultType.OMIT_OBJECT;
        }

        protected override async Task<bool> InitActionAsync(object dataObject)
        {
            _xRayImages = await this.GetMetaDataAsync<int>("xrayimagecount", GetCancellationToken(), 500);
            return true;
        }

        protected override void ProcessDataObjectAction(object dataObject)
        {

            if (dataObject is IImageInfo)
            {
                this.ProcessImage(dataObject as IImageInfo);
            }
            else
            {
                // The dynamic cast lets the runtime infer the stack's T and TSliceType, so the
                // generic ProcessImageStack overload can be called.
                this.ProcessImageStack((dynamic)dataObject);
                
            }


            // The forwarded object is the same instance, now changed in place.
            base.ForwardDataObject(dataObject);
        }

        private void ProcessImageStack<T, TSliceType>(IImageStack<T, TSliceType> imagestack)
        {
            foreach (var slice in imagestack.GetSlices())
            {
                this.ProcessImage(slice as IImageInfo);
            }
        }



        private void ProcessImage(IImageInfo imageIn)
        {

            IImageInfo img = imageIn;
            // The image must also implement IProjectionInfo, or this dereference fails.
            var projMatrix = (img as IProjectionInfo).ProjectionMatrix;
            ProjectionMatrix rectProjMatrix = null;


            // A 3x3 identity matrix in row-major order.
            double[] camResponse = new double[9] { 1, 0, 0, 0, 1, 0, 0, 0, 1 };

            var index = img.GetMetaDataIndex("RowMask");
            var mask = (int[,])this.GetMetaData("RowMask", index);

            // Each row holds a [start, end] column pair. Array.Copy copies element by element in
            // row-major order, so a stored mask with fewer rows fills only the top rows and leaves
            // the rest zero.
            var rowMask = new int[img.Height, 2];
            if (mask != null)
                Array.Copy(mask, rowMask, mask.Length);
            else
            {
                Logger.Warn("No Row mask defined, using complete roi");
                // Example: Roi.X = 10 and Width = 100 give every row [10, 110].
                for (int i = 0; i < img.Height; i++)
                {
                    rowMask[i, 0] = img.Roi.X;
                    rowMask[i, 1] = img.Roi.X + img.Roi.Width;
                }
            }

            if (img is IImage<float>)
            {
                rectProjMatrix = _wrapper.Rectify(img as IImage<float>, projMatrix, rowMask, camResponse);
                // The flag ensures the metadata is written only on the first rectified image.
                if (!_rectificationDoneSet)
                {
                    SetMetaData("RectificationDone", true, false);
                    _rectificationDoneSet = true;
                }
            }
            else if (img is IImage<ushort>)
            {
                rectProjMatrix = _wrapper.Rectify(img as IImage<ushort>, projMatrix, rowMask, camResponse);
                if (!_rectificationDoneSet)
                {
                    SetMetaData("RectificationDone", true, false);
                    _rectificationDoneSet = true;
                }
            }

            //calculate bounds from row mask
            int topRow = 0;
            // topRow is the first row whose end exceeds its start. bottomRow is the first row
            // after it whose end is below its start, so zero-width rows don't stop the scan.
            // Example: rows 0-1 are [0,0], rows 2-5 are valid and row 6 is [5,3], which gives Y =
            // 2 and Height = 4.
            for (; topRow < img.Height; ++topRow)
            {
                if (rowMask[topRow, 1] > rowMask[topRow, 0])
                    break;
            }

            int bottomRow = topRow;

            for (; bottomRow < img.Height; ++bottomRow)
            {
                if (rowMask[bottomRow, 1] < rowMask[bottomRow, 0])
                    break;
            }

            img.Roi.Y = topRow;
            img.Roi.Height = bottomRow - topRow;

            // SetMetaData returns the new entry's index, and the image is pointed at it so later
            // components read this mask.
            int metaIdx = SetMetaData("RowMask", rowMask, false);

            img.SetMetaDataIndex("RowMask", metaIdx);

            (img as IProjectionInfo).ProjectionMatrix = rectProjMatrix;
        }

        private void DisposeMembers()
        {
            MiscStaticTools.SafeDispose(ref _wrapper);
        }

        /// <summary>
        /// Keeps the RectificationDone metadata from being rewritten for every image.
        /// </summary>
        private bool _rectificationDoneSet = false;
        private RectificationParameter _params;
        private RectificationWrapper _wrapper;
        private int _xRayImages = -1;
    }
}
