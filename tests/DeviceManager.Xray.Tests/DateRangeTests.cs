using System;
using Evvovik.DeviceManager.Internal.XrayModule.ReportListNew.DateRangeSelector;
using Xunit;

namespace DeviceManager.Xray.Tests
{
    public class DateRangeTests
    {
        [Fact]
        public void CustomRange_SelectsWholeDaysFromFirstToLast()
        {
            // From is cut to midnight of the first day and To is raised to the last whole second
            // of the last day, so the time of day never narrows the range.
            var range = new RangeCustom(new DateTime(2024, 2, 28, 15, 30, 0), new DateTime(2024, 3, 1, 8, 0, 0));

            Assert.Equal(new DateTime(2024, 2, 28), range.From);
            Assert.Equal(new DateTime(2024, 3, 1, 23, 59, 59), range.To);
        }
    }
}
