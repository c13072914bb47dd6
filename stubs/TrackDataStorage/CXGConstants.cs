// Stand-in for the absent native CXGConstants (per-device geometry tables, C++ half of TrackDataStorage): one nominal geometry for every track type.
namespace Evvovik.DataProcessing.Tools.TrackDataStorage
{
    public class CXGConstants
    {
        public enum MOTOR
        {
            MOTOR_CIRCULATION,
            MOTOR_ACTUATOR1,
            MOTOR_ACTUATOR2,
            MOTOR_SENSOR
        }

        private static readonly CXGConstants s_nominal = new CXGConstants();

        public static CXGConstants Get(CProgPars.TRACKTYPE trackType)
        {
            return s_nominal;
        }

        // seconds per track cycle
        public float GetTrackCycleTime() { return 0.004f; }
        // millimetres
        public float GetPixelSize() { return 0.1f; }
        public float GetSensorFocusDist() { return 500.0f; }
        public float GetFocusAxisDist() { return 300.0f; }
        public float GetTubeBottomZPosition() { return 0.0f; }
        public float GetSensorBottomZPosition() { return 0.0f; }
        public float GetTurnPointActuatorDist() { return 100.0f; }
        public float GetTurnPointAxisDist() { return 50.0f; }
        public float GetSensorWidth() { return 150.0f; }
        public float GetSensorHeight() { return 150.0f; }
        public float GetFocusDiagphragmDistHor(bool useSensorCollimatorSide) { return useSensorCollimatorSide ? 450.0f : 150.0f; }
        public float GetFocusDiagphragmDistVer(bool useSensorCollimatorSide) { return useSensorCollimatorSide ? 450.0f : 150.0f; }
        public float GetDrivingFactor(MOTOR motor) { return 1.0f; }
        public float GetStartPos(MOTOR motor) { return 0.0f; }
    }
}
