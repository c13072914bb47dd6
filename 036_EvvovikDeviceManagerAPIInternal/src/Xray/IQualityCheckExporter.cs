/*
 * Declares an asynchronous export of quality check models to a settable target path, taking a
 * progress callback and a cancellation token.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Evvovik.DeviceManager.API.Internal.Xray
{
    public interface IQualityCheckExporter
    {
        string TargetPath { get; set; }

        Task Export(IEnumerable<QualityCheckExportModel> exportModels, IProgress<ExportProgress> progressCallback,
            CancellationToken cancellationToken);
    }
}
