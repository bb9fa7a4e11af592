/*
 * Moves a Pronto menu configuration between the config object and the device's memory. Open reads
 * packed parameters that give the start address of each memory region, derives each region's size
 * from the next start address, and builds one table object per region. ReadConfig and WriteConfig
 * then transfer those tables inside a session that READ_BEGIN or WRITE_BEGIN opens and
 * ACCESS_FINISHED ends. Busy is set for each operation and cleared in a finally block. Close drops
 * the tables, so Open must run again before another transfer.
 */
using System;
using System.Collections.Generic;
using IRConfigurator.Data;
namespace IRConfigurator.Device
{
    public class ProntoDevice : IRDevice
    {
        /// <summary>
        /// Typed view of the config that is also passed to the base class; the cast in the
        /// constructor throws InvalidCastException for any other IMenuConfig.
        /// </summary>
        private ProntoMenuConfig config;
        /// <summary>
        /// The region tables stay null until Open builds them, and Close sets them back to null.
        /// </summary>
        private ProntoMenuStructure menuStructure = null;
        private ProntoTextIndex menuIndex = null;
        private ProntoTextTable menuText = null;
        private ProntoIRCodeTable menuIRCode = null;
        private ProntoShortcutTable menuShortcut = null;

        public ProntoDevice(IMenuConfig _config) : base(_config)
        {
            config = (ProntoMenuConfig)_config;
        }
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
            uint value;

            // A device that is not connected fails with IR_NOOMNI. An already open device returns
            // at once without rereading its addresses.
            if (IsConnected == false)
                throw new IRException(IR_ERROR.IR_NOOMNI);

            if (IsOpen == true)
                return;
            try
            {
                Busy = true;

                if (DeviceDriver.ParamRead(NodeID, IR_VERSION, out value) != RB_ERROR.RB_NONE)
                    throw new IRException(IR_ERROR.IR_COMMS);

                // Only a low byte of 4 passes this test. For 1 the first test is true, for 2, 3 or
                // 5 the second test is true, so only IRMENU_VERSION_4 is accepted.
                if (((byte)value < (byte)IRMENU_VERSION.IRMENU_VERSION_2 || (byte)value != (byte)IRMENU_VERSION.IRMENU_VERSION_4))
                    throw new IRException(IR_ERROR.IR_VERSION);

                currentVersion = (IRMENU_VERSION)(byte)value;

                if (DeviceDriver.ParamRead(NodeID, STRUCT_INDEX_ADDR, out value) != RB_ERROR.RB_NONE)
                    throw new IRException(IR_ERROR.IR_COMMS);
                // Each parameter packs two 16-bit values: the low half here is the structure
                // start, and the high half, after the shift, is the text index start. For example,
                // 0x01200100 gives 0x0100 and 0x0120.
                ushort menuStructureAddr = (ushort)value;
                value = value >> 16;

                ushort menuTextIndexAddr = (ushort)value;

                if (DeviceDriver.ParamRead(NodeID, STRING_CODES_ADDR, out value) != RB_ERROR.RB_NONE)
                    throw new IRException(IR_ERROR.IR_COMMS);
                ushort menuTextAddr = (ushort)value;
                value = value >> 16;
                ushort menuIRCodeAddr = (ushort)value;

                if (DeviceDriver.ParamRead(NodeID, ASSIGN_FUNCS, out value) != RB_ERROR.RB_NONE)
                    throw new IRException(IR_ERROR.IR_COMMS);

                ushort menuShortcutAddr = (ushort)value;
                value = value >> 16;
                // Only the low byte of the upper half is kept as the shortcut table size.
                ushort menuShortcutSize = (ushort)(value & 0xff);

                if (DeviceDriver.ParamRead(NodeID, SEQUENCE_INDEX_ADDR, out value) != RB_ERROR.RB_NONE)
                    throw new IRException(IR_ERROR.IR_COMMS);
                ushort sequenceMenuAddr = (ushort)value;

                value = value >> 16;
                ushort sequenceMenuSize = (ushort)value;

                if (DeviceDriver.ParamRead(NodeID, IR_CONFIG_ADDR, out value) != RB_ERROR.RB_NONE)
                    throw new IRException(IR_ERROR.IR_COMMS);

                ushort irCodeEndAddr = (ushort)value;
                // Sizes are the gaps between consecutive start addresses, so the regions must lie
                // in the order structure, index, text, shortcut. For example, structure 0x0100 and
                // index 0x0120 give 32 bytes. The text size runs up to the shortcut start, and the
                // ushort cast wraps a negative gap modulo 65536.
                ushort menuStructureSize = (ushort)(menuTextIndexAddr - menuStructureAddr);
                ushort menuIndexSize = (ushort)(menuTextAddr - menuTextIndexAddr);
                ushort menuTextSize = (ushort)(menuShortcutAddr - menuTextAddr);
                ushort menuIRCodeSize = (ushort)(irCodeEndAddr - menuIRCodeAddr);

                // The sequence menu region belongs to the structure table, which is why reads and
                // writes reach it through menuStructure.SequenceMenu.
                menuStructure = new ProntoMenuStructure(menuStructureAddr, sequenceMenuAddr, menuStructureSize, sequenceMenuSize);
                menuIndex = new ProntoTextIndex(menuTextIndexAddr, menuIndexSize);
                menuText = new ProntoTextTable(menuTextAddr, menuTextSize);
                menuIRCode = new ProntoIRCodeTable(menuIRCodeAddr, menuIRCodeSize);
                menuShortcut = new ProntoShortcutTable(menuShortcutAddr, menuShortcutSize);
                // The base class is opened last, so IsOpen only becomes true once every table
                // exists.
                base.Open();
            }
            catch (IRException ex)
            {
                throw ex;
            }
            finally
            {
                Busy = false;
            }

        }

        public override void ReadConfig()
        {
            if (base.IsOpen == false)
                throw new IRException(IR_ERROR.IR_DEVICECLOSED);
            if (base.Busy == true)
                throw new IRException(IR_ERROR.IR_DEVICEBUSY);
            List<ProntoMenuItem> prontoList;

            try
            {
                Busy = true;
                // The first progress total covers every region except the IR codes, which get
                // their own total once their count is known.
                uint rw_length = (uint)menuStructure.Size + menuStructure.SequenceMenu.Size + menuIndex.Size + menuText.Size + menuShortcut.Size;


                OnRWProgressed(new RWProgressEventArgs(DeviceRWStatus.RW_READY, rw_length));
                OnStatusUpdate(new DeviceStatusArgs(DeviceStatus.READ_STRUCTURE));

                //send read begin to device;
                DeviceDriver.ParamWrite(NodeID, READ_BEGIN, 0);
                Read(menuStructure, menuStructure.StartAddr, menuStructure.Size);
                //clear sequence menu content here, in case device has more sequnce menu config this time;
                menuStructure.SequenceMenu.ClearContent();
                Read(menuStructure.SequenceMenu, menuStructure.SequenceMenu.StartAddr, menuStructure.SequenceMenu.Size);


                OnStatusUpdate(new DeviceStatusArgs(DeviceStatus.READ_INDEX));

                Read(menuIndex, menuIndex.StartAddr, menuIndex.Size);

                OnStatusUpdate(new DeviceStatusArgs(DeviceStatus.READ_TEXT));
                Read(menuText, menuText.StartAddr, menuText.Size);

                // The index is parsed before the text because GetTextList takes the index list. A
                // null from any of the three parsers ends the read with IR_BADDATA.
                List<TextIndex> indexList = menuIndex.GetTextIndexList();

                if (indexList == null)
                    throw new IRException(IR_ERROR.IR_BADDATA);
                List<String> textList = menuText.GetTextList(indexList);

                if (textList == null)
                    throw new IRException(IR_ERROR.IR_BADDATA);
                prontoList = menuStructure.GetMenuList();

                if (prontoList == null)
                    throw new IRException(IR_ERROR.IR_BADDATA);

                int readIRCodeSize = 0;
                foreach (ProntoMenuItem prmi in prontoList)
                {
                    // A TextIndex of 255 marks an item without a name, and that item keeps
                    // whatever Name it already had.
                    if (prmi.TextIndex != 255)
                        prmi.Name = textList[prmi.TextIndex];
                    if (prmi.ItemType == MenuItemType.ItemFunction)
                    {
                        // This sum only decides whether the IR phase runs and sets its progress
                        // total; for example, 3 codes with 64-byte slots report 192 bytes.
                        readIRCodeSize += prmi.IRCodeNumber;
                    }
                }
                Read(menuShortcut, menuShortcut.StartAddr, menuShortcut.Size);
                byte[] irCode;
                byte[] irCodeExt;
                uint paramAddr;
                if (readIRCodeSize > 0)
                {

                    OnRWProgressed(new RWProgressEventArgs(DeviceRWStatus.RW_READY, (uint)(readIRCodeSize * config.MaxIRCodeSize)));


                    OnStatusUpdate(new DeviceStatusArgs(DeviceStatus.READ_IRCODE));
                    foreach (ProntoMenuItem prmi in prontoList)
                    {
                        // Codes are fetched only for complete function items whose first slot
                        // index is set, and each slot is read from the device separately.
                        if (prmi.IsCompleted == false || prmi.ItemType != MenuItemType.ItemFunction ||
                            prmi.IRCodeIndex[0] == ProntoMenuItem.NOIR)
                            continue;
                        irCode = null;
                        irCodeExt = null;
                        // Slot n lies at StartAddr plus n times MaxIRCodeSize, and the copy takes
                        // it from Data at offset n times MaxIRCodeSize. For example, with start
                        // 0x0400, slot 2 and 64-byte slots, the read uses 0x0480 and the copy uses
                        // offset 128.
                        paramAddr = menuIRCode.StartAddr + prmi.IRCodeIndex[0] * config.MaxIRCodeSize;

                        Read(menuIRCode, paramAddr, config.MaxIRCodeSize);

                        // Indexes 0 and 1 form the main code, and indexes 2 and 3 form the extra
                        // code. When a second toggle slot is set, its bytes are appended after the
                        // first, giving an array twice the slot size.
                        if (prmi.IRCodeIndex[1] == ProntoMenuItem.NOIR)//single irCode
                        {
                            irCode = new byte[config.MaxIRCodeSize];
                            Array.Copy(menuIRCode.Data, prmi.IRCodeIndex[0] * config.MaxIRCodeSize, irCode, 0, config.MaxIRCodeSize);
                        }
                        else //multiple irCode: toggle1 code + toggle2 code;
                        {
                            irCode = new byte[config.MaxIRCodeSize * 2];
                            Array.Copy(menuIRCode.Data, prmi.IRCodeIndex[0] * config.MaxIRCodeSize, irCode, 0, config.MaxIRCodeSize);
                            paramAddr = menuIRCode.StartAddr + prmi.IRCodeIndex[1] * config.MaxIRCodeSize;

                            Read(menuIRCode, paramAddr, config.MaxIRCodeSize);
                            Array.Copy(menuIRCode.Data, prmi.IRCodeIndex[1] * config.MaxIRCodeSize, irCode, config.MaxIRCodeSize, config.MaxIRCodeSize);
                        }
                        // Without a third slot index, irCodeExt stays null and is passed to
                        // AddIRCode as null.
                        if (prmi.IRCodeIndex[2] != ProntoMenuItem.NOIR)
                        {
                            paramAddr = menuIRCode.StartAddr + prmi.IRCodeIndex[2] * config.MaxIRCodeSize;

                            Read(menuIRCode, paramAddr, config.MaxIRCodeSize);
                            if (prmi.IRCodeIndex[3] == ProntoMenuItem.NOIR)//single irCode
                            {
                                irCodeExt = new byte[config.MaxIRCodeSize];
                                Array.Copy(menuIRCode.Data, prmi.IRCodeIndex[2] * config.MaxIRCodeSize, irCodeExt, 0, config.MaxIRCodeSize);
                            }
                            else //multiple irCode: toggle1 code + toggle2 code;
                            {
                                irCodeExt = new byte[config.MaxIRCodeSize * 2];
                                Array.Copy(menuIRCode.Data, prmi.IRCodeIndex[2] * config.MaxIRCodeSize, irCodeExt, 0, config.MaxIRCodeSize);
                                paramAddr = menuIRCode.StartAddr + prmi.IRCodeIndex[3] * config.MaxIRCodeSize;

                                Read(menuIRCode, paramAddr, config.MaxIRCodeSize);
                                Array.Copy(menuIRCode.Data, prmi.IRCodeIndex[3] * config.MaxIRCodeSize, irCodeExt, config.MaxIRCodeSize, config.MaxIRCodeSize);
                            }
                        }

                        prmi.AddIRCode(irCode, irCodeExt, prmi.IsCodeInLibrary);



                    }
                }

                // Tells the device the access session opened by READ_BEGIN has ended; a read
                // that throws ends it below.
                DeviceDriver.ParamWrite(NodeID, ACCESS_FINISHED, 0);


                OnRWProgressed(new RWProgressEventArgs(DeviceRWStatus.RW_DONE, 0));

            }
            catch (IRException ex)
            {
                // The session end is sent and RW_ERROR is reported before the exception is
                // rethrown.
                DeviceDriver.ParamWrite(NodeID, ACCESS_FINISHED, 0);
                OnRWProgressed(new RWProgressEventArgs(DeviceRWStatus.RW_ERROR, 0));
                throw ex;
            }
            finally
            {
                // Busy is cleared whether or not the read failed. The config below is only
                // replaced after a successful read, because a rethrown exception skips it.
                Busy = false;
            }
            //assembly menu to config ->MenuList;
            config.MenuList.Clear();
            // MenuList is emptied and refilled with the parsed items in device order.
            foreach (ProntoMenuItem item in prontoList)
            {
                config.MenuList.Add(item);
            }
            //read shortcut;

            config.ShortcutList.Clear();

            // Shortcuts are resolved against the main menu parsed from the structure table.
            config.ShortcutList.AddRange(menuShortcut.GetShortcutList(menuStructure.MainMenu));

            base.OnStatusUpdate(new DeviceStatusArgs(DeviceStatus.READ_OK));


        }


        public override void WriteConfig()
        {
            if (base.IsOpen == false)
                throw new IRException(IR_ERROR.IR_DEVICECLOSED);
            if (base.Busy == true)
                throw new IRException(IR_ERROR.IR_DEVICEBUSY);
            // Init runs before the try, so an exception from it leaves Busy unchanged and raises
            // no progress or session events.
            config.Init();

            // Stays false while the tables load, so a load that throws sends no ACCESS_FINISHED.
            bool writeBegun = false;
            try
            {
                Busy = true;

                List<byte> shortcutCode = new List<byte>();
                // All tables are filled from the in-memory config before any device access, so a
                // load that throws stops the write before the session starts.
                menuStructure.Load(config.MenuList);
                menuText.Load(config.NameList);
                menuIndex.Load(config.NameList);
                menuIRCode.Load(config.IRCodeList);
                
                // Exactly eight shortcut bytes are built, so ShortcutList needs at least eight
                // entries. Each byte is the item's 1-based position in the main menu, or 0 for
                // none. For example, an item at MainMenu index 2 becomes 3, while an item not in
                // MainMenu gives IndexOf -1 and so 0, the same as an empty slot.
                for (int index = 0; index < 8; index++)
                {
                    if (config.ShortcutList[index] != null)
                        shortcutCode.Add((byte)(menuStructure.MainMenu.IndexOf(config.ShortcutList[index]) + 1));
                    else
                        shortcutCode.Add(0);
                }
                menuShortcut.Load(shortcutCode);
                uint rw_length = (uint)menuStructure.Size + menuStructure.SequenceMenu.Size + menuIndex.Size + menuText.Size + menuShortcut.Size;

                OnRWProgressed(new RWProgressEventArgs(DeviceRWStatus.RW_READY, rw_length));

                OnStatusUpdate(new DeviceStatusArgs(DeviceStatus.WRITE_STRUCTURE));

                DeviceDriver.ParamWrite(NodeID, WRITE_BEGIN, 0);//send write begin to device;
                writeBegun = true;

                Write(menuStructure, menuStructure.Size);
                // An empty sequence menu is not written, which leaves that region of the device
                // untouched.
                if (menuStructure.SequenceMenu.DataLength > 0)
                    Write(menuStructure.SequenceMenu, menuStructure.SequenceMenu.Size);
                OnStatusUpdate(new DeviceStatusArgs(DeviceStatus.WRITE_INDEX));
                Write(menuIndex, menuIndex.Size);
                OnStatusUpdate(new DeviceStatusArgs(DeviceStatus.WRITE_TEXT));
                Write(menuText, menuText.Size);
                Write(menuShortcut, menuShortcut.Size);
                // IR codes are written only when present. They get a new progress total equal to
                // their byte length and are sent in one Write of that length rather than slot by
                // slot.
                if (menuIRCode.DataLength>0)
                {

                    OnRWProgressed(new RWProgressEventArgs(DeviceRWStatus.RW_READY, (uint)menuIRCode.DataLength));


                    OnStatusUpdate(new DeviceStatusArgs(DeviceStatus.WRITE_IRCODE));
                    Write(menuIRCode, (uint)menuIRCode.DataLength);
                }

                DeviceDriver.ParamWrite(NodeID, ACCESS_FINISHED, 0);

                OnRWProgressed(new RWProgressEventArgs(DeviceRWStatus.RW_DONE, 0));

            }
            catch (IRException ex)
            {
                // A write session that was begun is ended, so the device does not stay in it.
                if (writeBegun)
                    DeviceDriver.ParamWrite(NodeID, ACCESS_FINISHED, 0);
                OnRWProgressed(new RWProgressEventArgs(DeviceRWStatus.RW_ERROR, 0));
                throw ex;
            }
            finally
            {
                Busy = false;
            }


            // WRITE_OK is raised only after the try completes without an exception.
            base.OnStatusUpdate(new DeviceStatusArgs(DeviceStatus.WRITE_OK));

        }

    }
}
