/*
 * Pairs float projection images whose indices differ by a configured offset, then fills the left
 * border columns of one image in each pair, row by row, with scaled values from its partner. Other
 * objects are forwarded untouched. The first image of a pair waits in a dictionary keyed by its
 * own index until its partner arrives. Only the image whose index is below the offset is then
 * forwarded, and any images still waiting when processing finishes are logged as errors.
 */
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Base.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;

namespace Evvovik.DataProcessing.Plugins.SuperDetruncation
{
    /// <summary>
    /// Data processing component: SuperDetruncation
    /// </summary>
    [DPComponent(ComponentType = typeof(SuperDetruncation), ReqVersion = 1, OverwritesInput = true)]
    public class SuperDetruncation : BasicDPComponentTQ, ICorrector
    {
        #region members

        /// <summary>
        /// Border, Overlap and IndexOffset settings, read from the xml config in Initialize.
        /// </summary>
        private SuperDetruncationParameter _parameter;

        /// <summary>
        /// Projections waiting for their counterpart
        /// </summary>
        private Dictionary<int, IProjectionImage<float>> projImgs;

        #endregion

        /// <summary>
        /// Initializes the component of type SuperDetruncation.
        /// </summary>
        /// <param name="name">The name of the component.</param>
        /// <param name="xmlConfig">The xml config needed for some components.</param>
        /// <param name="globalMetaData">MetaData might be needed for initialization of this component.</param>
        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData)
        {
            base.Initialize(name, xmlConfig, globalMetaData);

            _parameter = DeserializeParams<SuperDetruncationParameter>(xmlConfig, true);
            // Pairing state starts empty on each Initialize, so images waiting from an earlier run
            // are dropped.
            projImgs = new Dictionary<int, IProjectionImage<float>>();
            this.OnInitialized();
        }

        /// <summary>
        /// Filters the dataObject depending on the base class' logic
        /// </summary>
        /// <param name="dataObject"></param>
        /// <returns></returns>
        protected override FilterDataObjectResultType FilterDataObject(object dataObject)
        {
            // Only float projection images go to ProcessDataObjectAction. Everything else is
            // passed on unchanged.
            if (dataObject is IProjectionImage<float>)
            {
                return FilterDataObjectResultType.PROCESSOBJECT;
            }
            return FilterDataObjectResultType.FORWARD;
        }

        /// <summary>
        /// Processes the dataObject creating an output result. This function can incorporate the original input
        /// when using it to populate the output dataObjects. This enables fast dataObject processing using in memory
        /// substitution.
        /// </summary>
        /// <param name="dataObject"></param>
        protected override void ProcessDataObjectAction(object dataObject)
        {
            IProjectionImage<float> currProj = dataObject as IProjectionImage<float>;
            int currProjIndex = currProj.Index;
            // With the default IndexOffset of 10000, image 10005 pairs with 5, and image 5 (below
            // the offset) pairs with 10005.
            int couterPartner = currProjIndex - _parameter.IndexOffset;
            if (currProjIndex < _parameter.IndexOffset)
            {
                couterPartner = currProjIndex + _parameter.IndexOffset;
            }

            // The first image of a pair is stored under its own index, and nothing is forwarded
            // yet. A repeated index would make Add throw.
            if (!projImgs.ContainsKey(couterPartner))
            {
                projImgs.Add(currProjIndex, currProj);
                return;
            }
            else
            {
                IProjectionImage<float> projDeLeft;
                IProjectionImage<float> projDerRight;
                // The image with index below the offset is always the one corrected and forwarded,
                // whichever of the two arrived first.
                if (currProj.Index < _parameter.IndexOffset)
                {
                    projDeLeft = currProj;
                    projDerRight = projImgs[couterPartner];
                }
                else
                {
                    projDeLeft = projImgs[couterPartner];
                    projDerRight = currProj;
                }

                // The per-row indexing below uses projDeLeft.Width for both images, so the sizes
                // must match. On a mismatch only the left image is forwarded, and the stored
                // partner stays in the dictionary.
                if (projDeLeft.Height != projDerRight.Height ||
                   projDeLeft.Width != projDerRight.Width)
                {
                    Logger.Error("image size does not match: {0}x{1} vs. {2}x{3}, forwarding original image unchanged", projDeLeft.Width,
                        projDeLeft.Height, projDerRight.Width, projDerRight.Height);
                    ForwardDataObject(projDeLeft);
                }
                else
                {
                    // Per-row column spans [start, end) are taken from the left image's metadata.
                    // They only decide which rows are skipped.
                    int[,] rowMask = GetMetaData("RowMask",
                        projDeLeft.GetMetaDataIndex("RowMask"),
                        (int[,])null);
                    if (rowMask == null)
                    {
                        Logger.Warn("RowMask not set, using image ROI");
                        // Rows outside the ROI get start = Width and end = 0, an empty span, so
                        // the loop skips them. ROI rows get [Roi.X, Roi.X + Roi.Width).
                        rowMask = new int[projDeLeft.Height, 2];
                        for (int rows = 0; rows < projDeLeft.Roi.Y; rows++)
                        {
                            rowMask[rows, 0] = projDeLeft.Width;
                            rowMask[rows, 1] = 0;
                        }
                        for (int rows = projDeLeft.Roi.Y; rows < projDeLeft.Roi.Y + projDeLeft.Roi.Height; rows++)
                        {
                            rowMask[rows, 0] = projDeLeft.Roi.X;
                            rowMask[rows, 1] = projDeLeft.Roi.X + projDeLeft.Roi.Width;
                        }
                        for (int rows = projDeLeft.Roi.Y + projDeLeft.Roi.Height; rows < projDeLeft.Height; rows++)
                        {
                            rowMask[rows, 0] = projDeLeft.Width;
                            rowMask[rows, 1] = 0;
                        }
                    }
                    int border = _parameter.Border;
                    int overlap = _parameter.Overlap;

                    // To enhance readability, iterate over the rows!
                    for (int rows = 0; rows < projDeLeft.Height; rows++)
                    {
                        // Rows with an empty span in the row mask carry no valid data and stay untouched.
                        if (rowMask[rows, 0] >= rowMask[rows, 1])
                            continue;
                        // The means are taken over columns border to border + overlap - 1 of the
                        // same row in both images. With Border 50 and Overlap 100, that is columns
                        // 50 to 149.
                        double meanDeLeft = 0;
                        double meanDerRight = 0;
                        float[] subdeLeft = projDeLeft.Data;
                        float[] subDerRight = projDerRight.Data;
                        for (int cols = border; cols < border + overlap; cols++)
                        {
                            meanDeLeft += subdeLeft[rows * projDeLeft.Width + cols];
                            meanDerRight += subDerRight[rows * projDeLeft.Width + cols];
                        }
                        meanDeLeft /= overlap;
                        meanDerRight /= overlap;

                        // force correctionFactor >= 0!
                        float correctionFactor = (float)(meanDeLeft / meanDerRight);
                        if (correctionFactor < 0)
                            correctionFactor *= -1;

                        // Example: meanDeLeft 2.0 and meanDerRight 4.0 give a factor of 0.5, so a
                        // right value of 3.0 becomes 1.5. Negative results are clamped to 0. With
                        // the default Border of 0, no column is replaced.
                        for (int cols = 0; cols < Math.Min(border, projDeLeft.Width); cols++)
                        {
                            subdeLeft[rows * projDeLeft.Width + cols] = Math.Max(0.0f, correctionFactor * subDerRight[rows * projDeLeft.Width + cols]);
                        }
                        // Only row 300 is logged, as a sample of the per-row statistics.
                        if (rows == 300)
                        {
                            Logger.Debug(string.Format("Projection #{0}, Row={1}, meanOriginal={2}, meanReprojected={3}, factor={4}, diff={5}", currProjIndex, rows, meanDeLeft, meanDerRight, correctionFactor, meanDeLeft - meanDerRight));
                        }
                    }
                    // Only the partner was stored. The current image never entered the dictionary.
                    projImgs.Remove(couterPartner);
                    ForwardDataObject(projDeLeft);
                    if (Logger.IsDebugEnabled)
                    {
                        // The lower of the two indices names the pair in the log.
                        int lower = Math.Min(currProjIndex, couterPartner);
                        Logger.Debug("Processed projection {0}", lower);
                    }
                }
            }
        }

        /// <summary>
        /// Runs at the end of processing. Any index still stored never met its partner and was
        /// never forwarded.
        /// </summary>
        protected override void FinishAction()
        {
            Logger.Info("Checking for unused projections ...");
            foreach (int key in projImgs.Keys)
            {
                Logger.Error("found unused img with index {0}", key);
            }
            Logger.Info("Done");
        }
    }
}
