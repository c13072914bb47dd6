namespace Evvovik.Api.AppServices.V5.Types.Indication;

/// <summary>
/// A collection of the most common snippets to guide the user.
/// </summary>
public class SnippetsCollection
{
	/// <summary>
	/// Every array defaults to null, not empty, when absent from the payload, so consumers must
	/// check each one before iterating.
	/// </summary>
	private LocalizedSnippetText[] commonSnippets;

	private LocalizedSnippetText[] cephSnippets;

	private LocalizedSnippetText[] volumeSnippets;

	/// <summary>
	/// Pan texts are kept separate from VolumeSnippets even though the volume summary also mentions
	/// panoramic scans, so a lookup may need both arrays.
	/// </summary>
	private LocalizedSnippetText[] panSnippets;

	private LocalizedSnippetText[] intraoralSnippets;

	/// <summary>
	/// Snippets used in common user-guidance tasks.
	/// </summary>
	public LocalizedSnippetText[] CommonSnippets
	{
		get
		{
			return commonSnippets;
		}
		set
		{
			commonSnippets = value;
		}
	}

	/// <summary>
	/// Snippets used in Cephalometry scans.
	/// </summary>
	public LocalizedSnippetText[] CephSnippets
	{
		get
		{
			return cephSnippets;
		}
		set
		{
			cephSnippets = value;
		}
	}

	/// <summary>
	/// Snippets used in scans of 3D volumes, panoramic x-rays or such.
	/// </summary>
	public LocalizedSnippetText[] VolumeSnippets
	{
		get
		{
			return volumeSnippets;
		}
		set
		{
			volumeSnippets = value;
		}
	}

	/// <summary>
	/// Snippets used in panoramic x-rays.
	/// </summary>
	public LocalizedSnippetText[] PanSnippets
	{
		get
		{
			return panSnippets;
		}
		set
		{
			panSnippets = value;
		}
	}

	/// <summary>
	/// Snippets used in Intraoral optical scans like inlay preparations.
	/// </summary>
	public LocalizedSnippetText[] IntraoralSnippets
	{
		get
		{
			return intraoralSnippets;
		}
		set
		{
			intraoralSnippets = value;
		}
	}

	/// <summary>
	/// Parameterless constructor required for serialized instance creation. Default values will do here.
	/// </summary>
	public SnippetsCollection()
	{
	}
}
