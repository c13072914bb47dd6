/*
 * Collects short-name strings in the nested static ShortNames class, reached as
 * MediaBaseDescriptorDefines.ShortNames.SHORT_NAME_X. Every value equals its constant's name
 * without the SHORT_NAME_ prefix. Because they are const, the literal is built into each calling
 * assembly, so changing a value reaches a caller only after that caller is rebuilt.
 */
namespace Evvovik.Acquisition.Common.Defines.Media
{
    public static class MediaBaseDescriptorDefines
    {
        /// <summary>
        /// Static, so it holds only these constants and cannot be instantiated.
        /// </summary>
        public static class ShortNames
        {
            /// <summary>
            /// P1, P10 and P2 each come with A- and C-suffixed variants.
            /// </summary>
            public const string SHORT_NAME_P1 = "P1"; 
            public const string SHORT_NAME_P1A = "P1A";
            public const string SHORT_NAME_P1C = "P1C";
            
            public const string SHORT_NAME_P10 = "P10";
            public const string SHORT_NAME_P10A = "P10A";
            public const string SHORT_NAME_P10C = "P10C";

            public const string SHORT_NAME_P2  = "P2";  
            public const string SHORT_NAME_P2A = "P2A"; 
            public const string SHORT_NAME_P2C = "P2C";

            /// <summary>
            /// P12, BW1 and BW2 have no A or C variants.
            /// </summary>
            public const string SHORT_NAME_P12 =  "P12";
            public const string SHORT_NAME_BW1 =  "BW1";
            public const string SHORT_NAME_BW2 =  "BW2";

            /// <summary>
            /// TM1A1 and TM2A1 are the only TM names containing a letter.
            /// </summary>
            public const string SHORT_NAME_TM11  = "TM11";
            public const string SHORT_NAME_TM1A1 = "TM1A1";
            public const string SHORT_NAME_TM21  = "TM21";
            public const string SHORT_NAME_TM2A1 = "TM2A1";
            public const string SHORT_NAME_TM3   = "TM3";
            public const string SHORT_NAME_TM4   = "TM4";
            public const string SHORT_NAME_TM5   = "TM5";
            public const string SHORT_NAME_TM6   = "TM6";

            public const string SHORT_NAME_S1    = "S1";   
            public const string SHORT_NAME_S2    = "S2"; 
            public const string SHORT_NAME_S3    = "S3"; 
            public const string SHORT_NAME_S4    = "S4"; 

            public const string SHORT_NAME_MS1  = "MS1";

            public const string SHORT_NAME_C1   = "C1";  
            public const string SHORT_NAME_C2   = "C2";  
            public const string SHORT_NAME_C3   = "C3";  
            public const string SHORT_NAME_C4   = "C4";
            /// <summary>
            /// C3F is the only C name with a letter suffix.
            /// </summary>
            public const string SHORT_NAME_C3F  = "C3F"; 

            public const string SHORT_NAME_VO1  = "VO1";
            public const string SHORT_NAME_VO2  = "VO2";
            public const string SHORT_NAME_VO3  = "VO3";
            public const string SHORT_NAME_VO4  = "VO4";
            public const string SHORT_NAME_VO5  = "VO5";
            public const string SHORT_NAME_VO6  = "VO6";
            /// <summary>
            /// VOG is the only VO name without a digit.
            /// </summary>
            public const string SHORT_NAME_VOG  = "VOG";
        }
    }
}
