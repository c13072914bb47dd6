/*
 * List of report results serialized under the root element ReportDataList.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Evvovik.Acquisition.Common.Defines
{
  [Serializable]
  [XmlRoot("ReportDataList")]
  public class ReportDetailsList : List<ReportDataResult>
  {
  }
}
