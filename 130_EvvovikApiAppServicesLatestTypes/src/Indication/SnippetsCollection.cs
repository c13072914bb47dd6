/*
 * Groups snippet texts into five arrays, one common list and one per imaging category; arrays left
 * unset stay null.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Indication
{
    public class SnippetsCollection
    {
        public LocalizedSnippetText[] CommonSnippets { get; set; }
        public LocalizedSnippetText[] CephSnippets { get; set; }
        public LocalizedSnippetText[] VolumeSnippets { get; set; }
        public LocalizedSnippetText[] PanSnippets { get; set; }
        public LocalizedSnippetText[] IntraoralSnippets { get; set; }
    }
}
