using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Evvovik.DeviceManager.API.Internal.Navigation;
using Evvovik.DeviceManager.API.Internal.Startup;
using Evvovik.DeviceManager.API.V1.Common.Workflow;
using Evvovik.DeviceManager.API.V1.Xray.Settings;
using Evvovik.DeviceManager.Common.Tools.IO;
using Evvovik.DeviceManager.Common.Tools.IO.FileSystem;
using Xunit;

namespace DeviceManager.Tests
{
    /// <summary>
    /// Covers startup argument parsing, settings written to XML, opening files and going back and
    /// forth in the workflow journal.
    /// </summary>
    public class DeviceManagerTests
    {
        [Fact]
        public void StartupArguments_ParsesCommandBackgroundAndPassword()
        {
            // A leading option is never the command. The password value keeps everything after the
            // option's first colon, so "a:b" survives whole.
            var args = new StartupArguments(new[] { "check-constancy-tests", "--background", "--password:a:b" });

            Assert.True(args.StartsWithCommand());
            Assert.Equal("check-constancy-tests", args.GetCommand());
            Assert.True(args.IsBackgroundStart());
            Assert.Equal("a:b", args.ParsePasswordArgument());
            // The password value must not appear in the text form of the arguments.
            Assert.DoesNotContain("a:b", args.ToString());

            var optionsOnly = new StartupArguments(new[] { "--background" });
            Assert.False(optionsOnly.StartsWithCommand());
            // Without a password option the result is the empty string, not null.
            Assert.Equal(string.Empty, optionsOnly.ParsePasswordArgument());
        }

        [Fact]
        public void Settings_RoundTripThroughXmlFileInNewFolder()
        {
            // A unique folder that does not exist yet, so the writer has to create both it and the
            // Settings subfolder.
            var folder = Path.Combine(Path.GetTempPath(), "devman-settings-" + Guid.NewGuid().ToString("N"));
            var path = Path.Combine(folder, "Settings", "ConstancyInterval.xml");
            try
            {
                var key = Guid.NewGuid();
                var settings = new ConstancyIntervalSettings { CheckOnSystemStart = false };
                // The setting's own value and unit (3 days) differ from those given to the
                // registration (12 months), so the checks read back the setting's values.
                settings.AddIntervalSetting(new IntervalSetting(new IntervalRegistration(key, "Pan", 12, IntervalSettingsUnit.Months)) { Value = 3, Unit = IntervalSettingsUnit.Days });

                XmlUtil.WriteToXmlFile(path, settings);
                var loaded = XmlUtil.ReadFromXmlFile<ConstancyIntervalSettings>(path);

                Assert.False(loaded.CheckOnSystemStart);
                var interval = loaded.GetIntervalSetting(key);
                Assert.Equal(3, interval.Value);
                Assert.Equal(IntervalSettingsUnit.Days, interval.Unit);
                Assert.Equal("Pan", interval.IntervalRegistration.DisplayName);
            }
            finally
            {
                // Recursive, because the writer leaves a subfolder and a file behind.
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void XmlUtil_FromStreamOrDefault_ReturnsDefaultForBadXmlOnlyWhenAsked()
        {
            // Unreadable bytes yield null only when the second argument is true. Otherwise the
            // InvalidOperationException reaches the caller.
            Assert.Null(XmlUtil.FromStreamOrDefault<ConstancyIntervalSettings>(new MemoryStream(new byte[] { 1, 2, 3 }), true));
            Assert.Throws<InvalidOperationException>(() => XmlUtil.FromStreamOrDefault<ConstancyIntervalSettings>(new MemoryStream(new byte[] { 1, 2, 3 })));
        }

        [Fact]
        public void FileProvider_OpenOrCreateKeepsAFileCreatedAfterExistsWasRead()
        {
            var folder = Path.Combine(Path.GetTempPath(), "devman-files-" + Guid.NewGuid().ToString("N"));
            try
            {
                // The file info is taken before the folder exists, and Exists is read before the
                // file is written.
                var file = new PhysicalFileProvider(folder).GetFileInfo("journal.xml");
                Assert.False(file.Exists);
                Directory.CreateDirectory(folder);
                File.WriteAllText(Path.Combine(folder, "journal.xml"), "<a/>");

                // The 4 bytes of "<a/>" must be there, so the file is opened rather than replaced,
                // even though Exists was false when read.
                using (var stream = file.OpenOrCreate())
                    Assert.Equal(4, stream.Length);
            }
            finally
            {
                if (Directory.Exists(folder))
                    Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void WorkflowJournal_ActivatingAnEarlierStepForgetsTheLaterOnes()
        {
            var journal = new WorkflowJournal();
            var home = new Step("Home");
            var devices = new Step("Devices");
            var service = new Step("Service");

            journal.ActivateStep(home);
            journal.ActivateStep(devices);
            journal.ActivateStep(service);
            Assert.Equal(new[] { "Home", "Devices", "Service" }, journal.GetAllSteps().Select(s => s.Title));

            // Going back terminates the step that is left, exactly once.
            Assert.True(journal.GoBack());
            Assert.Same(devices, journal.GetActiveStep());
            Assert.Equal(1, service.Terminations);

            // Activating a step already in the journal drops every later step, which leaves
            // nothing to go back to.
            journal.ActivateStep(home);
            Assert.Equal(new[] { "Home" }, journal.GetAllSteps().Select(s => s.Title));
            Assert.False(journal.CanGoBack());

            // A step that refuses to terminate blocks the next activation. The call returns false
            // and that step stays active.
            devices.MayTerminate = false;
            journal.ActivateStep(devices);
            Assert.False(journal.ActivateStep(service));
            Assert.Same(devices, journal.GetActiveStep());
        }

        /// <summary>
        /// Test step whose termination can be refused and whose terminations are counted.
        /// </summary>
        private class Step : IWorkflowStep
        {
            public Step(string title)
            {
                Title = title;
            }

            public string Title { get; }

            public string IconResourceKey => null;

            public bool MayTerminate { get; set; } = true;

            public int Terminations { get; private set; }

            public bool CanTerminate() => MayTerminate;

            public bool CanPerform() => true;

            public void Perform()
            {
            }

            public void OnTerminated() => Terminations++;
        }
    }
}
