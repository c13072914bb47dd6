/*
 * Concrete 2D constancy report. The constructor sets version 2.0, TWOD_CONSTANCY and a footer, and
 * its measurements start with IsAcceptance false.
 */
using System;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines.Interfaces;

namespace Evvovik.Acquisition.Common.Defines
{
  [Serializable]
  public class ReportDataResultTwoDConstancyTest : ReportDataResult
  {
    public ReportDataResultTwoDConstancyTest()
      : base()
    {
      Version = 2.0;
      ReportType = ReportTypes.TWOD_CONSTANCY;
      Footer = new ReportFooter();
    }

    public Xray2DMeasurements Measurements = new Xray2DMeasurements { IsAcceptance = false };

  }

}
