/*
 * Holds the part-scan images for a track and records a start cycle index, a part counter and a
 * start time derived from the track's cycle time. Initialize sets this state: index zero resets
 * the counter and empties the list, and any other index adds one to the counter. Images are then
 * read back by count and position.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Evvovik.DataProcessing.Tools.TrackDataStorage {
    /// <summary>
    /// DX81修复轨迹数据加载类
    /// </summary>
    public partial class CDX81TrackLoader : CTrackLoaderBase {
        private uint m_udwIndex;
        private uint m_udwTrackPartIndex;
        private float m_rCycleTime;
        private float m_rStartTime;
        private CMotorTrackLoader m_pSensorTrackLoader;
        private List<CTrackData.PARTIMAGE> m_List;

        /// <summary>
        /// 初始化加载器
        /// </summary>
        /// <param name="pTrackData">轨迹数据</param>
        /// <param name="pSensorTrackLoader">数据采集端传感器数据加载类</param>
        /// <param name="udwStartIndex">起始循环点</param>
        /// <returns></returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public bool Initialize(CTrackData pTrackData, CMotorTrackLoader pSensorTrackLoader, uint udwStartIndex) {
            m_udwIndex = udwStartIndex;
            // Only index zero resets the counter, so it counts the nonzero calls made since the
            // last zero start.
            if (udwStartIndex == 0) {
                // 不用加载，第一个传感器点
                m_udwTrackPartIndex = 0;
                if (m_List == null) {
                    m_List = new List<CTrackData.PARTIMAGE>();
                }
                // 显式清空，准备下一次重新加载
                m_List.Clear();
            } else {
                // 不是第一个传感器点不用加载，只需要+1
                m_udwTrackPartIndex += 1;
            }
            var rCycleTime = pTrackData.GetConstants().GetTrackCycleTime();
            m_rCycleTime = rCycleTime;
            // Start time is index times cycle time; for example, index 10 with cycle time 0.002
            // gives 0.02.
            m_rStartTime = (float) udwStartIndex * rCycleTime;
            m_pSensorTrackLoader = pSensorTrackLoader;
            // The sensor loader is stored even when null, and only a non-null loader has its
            // connection switched off.
            if (pSensorTrackLoader != null) pSensorTrackLoader.SetConnection(false);
            return true;
        }

        /// <summary>
        /// 获得部分扫描凹槽之间扫描图像数量
        /// </summary>
        /// <returns></returns>
        public uint GetPartImageCount() {
            var list = m_List;
            // Before any zero-index Initialize the list is null, so the count reads as 0.
            return (uint) (list?.Count ?? 0);
        }

        /// <summary>
        /// 获得部分扫描凹槽之间扫描图像
        /// </summary>
        /// <param name="udwIndex"></param>
        /// <returns></returns>
        public CTrackData.PARTIMAGE GetPartImage(uint udwIndex) {
            if (GetPartImageCount() > udwIndex) {
                return m_List[(int) udwIndex];
            }

            // Any index at or past the count returns the default PARTIMAGE instead of throwing.
            return default(CTrackData.PARTIMAGE);
        }
    }
}
