/*
 * Pairs a report identifier with a ReportDataType value. With only the implicit parameterless
 * constructor, both start at their type defaults and are filled through the setters.
 */
using System;
using VelnoLin.Api.DeviceService.V4.Types;

namespace App.Reports.Summaries
{
    public class ReportSummary
    {
        private Guid id;
        private ReportDataType dataType;

        public Guid Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        public ReportDataType DataType
        {
            get
            {
                return dataType;
            }
            set
            {
                dataType = value;
            }
        }
    }
}
