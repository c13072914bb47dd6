/*
 * Wraps a single text string as a settable property, which the constructor leaves null.
 */
namespace Evvovik.Api.AppServices.V3.Types.Indication
{
    public class LocalizedSnippetText
    {
        private string text;

        public string Text
        {
            get => text;
            set => text = value;
        }

        public LocalizedSnippetText()
        {
        }
    }
}
