namespace Evvovik.DeviceManager.API.V1.Xray.Types.Indication
{
    public class LocalizedSnippetText
    {
        public string Text { get; set; }
    }

    public class SnippetsCollection
    {
        //Only for Xray
        public LocalizedSnippetText[] CommonSnippets { get; set; }

        //Only for CEPH Xray
        public LocalizedSnippetText[] CephSnippets { get; set; }

        //Only for Volume Xray
        public LocalizedSnippetText[] VolumeSnippets { get; set; }

        //Only for Pan Xray
        public LocalizedSnippetText[] PanSnippets { get; set; }

        //Only for Intraoral Xray
        public LocalizedSnippetText[] IntraoralSnippets { get; set; }
    }
}
