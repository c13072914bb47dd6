// Stand-in for the absent native panoramic autofocus (C++/CLI FFPanAutofocusRCUWrapper): shift-and-add of the frames for each layer (a layer d mm deeper moves d * pixel size px further per frame, the middle frame staying in place), then per patch of the AF region the layer with the largest mean squared gradient; layer 0 is the plain reconstruction.
using System;
using System.Collections.Generic;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Plugins.FFPanAutofocusRCUInterop;

namespace Evvovik.DataProcessing.Plugins.FFPanAutofocusRCUWrapper
{
    public class FFPanAutofocusRCUWrapper
    {
        private readonly FFPanAutofocusRCUParameter _parameter;

        public FFPanAutofocusRCUWrapper(FFPanAutofocusRCUParameter parameter)
        {
            _parameter = parameter;
        }

        /// <summary>
        /// frames: pixel data (frameWidth x frameHeight, dc offset removed) in acquisition order. panImage (width x height) is
        /// layer 0 and is overwritten inside afRoi; returns the layer (negative: inside) chosen per patch, row by row.
        /// </summary>
        public int[] Autofocus(List<float[]> frames, int frameWidth, int frameHeight, float pixelSizeMM,
            float[] panImage, int width, int height, BasicRoi afRoi)
        {
            int patchW = (int)_parameter.PatchSizeX;
            int patchH = (int)_parameter.PatchSizeY;
            int patchesX = Math.Max(1, afRoi.Width / patchW);
            int patchesY = Math.Max(1, afRoi.Height / patchH);
            var bestScore = new double[patchesX * patchesY];
            var bestLayer = new int[patchesX * patchesY];
            var layerImages = new Dictionary<int, float[]> { { 0, panImage } };
            var covered = new bool[width * height];
            Array.Fill(covered, true);
            var layerCover = new Dictionary<int, bool[]> { { 0, covered } };

            for (int layer = -(int)_parameter.LayerInside; layer <= (int)_parameter.LayerOutside; layer++)
            {
                float[] image = panImage;
                bool[] cover = covered;
                if (layer != 0)
                {
                    float shift = Math.Max(0f, 1f + layer * _parameter.LayerDist * pixelSizeMM);
                    Reconstruct(frames, frameWidth, frameHeight, shift, width, height, out image, out cover);
                    layerImages[layer] = image;
                    layerCover[layer] = cover;
                }

                for (int p = 0; p < bestScore.Length; p++)
                {
                    double score = Sharpness(image, cover, width, height, PatchRoi(afRoi, p % patchesX, p / patchesX, patchW, patchH, width, height));
                    if (score > bestScore[p] || (score == bestScore[p] && layer == 0))
                    {
                        bestScore[p] = score;
                        bestLayer[p] = layer;
                    }
                }
            }

            var result = (float[])panImage.Clone();
            for (int p = 0; p < bestLayer.Length; p++)
            {
                if (bestLayer[p] == 0)
                    continue;
                var roi = PatchRoi(afRoi, p % patchesX, p / patchesX, patchW, patchH, width, height);
                var image = layerImages[bestLayer[p]];
                var cover = layerCover[bestLayer[p]];
                for (int y = roi.Y; y <= roi.EndY(); y++)
                    for (int x = roi.X; x <= roi.EndX(); x++)
                        if (cover[y * width + x])
                            result[y * width + x] = image[y * width + x];
            }
            Array.Copy(result, panImage, panImage.Length);
            return bestLayer;
        }

        private static BasicRoi PatchRoi(BasicRoi afRoi, int px, int py, int patchW, int patchH, int width, int height)
        {
            int x = Math.Max(0, afRoi.X + px * patchW);
            int y = Math.Max(0, afRoi.Y + py * patchH);
            int endX = Math.Min(width - 1, Math.Min(afRoi.EndX(), x + patchW - 1));
            int endY = Math.Min(height - 1, Math.Min(afRoi.EndY(), y + patchH - 1));
            return BasicRoi.CreateFromStartAndEnd(x, endX, y, endY);
        }

        // mean squared difference to the right and lower neighbour over the covered pixels of the patch
        private static double Sharpness(float[] image, bool[] cover, int width, int height, BasicRoi roi)
        {
            double sum = 0;
            int count = 0;
            for (int y = roi.Y; y < roi.EndY(); y++)
            {
                for (int x = roi.X; x < roi.EndX(); x++)
                {
                    int i = y * width + x;
                    if (!cover[i] || !cover[i + 1] || !cover[i + width])
                        continue;
                    double dx = image[i + 1] - image[i];
                    double dy = image[i + width] - image[i];
                    sum += dx * dx + dy * dy;
                    count++;
                }
            }
            return count == 0 ? 0 : sum / count;
        }

        private static void Reconstruct(List<float[]> frames, int frameWidth, int frameHeight, float shift, int width, int height,
            out float[] image, out bool[] cover)
        {
            var sum = new double[width * height];
            var count = new int[width * height];
            // the middle frame lands where it lands at shift 1
            double center = (frames.Count - 1) / 2.0 * (1.0 - shift);
            for (int n = 0; n < frames.Count; n++)
            {
                int offset = (int)Math.Round(n * shift + center);
                for (int y = 0; y < Math.Min(frameHeight, height); y++)
                {
                    for (int c = 0; c < frameWidth; c++)
                    {
                        int px = offset + c;
                        if (px < 0 || px >= width)
                            continue;
                        sum[y * width + px] += frames[n][y * frameWidth + c];
                        count[y * width + px]++;
                    }
                }
            }
            image = new float[width * height];
            cover = new bool[width * height];
            for (int i = 0; i < image.Length; i++)
            {
                cover[i] = count[i] > 0;
                image[i] = cover[i] ? (float)(sum[i] / count[i]) : 0f;
            }
        }
    }
}
