// Stand-in for the absent native loading half of CDX81TrackLoader (part images read from the track blob).
namespace Evvovik.DataProcessing.Tools.TrackDataStorage
{
    public partial class CDX81TrackLoader
    {
        public void AddPartImage(CTrackData.PARTIMAGE partImage)
        {
            m_List.Add(partImage);
        }
    }
}
