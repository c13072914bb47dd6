using System;
using System.Linq;

using NLog;
using NLog.Common;
using NLog.Config;
using NLog.Layouts;

namespace Evvovik.DPEvaluation.Common.Logging
{
    /// <summary>
    /// Registered under this name so NLog configuration can refer to it as a layout. Output is
    /// pipe-separated so a spreadsheet can split it into columns.
    /// </summary>
    [Layout("PhobosLayout")]
    public class PhobosLayout : Layout
    {
        protected override string GetFormattedMessage(LogEventInfo logEvent)
        {
            try
            {
                // add utc time to string
                var timestampUtc = logEvent.TimeStamp.ToUniversalTime().ToString("dd.MM.yyyy HH:mm:ss");

                // add type of message
                var type = logEvent.Level.Name;

                // add name of logger
                var loggerName = logEvent.LoggerName;

                // add quotation marks to actual message if needed
                string message;
                // A message that already contains a quote is left as it is and not wrapped, so
                // embedded quotes are not escaped.
                if (!logEvent.FormattedMessage.Contains("\""))
                    message = "\"" + logEvent.FormattedMessage + "\"";
                else
                {
                    message = logEvent.FormattedMessage;
                }

                // sufficient number of chars '|' to have at least one empty cell in Excel
                string separators = string.Empty;
                // Pipes inside the message count toward the six, so a message with six or more
                // pipes gets no padding.
                int countSeparators = 6;
                int currentCountSeparators  = message.Count(@char => @char == '|');

                // insert separators if needed
                if (currentCountSeparators < countSeparators)
                    separators = new String('|', countSeparators - currentCountSeparators);

                return timestampUtc + "|" + type + "|" + loggerName + "|" + message + separators;
            }
            catch
            {
                // On any formatting failure the raw message is logged without timestamp, level or
                // logger name.
                return logEvent.Message;
            }
        }
    }
}
