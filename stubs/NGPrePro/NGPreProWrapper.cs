// Stand-in for the absent native NGPrePro image preprocessing (NGPreProNative behind the C++/CLI NGPreProWrapper): a linear window stretch of the image and a preproresult XML carrying the XRayParam of the image description.
using System;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Interfaces;

namespace Evvovik.DataProcessing.Plugins.NGPrePro
{
    internal struct NGPreProNative
    {
    }

    public partial class NGPreProWrapper
    {
        private readonly StringBuilder _log = new StringBuilder();

        public NGPreProWrapper()
        {
            m_spNGPreProNative = new NativeHandle();
        }

        public string GetLog()
        {
            lock (_log)
            {
                return _log.ToString();
            }
        }

        public string GetAndClearLog()
        {
            lock (_log)
            {
                string log = _log.ToString();
                _log.Clear();
                return log;
            }
        }

        /// <summary>
        /// Null when the image or its description cannot be read. Return code 1 (image copied unprocessed) when the
        /// ini XML is given but holds no NGPREPRO element; else 0 and, unless base mode, the grey values stretched
        /// linearly from their min..max to the full range of the bit depth.
        /// The result XML is &lt;preproresult&gt; with the szXRayParam (first XRayParam/szXRayParam element of the
        /// description, empty if none) and the pixel size of the image.
        /// </summary>
        private NGPreProWrapperResult PrePro(IImage<ushort> image, string xmlImageInfo, string xmlConfig, bool useBasePreprocessingMode, bool isPanImage)
        {
            XElement description;
            try
            {
                description = XElement.Parse(xmlImageInfo);
            }
            catch (Exception ex)
            {
                Log("PrePro: image description is not readable: " + ex.Message);
                return null;
            }
            if (image == null || image.Data == null)
            {
                Log("PrePro: no image data");
                return null;
            }

            var result = new NGPreProWrapperResult { Image = new ReconstructedImage<ushort>(image) };
            ushort[] data = result.Image.Data;

            bool iniOk = true;
            if (xmlConfig != null)
            {
                try
                {
                    iniOk = XElement.Parse(xmlConfig).DescendantsAndSelf("NGPREPRO").Any();
                }
                catch (Exception ex)
                {
                    Log("PrePro: ini xml is not readable: " + ex.Message);
                    iniOk = false;
                }
            }

            if (!iniOk)
            {
                result.ReturnCode = 1;
            }
            else
            {
                if (!useBasePreprocessingMode && data.Length > 0)
                {
                    int min = data.Min(v => (int)v), max = data.Max(v => (int)v);
                    int top = (1 << Math.Min(result.Image.BitDepth, 16)) - 1;
                    if (max > min)
                    {
                        for (int i = 0; i < data.Length; i++)
                        {
                            data[i] = (ushort)((long)(data[i] - min) * top / (max - min));
                        }
                    }
                }
                result.Image.IsPostProcessed = true;
                result.ReturnCode = 0;
            }

            string xrayParam = description.DescendantsAndSelf().FirstOrDefault(e => e.Name.LocalName == "XRayParam" || e.Name.LocalName == "szXRayParam")?.Value ?? string.Empty;
            result.Xml = new XElement("preproresult",
                new XElement("szXRayParam", xrayParam),
                new XElement("image",
                    new XAttribute("pixSizeWidthMillis", image.PixelSizeX),
                    new XAttribute("pixSizeHeightMillis", image.PixelSizeY),
                    new XAttribute("pan", isPanImage),
                    new XAttribute("base", useBasePreprocessingMode))).ToString(SaveOptions.DisableFormatting);
            Log($"PrePro: {image.Width}x{image.Height} pan={isPanImage} base={useBasePreprocessingMode} return={result.ReturnCode}");
            return result;
        }

        private void Log(string line)
        {
            lock (_log)
            {
                _log.AppendLine(line);
            }
        }
    }
}

namespace Evvovik
{
    internal partial class NativeHandle
    {
        private unsafe void Destroy()
        {
            if (_ptr != null)
            {
                NativeMemory.Free(_ptr);
                _ptr = null;
            }
        }
    }
}

internal static class Module1
{
    /// <summary>
    /// Copy assignment of the native 32-byte block.
    /// </summary>
    public static unsafe void anu(std.NativeBlock32* target, std.NativeBlock32* source)
    {
        *target = *source;
    }
}
