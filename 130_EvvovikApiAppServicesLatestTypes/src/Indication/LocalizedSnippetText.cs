/*
 * Wraps a single snippet string in an object for snippet collections.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Indication
{
    public class LocalizedSnippetText
    {
        public string Text { get; set; }
    }
}
