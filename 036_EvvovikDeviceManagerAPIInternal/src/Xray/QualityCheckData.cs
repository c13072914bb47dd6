using System;
using System.Collections.Generic;
using Evvovik.DeviceManager.API.V1.Xray.QualityChecks;

namespace Evvovik.DeviceManager.API.Internal.Xray
{
	/// <summary>
	/// Represents data of a quality check of a device that has been executed without errors
	/// </summary>
	public class QualityCheckData
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="QualityCheckData"/> class.
		/// </summary>
		/// <param name="deviceName">The name of the checked device.</param>
		/// <param name="qualityCheckName">The name of the quality check.</param>
		/// <param name="report">The report of the quality check.</param>
		/// <param name="qualityCheckMedia">The media acquired by the quality check.</param>
		/// <param name="comparisonMedia">The media the quality check media is compared with.</param>
		/// <param name="additionalMedia">Further media of the quality check.</param>
		/// <param name="isAcceptanceTest">Whether the quality check is an acceptance test.</param>
		/// <param name="executionDate">The date the quality check has been executed.</param>
		public QualityCheckData(string deviceName, string qualityCheckName, IPdfDocument report, QualityCheckMedia qualityCheckMedia, QualityCheckMedia comparisonMedia,
			IList<QualityCheckMedia> additionalMedia, bool isAcceptanceTest, DateTime executionDate)
		{
			// Stores every argument as given, with no null checks; Report, media and
			// AdditionalMedia may all be null.
			Report = report;
			QualityCheckName = qualityCheckName;
			// The this qualifier separates the property from its type, which has the same name
			// QualityCheckMedia.
			this.QualityCheckMedia = qualityCheckMedia;
			ComparisonMedia = comparisonMedia;
			AdditionalMedia = additionalMedia;
			IsAcceptanceTest = isAcceptanceTest;
			// Failed checks pass DateTime.MinValue here, so this value does not mark a real run
			// for them.
			ExecutionDate = executionDate;
			DeviceName = deviceName;
		}

		/// <summary>
		/// Gets the name of the checked device.
		/// </summary>
		public string DeviceName { get; }

		/// <summary>
		/// Gets the name of the quality check.
		/// </summary>
		public string QualityCheckName { get; }

		/// <summary>
		/// Gets the date the quality check has been executed.
		/// </summary>
		public DateTime ExecutionDate { get; }

		/// <summary>
		/// Gets the report of the quality check.
		/// </summary>
		public IPdfDocument Report { get; }

		/// <summary>
		/// Gets the media acquired by the quality check.
		/// </summary>
		public QualityCheckMedia QualityCheckMedia { get; }

		/// <summary>
		/// Gets the media the quality check media is compared with.
		/// </summary>
		public QualityCheckMedia ComparisonMedia { get; }

		/// <summary>
		/// Gets further media of the quality check.
		/// </summary>
		public IList<QualityCheckMedia> AdditionalMedia { get; }

		/// <summary>
		/// Gets a value whether the quality check is an acceptance test.
		/// </summary>
		public bool IsAcceptanceTest { get; }
	}
}
