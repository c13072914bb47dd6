/*
 * Builds data-processing chain configurations with the chain builder's config creator, composed
 * from a plugin folder found above the test output, and checks which components each recording
 * yields. Recording fills a RecordingBeginV2 with sensor, recording kind and program number. Order
 * adds a reconstruction flag and fixed system options. ClassNames lists the component class names
 * from the order's XML in document order. The tests compare these lists across programs, sensors
 * and volume outputs, and check each name against type names read from the plugin DLLs' metadata.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Xml.Linq;
using Evvovik.Acquisition.Common.Defines;
using Evvovik.Acquisition.Common.Defines.DataProcessing;
using Evvovik.Acquisition.Common.Defines.Media;
using Evvovik.DataProcessing.Base.Definitions;
using Evvovik.DataProcessing.Server.DPManager;
using Evvovik.DataProcessing.Tools.ChainConfigInterfaces;
using Evvovik.DataProcessing.Tools.DPMetaDataStorage;
using Xunit;

namespace ChainConfigCreator.Tests
{
    public class ChainConfigCreatorTests
    {
        // DCS calibration program (080 ProgramList.DEH_CALIBRATION_AquilRSMAIN) and a pan patient program
        private const uint DcsCalibrationProgram = 0x03002001;
        /// <summary>
        /// Used throughout as the patient-side contrast to the calibration program.
        /// </summary>
        private const P2K_EO_FCTID_TYPE PatientProgram = P2K_EO_FCTID_TYPE.P2K_EO_FCTID_PRG_P1;

        /// <summary>
        /// Walks up from the test's base directory to the first ancestor holding out/Plugins. That
        /// folder must exist at or above the base directory.
        /// </summary>
        private static string PluginDir
        {
            get
            {
                var dir = new DirectoryInfo(AppContext.BaseDirectory);
                while (dir != null && !Directory.Exists(Path.Combine(dir.FullName, "out", "Plugins")))
                {
                    dir = dir.Parent;
                }
                return Path.Combine(dir.FullName, "out", "Plugins");
            }
        }

        /// <summary>
        /// The creator the server uses: the MEF import of the chain builder, composed from the plugin folder.
        /// </summary>
        private static IDPConfigCreator Creator()
        {
            // A fresh builder with empty metadata storage. The non-null check stops the test early
            // when composition produced no creator.
            var creator = new DPChainBuilder(PluginDir, new DPMetaDataStorage()).ConfigCreator;
            Assert.NotNull(creator);
            return creator;
        }

        private static RecordingBeginV2 Recording(P2K_SENSOR_TYPE sensor, P2K_EO_FCTID_TYPE recordingKind, long programNr)
        {
            var recording = new RecordingBeginV2();
            recording.Device.SensorTypeLong = (long)sensor;
            recording.Image.ProgramNrLong = programNr;
            // Program and preselected program start out equal. The ceph calibration test overrides
            // only the preselected one afterwards.
            recording.Image.PreselProgramNrLong = programNr;
            recording.Image.RecordingKindLong = (long)recordingKind;
            return recording;
        }

        private static string[] ClassNames(IDPOrder order)
        {
            // Descendants keeps document order, so chain[0] is the first component in the XML. A
            // Component without a classname attribute yields null.
            return XDocument.Parse(order.XMLConfiguration).Descendants("Component")
                .Select(c => (string)c.Attribute("classname")).ToArray();
        }

        private static IDPOrder Order(IDPConfigCreator creator, long programNr,
            P2K_SENSOR_TYPE sensor = P2K_SENSOR_TYPE.DCS_IMEC, P2K_EO_FCTID_TYPE recordingKind = P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RECORD_KIND_PAN,
            bool reconstruction = false)
        {
            var dpConfig = new DataProcessingConfiguration { ApplyReconstruction = reconstruction };
            // With the defaults this is a DCS pan recording without reconstruction, the setup of
            // the calibration-versus-patient test.
            return creator.GetOrder(Recording(sensor, recordingKind, programNr), dpConfig, new SystemOptions(32, 32));
        }

        [Fact]
        public void CreatorChoosesChainByDeviceProgram()
        {
            var creator = Creator();

            // Only the program number differs between these two orders.
            var calibration = ClassNames(Order(creator, DcsCalibrationProgram));
            var patient = ClassNames(Order(creator, (long)PatientProgram));

            // Both start with the DCS reorder, track data and frame corrections.
            foreach (var chain in new[] { calibration, patient })
            {
                Assert.Equal("Evvovik.DataProcessing.Plugins.AjatReorderComponent.AjatReorderComponent", chain[0]);
                Assert.Contains("Evvovik.DataProcessing.Plugins.TrackDataAppender.TrackDataAppender", chain);
                Assert.Contains("Evvovik.DataProcessing.Plugins.AjatFrameCorrector.AjatFrameCorrector", chain);
                Assert.Contains("Evvovik.DataProcessing.Plugins.ImageFilterCorrector.ImageFilterCorrector", chain);
            }
            // Only the calibration program gets the calibration branch with its calibration file output.
            Assert.Contains("Evvovik.DataProcessing.Plugins.AjatCalibrationExtractor.AjatCalibrationExtractor", calibration);
            Assert.Contains("Evvovik.DataProcessing.Plugins.CalibrationFileDataSink.CalibrationFileDataSink", calibration);
            Assert.DoesNotContain("Evvovik.DataProcessing.Plugins.AjatCalibrationExtractor.AjatCalibrationExtractor", patient);
            Assert.DoesNotContain("Evvovik.DataProcessing.Plugins.CalibrationFileDataSink.CalibrationFileDataSink", patient);
        }

        /// <summary>
        /// Without reconstruction a ceph recording's chain still ends in the sensor's image storage (its metadata sink).
        /// </summary>
        [Fact]
        public void CreatorKeepsTheImageStorage_WithoutReconstruction()
        {
            // A ceph sensor with the ceph recording kind and reconstruction left at Order's
            // default of false.
            var chain = ClassNames(Order(Creator(), (long)PatientProgram, P2K_SENSOR_TYPE.CEPH, P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RECORD_KIND_CEPH));

            Assert.Contains("Evvovik.DataProcessing.Plugins.MetaDataSink.MetaDataSink", chain);
        }

        /// <summary>
        /// A patient cone-beam recording of a flat-panel sensor: with the default configuration the creator
        /// resolves the default volume output and builds the reconstruction ending in the volume writer; with slices
        /// requested it ends in the TIFF writer of the slices.
        /// </summary>
        [Fact]
        public void CreatorBuildsTheConeBeamChain_WithTheDefaultAndWithARequestedVolumeOutput()
        {
            var creator = Creator();
            var recording = Recording(P2K_SENSOR_TYPE.Hamamatsu_New, P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RECORD_KIND_OP_VOLUME, (long)PatientProgram);
            // One requested volume output: a single axial slice at number 10 with default artefact
            // reduction.
            var slices = new DataProcessingConfiguration();
            slices.VolumeOutput.Add(new VolumeInformation
            {
                ArtefactReductionMode = new List<ArtefactReductionMode> { ArtefactReductionMode.Default },
                SliceDefinitions = new List<SliceDefinition> { new SliceDefinition { SliceNumber = 10, SliceOrientation = VolumeSliceOrientation.Axial } },
            });

            // The same recording is built twice, and only the configuration differs.
            var standard = ClassNames(creator.GetOrder(recording, new DataProcessingConfiguration(), new SystemOptions(32, 32)));
            var sliced = ClassNames(creator.GetOrder(recording, slices, new SystemOptions(32, 32)));

            Assert.Contains("Evvovik.DataProcessing.Plugins.FBPRCU.FBPRCU", standard);
            Assert.Contains("Evvovik.DataProcessing.Plugins.SIMWriterDataSink.SIMWriterDataSink", standard);
            // Skips to the reconstruction component and takes the next three, so the LUT corrector
            // and the TIFF writer must directly follow it, in this order.
            Assert.Equal(new[] { "Evvovik.DataProcessing.Plugins.FBPRCU.FBPRCU", "Evvovik.DataProcessing.Plugins.LUTFilter.LUTCorrector", "Evvovik.DataProcessing.Plugins.TiffWriterDataSink.TiffWriterDataSink" },
                sliced.SkipWhile(n => !n.EndsWith(".FBPRCU")).Take(3));
            Assert.DoesNotContain("Evvovik.DataProcessing.Plugins.SIMWriterDataSink.SIMWriterDataSink", sliced);
        }

        /// <summary>
        /// A continuous ceph offset calibration is classified by its preselected program: the pan offset calibration
        /// is a service program.
        /// </summary>
        [Fact]
        public void CreatorClassifiesAContinuousCephCalibrationByItsPreselectedProgram()
        {
            var recording = Recording(P2K_SENSOR_TYPE.CEPH, P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RECORD_KIND_CEPH, (long)P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_CONTINUOUS);
            // Only the preselected program changes; the program number stays the continuous ceph
            // offset calibration.
            recording.Image.PreselProgramNrLong = (long)P2K_EO_FCTID_TYPE.XRAY_CEPHSCAN_OFFSETCALIB_PAN;

            var order = Creator().GetOrder(recording, new DataProcessingConfiguration { ApplyReconstruction = false }, new SystemOptions(32, 32));

            // Only the presence of the service marker in the configuration name is checked.
            Assert.Contains("_Service_", order.ConfigurationName);
        }

        [Fact]
        public void ChainComponentsArePluginsOfThePluginFolder()
        {
            var creator = Creator();
            var pluginTypes = new HashSet<string>();
            // Reads the type names from each DLL's metadata without loading the assembly. Files
            // without managed metadata are skipped.
            foreach (var dll in Directory.GetFiles(PluginDir, "*.dll"))
            {
                using var stream = File.OpenRead(dll);
                using var pe = new PEReader(stream);
                if (!pe.HasMetadata)
                {
                    continue;
                }
                var reader = pe.GetMetadataReader();
                foreach (var handle in reader.TypeDefinitions)
                {
                    var type = reader.GetTypeDefinition(handle);
                    // Joined as Namespace.Name, the form the classname attributes are compared in.
                    pluginTypes.Add(reader.GetString(type.Namespace) + "." + reader.GetString(type.Name));
                }
            }

            // pan chains of the PCS sensor and ceph chains, both with reconstruction, and the DCS calibration chain
            var classNames = ClassNames(Order(creator, (long)PatientProgram, P2K_SENSOR_TYPE.PCS_IMEC, reconstruction: true))
                .Concat(ClassNames(Order(creator, (long)PatientProgram, P2K_SENSOR_TYPE.CEPH, P2K_EO_FCTID_TYPE.P2K_EO_FCTID_RECORD_KIND_CEPH, true)))
                .Concat(ClassNames(Order(creator, DcsCalibrationProgram)))
                .Where(n => n != null).Distinct().ToList();

            // More than ten distinct names keeps the check from passing on near-empty chains.
            Assert.True(classNames.Count > 10);
            // Every collected class name must be a type defined in one of the plugin DLLs.
            Assert.DoesNotContain(classNames, n => !pluginTypes.Contains(n));
        }
    }
}
