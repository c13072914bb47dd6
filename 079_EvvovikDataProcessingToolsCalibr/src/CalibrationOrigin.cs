/*
 * Tells on-site calibrations, whose files wrap the AFC blob in a versioned header, from Ajat
 * factory calibrations, which are the blob itself.
 */
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Tools.SIMHandler;
using Evvovik.Acquisition.Common.Defines;

using Evvovik.DataProcessing.Tools.CommonUtils;


namespace Evvovik.DataProcessing.Tools.CalibrationFileHandler
{
	/// <summary>
	/// ON_SITE has the value 0, so a default CalibrationOrigin is ON_SITE.
	/// </summary>
	public enum CalibrationOrigin: byte
	{
		ON_SITE,       // Calibration performed on site
		AJAT_FACTORY,  // Calibration provided by Ajat factory
	}
}
