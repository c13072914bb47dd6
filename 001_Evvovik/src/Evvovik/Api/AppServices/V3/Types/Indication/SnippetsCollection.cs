/*
 * Groups LocalizedSnippetText arrays into five named sets: common, Ceph, volume, Pan and
 * intraoral. Each property stores its array reference as given, with no copying or checks, and the
 * constructor leaves all five null, so readers must handle a set that was never assigned.
 */
namespace Evvovik.Api.AppServices.V3.Types.Indication
{
    public class SnippetsCollection
    {
        /// <summary>
        /// A null array and an empty array are distinct states here, and nothing converts one to
        /// the other.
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

        public SnippetsCollection()
        {
        }
    }
}
