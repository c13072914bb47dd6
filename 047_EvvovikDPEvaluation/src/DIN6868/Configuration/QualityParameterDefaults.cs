using System;
using Evvovik.Phobos.Common;

namespace Evvovik.DPEvaluation.DIN6868.Configuration
{
    /// <summary>
	/// A default quality parameters set.
	/// </summary>
	/// <seealso cref="Evvovik.DPEvaluation.DIN6868.Configuration.IQualityParameterDefaults" />
	public sealed class QualityParameterDefaults : IQualityParameterDefaults
	{
        public QualityParameterDefaults()
        {
            // Each property is a factory, so every call returns a new ParamBaseClass and callers
            // never share or change one instance.
            ContrastToNoiseRatio = () => new ParamBaseClass(target: 0.0, lowerSpec: 40, upperSpec: 40, min: null, precision: 3);
            DoseConstancy = () => new ParamBaseClass(target: 0.0, lowerSpec: 40, upperSpec: 40, min: null, precision: 3);
            DoseReproducibility = () => new ParamBaseClass(target: 0.0, lowerSpec: 10, upperSpec: 10, min: null, precision: 3);
            // The parameters with an infinite upper spec have no upper bound on the value.
            Homogeneity = () => new ParamBaseClass(target: 5, lowerSpec: 0, upperSpec: double.PositiveInfinity, min: null, precision: 3);
            // Here lowerSpec is 100 and upperSpec is 0, unlike the symmetric pairs used for the
            // other parameters.
            IsoCenterDose = () => new ParamBaseClass(target: 50.0, lowerSpec: 100, upperSpec: 0.0, min: null, precision: 3);
            ModulationTransferFunction10 = () => new ParamBaseClass(target: 1, lowerSpec: 0, upperSpec: double.PositiveInfinity, min: null, precision: 3);
            ModulationTransferFunction50 = () => new ParamBaseClass(target: 0.0, lowerSpec: 40, upperSpec: 40, min: null, precision: 3);
            QualityIndicator = () => new ParamBaseClass(target: 100, lowerSpec: 0, upperSpec: double.PositiveInfinity, min: null, precision: 3);
            // SpatialResolution is the only parameter with precision 4; all others use 3.
            SpatialResolution = () => new ParamBaseClass(target: 40.0, lowerSpec: 1, upperSpec: 1, min: null, precision: 4);
        }

		/// <summary>
		/// Gets the quality parameters default values for the contrast to noise ratio.
		/// </summary>
		/// <value>
		/// The contrast to noise ratio parameter quality.
		/// </value>
		public Func<ParamBaseClass> ContrastToNoiseRatio { get; }

		/// <summary>
		/// Gets the quality parameters default values for the dose constancy.
		/// </summary>
		/// <value>
		/// The dose constancy parameter quality.
		/// </value>
		public Func<ParamBaseClass> DoseConstancy { get; }

		/// <summary>
		/// Gets the quality parameters default values for the dose reproduciblity.
		/// </summary>
		/// <value>
		/// The dose reproducibility parameter quality.
		/// </value>
		public Func<ParamBaseClass> DoseReproducibility { get; }

		/// <summary>
		/// Gets the quality parameters default values for the homogeneity inidcator.
		/// </summary>
		/// <value>
		/// The homogeneity parameter quality.
		/// </value>
		public Func<ParamBaseClass> Homogeneity { get; }

		/// <summary>
		/// Gets the quality parameters default values for the iso center dose.
		/// </summary>
		/// <value>
		/// The iso center dose parameter quality.
		/// </value>
		public Func<ParamBaseClass> IsoCenterDose { get; }

		/// <summary>
		/// Gets the quality parameters default values for the modulation transfer function @ 10% modulation.
		/// </summary>
		/// <value>
		/// The modulation transfer function @ 10% modulation parameter quality.
		/// </value>
		public Func<ParamBaseClass> ModulationTransferFunction10 { get; }

		/// <summary>
		/// Gets the quality parameters default values for the modulation transfer function @ 50% modulation.
		/// </summary>
		/// <value>
		/// The modulation transfer function @ 50% modulation parameter quality.
		/// </value>
		public Func<ParamBaseClass> ModulationTransferFunction50 { get; }

		/// <summary>
		/// Gets the quality parameters default values for the quality indicator.
		/// </summary>
		/// <value>
		/// The quality indicator parameter quality.
		/// </value>
		public Func<ParamBaseClass> QualityIndicator { get; }

		/// <summary>
		/// Gets the quality parameters default values for the spatial resolution.
		/// </summary>
		/// <value>
		/// The spatial resolution parameter quality.
		/// </value>
		public Func<ParamBaseClass> SpatialResolution { get; }
	}
}
