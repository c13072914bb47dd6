/*
 * Plain data holders: LocalizedSnippetText wraps one text string, and SnippetsCollection groups
 * such wrappers into five separate arrays with no logic linking them.
 */
namespace Evvovik.Api.AppServices.Latest.Types.Indication
{
    public class LocalizedSnippetText
    {
        private string text;

        public string Text
        {
            get => text;
            set => text = value;
        }
        /// <summary>
        /// The parameterless constructor leaves Text null until it is assigned.
        /// </summary>
        public LocalizedSnippetText()
        {
        }
    }

    public class SnippetsCollection
    {
        /// <summary>
        /// None of the five arrays is initialised, so each is null until set, and callers must
        /// check for null before iterating; each list is independent of the others.
        /// </summary>
        private LocalizedSnippetText[] commonSnippets;
        private LocalizedSnippetText[] cephSnippets;
        private LocalizedSnippetText[] volumeSnippets;
        private LocalizedSnippetText[] panSnippets;
        private LocalizedSnippetText[] intraoralSnippets;

        public LocalizedSnippetText[] CommonSnippets
        {
            get => commonSnippets;
            set => commonSnippets = value;
        }
        public LocalizedSnippetText[] CephSnippets
        {
            get => cephSnippets;
            set => cephSnippets = value;
        }
        public LocalizedSnippetText[] VolumeSnippets
        {
            get => volumeSnippets;
            set => volumeSnippets = value;
        }
        public LocalizedSnippetText[] PanSnippets
        {
            get => panSnippets;
            set => panSnippets = value;
        }
        public LocalizedSnippetText[] IntraoralSnippets
        {
            get => intraoralSnippets;
            set => intraoralSnippets = value;
        }
    }
}
