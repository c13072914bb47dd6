/*
 * Carries a device adjustment request: the kind of adjustment, the function to apply, the
 * technology and a list of key/value parameters. Parameters can be read by list position or by
 * key. A lookup by key first checks presence with ContainsAdjustParam and then reads the single
 * matching entry. The constructor marks the kind invalid and starts an empty list.
 */
using System.Linq;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
	[System.Serializable]
	public class EOAdjustData
	{
		[XmlElement(ElementName = "AdjustParamKind")]
		public DEVICE_ADJUSTMENT AdjustParamKind { get; set; }

		[XmlElement(ElementName = "AdjustParams")]
		public System.Collections.Generic.List<DeviceAdjustParam> AdjustParams { get; set; }

		[XmlElement(ElementName = "AdjustFunction")]
		public AdjustmentDefines.ADJUSTMENT_FUNCTION AdjustFunction { get; set; }

		[XmlElement(ElementName = "Technology")]
		public DEVICE_TECHNOLOGY_DESCRIPTION Technology { get; set; }

		public EOAdjustData()
		{
			AdjustParamKind = DEVICE_ADJUSTMENT.P2K_EO_ADJCALIB_INVALID;
			AdjustParams = new System.Collections.Generic.List<DeviceAdjustParam>();
		}

		#region [AdjustData Methods]

		public override string ToString()
		{
			// Any exception while building the dump falls back to Object.ToString, which gives the
			// type name.
			string tmp;
			try
			{
				string ap = string.Empty;
				if (AdjustParams != null && AdjustParams.Count > 0)
				{
					var sb = new System.Text.StringBuilder();
					foreach (var tg in AdjustParams)
					{
						sb.AppendLine(string.Format("- {0}", tg));
					}
					ap = sb.ToString();
				}
				tmp = string.Format("Dump:" +
					"               \r\n" +
					"| AdjustparamKind:    {0}\r\n" +
					"| AdjustFunction:     {1}\r\n" +
					"| AdjustParams:       \r\n{2}" +
					"---------------------------------", AdjustParamKind, AdjustFunction, ap);
			}
			catch
			{
				tmp = base.ToString();
			}
			return tmp;
		}

		public DeviceAdjustParam GetValue(int index)
		{
			return AdjustParams[index];
		}

		public double GetAdjustParamValue(AdjustmentDefines.ADJUSTMENT_PARAMS key)
		{
			double value = 0;

			// A missing key, or a null list, throws here instead of returning 0, so callers cannot
			// detect absence by a zero result.
			if (!ContainsAdjustParam(key))
			{
				throw new System.Exception(string.Format("AdjustParams doesn't contain the key {0}", key));
			}

			if (AdjustParams != null)
			{
				try
				{
					// SingleOrDefault throws when the key appears more than once, and that
					// exception is wrapped with the key in the message. AddValue here accepts
					// duplicates, so two AddValue calls with the same key make this throw.
					value = AdjustParams.Where(it => it.Key == key).Select(it => it.Value).SingleOrDefault();
				}
				catch (System.Exception ex)
				{
					throw new System.Exception(string.Format("Exception on EOAdjustData.GetAdjustParamValue with key {0}.", key), ex);
				}
			}
			return value;
		}

		public bool ContainsAdjustParam(AdjustmentDefines.ADJUSTMENT_PARAMS key)
		{
			var contains = false;
			if (AdjustParams != null && AdjustParams.Where(it => it.Key == key).Any())
			{
				contains = true;
			}
			return contains;
		}

		public void SetValue(int index, DeviceAdjustParam value)
		{
			AdjustParams[index] = value;
		}

		/// <summary>
		/// Appends without checking for an existing key, unlike EoAdjustDataResult.AddValue.
		/// </summary>
		public void AddValue(DeviceAdjustParam param)
		{
			if (AdjustParams == null)
			{
				AdjustParams = new System.Collections.Generic.List<DeviceAdjustParam>();
			}

			AdjustParams.Add(param);
		}

		public void AddValue(AdjustmentDefines.ADJUSTMENT_PARAMS key, double value)
		{
			var param = new DeviceAdjustParam()
			{
				Key = key,
				Value = value
			};

			AddValue(param);
		}

		#endregion [AdjustData Methods]

	}
}
