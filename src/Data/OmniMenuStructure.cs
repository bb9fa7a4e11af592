/*
 * Lays out a flat menu list as fixed four-byte entries in the inherited E2Mem buffer, and moves
 * macro steps into a separate OmniSequenceMenu. Load walks the list once and splits it:
 * hidden-text function items become steps tied to the last main item, and everything else goes
 * into mainMenu. It then renumbers parent references from list positions to buffer slots, writes
 * the entries, the count and the power-on flag, adds the checksum, and finally groups the steps
 * into sequences. GetMenuList reverses this: it reads the slots, expands each macro with its steps
 * from the sequence menu, and maps parents back to list positions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using IRConfigurator.Omni;

namespace IRConfigurator.Data
{
    public class OmniMenuStructure:E2Mem
    {
        /// <summary>
        /// Each entry holds Flags, Parent, TextIndex and OpCodeIndex in that byte order, both when
        /// Load writes it and when GetMenuList reads it.
        /// </summary>
        private const int MENU_ENTRY_SIZE = 4;
        /// <summary>
        /// Byte positions in Data of the entry count and the power-on flag. The stored count
        /// includes the header at slot 0, so it is one more than the number of main items.
        /// </summary>
        protected int TOTAL_MENU_ITEM_COUNT;
        protected int POWER_ON_FLAG; 
        
        private OmniSequenceMenu seq_menu;
        private List<OmniMenuItem> mainMenu;

        public OmniMenuStructure(UInt16 _menu_loca, UInt16 _seq_loca, UInt16 _size, byte _offset, UInt16 _seq_entry) 
            : base(_menu_loca,_size,_offset)
        {
            seq_menu = new OmniSequenceMenu(_seq_loca,_seq_entry);            
            mainMenu = new List<OmniMenuItem>();
            TOTAL_MENU_ITEM_COUNT = 0;
            POWER_ON_FLAG = 1;
        }

        public byte MaxCount
        {
            get
            {
                // Two bytes are held back from the entry area. For example, Size 256 and Offset 4
                // give (256 - 4 - 2) / 4 = 62 slots, header included.
                return (byte)((Size - Offset - 2) / MENU_ENTRY_SIZE);
            }
        }

        public byte Count
        {
            get { 
                // A failed checksum reads as zero entries, so GetMenuList treats a corrupt buffer
                // as empty.
                if ( !VerifyChecksum() )
                {
                    return 0;
                }
                return Data[TOTAL_MENU_ITEM_COUNT]; 
            }
        }

        public int DataLength
        {
            get
            {
                if (!VerifyChecksum())
                {
                    return 0;
                }
                // Three main items store a count of 4, so with Offset 4 this gives 4 + 4 * 4 = 20
                // bytes.
                return Offset + Data[TOTAL_MENU_ITEM_COUNT] * MENU_ENTRY_SIZE;                
            }
        }

        public OmniSequenceMenu SequenceMenu
        {
            get
            {
                return seq_menu;
            }
        }

        public List<OmniMenuItem> MainMenu
        {
            get { return mainMenu; }
        }
        
        public void Load(List<OmniMenuItem> menuList)
        {
            // The test is >= so that one slot stays free for the header entry, since mainMenu
            // never holds more items than menuList.
            if ( menuList.Count >= MaxCount )
            {
                throw new IRException(IR_ERROR.IR_INSUFFICIENT_SPACE);
            }            

            bool poweron = false;
            mainMenu.Clear();

            List<OmniMenuItem> seqItems = new List<OmniMenuItem>();
            //mapping between indexes to sub-menu in the updating flash (temp data)
            //and indexes to sub-menu in the flash
            Dictionary <int,int> indexMap = new Dictionary<int,int>();

            OmniMenuItem[] mlist = menuList.ToArray();
            int i;
            for (i = 0; i < mlist.Length; ++i)
            {
                OmniMenuItem item = mlist[i];
                // A function item with TextIndex 0xff is a macro step: it leaves the main menu for
                // the sequence menu, and a hidden step is dropped entirely.
                if (item.ItemType == MenuItemType.ItemFunction && item.TextIndex == 0xff)
                {
                    if (item.Visible)
                    {
                        // mainMenu.Count is now the Data slot of the last main item added, because
                        // slots start at 1. For example, a macro that is the third main item sits
                        // in slot 3, so its steps get Parent 3.
                        item.Parent = (byte)mainMenu.Count;
                        seqItems.Add(item);
                        poweron = true;
                    }
                    continue;
                }

                mainMenu.Add(item);

                if (item.ItemType == MenuItemType.ItemMacro)
                {
                    if (item.Visible)
                    {
                        item.Flags |= (byte)MenuItemFlag.LEARNT;
                        // Set to the number of visible steps collected before this macro, i.e.
                        // where its own steps begin in the flat step list.
                        item.OpCodeIndex = (byte)seqItems.Count;
                        // A macro with no visible step after it links no sequence: 0xFF ends a
                        // chain at once.
                        if (!mlist.Skip(i + 1).TakeWhile(s => s.ItemType == MenuItemType.ItemFunction && s.TextIndex == 0xff).Any(s => s.Visible))
                            item.OpCodeIndex = 0xFF;
                    }
                    else
                    {
                        item.Flags &= (byte)MenuItemFlag.CLEAR_MASK;
                    }
                }
                else if (item.ItemType == MenuItemType.ItemCategory)
                {
                    if (seqItems.Count > 0)
                    {
                        // Once a step has left the list, list positions and slots differ. The key
                        // i + 1 is the category's 1-based position in menuList and the value is
                        // its slot, so children pointing at it can be renumbered below.
                        indexMap.Add(i + 1, mainMenu.Count);
                    }
                }

                if (item.Visible)
                {
                    poweron = true;
                }
            }            

            //write mainMenu to the Data array
            i = 1;
            foreach (OmniMenuItem item in mainMenu)
            {
                // Only main items are remapped here, because steps already got their slot as
                // Parent. Load also changes Flags, Parent and OpCodeIndex on the caller's own item
                // objects.
                if (indexMap.ContainsKey(item.Parent))
                {
                    item.Parent = (byte)indexMap[item.Parent];
                }
                Data[Offset + i * MENU_ENTRY_SIZE] = item.Flags;
                Data[Offset + i * MENU_ENTRY_SIZE + 1] = item.Parent;
                Data[Offset + i * MENU_ENTRY_SIZE + 2] = item.TextIndex;
                Data[Offset + i * MENU_ENTRY_SIZE + 3] = item.OpCodeIndex;
                i++;
            }
            // Slot 0 is a header entry with Parent 255, the same value at which GetMenuList stops
            // reading.
            Data[Offset] = 0;
            Data[Offset+1] = 255;
            Data[Offset + 2] = 0;
            Data[Offset + 3] = 0;
            // i is now mainMenu.Count + 1, counting the header.
            Data[TOTAL_MENU_ITEM_COUNT] = (byte)i;

            if ( poweron )
            {
                Data[POWER_ON_FLAG] = 3;
            }
            else
            {
                Data[POWER_ON_FLAG] = 2;
            }

            // The checksum is added only after every write to Data; the sequence menu is rebuilt
            // separately afterwards.
            AddChecksum();
            seq_menu.ClearContent();
            {
                // Consecutive steps sharing a Parent form one sequence. A Parent is always below
                // MaxCount, so the 0xff start value makes the first step open a group.
                byte parent = 0xff;
                List<OmniMenuItem> items = new List<OmniMenuItem>();
                foreach (OmniMenuItem item in seqItems)
                {
                    if (parent != item.Parent)
                    {
                        if (items.Count > 0)
                        {
                            seq_menu.AddSequence(items);
                        }
                        parent = item.Parent;
                        items.Clear();
                    }
                    items.Add(item);
                }
                if (items.Count > 0)
                {
                    seq_menu.AddSequence(items);
                }
            }
        }

        public List<OmniMenuItem> GetMenuList()
        {
            if ( Count < 1 )
            {
                return null;
            }

            List<OmniMenuItem> seqItems = new List<OmniMenuItem>();
            mainMenu.Clear();
            int n = 0;
            Dictionary<int, int> indexMap = new Dictionary<int, int>();

            // Starts at slot 1 to skip the header; because Count includes the header, i ends at
            // the last written slot.
            for (int i = 1; i < Count; ++i)
            {
                OmniMenuItem item = new OmniMenuItem();
                item.Flags = Data[Offset + i * MENU_ENTRY_SIZE];
                item.Parent = Data[Offset + i * MENU_ENTRY_SIZE + 1];
                item.TextIndex = Data[Offset + i * MENU_ENTRY_SIZE + 2];
                item.OpCodeIndex = Data[Offset + i * MENU_ENTRY_SIZE + 3];

                if (item.Parent == 0xff)
                {
                    break;
                }

                // seqItems becomes the flat list in the shape Load accepts, with each macro's
                // steps inserted right after it. mainMenu receives only the main items.
                seqItems.Add(item);
                mainMenu.Add(item);
                if (item.ItemType == MenuItemType.ItemMacro)
                {
                    if (n > 0)
                    {
                        // Maps slot i to the item's 1-based position in the flat list, taken
                        // before its own steps are added. For example, with slot 1 a category,
                        // slot 2 a macro with two steps and slot 3 a category, slot 3 maps to
                        // position 5.
                        indexMap.Add(i, seqItems.Count);
                    }

                    List<OmniMenuItem> items = seq_menu.GetSequence(item.OpCodeIndex);
                    seqItems.AddRange(items);
                    n += items.Count;
                }
                else if ( item.ItemType == MenuItemType.ItemCategory )
                {
                    if ( n > 0 )
                    {
                        indexMap.Add(i, seqItems.Count);
                    }
                }
            }

            // Turns slot-based Parents, including those of steps, back into list positions,
            // undoing the renumbering Load applied.
            foreach (OmniMenuItem item in seqItems)
            {
                if ( indexMap.ContainsKey(item.Parent) )
                {
                    item.Parent = (byte)indexMap[item.Parent];
                }
            }
            return seqItems;            
        }
    }
}
