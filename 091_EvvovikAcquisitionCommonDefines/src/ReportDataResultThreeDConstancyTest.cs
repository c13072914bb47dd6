/*
 * Concrete 3D constancy report. The constructor sets version 2.0, THREED_CONSTANCY and a footer,
 * and its measurements start with IsAcceptance false.
 */
using System;
using System.Xml.Serialization;
using Evvovik.Acquisition.Common.Defines.Interfaces;

namespace Evvovik.Acquisition.Common.Defines
{
  [Serializable]
  public class ReportDataResultThreeDConstancyTest : ReportDataResult
  {
    public ReportDataResultThreeDConstancyTest()
      : base()
    {
      Version = 2.0;
      ReportType = ReportTypes.THREED_CONSTANCY;
      Footer = new ReportFooter();
    }

    public Xray3DMeasurements Measurements = new Xray3DMeasurements { IsAcceptance = false };
  }
}
