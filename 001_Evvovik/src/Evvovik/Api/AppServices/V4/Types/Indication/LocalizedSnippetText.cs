namespace Evvovik.Api.AppServices.V4.Types.Indication
{
    /// <summary>
    /// Snippet with localized text.
    /// </summary>
    public class LocalizedSnippetText
    {
        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        public string Text { get; set; }
    }
}
