namespace Evvovik.Api.AppServices.V5.Types.Indication;

/// <summary>
/// Translation text for indicating tasks on touch screen.
/// </summary>
public class LocalizedSnippetText
{
	/// <summary>
	/// Only the text is carried, so the language is not recorded on this type and must come from
	/// context.
	/// </summary>
	private string text;

	public string Text
	{
		get
		{
			return text;
		}
		set
		{
			text = value;
		}
	}

	/// <summary>
	/// Parameterless constructor required for serialized instance creation. Default values will do here.
	/// </summary>
	public LocalizedSnippetText()
	{
	}
}
