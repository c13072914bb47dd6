/*
 * Generates chain configuration XML files in bulk from recording inputs found on disk. In each
 * directory it pairs every ImgBegin_*.xml with every SystemOptions_*.xml and every DpConfig_*.xml
 * in that same directory. It deserializes each triple, lets ConfigCreator name and build the
 * chain, and writes the chain under that name into the single output directory. Subdirectories are
 * walked recursively by the same rule, and the collected chain names are returned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DataProcessing;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Tools.ChainConfig;
using Evvovik.DataProcessing.Tools.CommonUtils;
using Evvovik.DataProcessing.Tools.Logging;

namespace Evvovik.DataProcessing.Tools.ChainConfigCreator
{
    public class ChainConfigCreator
    {
        /// <summary>
        /// Creates the output directory up front if it is missing, so later writes can go straight
        /// into it; the input directory is not checked here.
        /// </summary>
        public ChainConfigCreator(string inputPath, string outputPath)
        {
            if (!Directory.Exists(outputPath))
            {
                Directory.CreateDirectory(outputPath);
            }
            InputPath = inputPath;
            OutputPath = outputPath;
        }

        public string InputPath { get; }
        public string OutputPath { get; }

        /// <summary>
        /// All files are written during this call, because CreateChains runs its recursion eagerly;
        /// the returned sequence only lists the names, one per successful combination.
        /// </summary>
        public IEnumerable<string> CreateAllChains()
        {
            return CreateChains(InputPath, OutputPath);
        }

        public static System.Xml.Linq.XElement SerializeParams<T>(T param)
        {
            return XmlHelper<T>.SerializeToXmlElement(param);
        }

        private static IEnumerable<string> CreateChains(string inputPath, string outputPath)
        {
            var imgBeginDir = new DirectoryInfo(inputPath);
            var imgBeginFiles = imgBeginDir.GetFiles("ImgBegin_*.xml");
            var systemOptionsFiles = imgBeginDir.GetFiles("SystemOptions_*.xml");
            var dpConfigFiles = imgBeginDir.GetFiles("DpConfig_*.xml");

            // Three files of each kind yield 27 combinations. If any of the three kinds is missing
            // from a directory, no combinations are produced there.
            var fileProduct = CartesianProduct(imgBeginFiles, systemOptionsFiles, dpConfigFiles);

            var chainConfigs = new List<string>();

            foreach (var fileSet in fileProduct)
            {
                // A failure in one combination is reported on standard error and that combination
                // is skipped, so the rest still run; errors while listing files or directories are
                // not caught.
                try
                {
                    chainConfigs.Add(CreateChain(fileSet.imgBegin, fileSet.systemOptions, fileSet.dpConfig, outputPath));
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine("Error during files ({0}, {1}, {2}), skipping. Reason: {3}", fileSet.imgBegin, fileSet.systemOptions, fileSet.dpConfig, e);
                }
            }

            // The names from each subdirectory are appended after this directory's names, depth
            // first.
            return Directory.GetDirectories(inputPath)
                .Aggregate(chainConfigs.AsEnumerable(), (current, directory) => current.Concat(CreateChains(directory, outputPath)));
        }

        private static string CreateChain(FileInfo imageBeginFile, FileInfo systemOptionsFile, FileInfo dpConfigFile, string outputPath)
        {
            var imgBegin = XmlHelper<RecordingBeginV2>.DeserializeFromBlob(File.ReadAllBytes(imageBeginFile.FullName));
            var systemOptions = XmlHelper<SystemOptions>.DeserializeFromBlob(File.ReadAllBytes(systemOptionsFile.FullName));
            var dpConfig = dpConfigFile == null ? new DataProcessingConfiguration() : XmlHelper<DataProcessingConfiguration>.DeserializeFromBlob(File.ReadAllBytes(dpConfigFile.FullName));

            return CreateChain(imgBegin, systemOptions, dpConfig, outputPath);
        }

        private static string CreateChain(RecordingBeginV2 imgBegin, SystemOptions systemOptions, DataProcessingConfiguration dpConfig, string outputPath)
        {
            var configCreator = new ConfigCreator();
            var chainName = configCreator.GetChainName(imgBegin, dpConfig, systemOptions);
            var config = configCreator.GetChainConfiguration(imgBegin, dpConfig, systemOptions);
            config.WriteXML(Path.Combine(outputPath, chainName));

            return chainName;
        }

        /// <summary>
        /// Enumerates in nested order, so the last list varies fastest.
        /// </summary>
        private static IEnumerable<(T1 imgBegin, T2 systemOptions, T3 dpConfig)> CartesianProduct<T1, T2, T3>(IEnumerable<T1> list1, T2[] list2, T3[] list3)
        {
            return from element1 in list1
                from element2 in list2
                from element3 in list3
                select (element1, element2, element3);
        }
    }
}
