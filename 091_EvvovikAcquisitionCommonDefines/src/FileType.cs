using System;

namespace Evvovik.Acquisition.Common.Defines
{
  /**
 * @brief   Kind of file types                    
 */
  [Serializable]
  public enum FileType
  {
    /*! this is the invalid type */
    FILE_TYPE_UNKNOWN = 0,              
    /*! contents is calibration data*/
    FILE_TYPE_CALIBDATA,                
    /*! content is raw image data*/
    FILE_TYPE_RAWIMAGEDATA,             
    /*! content is device specific data (data from eeprom, puc version, etc) */          
    FILE_TYPE_DEVICEDATA,               

    /*! begin of recording, opens an instance for exposure data*/
    FILE_TYPE_RECORDINGDATA_BEGINV1 = 100,      

    /*! begin of recording ;opens an instance for exposure data */
    FILE_TYPE_RECORDINGDATA_BEGINV2,    

    /*! end of recording, close instance for exposure data */
    FILE_TYPE_RECORDINGDATA_END,        
    /*! trackdata metadata*/
    FILE_TYPE_TRACKDATA,                
    /*! corrected raw image data, content is unprocessed but corrected image data*/
    FILE_TYPE_CORRECTEDRAWIMAGEDATA,    
    /*! processes (flat field corrected, gap corrected, etc)image data */
    FILE_TYPE_PROCESSEDIMAGEDATA,       
    /*! 8bit or 16bit volume data blocks as slice planes */
    FILE_TYPE_VOLUMEDATABLOB,            
    /*! 8bit or 16bit volume data blocks as slice planes */ 
    FILE_TYPE_VOLUMESLICE,         
    /*! device firmware to be processed by the device */
    FILE_TYPE_DEVICEPROGRAM,           
    /*! content is an image for previewing*/                
    FILE_TYPE_PREVIEWIMAGE,             
    /*! projection data; raw data created by 3D */
    FILE_TYPE_PROJECTION,               
    /*! volume meta data */
    FILE_TYPE_VOLUMEMETADATA,       
    /*! exposure data from service calibration */            
    FILE_TYPE_SERVICE_EXPOSURE,         
    /*! results from service calibration */
    FILE_TYPE_SERVICE_RESULT,           
    /*! exposure data from acceptance calibration */
    FILE_TYPE_ACCEPTANCE_EXPOSURE,      
    /*! results from acceptance calibration */
    FILE_TYPE_ACCEPTANCE_RESULT,        
    /*! exposure data from constancy calibration */
    FILE_TYPE_CONSTANCY_EXPOSURE,        
    /*! results from constancy calibration */
    FILE_TYPE_CONSTANCY_RESULT,

    /// <summary>
    /// Implicit values continue after CONSTANCY_RESULT. The recording block starts at 100, so
    /// APKP_PREREQ is 121 and VIA_RESULT is 126. Insert new types only before BYTE_ARRAY, which is
    /// fixed at 999.
    /// </summary>
    FILE_TYPE_APKP_PREREQ,              /*!< prerequiste data from APKP checks  */
    FILE_TYPE_DICOM,                    /*!< DICOM images - used for writing  */
    FILE_TYPE_PAN_PRECALC,              /*!< Pan pre-calculated images */
    FILE_TYPE_VOLUMESLICE_ROTATED,      /*!< 8bit or 16bit volume data blocks as slice planes with polar coordinates */
    FILE_TYPE_VOLUMESLICE_TIFF,         /*!< 8bit or 16bit volume data blocks as slice planes with polar coordinates */
    FILE_TYPE_VIA_RESULT,               /*!< result data obtained from VIA Acceptance */
    FILE_TYPE_BYTE_ARRAY = 999          /*!< array of byte@}     */
  }
}
