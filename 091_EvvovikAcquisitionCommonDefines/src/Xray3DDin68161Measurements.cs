/*
 * Holds eleven ParamBaseClass values, three boolean check results and IsAcceptance; the acceptance
 * report creates it with IsAcceptance true and the constancy report with false. The constructor
 * gives each ParamBaseClass property a new default instance, so a fresh object has no null
 * parameter and callers can fill values in place. The booleans, IsAcceptance included, start as
 * false until a caller sets them.
 */
using System;

namespace Evvovik.Acquisition.Common.Defines
{
    /// <summary>
    /// 
    /// </summary>
    [Serializable]
    public class Xray3DDin68161Measurements
    {
        ///<summary>
        /// 
        /// </summary>
        public Boolean IsAcceptance { get; set; }

        ///<summary>
        /// 
        /// </summary>
        public ParamBaseClass Mtf10 { get; set; }

        ///<summary>
        /// 
        /// </summary>
        public ParamBaseClass Mtf50 { get; set; }

        ///<summary>
        /// 
        /// </summary>
        public ParamBaseClass SpatialResolution { get; set; }

        ///<summary>
        /// 
        /// </summary>
        public ParamBaseClass AcceptanceIndicator { get; set; }

        ///<summary>
        /// 
        /// </summary>
        public ParamBaseClass DoseAverage { get; set; }

        ///<summary>
        /// 
        /// </summary>
        public ParamBaseClass IsoDose { get; set; }

        ///<summary>
        /// 
        /// </summary>
        public ParamBaseClass HomogeneityValue { get; set; }

        ///<summary>
        /// 
        /// </summary>
        public ParamBaseClass CNR { get; set; }

        ///<summary>
        /// 
        /// </summary>
        public Boolean NoArtifactsVisible { get; set; }

        ///<summary>
        /// 
        /// </summary>
        public Boolean DiaphragmEdgeVisibleResult { get; set; }

        ///<summary>
        /// 
        /// </summary>
        public Boolean DiaphragmControlChecked { get; set; }

        ///<summary>
        /// 
        /// </summary>
        public ParamBaseClass MechanicalIntegrity { get; set; }

        ///<summary>
        /// 
        /// </summary>
        public ParamBaseClass DoseVariation { get; set; }

        ///<summary>
        /// 
        /// </summary>
        public ParamBaseClass MeasurementDevice { get; set; }

        //Initialize variables
        /// <summary>
        /// 
        /// </summary>
        public Xray3DDin68161Measurements()
        {
            // Each parameter gets its own separate instance, so no two properties start out as the
            // same object and filling one leaves the others at their defaults.
            Mtf10 = new ParamBaseClass();
            Mtf50 = new ParamBaseClass();
            SpatialResolution = new ParamBaseClass();
            AcceptanceIndicator = new ParamBaseClass();
            DoseAverage = new ParamBaseClass();
            IsoDose = new ParamBaseClass();
            HomogeneityValue = new ParamBaseClass();
            CNR = new ParamBaseClass();
            // MechanicalIntegrity, DoseVariation and MeasurementDevice are created here as well,
            // completing all eleven ParamBaseClass properties, so a caller can read any of them
            // right after construction without a null check.
            MechanicalIntegrity = new ParamBaseClass();
            DoseVariation = new ParamBaseClass();
            MeasurementDevice = new ParamBaseClass();
        }
    }
}
