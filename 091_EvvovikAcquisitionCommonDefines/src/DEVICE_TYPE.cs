namespace Evvovik.Acquisition.Common.Defines
{
    /**
     *  @brief Hardware type (except Evvovik_PC)
     *  KAP3 xchange mode supports qtype>0 -->qtype=0 means a non existent kap3
     *  Xchange mode supports only variations of xab (i.e. IO/OP/TO/TS and OPg/OPc)
     */
    public enum DEVICE_TYPE
    {
        /*! 0  A nonexistent kap3*/
        DEVICE_TYPE_NOT_AVAILABLE = 0,   

        /*! 0  mode: xab from LH, CC, DC*/
        DEVICE_TYPE_XAB_TYP_NO_EXT = 0,  

        /*! 1  xab with IO-ext*/
        DEVICE_TYPE_XAB_TYP_IO,         

        /*! 2  xab with OP-ext*/
        DEVICE_TYPE_XAB_TYP_OP,     

        /*! 3  xab with TO-ext*/
        DEVICE_TYPE_XAB_TYP_TO,        

        /*! 4  xab with TS-ext*/
        DEVICE_TYPE_XAB_TYP_TS,    

        /*! 5  OPg = OP XG*/
        DEVICE_TYPE_OP_XG, 

        /*! 6  OPc with XG stack --> just as dummy for detecting error states*/
        DEVICE_TYPE_OP_CB, 
            
        /*! 7 IO3, USB*/
        DEVICE_TYPE_IO3_USB,

        /*! 8 IO3, Ethernet*/
        DEVICE_TYPE_IO3_ETH,

        /*! 9 OP XG Schick*/
        DEVICE_TYPE_OP_XG_SCHICK,

        /*! 10 OP XG 3D*/
        DEVICE_TYPE_OP_XG_3D,

        /*! 11 OP SL*/
        DEVICE_TYPE_OP_SL,

        /*! 12 OP S*/
        DEVICE_TYPE_OP_S,

        /* 13 OP AXeos */
        DEVICE_TYPE_AXEOS,

        /* 13 ORTHOPHOS SLV */
        DEVICE_TYPE_OP_SLV = 13,
      
        /*! 14 OP E*/
        DEVICE_TYPE_OP_E,
			
		/*! 15 EO10 system*/
        DEVICE_TYPE_EO10,

        EO_2D_TYPE,
        EO_3D_TYPE,
        DT_INTRAORAL,
        DT_PANORAMIC,
        XIO,
        ORTHOPHOS_750_PLUS,
        ORTHOPHOS_XG_Plus,

        /*! A kap that cannot be identified*/
        DEVICE_TYPE_NONE= 0xFFFFFFF

    }
}
