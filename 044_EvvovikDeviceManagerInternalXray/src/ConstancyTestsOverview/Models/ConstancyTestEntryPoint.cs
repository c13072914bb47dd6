using Evvovik.DeviceManager.API.V1.Xray.QualityChecks;
using Evvovik.DeviceManager.API.V1.Xray.Types.DeviceService;
using Evvovik.DeviceManager.Common.Tools.Mvvm;
using System;
using Resources = Evvovik.DeviceManager.XrayModule.Resources;

namespace Evvovik.DeviceManager.Internal.XrayModule.ConstancyTestsOverview.Models
{
    public class ConstancyTestEntryPoint : BindableBase
    {
        /// <summary>
        /// Quality Check Standard
        /// </summary>
        public AcceptanceQualityCheckInfo AcceptanceQualityCheck { get; set; }

        /// <summary>
        /// Resource Key to icon
        /// </summary>
        public string IconResourceKey { get; set; }

        /// <summary>
        /// The overall constancy test interval in human-readable format, e.g. "Every 3 months".
        /// </summary>
        public string Interval { get; set; }

        /// <summary>
        /// Name of a dental X-ray / gamma camera sensor
        /// </summary>
        public string SensorName { get; set; }

        /// <summary>
        /// Tooltip text of the interval property
        /// </summary>
        public string IntervalTooltip { get; set; }

        /// <summary>
        /// When the contancy test was last executed on this sensor (local time).
        /// </summary>
        public DateTime LastExecuted { get; set; }

        /// <summary>
        /// Human readable representation of the last time the test was executed
        /// </summary>
        public string LastExecutedString => TimeAgo(LastExecuted);

        /// <summary>
        /// Date of last execution in dd.mm.yyyy HH:mm format
        /// </summary>
        /// <remarks>required for the hidden column that's used for sorting purpose only</remarks>
        public string LastExecutedTooltip { get; set; }

        /// <summary>
        /// Callback for triggering a constancy test
        /// </summary>
        public Action<AcceptanceQualityCheckInfo> OnClick { get; set; }

        /// <summary>
        /// Is this entry point marked as overdue?
        /// </summary>
        public bool IsOverdue { get; set; }

        /// <summary>
        /// Shows a warning icon if true
        /// </summary>
        public bool ShowOverdueWarningIcon { get; set; }

        /// <summary>
        /// Needs this constancy test to be performed in servicemode
        /// </summary>
        public bool RequiresServiceMode { get; set; }

        /// <summary>
        /// Automation Id used for locating the button in UI automation tests
        /// </summary>
        public string AutomationId { get; set; }

        /// <summary>
        /// Passed as the argument to the workflow step when the test is started.
        /// </summary>
        public ConstancyTestSensorViewModel Origin { get; set; }

        /// <summary>
        /// Obsolete: Is this the sensor which has longest not been checked?
        /// <para>(Used for highlighting the row in UI)</para>
        /// </summary>
        [Obsolete("This property is no longer used in the UI.")]
        public bool IsLongestNotExecuted { get; set; }

        /// <summary>
        /// Obsolete
        /// </summary>
        [Obsolete("This property is no longer used in the UI.")]
        public bool MarkLongestNotExecuted { get; set; }

        public override string ToString()
        {
            // Used in the start-of-workflow log message.
            return $"{SensorName} | {Interval} | {LastExecuted}";
        }

        /// <summary>
        /// Only DateTime.MinValue means "never". LastExecuted is compared against DateTime.Now, so
        /// it must be local time, and a future date yields a negative span that falls into the
        /// seconds case.
        /// </summary>
        public static string TimeAgo(DateTime dateTime)
        {
            if (dateTime == DateTime.MinValue)
            {
                return Resources.Properties.Resources.ConstancyTestOverview_Never;
            }

            // today | yesterday | x days ago | this month | last month | x months ago | this year | last year | x years ago

            var text = string.Empty;
            var timeSpan = DateTime.Now.Subtract(dateTime);
            if (timeSpan <= TimeSpan.FromSeconds(60))
            {
                text = Resources.Properties.Resources.TimeSpan_Seconds;
            }
            else if (timeSpan <= TimeSpan.FromMinutes(60))
            {
                // Uses the Minutes component rather than the total; at exactly 60 minutes it is 0,
                // which gives the single-minute text.
                text = timeSpan.Minutes > 1 ?
                       string.Format(Resources.Properties.Resources.TimeSpan_Minutes, timeSpan.Minutes) :
                       Resources.Properties.Resources.TimeSpan_Minute;
            }
            else if (timeSpan <= TimeSpan.FromHours(24))
            {
                text = timeSpan.Hours > 1 ?
                       string.Format(Resources.Properties.Resources.TimeSpan_Hours, timeSpan.Hours) :
                       Resources.Properties.Resources.TimeSpan_Hour;
            }
            else if (timeSpan <= TimeSpan.FromDays(30))
            {
                // One day gives "yesterday"; 2 to 30 days gives the count.
                text = timeSpan.Days > 1 ?
                       string.Format(Resources.Properties.Resources.Timespan_Days, timeSpan.Days) :
                       Resources.Properties.Resources.Timepan_Yesterday;
            }
            else if (timeSpan <= TimeSpan.FromDays(365))
            {
                // Months are approximated as 30 days. For example, 75 days gives 75/30 = 2 months,
                // while 31 to 59 days gives one month.
                text = timeSpan.Days > 30 && timeSpan.Days / 30 > 1 ?    // even after updating lib referances this was broken. so do some extra checks...
                       string.Format(Resources.Properties.Resources.Timespan_Months, timeSpan.Days / 30) :
                       Resources.Properties.Resources.Timespan_Month;
            }
            else
            {
                // Integer division, so 729 days is still 1 year. At exactly 365 days, Days is not
                // greater than 365, so this branch is unreachable for that value.
                text = timeSpan.Days > 365 ?
                       string.Format(Resources.Properties.Resources.Timespan_Years, timeSpan.Days / 365) :
                       Resources.Properties.Resources.Timespan_Year;
            }

            return text;
        }
    }
}
