// Stand-in for the absent native Omega filter (C++/CLI OmegaPostFilterWrapper): a 3x3 unsharp mask whose strength and the used settings travel as the native XML parameters.
using System;
using System.Globalization;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.OmegaPostFilter
{
    public class OmegaPostFilterWrapper : IDisposable
    {
        private const int OMEGA_OK = 0;
        private const int OMEGA_E_IMAGESIZE = 2;
        private const int OMEGA_E_XMLREAD = 3;

        public string GetDLLVersionString()
        {
            return "stand-in " + typeof(OmegaPostFilterWrapper).Assembly.GetName().Version;
        }

        /// <summary>
        /// Filters the image in place; xmlConfig receives the settings used (Type and Strength).
        /// </summary>
        public int ProcessImage(IImage<ushort> image, OmegaPostFilterParameter parameter, ref string xmlConfig)
        {
            if (image.Width < 3 || image.Height < 3)
                return OMEGA_E_IMAGESIZE;

            float strength = 1.0f;
            if (!string.IsNullOrEmpty(parameter.NativeXmlParams))
            {
                try
                {
                    var stored = XElement.Parse(parameter.NativeXmlParams);
                    strength = float.Parse((string)stored.Attribute("Strength") ?? "1", CultureInfo.InvariantCulture);
                }
                catch (Exception)
                {
                    return OMEGA_E_XMLREAD;
                }
            }

            int w = image.Width, h = image.Height;
            var src = new ushort[w * h];
            for (int y = 0; y < h; y++)
                for (int x = 0; x < w; x++)
                    src[y * w + x] = image.At(x, y);

            for (int y = 0; y < h; y++)
            {
                for (int x = 0; x < w; x++)
                {
                    float mean = 0;
                    for (int dy = -1; dy <= 1; dy++)
                        for (int dx = -1; dx <= 1; dx++)
                            mean += src[Math.Min(h - 1, Math.Max(0, y + dy)) * w + Math.Min(w - 1, Math.Max(0, x + dx))];
                    mean /= 9f;
                    float value = src[y * w + x] + strength * (src[y * w + x] - mean);
                    image.Set(x, y, (ushort)Math.Min(ushort.MaxValue, Math.Max(0, Math.Round(value))));
                }
            }

            xmlConfig = new XElement("OmegaParams",
                new XAttribute("Type", parameter.OmegaType),
                new XAttribute("Strength", strength.ToString(CultureInfo.InvariantCulture))).ToString(SaveOptions.DisableFormatting);
            return OMEGA_OK;
        }

        public void Dispose()
        {
        }
    }
}
