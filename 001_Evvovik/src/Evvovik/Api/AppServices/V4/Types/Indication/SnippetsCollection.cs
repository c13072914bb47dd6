namespace Evvovik.Api.AppServices.V4.Types.Indication
{
    /// <summary>
    /// Collection of snippets grouped by their use on specific indication type specific pages.
    /// </summary>
    public class SnippetsCollection
    {
        /// <summary>
        /// Gets or sets the localized common snippets.
        /// </summary>
        public LocalizedSnippetText[] CommonSnippets { get; set; }

        /// <summary>
        /// Gets or sets the localized ceph related snippets.
        /// </summary>
        public LocalizedSnippetText[] CephSnippets { get; set; }

        /// <summary>
        /// Gets or sets the localized volume related snippets.
        /// </summary>
        public LocalizedSnippetText[] VolumeSnippets { get; set; }

        /// <summary>
        /// Gets or sets the localized pan related snippets.
        /// </summary>
        public LocalizedSnippetText[] PanSnippets { get; set; }

        /// <summary>
        /// Gets or sets the localized intraoral related snippets.
        /// </summary>
        public LocalizedSnippetText[] IntraoralSnippets { get; set; }
    }
}
