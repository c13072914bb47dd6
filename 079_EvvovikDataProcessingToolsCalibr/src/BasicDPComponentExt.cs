/*
 * Supplies Ajat sensor parameters for a component and caches them in its metadata under
 * "AjatSensorParams". The lookup order is the cached value, then an NVRAM device calibration file
 * from metadata, then a raw "NVRAMBlob" byte array. Failures go through OnError, and the method
 * returns null.
 */
using System;

using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Base.DataTypes;
using Evvovik.DataProcessing.Base.Exceptions;
using Evvovik.DataProcessing.Base.Interfaces;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Tools.SIMHandler;
using Evvovik.Acquisition.Common.Defines;

using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.Translation;

using Evvovik.DataProcessing.Plugins.AjatCorrections.Interop.Parameter;

namespace Evvovik.DataProcessing.Tools.CalibrationFileHandler
{
	public static class BasicDPComponentExt
	{
		public static FFPAjatWrapperSensorParams GetFFPAjatWrapperSensorParams(this BasicDPComponent comp, 
                                                                                bool errorOnMissingData)
		{
			FFPAjatWrapperSensorParams ajatSensorParameter = comp.GetMetaData<FFPAjatWrapperSensorParams>("AjatSensorParams", -1, null);
			if (ajatSensorParameter == null)
			{
				try
				{
					string ajatCalibMetaDataSubType = DeviceCalibrationFile.GetMetadataKey(CALIB_MAIN_TYPE.CALIB_2D_FP, CALIB_SUB_TYPE.NVRAM);
					var calibFile = comp.GetMetaData<DeviceCalibrationFile>(ajatCalibMetaDataSubType, -1, null);
					
					if (calibFile != null)
					{
						// The file's raw bytes are also stored as "NVRAMBlob", so a later lookup
						// can find the blob even without the calibration file.
						comp.SetMetaData("NVRAMBlob", calibFile.CalibData, false);
						CalibrationFileHandler.ReadNVRAM(calibFile, out ajatSensorParameter, VendorDeviceID.AJAT_XS150);
					}
					else
					{
						byte[] sensorBlobBuffer = comp.GetMetaData<byte[]>("NVRAMBlob", -1, null);
						if (sensorBlobBuffer == null)
						{
							// When errorOnMissingData is false, missing data only produces a
							// warning; both branches end by returning null.
							if (errorOnMissingData)
							{
								comp.OnError(new ArgumentException("Sensor data are missing."), LogLevel.ERROR, 
									comp.GetTranslator().AJATCOMPONENT_MISSINGSENSORDATA);
							}
							else
							{
								comp.Logger.Warn("Sensor data are missing.");
							}
							return null;
						}
						ajatSensorParameter = CalibrationFileHandler.ReadNVRAM(sensorBlobBuffer);
					}
					comp.SetMetaData("AjatSensorParams", ajatSensorParameter, false);
				}
				catch (Exception ex)
				{
					// DataProcessingException and NullReferenceException get the decode-error
					// message; any other exception is reported as an internal error.
					if (ex is DataProcessingException || ex is NullReferenceException)
					{
						comp.OnError(ex, LogLevel.ERROR, comp.GetTranslator().AJATCOMPONENT_DECODEERROR);
					}
					else
					{
						comp.OnError(ex, LogLevel.ERROR, comp.GetTranslator().GENERAL_INTERNALERROR);
					}

					return null;
				}
			}
			return ajatSensorParameter;
		}
	}
}
