/*
 * Internal result codes for setting sensor info: SSI_OK is 1, and the errors run implicitly from 2
 * to 6.
 */
namespace Evvovik.Acquisition.Common.Defines
{
	enum SetSensorInfoState
	{
		SSI_OK = 1,
		SSI_ERR_WRITE_FAILED,
		SSI_ERR_INDEX_INVALID,
		SSI_ERR_MAN_ID_INVALID,
		SSI_ERR_SENSOR_ID_INVALID,
		SSI_ERR_SINFO_DATA_INVALID
	}
}
