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
            ContrastToNoiseRatio = () => new ParamBaseClass(reference: 0.0, lowerTolerance: 40, upperTolerance: 40, value: null, precision: 3);
            DoseConstancy = () => new ParamBaseClass(reference: 0.0, lowerTolerance: 40, upperTolerance: 40, value: null, precision: 3);
            DoseReproducibility = () => new ParamBaseClass(reference: 0.0, lowerTolerance: 10, upperTolerance: 10, value: null, precision: 3);
            // The parameters with an infinite upper spec have no upper bound on the value.
            Homogeneity = () => new ParamBaseClass(reference: 5, lowerTolerance: 0, upperTolerance: double.PositiveInfinity, value: null, precision: 3);
            // Here lowerSpec is 100 and upperSpec is 0, unlike the symmetric pairs used for the
            // other parameters.
            IsoCenterDose = () => new ParamBaseClass(reference: 50.0, lowerTolerance: 100, upperTolerance: 0.0, value: null, precision: 3);
            ModulationTransferFunction10 = () => new ParamBaseClass(reference: 1, lowerTolerance: 0, upperTolerance: double.PositiveInfinity, value: null, precision: 3);
            ModulationTransferFunction50 = () => new ParamBaseClass(reference: 0.0, lowerTolerance: 40, upperTolerance: 40, value: null, precision: 3);
            QualityIndicator = () => new ParamBaseClass(reference: 100, lowerTolerance: 0, upperTolerance: double.PositiveInfinity, value: null, precision: 3);
            // SpatialResolution is the only parameter with precision 4; all others use 3.
            SpatialResolution = () => new ParamBaseClass(reference: 40.0, lowerTolerance: 1, upperTolerance: 1, value: null, precision: 4);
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
