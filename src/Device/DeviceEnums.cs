/*
 * Defines the status and error enums used by the device layer; members without an explicit value
 * are numbered from 0 in declaration order.
 */
using IRConfigurator.Data;
namespace IRConfigurator.Device
{
    public enum ODI_CLASS
    {
        ODI_CLASS_E2,

        ODI_CLASS_PORT,
        ODI_CLASS_RAM,
        ODI_CLASS_ROM,
        ODI_CLASS_ADC,
        ODI_CLASS_SLOT,
        ODI_CLASS_EVENT,
        ODI_CLASS_SENTINEL
    }
    public enum CONNECTION_STATUS
    {
        CS_NO_CONNECTION,
        CS_UNSUPPORTED,
        CS_OMNI,
        CS_JSM
    }
    public enum CXTN_STATUS
    {
        CXTN_NONE,
        CXTN_DONGLE,
        CXTN_CAN,
        CXTN_RNET,
        CXTN_UPLOAD,
        CXTN_DOWNLOAD,
        CXTN_BAD_FW,
        CXTN_INIT
    }

    /// <summary>
    /// ProntoDevice treats any ParamRead result other than RB_NONE as a communications failure.
    /// RB_ERROR_NONE is an alias of RB_NONE, value 0.
    /// </summary>
    public enum RB_ERROR
    {
        RB_NONE,
        RB_COMMS,
        RB_NO_REP,
        RB_REP_TAKEN,
        RB_ABORT,
        RB_SEG_ERR,
        RB_INV_NODE,
        RB_INV_PARM,
        RB_CANCELLED,
        RB_FILESLOT,
        RB_FILEVER,
        RB_SLOTWRITE,
        RB_SLOTSIZE,
        RB_SLOTLOC,
        RB_SIZE_BIG,
        RB_UNSUP_VER,
        RB_UNKNOWN,
        RB_SEG_REJ,
        RB_SEG_SIZE,
        RB_CHKSUM,
        RB_LASTSEG,
        RB_CANMNGR,
        RB_REPREF,
        RB_REPREL,
        RB_DNG_COMS,
        RB_CSM_BUSY,
        RB_ALLOC,
        RB_REFCONF,
        RB_DIFF_SIZE,
        RB_LOG_EMPTY,
        RB_NO_REPSRV,
        RB_TRNSFR_CD,
        RB_TRNSFR_SZ,
        RB_SEG_BUSY,
        RB_FILETYP,
        RB_PRODID,
        RB_INVALID_SYSTEM,/* 36 - no compatible system detected */
        RB_NO_CONNECTION,
        RB_INVALID_SIZE,   /* 38 - service too big or too small */
        RB_ERROR_NONE = RB_NONE
    }

    /// <summary>
    /// ProntoDevice reports RW_READY with the byte total of the next phase, then RW_DONE or
    /// RW_ERROR with 0.
    /// </summary>
    public enum DeviceRWStatus
    {
        RW_READY,
        RW_BUSY,
        RW_DONE,
        RW_ERROR
    }
    /// <summary>
    /// ProntoDevice raises the READ_ and WRITE_ phases in declaration order and ends with READ_OK
    /// or WRITE_OK only when the whole transfer succeeds. READ_IRCODE and WRITE_IRCODE are skipped
    /// when there are no IR codes.
    /// </summary>
    public enum DeviceStatus
    {
        CONNECTED,
        SEARCHING,
        DISCONNECTED,
        READ_STRUCTURE,
        READ_INDEX,
        READ_TEXT,
        READ_IRCODE,
        WRITE_STRUCTURE,
        WRITE_INDEX,
        WRITE_TEXT,
        WRITE_IRCODE,
        READ_OK,
        WRITE_OK
    }
}
