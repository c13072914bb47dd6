namespace Evvovik.Api.AppServices.V5.Types.Environment;

/// <summary>
/// Information about the client.
/// </summary>
public class ClientInformation
{
	/// <summary>
	/// All three fields are optional strings with no validation; a client that omits them
	/// deserializes with null values.
	/// </summary>
	private string id;

	/// <summary>
	/// Version is kept as a string, so ordering versions needs explicit parsing rather than string
	/// comparison.
	/// </summary>
	private string version;

	private string hostName;

	/// <summary>
	/// A unique Id of the client's instance in the client session between Server and its Clients. (The ServerName of the client instance.)
	/// </summary>
	public string Id
	{
		get
		{
			return id;
		}
		set
		{
			id = value;
		}
	}

	/// <summary>
	/// The Version of the running client app.
	/// </summary>
	public string Version
	{
		get
		{
			return version;
		}
		set
		{
			version = value;
		}
	}

	/// <summary>
	/// DNS name of the machine running the client.
	/// </summary>
	public string HostName
	{
		get
		{
			return hostName;
		}
		set
		{
			hostName = value;
		}
	}

	/// <summary>
	/// Parameterless constructor required for serialized instance creation. Default values will do here.
	/// </summary>
	public ClientInformation()
	{
	}
}
