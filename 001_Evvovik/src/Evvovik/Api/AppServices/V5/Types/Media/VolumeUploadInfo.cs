namespace Evvovik.Api.AppServices.V5.Types.Media;

/// <summary>
/// Informs about a partially upload volume. (Gets updated during course of upload)
/// </summary>
public class VolumeUploadInfo
{
	/// <summary>
	/// Stays null after deserialization when the server has not yet assigned it, which callers must
	/// treat the same as an empty URL.
	/// </summary>
	private string uploadUrl;

	/// <summary>
	/// The URL to upload the volume. Get's set in server responses. Requests with empty url will get an event as response.
	/// </summary>
	public string UploadUrl
	{
		get
		{
			return uploadUrl;
		}
		set
		{
			uploadUrl = value;
		}
	}

	/// <summary>
	/// Parameterless constructor required for serialized instance creation. Default values will do here.
	/// </summary>
	public VolumeUploadInfo()
	{
	}
}
