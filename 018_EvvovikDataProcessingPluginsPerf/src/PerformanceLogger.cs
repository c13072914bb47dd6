/*
 * Logs each data object passing through the component with a running count, the object's Index
 * property when it has one, and the current time of day, then forwards the object unchanged.
 * Initialize resets the count. Every completion call is logged, but completion is forwarded only
 * when IncrementDataCompleteAndCheckAllCompleted reports that all inputs are done.
 */
using System;
using System.Xml.Linq;
using Evvovik.DataProcessing.Base.ComponentTypes;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;

namespace Evvovik.DataProcessing.Plugins.PerformanceLogger {
    [DPComponent(ComponentType = typeof(Evvovik.DataProcessing.Plugins.PerformanceLogger.PerformanceLogger),
         ReqVersion = 1, OverwritesInput = false)]
    public class PerformanceLogger : BasicDPComponent, ICorrector {

		/// <summary>
		/// Counts the objects seen since Initialize. It is logged before it is incremented, so the
		/// first object shows as 000.
		/// </summary>
		private int _numDataObjects;

        public override void Initialize(string name, XElement xmlConfig, DPMetaDataStorage globalMetaData) {
            base.Initialize(name, xmlConfig, globalMetaData);
            _numDataObjects = 0;
            OnInitialized();
        }

        public override void Release() {
            OnReleased();
        }

        public override void Stop() {
            OnStopped();
        }

        public override void ProcessDataObject(IDPComponent caller, object dataObject) {
            TimeSpan currtime = System.DateTime.Now.TimeOfDay;
            string objectIndex = "";
            // Index is looked up by reflection, so any data type is accepted. Without that
            // property the index field in the log stays empty; otherwise the value is cast to int
            // and padded to three digits, so 7 becomes 007.
            System.Reflection.PropertyInfo pinf = dataObject.GetType().GetProperty("Index");
            if (pinf != null) {
                objectIndex = ((int) pinf.GetValue(dataObject)).ToString("D3");
            }
            base.Logger.Info("{0}: process data object {1} ({2}), time: {3}", GetUniqueName(), _numDataObjects.ToString("D3"), objectIndex, currtime.ToString());
			_numDataObjects++;
            ForwardDataObject(dataObject);
        }

        public override void DataComplete(IDPComponent caller) {
            TimeSpan currtime = System.DateTime.Now.TimeOfDay;
            base.Logger.Info("{0}: data complete, time: {1}", GetUniqueName(), currtime.ToString());
            // Data complete is forwarded, and OnDataCompleted runs, only once all inputs have
            // reported completion.
            // check, if finished
            if (IncrementDataCompleteAndCheckAllCompleted()) {
                ForwardDataComplete();
                OnDataCompleted();
            }
        }


    }
}
