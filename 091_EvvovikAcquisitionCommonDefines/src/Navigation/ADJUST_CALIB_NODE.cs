/*
 * Names adjustment and calibration steps, marked Serializable. Members are listed by area, pan,
 * ceph and 3D, with geometry calibration split per volume size and region. Values run implicitly
 * from Unknown at zero to 57, are pinned at 58 and again at 100, so inserting a member inside an
 * implicit run shifts every later value up to the next pin.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines.Navigation
{
    [Serializable]
    public enum ADJUST_CALIB_NODE
    {
        /// <summary>
        /// Unknown is zero, which is what a default-initialized field holds.
        /// </summary>
        Unknown,
        AdjustCalib_PanNvRam_Ajat,
        AdjustCalib_PanFactory_Ajat,
        AdjustCalib_PanBlemish_Ajat,
        AdjustCalib_PanBlemish_Hamamatsu,
        AdjustCalib_3DBlemish_Hamamatsu,
        /// <summary>
        /// AdjustCalib is 6; the reset and backup entries after it take 7 to 11.
        /// </summary>
        AdjustCalib,
        AdjustCalib_ResetBackup,
        AdjustCalib_ResetPan,
        AdjustCalib_ResetCeph,
        AdjustCalib_Reset3D,
        AdjustCalib_Backup,
        /// <summary>
        /// Pan entries take 12 to 17, ceph 18 to 23, and 3D starts at 24.
        /// </summary>
        AdjustCalib_Pan,
        AdjustCalib_PanSensorAdjust,
        AdjustCalib_PanDiaphragmAdjust,
        AdjustCalib_PanSymmetryAdjust,
        AdjustCalib_PanSensorCalib_Ajat,
        AdjustCalib_PanSensorCalib_Hamamatsu,
        AdjustCalib_Ceph,
        AdjustCalib_CephPrimaryDiaphragmAdjust,
        AdjustCalib_CephFixedPointRotationAdjust,
        AdjustCalib_CephFixedPointRotationQuickAdjust,
        AdjustCalib_CephMainBeamDirectionAdjust,
        AdjustCalib_CephEarPlugAdjust,
        AdjustCalib_3D,
        AdjustCalib_3DSensorAdjust,
        AdjustCalib_3DDiaphragmAdjust,
        AdjustCalib_3DSensorCalib,
        AdjustCalib_3DDiaphragmCalib,
        AdjustCalib_3DDiaphragmCalib_5_5,
        AdjustCalib_3DDiaphragmCalib_8_8,
        AdjustCalib_3DDiaphragmCalib_11_10,
        /// <summary>
        /// Geometry calibration starts at 32; each volume size precedes its region variants, for
        /// example Volume_8_8 is 39 and its MolarRight 44.
        /// </summary>
        AdjustCalib_3DGeometryCalib,
        AdjustCalib_3DGeometryCalib_Volume_5_5,
        AdjustCalib_3DGeometryCalib_Volume_5_5_MolarLeft,
        AdjustCalib_3DGeometryCalib_Volume_5_5_PreMolarLeft,
        AdjustCalib_3DGeometryCalib_Volume_5_5_Front,
        AdjustCalib_3DGeometryCalib_Volume_5_5_PreMolarRight,
        AdjustCalib_3DGeometryCalib_Volume_5_5_MolarRight,
        AdjustCalib_3DGeometryCalib_Volume_8_8,
        AdjustCalib_3DGeometryCalib_Volume_8_8_MolarLeft,
        AdjustCalib_3DGeometryCalib_Volume_8_8_PreMolarLeft,
        AdjustCalib_3DGeometryCalib_Volume_8_8_Front,
        AdjustCalib_3DGeometryCalib_Volume_8_8_PreMolarRight,
        AdjustCalib_3DGeometryCalib_Volume_8_8_MolarRight,
        AdjustCalib_3DGeometryCalib_Volume_11_10,
        AdjustCalib_3DGeometryCalib_Volume_11_10_MolarLeft,
        AdjustCalib_3DGeometryCalib_Volume_11_10_Front,
        AdjustCalib_3DGeometryCalib_Volume_11_10_MolarRight,
        AdjustCalib_3DGeometryCalib_Volume_11_10_Center,
        AdjustCalib_3DDose,
        /// <summary>
        /// Entries 51 to 57 mix pan and 3D areas.
        /// </summary>
        AdjustCalib_PanSensorCalib_PCS,
        AdjustCalib_3DGeometryCalib_Volume_17_13_Center,
        AdjustCalib_3DSensorCalibEndo,
        AdjustCalib_AdjustCalib_PanBlemish_PCS,
        AdjustCalib_3DSensorCalib_LOW, 
        AdjustCalib_3DSensorCalib_17X13, 
        AdjustCalib_AdjustCalib_Factory_PCS, 
        /// <summary>
        /// Explicit 58 follows Factory_PCS at 57, so later members continue from 58.
        /// </summary>
        AdjustCalib_PanDiaphragmFixWidthAdjust = 58,
        AdjustCalib_PanFilterAdjust,
        AdjustCalib_3DBlemish_Endo, 
        /// <summary>
        /// Pinned at 100, so no member takes 61 to 99; the Hpcs entries after it are 101 to 103.
        /// </summary>
        AdjustCalib_PanSensorCalib_Hpcs = 100,
        AdjustCalib_PanBlemish_Hpcs,
        AdjustCalib_CephSensorCalib_Hpcs,
        AdjustCalib_CephBlemish_Hpcs
    }
}
