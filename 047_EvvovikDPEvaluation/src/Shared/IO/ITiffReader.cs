/*
 * Asynchronously reads the TIFF file at a path into an IProjectionInfo.
 */
using Evvovik.DataProcessing.Base.Interfaces;
using System.Threading.Tasks;

namespace Evvovik.DPEvaluation.Shared.IO
{
    public interface ITiffReader
    {
        Task<IProjectionInfo> ReadTiffImageAsync(string path);
    }
}
