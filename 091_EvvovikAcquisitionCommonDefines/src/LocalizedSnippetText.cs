/*
 * A text container with a settable Text property and no checks.
 */
namespace Evvovik.Acquisition.Common.Defines
{
    public class LocalizedSnippetText
    {
        public string Text { get; set; }

        public LocalizedSnippetText()
        {
        }
    }
}
