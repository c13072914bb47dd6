using Evvovik.Acquisition.Localization;
using Evvovik.Acquisition.Localization.Properties;
using Xunit;

namespace Acquisition.Tests
{
    public class LocalizationTests
    {
        [Fact]
        public void LanguageManager_DefaultCulture_GivesEnglishTexts()
        {
            var manager = LanguageManager.getInstance();

            // 1033 is the LCID of en-US. The English texts below are expected only under that
            // default culture.
            Assert.Equal(1033, manager.GetCurrentLanguage().LCID);
            Assert.Equal("The import into Sidexis failed.", ErrorMessageResources.ERR_SDX_IMPORT_FAILED);
            Assert.Equal("Ready for exposure.", GeneralMessageResources.MSG_STATUS_READY_FOR_EXPOSURE);
            Assert.Equal("Program P10A", MediaBaseDescriptorResources.VerboseName_P10A);
        }
    }
}
