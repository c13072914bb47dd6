/*
 * Sink settings read from a Params XML element. By default no files are written, the target
 * directory is empty, and files would be named with a four-digit counter.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.DataProcessing.Plugins.ImageContainerDataSink
{
	[Serializable]
	[XmlRoot(ElementName = "Params")]
	public class ImageContainerDataSinkParameter
	{
		public ImageContainerDataSinkParameter()
		{
			TargetDir = string.Empty;
			ImageBaseName = "ImgContainer_{0:D4}";
			MemoryOnly = true;
		}

		public string ImageBaseName { get; set; }
		public bool MemoryOnly { get; set; }
		public string TargetDir { get; set; }
	}
}
