/*
 * Identifies adjustment and calibration nodes by number, grouped into reset, Pan, Ceph and 3D
 * entries with sensor-specific variants. Most values come from implicit counting, so the position
 * of a member decides its number. The explicit 58 and 100 each start a new run.
 */
using System;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines.Navigation
{
  /// <summary>
  /// Members are implicitly numbered up to AdjustCalib_AdjustCalib_Factory_PCS, then pinned to 58 and 100.
  /// The implicit run must end below 58, or a value would collide with
  /// AdjustCalib_PanDiaphragmFixWidthAdjust. Unknown is 0, and AdjustCalib_3DDose becomes 50 by
  /// counting. The members after it then take 51 to 57.
  /// </summary>
  [Serializable]
  public enum ADJUST_CALIB_NODE
  {
    /// <summary>
    /// Inserting or removing any member between here and AdjustCalib_3DDose shifts every later
    /// implicit value, including the 51 to 57 run, so any stored number would then mean a different
    /// node.
    /// </summary>
    Unknown = 0,
    AdjustCalib_PanNvRam_Ajat,
    AdjustCalib_PanFactory_Ajat,
    AdjustCalib_PanBlemish_Ajat,
    AdjustCalib_PanBlemish_Hamamatsu,
    AdjustCalib_3DBlemish_Hamamatsu,
    /// <summary>
    /// AdjustCalib takes value 6, after the five blemish and NvRam entries and before the reset
    /// entries.
    /// </summary>
    AdjustCalib,
    AdjustCalib_ResetBackup,
    AdjustCalib_ResetPan,
    AdjustCalib_ResetCeph,
    AdjustCalib_Reset3D,
    AdjustCalib_Backup,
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
    /// Exactly seven members fill 51 to 57 here, which leaves no free value before the pinned 58.
    /// </summary>
    AdjustCalib_PanSensorCalib_PCS,
    AdjustCalib_3DGeometryCalib_Volume_17_13_Center,
    AdjustCalib_3DSensorCalibEndo,
    AdjustCalib_AdjustCalib_PanBlemish_PCS,
    AdjustCalib_3DSensorCalib_LOW,
    AdjustCalib_3DSensorCalib_17X13 ,
    AdjustCalib_AdjustCalib_Factory_PCS ,
    /// <summary>
    /// Counting restarts here, so AdjustCalib_PanFilterAdjust becomes 59 and
    /// AdjustCalib_3DBlemish_Endo becomes 60; the values 61 to 99 are unused.
    /// </summary>
    AdjustCalib_PanDiaphragmFixWidthAdjust = 58,
    AdjustCalib_PanFilterAdjust,
    AdjustCalib_3DBlemish_Endo ,

    /// <summary>
    /// The Hpcs group counts up from here: PanBlemish is 101, CephSensorCalib 102 and CephBlemish
    /// 103.
    /// </summary>
    AdjustCalib_PanSensorCalib_Hpcs = 100,
    AdjustCalib_PanBlemish_Hpcs,
    AdjustCalib_CephSensorCalib_Hpcs,
    AdjustCalib_CephBlemish_Hpcs
  }
}
