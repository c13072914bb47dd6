using System;
using System.Drawing;
using System.IO;

namespace Evvovik.DeviceManager.API.V1.Xray.QualityChecks
{
    /// <summary>
    /// A Builder-Pattern based abstraction for the creation of a QualityCheckReport PDF.
    /// 
    /// Implementation blueprint:
    /// 
    /// IMPORTANT NOTE: Individual design change will still occur due to CSS changes.
    /// 
    /// Headline: &lt;title&gt;: XRay Constancy test report
    /// Topline:  System PIN and Version field after the headline of the page
    /// 
    /// --------------------------------------------------------------
    /// |    Site Information:
    /// |    Device Name
    /// |    Serial Number
    /// |    Date Executed
    /// |    Sensor Name
    /// |    Sensor Sn:
    /// |    Constancy Test: Pass/Fail:
    /// |    Test On Conditions: kVp
    /// |    Test Off Conditions: mAs
    /// |    AEC Set for ---
    /// |    20 Sec Exposure Delay
    /// |    
    /// |    (--Yes if still on Page One)          
    /// |    Page Break
    /// |
    /// |    Page 2
    /// |    --X-Ray Constancy Test--
    /// |    System PIN:
    /// |    Operator Serial Number:
    /// |    Operator Name:
    /// |
    /// |    Test Results Report
    /// |    
    /// |    Sensor NameTest Results
    /// |    --------------------------------------------
    /// |    Test On Conditions:       --kV
    /// |    Test Off Conditions:   --mAs
    /// |    AEC Set to --- mAs
    /// |    20 Sec Exposure Delay
    /// |    
    /// | Reference Baseline
    /// | Baseline Mean 88.41 mAs Operator Performed Test
    /// | Manufacturer Set Baseline 20.39 mAs Operator Screen Clicking
    /// | Baseline Engineer Trimmed Operator
    /// |
    /// |    ------------------------------------------------------------
    /// |
    /// |    test Images
    /// |        Reference Battery Voltages / 16
    /// | 0.420 VDC
    /// |                   High Tolerance + 0.9 mAs
    /// | 21.29mAs
    /// |
    /// |
    /// |
    /// |                         Low Tolerance --1.13 mAs
    /// | 19.26mAs
    /// |                                AAPM Tolerance --3.44 mas
    /// | 16.95mAs
    /// |
    /// |
    /// |    Filter: Alum 0
    /// |    Reference Baseline
    /// |    19.76
    /// |    Reference X-Ray Source
    /// |    X-ray Source Temperature
    /// | 32.88
    /// |    X-ray Source Temperature After One Hour
    /// | 18.14
    /// |    Reference Battery Voltages / 16
    /// | 0.420 VDC
    /// |    ------------------------------------------------------------
    /// |
    /// |    Page Break
    /// |   X-Ray Head Image
    /// ------------------------------------------------------------
    /// </summary>
    public interface IQualityCheckPdfBuilder: IDisposable
    {
        /// <summary>
        /// Sets the actual PDF report.
        /// </summary>
        /// <param name="pdfBytes"></param>
        /// <returns></returns>
        IQualityCheckPdfBuilder SetReportPdf(byte[] pdfBytes);

        /// <summary>
        /// Sets the actual PDF report.
        /// </summary>
        /// <param name="pdfReport"></param>
        /// <returns></returns>
        IQualityCheckPdfBuilder SetReportPdf(Stream pdfReport);
        
        /// <summary>
        /// Sets the actual PDF report.
        /// </summary>
        /// <param name="pdfReport"></param>
        /// <returns></returns>
        IQualityCheckPdfBuilder SetReportPdf(IPdfDocument pdfReport);

        /// <summary>
        /// Sets the site information of the QC.
        /// </summary>
        /// <param name="siteInformation"></param>
        /// <returns></returns>
        IQualityCheckPdfBuilder SetSiteInformation(string siteInformation);

        /// <summary>
        /// Sets the device name of the QC.
        /// </summary>
        /// <param name="deviceName"></param>
        /// <returns></returns>
        IQualityCheckPdfBuilder SetDeviceName(string deviceName);

        /// <summary>
        /// Sets the device serial number of the QC.
        /// </summary>
        /// <param name="deviceSerial"></param>
        /// <returns></returns>
        IQualityCheckPdfBuilder SetDeviceSerial(string deviceSerial);

        /// <summary>
        /// Sets the sensor serial number of the QC. Like the other setters, it returns the builder
        /// so calls can be chained before Build.
        /// </summary>
        IQualityCheckPdfBuilder SetSensorSerial(string sensorSerial);

        /// <summary>
        /// Sets the execution date information of the QC.
        /// </summary>
        /// <param name="executionDate"></param>
        /// <returns></returns>
        IQualityCheckPdfBuilder SetExecutionDate(DateTime executionDate);

        /// <summary>
        /// Sets the acceptance test image.
        /// </summary>
        /// <param name="acceptanceTestImage"></param>
        /// <returns></returns>
        IQualityCheckPdfBuilder SetAcceptanceTestImage(Image acceptanceTestImage);

        /// <summary>
        /// Sets the test image stream.
        /// </summary>
        /// <param name="acceptanceTestImageStream"></param>
        /// <returns></returns>
        IQualityCheckPdfBuilder SetAcceptanceTestImage(Stream acceptanceTestImageStream);

        /// <summary>
        /// Sets the contancy test image stream
        /// </summary>
        /// <param name="constancyTestImage"></param>
        /// <returns></returns>
        IQualityCheckPdfBuilder SetConstancyTestImage(Stream constancyTestImage);

        /// <summary>
        /// Sets the contancy test image
        /// </summary>
        /// <param name="constancyTestImage"></param>
        /// <returns></returns>
        IQualityCheckPdfBuilder SetConstancyTestImage(Image constancyTestImage);

        /// <summary>
        /// Considering an arbitrary number of additional processed images stored in the ResultData as serialized MemoryStreams.
        /// </summary>
        /// <param name="imageStream">The processed image.</param>
        /// <returns></returns>
        IQualityCheckPdfBuilder AppendAdditionalImage(Stream imageStream);

        /// <summary>
        /// Builds the QCs PDF report.
        /// </summary>
        /// <returns></returns>
        IPdfDocument Build();

        /// <summary>
        /// Resets the builder.
        /// </summary>
        void Reset();
    }
}
