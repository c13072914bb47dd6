/*
 * Writes evaluation outputs back into a data container as packages of evaluation origin. The
 * constructor opens the container and first deletes existing evaluation-origin packages of
 * FILE_TYPE_UNKNOWN. After that, WriteTiff and WriteDpEvalResult each add one package under a
 * fixed file name.
 */
using Evvovik.Acquisition.Common.DataStorage;
using Evvovik.Acquisition.Common.Defines;
using DataContainer = Evvovik.Acquisition.Common.DataStorage.DataContainer;
using Evvovik.Phobos.Common.Results;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Evvovik.Phobos.Common.Serialization;

namespace Evvovik.DPEvaluation.CLI.DataContainerParsing
{
    public sealed class DataContainerWriter
    {
        /// <summary>
        /// Fixed names, so every call stores its package under the same name.
        /// </summary>
        private const string DPEVAL_RESULT_FILE = "DPEvalResult.xml";
        private const string DPEVAL_RESULT_IMAGE = "ResultTif.tif";

        private readonly DataContainer _dataContainer;
        
        public DataContainerWriter(string dataContainerPath)
        {
            if (!Directory.Exists(dataContainerPath))
                throw new DirectoryNotFoundException(
                    $"Could not write to the data container. The provided directory '{dataContainerPath}' was not found");

            _dataContainer = new DataContainer(Path.GetFullPath(dataContainerPath));
            // Wait() blocks the constructor until deletion finishes, so later writes follow it; a
            // failure surfaces from the constructor wrapped in an AggregateException.
            _dataContainer.DataPackages.DeleteAll(DataPackageOrigin.DataProcessingEvaluation, FileType.FILE_TYPE_UNKNOWN).Wait();
        }

        /// <summary>
        /// The bytes are stored unchanged as the preview image package.
        /// </summary>
        public async Task WriteTiff(byte[] tiffImageBytes)
        {
            var dataPackage = new DataPackage
                              {
                                  FileType = FileType.FILE_TYPE_PREVIEWIMAGE,
                                  Origin = DataPackageOrigin.DataProcessingEvaluation,
                                  FileName = DPEVAL_RESULT_IMAGE,
                                  Data = tiffImageBytes
                              };

            await _dataContainer.DataPackages.AddAsync(dataPackage);
        }

        public async Task WriteDpEvalResult(DPEvalResult result)
        {
            // The result is serialized to text and stored as UTF-8 bytes.
            string serializedResult = PhobosConvert.Serialize(result);

            var dataPackage = new DataPackage
            {
                FileType = FileType.FILE_TYPE_ACCEPTANCE_RESULT,
                Origin = DataPackageOrigin.DataProcessingEvaluation,
                FileName = DPEVAL_RESULT_FILE,
                Data = Encoding.UTF8.GetBytes(serializedResult)
            };

            await _dataContainer.DataPackages.AddAsync(dataPackage);
        }
    }
}
