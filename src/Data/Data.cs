/*
 * Declares the flag, version, item-type and error enums shared by the configurator, plus the
 * IMenuConfig contract through which the device classes read and replace menus, names, IR codes
 * and shortcuts. IRMENU_VERSION and IR_ERROR contain alias members that share a numeric value, so
 * a value turned back into a name cannot tell those aliases apart.
 */
using System;
using System.Collections.Generic;
namespace IRConfigurator.Data
{
    /// <summary>
    /// Bit flags packed in one byte. ANDing with INVISIBLE_MASK (0x7F) clears only VISIBLE (0x80)
    /// and keeps the other flags, while CLEAR_MASK zeroes every flag.
    /// </summary>
    public enum MenuItemFlag : byte
    {
        INVISIBLE_MASK = 0x7F,
        CLEAR_MASK = 0x00,
        VISIBLE = 0x80,
        DIRECTORY = 0x40,
        LEARNT = 0x20,
        MACRO = 0x10,
        CODE_IN_LIB = 0x08
    }
    /// <summary>
    /// Aliases share values: IRMENU_VERSION_1 equals IRMENU_VERSION_UNSUPPORTED (1),
    /// IRMENU_VERSION_OMNI equals version 3, and GLOBAL equals version 4.
    /// </summary>
    public enum IRMENU_VERSION : byte
    {
        IRMENU_VERSION_UNSUPPORTED = 1,
        IRMENU_VERSION_2 = 2,
        IRMENU_VERSION_3 = 3,
        IRMENU_VERSION_4 = 4,
        IRMENU_VERSION_1 = 1,
        IRMENU_VERSION_OMNI = 3,
        GLOBAL = 4
    }
    public enum MenuItemType
    {
        ItemAppliance,
        ItemCategory,
        ItemMacro,
        ItemFunction
    }
    /// <summary>
    /// IR_NONE through IR_USERABORT are numbered 0 to 12, and every later member aliases one of
    /// them. Several names therefore map to the same code, for example four names to
    /// IR_STRUCTURESIZEEXCEEDED, and cannot be distinguished at run time.
    /// </summary>
    public enum IR_ERROR : byte
    {
        IR_NONE,
        IR_VERSION,
        IR_COMMS,
        IR_NOOMNI,
        IR_NOIR,
        IR_STRUCTURESIZEEXCEEDED,
        IR_INDEXSIZEEXCEEDED,
        IR_TEXTSIZEEXCEEDED,
        IR_CODESIZEEXCEEDED,
        IR_BADDATA,
        IR_DEVICECLOSED,
        IR_DEVICEBUSY,
        IR_USERABORT,
        IR_ERROR_DEVICE_NOT_FOUND = IR_NOOMNI,
        IR_ERROR_RB_FAILED = IR_COMMS,
        IR_ERROR_TYPE_NOT_SUPPORT = IR_VERSION,
        IR_ERROR_DEVICE_NOT_OPEN = IR_DEVICECLOSED,
        IR_ERROR_DEVICE_BUSY = IR_DEVICEBUSY,
        IR_ERROR_INVALID_DATA = IR_BADDATA,
        IR_INVALID_PARAM = IR_BADDATA,
        IR_ERROR_RB_ABORT = IR_USERABORT,
        IR_ERROR_MENU_OVERFLOW = IR_STRUCTURESIZEEXCEEDED,
        IR_INSUFFICIENT_SPACE = IR_STRUCTURESIZEEXCEEDED,
        IR_ERROR_IR_MENU_FULL = IR_STRUCTURESIZEEXCEEDED,
        ERROR_DATASTORE_SIZE = IR_STRUCTURESIZEEXCEEDED,
        ERROR_TEXT_AREA_SIZE = IR_TEXTSIZEEXCEEDED,
        IR_ERROR_MENU_TEXT_OVERFLOW = IR_TEXTSIZEEXCEEDED,
        IR_TOO_MANY_STRINGS = IR_INDEXSIZEEXCEEDED,
        IR_ERROR_INVALID_IRCODE = IR_NOIR
    }
    public enum IRCodeToggle
    {
        IRCodeToggle0,
        IRCodeToggle1
    }
    public interface IMenuConfig
    {
        List<string> NameList { get; }
        List<byte[]> IRCodeList { get; }
        uint MaxItemsInFolder { get; }
        /// <summary>
        /// ProntoDevice treats this as the fixed byte size of one IR code slot, so slot n begins at
        /// n times this value.
        /// </summary>
        uint MaxIRCodeSize { get; }
        IRMENU_VERSION Version { get; }
        
        IEnumerable<T> GetMenuList<T>() where T:IRMenuItem;
        IEnumerable<T> GetShortcutList<T>() where T : IRMenuItem;
        void AddMenuList(IRMenuItem item);
        void ClearMenuList();
        void AddShortcut(int index, IRMenuItem item);
        void ClearShortcut(int index);
        int MenuListCount { get; }
        int ShortcutListCount { get; }
        int LevelOf(int index);
        int LevelOf<T>(T item) where T : IRMenuItem;
        void New();
        void Deserialize(string FileName);
        void Serialize(string FileName);
        void Clear();
        void Init();
       
    }
  
}
