/*
 * Drives an Omni-type device whose menu memory is split into structure, sequence, text index,
 * text, IR code and shortcut blocks. Open reads parameter words that give each block's start
 * address, derives block sizes from the gaps between consecutive starts, and builds one E2Mem
 * object per block; Close drops them. ReadConfig pulls the blocks into memory, assembles the menu
 * items and their IR codes, and replaces the config's menu and shortcut lists only after it
 * succeeds. WriteConfig loads the config into the blocks and writes them back. Every transfer runs
 * with Busy set, which pauses the base class's connection monitor.
 */
using System;
using IRConfigurator.Data;
using IRConfigurator.Omni;
using System.Windows.Forms;
using System.Collections.Generic;

namespace IRConfigurator.Device
{
    public class OmniDevice : IRDevice
    {
        #region Variable

        /// <summary>
        /// This is the object the base class holds as IMenuConfig; the cast in the constructor
        /// throws if a different config type is passed.
        /// </summary>
        private OmniMenuConfig config;
        private OmniMenuStructure menuStructure;
        private OmniTextIndex menuIndex;
        private OmniTextTable menuText;
        private OmniIRCodeTable menuIRCode;
        private OmniShortcutTable menuShortcut;        
        #endregion

        #region Property

        #endregion

        public OmniDevice(IMenuConfig _config)
            : base(_config)
        {
            config = (OmniMenuConfig)_config;
        }

        #region Public
        /// <summary>
        /// base.Close throws while busy, before any block is dropped. Once the device is closed,
        /// the blocks have to be rebuilt by Open.
        /// </summary>
        public override void Close()
        {
            base.Close();

            menuStructure = null;
            menuIndex = null;
            menuText = null;
            menuIRCode = null;
            menuShortcut = null;                   
        }

        public override void Open()
        {
            // Calling Open on a device that is already open returns without rereading, so picking
            // up a changed layout takes a Close first.
            if (!IsConnected)
                throw new IRException(IR_ERROR.IR_ERROR_DEVICE_NOT_FOUND);
            else if (IsOpen)
                return;
            try
            {
                // Pauses the connection monitor so that its driver calls do not interleave with
                // these parameter reads.
                Busy = true;
                uint rdVal = 0;
                if (RB_ERROR.RB_ERROR_NONE != DeviceDriver.ParamRead(NodeID, IR_VERSION, out rdVal))
                    throw new IRException(IR_ERROR.IR_ERROR_RB_FAILED);
                if ((byte)rdVal <= (byte)IRMENU_VERSION.IRMENU_VERSION_1 || (byte)rdVal > (byte)IRMENU_VERSION.IRMENU_VERSION_3)
                    throw new IRException(IR_ERROR.IR_ERROR_TYPE_NOT_SUPPORT);
                    
                // After the version check, the remaining three bytes are taken by shifting 8 bits
                // at a time: text size, then text index count, then IR count.
                currentVersion = (IRMENU_VERSION)(byte)rdVal;
                rdVal >>= 8;
                byte textSize = (byte)rdVal;
                rdVal >>= 8;
                byte textIndexNo = (byte)rdVal;
                rdVal >>= 8;
                byte irNo = (byte)rdVal;
                ushort indexTableStart = 0, irCodeTableStart = 0, textTableStart = 0, shortcutTableStart = 0, menuStructureStart = 0, sequenceStructureStart = 0;
                ushort stringTableSize = 0, textTableSize = 0, irCodeTableSize = 0, shortcutTableSize = 0, menuStructureSize = 0;
                byte sequenceStructureNo = 0;
                //IR Menu Structure
                if (RB_ERROR.RB_ERROR_NONE != DeviceDriver.ParamRead(NodeID, STRUCT_INDEX_ADDR, out rdVal))
                    throw new IRException(IR_ERROR.IR_ERROR_RB_FAILED);
                // The low 16 bits give the start of the menu structure and the high 16 bits the
                // start of the text index table, and the structure fills the gap between them:
                // starts 0x0100 and 0x0400 give 0x0300 bytes.
                menuStructureStart = (ushort)rdVal;
                rdVal >>= 16;
                indexTableStart = (ushort)rdVal;
                menuStructureSize = (ushort)((ushort)rdVal - menuStructureStart);
                //IR Text and Text
                if (RB_ERROR.RB_ERROR_NONE != DeviceDriver.ParamRead(NodeID, STRING_CODES_ADDR, out rdVal))
                    throw new IRException(IR_ERROR.IR_ERROR_RB_FAILED);
                // The low half of this word starts the text table, which bounds the index table
                // before it; the high half starts the IR code table, which bounds the text table.
                stringTableSize = (ushort)((ushort)rdVal - indexTableStart);
                textTableStart = (ushort)rdVal;
                rdVal >>= 16;
                irCodeTableStart = (ushort)rdVal;
                textTableSize = (ushort)((ushort)rdVal - textTableStart);
                
                //IR Code and Shortcut Array
                if (RB_ERROR.RB_ERROR_NONE != DeviceDriver.ParamRead(NodeID, ASSIGN_FUNCS, out rdVal))
                    throw new IRException(IR_ERROR.IR_ERROR_RB_FAILED);
                // The low half starts the shortcut table and bounds the IR code table; the next
                // byte up gives the shortcut table's size.
                irCodeTableSize = (ushort)((ushort)rdVal - irCodeTableStart);
                shortcutTableStart = (ushort)rdVal;
                rdVal >>= 16;
                shortcutTableSize = (byte)rdVal;

                // Version 3 reports where the sequence block starts, while version 2 places it
                // right after the shortcut table; both use 150 entries.
                if (currentVersion > IRMENU_VERSION.IRMENU_VERSION_2)
                {
                    if (RB_ERROR.RB_ERROR_NONE != DeviceDriver.ParamRead(NodeID, SEQUENCE_INDEX_ADDR, out rdVal))
                        throw new IRException(IR_ERROR.IR_ERROR_RB_FAILED);
                    sequenceStructureStart = ((ushort)rdVal);
                    sequenceStructureNo = 150;
                }
                else
                {
                    sequenceStructureStart = (ushort)(shortcutTableStart + shortcutTableSize);
                    sequenceStructureNo = 150;
                }
                
                menuStructure = new OmniMenuStructure(menuStructureStart, sequenceStructureStart, menuStructureSize, textSize, sequenceStructureNo);
                menuIndex = new OmniTextIndex(indexTableStart, stringTableSize, textIndexNo);
                menuText = new OmniTextTable(textTableStart, textTableSize, irNo);
                menuIRCode = new OmniIRCodeTable(irCodeTableStart, irCodeTableSize);
                menuShortcut = new OmniShortcutTable(shortcutTableStart, shortcutTableSize);

                base.Open();
            }
            catch (IRException ex)
            {
                // Only IRException is caught, and it is rethrown. The finally clears Busy for any
                // exception, which restarts the monitor.
                throw ex;
            }
            finally
            {
                Busy = false;
            }
        }

        public override void ReadConfig()
        {
            if (!IsOpen)
                throw new IRException(IR_ERROR.IR_ERROR_DEVICE_NOT_OPEN);
            else if (Busy)
                throw new IRException(IR_ERROR.IR_ERROR_DEVICE_BUSY);

            List<OmniMenuItem> tmpMenuItemList;
            try
            {
                Busy = true;
                List<TextIndex> textIndexList;
                List<string> nameList;
                // 1 for version 3 and 0 for version 2, so the sequence block counts toward
                // progress only when it is actually read.
                int seqMenuExists = currentVersion > IRMENU_VERSION.IRMENU_VERSION_2 ? 1 : 0;
                uint totalSize = (uint)(menuStructure.Size + menuStructure.SequenceMenu.Size * seqMenuExists + menuIndex.Size + menuText.Size + menuShortcut.Size);
                OnRWProgressed(new RWProgressEventArgs(DeviceRWStatus.RW_READY, totalSize));
                OnStatusUpdate(new DeviceStatusArgs(DeviceStatus.READ_STRUCTURE));
                // Version 3 brackets the read with READ_BEGIN and ACCESS_FINISHED; version 2 sends
                // neither.
                if (currentVersion > IRMENU_VERSION.IRMENU_VERSION_2)
                    DeviceDriver.ParamWrite(NodeID, READ_BEGIN, 0);
                Read(menuStructure, menuStructure.StartAddr, menuStructure.Size);
                // Cleared before the conditional read, so a version 2 device yields an empty
                // sequence menu and not entries left over in the buffer.
                menuStructure.SequenceMenu.ClearContent();
                if (currentVersion > IRMENU_VERSION.IRMENU_VERSION_2)
                    Read(menuStructure.SequenceMenu, menuStructure.SequenceMenu.StartAddr, menuStructure.SequenceMenu.Size);

                OnStatusUpdate(new DeviceStatusArgs(DeviceStatus.READ_INDEX));
                Read(menuIndex, menuIndex.StartAddr, menuIndex.Size);

                OnStatusUpdate(new DeviceStatusArgs(DeviceStatus.READ_TEXT));
                Read(menuText, menuText.StartAddr, menuText.Size);
                
                // Names are resolved in order: the index list locates strings in the text block,
                // and each item's TextIndex picks from the resulting names, with 0xff leaving the
                // name unset.
                textIndexList = menuIndex.GetTextIndexList();
                if (textIndexList == null)
                    throw new IRException(IR_ERROR.IR_ERROR_INVALID_DATA);
                nameList = menuText.GetTextList(textIndexList);
                if (nameList == null)
                    throw new IRException(IR_ERROR.IR_ERROR_INVALID_DATA);
                tmpMenuItemList = menuStructure.GetMenuList();
                if (tmpMenuItemList == null)
                    throw new IRException(IR_ERROR.IR_ERROR_INVALID_DATA);
                
                int cnt = 0;
                foreach (OmniMenuItem item in tmpMenuItemList)
                {
                    if (item.TextIndex != 0xff)
                        item.Name = nameList[item.TextIndex];
                    // Counts the items whose IR code will be read, to size the second progress
                    // phase.
                    if (item.IsCompleted && item.ItemType == MenuItemType.ItemFunction)
                        cnt++;
                }

                Read(menuShortcut, menuShortcut.StartAddr, menuShortcut.Size);

                if (cnt > 0)
                {
                    OnRWProgressed(new RWProgressEventArgs(DeviceRWStatus.RW_READY, (uint)(cnt * config.MaxIRCodeSize)));
                    OnStatusUpdate(new DeviceStatusArgs(DeviceStatus.READ_IRCODE));
                    foreach (OmniMenuItem item in tmpMenuItemList)
                    {
                        if (item.IsCompleted && item.ItemType == MenuItemType.ItemFunction)
                        {
                            // Each code is read on its own at OpCodeIndex times MaxIRCodeSize.
                            // Because Read places bytes by address, the copy below takes them from
                            // the same offset in Data; with a 100-byte code size, OpCodeIndex 3
                            // reads StartAddr+300 into Data[300].
                            uint addr = menuIRCode.StartAddr + item.OpCodeIndex * config.MaxIRCodeSize;
                            Read(menuIRCode, addr, config.MaxIRCodeSize);
                            byte[] code = new byte[config.MaxIRCodeSize];
                            Array.Copy(menuIRCode.Data, item.OpCodeIndex * config.MaxIRCodeSize, code, 0, config.MaxIRCodeSize);
                            // A code whose first byte is zero clears the item's IR code instead of
                            // adding one.
                            if (code[0] == 0)
                            {
                                item.ClearIRCode();
                            }
                            else
                            {
                                item.AddIRCode(code, item.IsCodeInLibrary);
                            }
                        }
                    }
                }
                if (currentVersion > IRMENU_VERSION.IRMENU_VERSION_2)
                    DeviceDriver.ParamWrite(NodeID, ACCESS_FINISHED, 0);
                OnRWProgressed(new RWProgressEventArgs(DeviceRWStatus.RW_DONE, 0));
            }
            catch (IRException ex)
            {
                // A failed read ends the access session that READ_BEGIN opened.
                if (currentVersion > IRMENU_VERSION.IRMENU_VERSION_2)
                    DeviceDriver.ParamWrite(NodeID, ACCESS_FINISHED, 0);
                OnRWProgressed(new RWProgressEventArgs(DeviceRWStatus.RW_ERROR, 0));
                throw ex;
            }
            finally
            {
                Busy = false;
            }
            // Reached only after a successful read, so a failed read leaves the config lists as
            // they were.
            config.MenuList.Clear();
            config.MenuList.AddRange(tmpMenuItemList);
            config.ShortcutList.Clear();
            // Shortcuts are resolved against the main menu just read.
            config.ShortcutList.AddRange(menuShortcut.GetShortcutList(menuStructure.MainMenu));
            OnStatusUpdate(new DeviceStatusArgs(DeviceStatus.READ_OK));
        }

        public override void WriteConfig()
        {
            if (!IsOpen)
                throw new IRException(IR_ERROR.IR_ERROR_DEVICE_NOT_OPEN);
            else if (Busy)
                throw new IRException(IR_ERROR.IR_ERROR_DEVICE_BUSY);

            config.Init();
            bool writeBegun = false;
            try
            {
                Busy = true;
                List<byte> indexList = new List<byte>();
                menuStructure.Load(config.MenuList);
                // A version 2 device with any sequence entries is rejected before any write
                // begins.
                if (menuStructure.SequenceMenu.DataLength > 0 && currentVersion == IRMENU_VERSION.IRMENU_VERSION_2)
                {
                    throw new IRException(IR_ERROR.IR_ERROR_TYPE_NOT_SUPPORT);
                }
                menuText.Load(config.NameList);
                menuIndex.Load(config.NameList);
                menuIRCode.Load(config.IRCodeList);
                // ShortcutList needs at least eight entries. Each slot is stored as the 1-based
                // position of its item in MainMenu, or 0 for an empty slot: an item at index 2 is
                // stored as 3. An item missing from MainMenu gives IndexOf -1, so it is also
                // stored as 0.
                for (int i = 0; i < 8; i++)
                {
                    if (config.ShortcutList[i] != null)
                        indexList.Add((byte)(menuStructure.MainMenu.IndexOf(config.ShortcutList[i]) + 1));
                    else
                        indexList.Add(0);
                }
                menuShortcut.Load(indexList);

                uint totalSize;
                // The sequence block counts toward progress only when it holds entries, which
                // matches whether it is written below.
                if (menuStructure.SequenceMenu.DataLength > 0)
                    totalSize = (uint)(menuStructure.Size + menuStructure.SequenceMenu.Size + menuIndex.Size + menuText.Size + menuShortcut.Size);
                else
                    totalSize = (uint)(menuStructure.Size + menuIndex.Size + menuText.Size + menuShortcut.Size);

                OnRWProgressed(new RWProgressEventArgs(DeviceRWStatus.RW_READY, totalSize));
                OnStatusUpdate(new DeviceStatusArgs(DeviceStatus.WRITE_STRUCTURE));
                // Version 3 marks the write once here; for version 2, Write marks each chunk
                // itself.
                if (currentVersion > IRMENU_VERSION.IRMENU_VERSION_2)
                    DeviceDriver.ParamWrite(NodeID, WRITE_BEGIN, 0);
                // Set for every version, so a failure after this point sends ACCESS_FINISHED even
                // on version 2.
                writeBegun = true;
                Write(menuStructure, menuStructure.Size);
                if (menuStructure.SequenceMenu.DataLength > 0)
                {
                    // Only the bytes up to the end of the sequence block's text area are written,
                    // not the whole block.
                    Write(menuStructure.SequenceMenu, (uint)(menuStructure.SequenceMenu.TextOffset + menuStructure.SequenceMenu.TextSize));
                }
                OnStatusUpdate(new DeviceStatusArgs(DeviceStatus.WRITE_INDEX));
                Write(menuIndex, menuIndex.Size);
                OnStatusUpdate(new DeviceStatusArgs(DeviceStatus.WRITE_TEXT));
                Write(menuText, menuText.Size);
                Write(menuShortcut, menuShortcut.Size);
                // IR codes get their own progress phase sized by DataLength, and only that many
                // bytes from the start of the block are written.
                if (menuIRCode.DataLength > 0)
                {
                    OnRWProgressed(new RWProgressEventArgs(DeviceRWStatus.RW_READY, (uint)menuIRCode.DataLength));
                    OnStatusUpdate(new DeviceStatusArgs(DeviceStatus.WRITE_IRCODE));
                    Write(menuIRCode, (uint)menuIRCode.DataLength);
                }
                // Sent for every version here, whereas ReadConfig sends it only above version 2.
                DeviceDriver.ParamWrite(NodeID, ACCESS_FINISHED, 0);
                OnRWProgressed(new RWProgressEventArgs(DeviceRWStatus.RW_DONE, 0));
            }
            catch (IRException ex)
            {
                // A write that has begun is ended, so the device does not stay in it.
                if (writeBegun)
                    DeviceDriver.ParamWrite(NodeID, ACCESS_FINISHED, 0);
                OnRWProgressed(new RWProgressEventArgs(DeviceRWStatus.RW_ERROR, 0));
                throw ex;
            }
            finally
            {
                Busy = false;
            }
            OnStatusUpdate(new DeviceStatusArgs(DeviceStatus.WRITE_OK));
        }
        #endregion
    }
}
