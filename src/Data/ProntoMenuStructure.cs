/*
 * Lays out a flat menu list as eight-byte entries starting at byte 0 of the E2Mem buffer, with the
 * entry count and power-on flag kept near the end of the buffer. Load splits the list into main
 * items and macro steps, renumbers parents from list positions to slots, writes the entries and
 * header, adds the checksum, and groups the steps into ProntoSequenceMenu sequences. A step is a
 * function item directly following a macro whose Parent differs from that macro's. GetMenuList
 * reads the slots back, inserts each macro's steps after it, and restores list-position parents.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IRConfigurator.Data
{
    public class ProntoMenuStructure : E2Mem
    {
        /// <summary>
        /// Bytes 0 to 3 of an entry hold Flags, Parent, TextIndex and SeqIndex, followed by
        /// ProntoMenuItem.NUM_CODE IR code indexes from byte 4.
        /// </summary>
        private const int MENU_ENTRY_SIZE = 8;
        protected int TOTAL_MENU_ITEM_COUNT;
        protected int POWER_ON_FLAG;

        private ProntoSequenceMenu seq_menu;
        private List<ProntoMenuItem> mainMenu;

        public ProntoMenuStructure(UInt16 _menu_loca, UInt16 _seq_loca, UInt16 _size, UInt16 _seq_entry)
            : base(_menu_loca, _size, 0)
        {
            seq_menu = new ProntoSequenceMenu(_seq_loca, _seq_entry);
            mainMenu = new List<ProntoMenuItem>();
            // The count and the flag sit at Size - 4 and Size - 3, after the entry area, since
            // Offset is 0.
            TOTAL_MENU_ITEM_COUNT = _size - 4;
            POWER_ON_FLAG = _size - 3;
        }
        
        public byte MaxCount
        {
            get
            {
                // The trailing four bytes are excluded, and one slot is subtracted for the header.
                // For example, Size 512 gives 508 / 8 - 1 = 62. That is why Load tests with >
                // here.
                return (byte)((Size - 4) / MENU_ENTRY_SIZE - 1);
            }
        }

        public byte Count
        {
            get
            {
                if (!VerifyChecksum())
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
                // The stored count includes the header slot, so three main items give 4 * 8 = 32
                // bytes.
                return Data[TOTAL_MENU_ITEM_COUNT] * MENU_ENTRY_SIZE;
            }
        }

        public ProntoSequenceMenu SequenceMenu
        {
            get
            {
                return seq_menu;
            }
        }

        public List<ProntoMenuItem> MainMenu
        {
            get { return mainMenu; }
        }
        
        public void Load(List<ProntoMenuItem> menuList)
        {
            if (menuList.Count > MaxCount)
            {
                throw new IRException(IR_ERROR.IR_INSUFFICIENT_SPACE);
            }

            bool poweron = false;
            mainMenu.Clear();

            List<ProntoMenuItem> seqItems = new List<ProntoMenuItem>();
            //mapping between indexes to sub-menu in the updating flash (temp data)
            //and indexes to sub-menu in the flash
            Dictionary<int, int> indexMap = new Dictionary<int, int>();

            ProntoMenuItem[] mlist = menuList.ToArray();
            int i;
            ProntoMenuItem pitem = null;            
            bool seqItemSplitOff = false;
            for (i = 0; i < mlist.Length; ++i)
            {
                ProntoMenuItem item = mlist[i];
                // pitem is the most recent macro, and it stays set across its steps because
                // continue skips the reset below. Any other main item clears it, so function items
                // appear as steps only while following a macro.
                if (item.ItemType == MenuItemType.ItemFunction && pitem != null && item.Parent != pitem.Parent)
                {                    
                    // Recorded even for a hidden step that is dropped, so categories are
                    // renumbered once any step has left the list.
                    seqItemSplitOff = true;
                    if (item.Visible)
                    {
                        item.Parent = (byte)mainMenu.Count;
                        seqItems.Add(item);
                        poweron = true;
                    }
                    continue;
                }

                pitem = null;
                mainMenu.Add(item);

                if (item.ItemType == MenuItemType.ItemMacro)
                {
                    if (item.Visible)
                    {
                        item.Flags |= (byte)MenuItemFlag.LEARNT;
                        // Set to the number of visible steps collected before this macro.
                        item.SeqIndex = (byte)seqItems.Count;
                        // A macro with no visible step after it links no sequence: 0xff ends a
                        // chain at once.
                        if (!mlist.Skip(i + 1).TakeWhile(s => s.ItemType == MenuItemType.ItemFunction && s.Parent != item.Parent).Any(s => s.Visible))
                            item.SeqIndex = 0xff;
                        pitem = item;
                    }
                    else
                    {
                        item.Flags &= (byte)MenuItemFlag.CLEAR_MASK;
                        // A hidden macro still opens a step run, so its following steps are
                        // removed from the main menu.
                        pitem = item;
                    }
                }
                else if (item.ItemType == MenuItemType.ItemCategory)
                {
                    if (seqItems.Count > 0 || seqItemSplitOff)
                    {
                        // The key is the category's 1-based position in menuList and the value is
                        // its slot, used to renumber children below.
                        indexMap.Add(i + 1, mainMenu.Count);
                    }
                }

                if (item.Visible)
                {
                    poweron = true;
                }
            }
            ClearContent();
            //write mainMenu to the Data array
            i = 1;
            foreach (ProntoMenuItem item in mainMenu)
            {
                // Only main items are remapped, because steps got their slot as Parent when
                // collected. Load also changes the caller's item objects.
                if (indexMap.ContainsKey(item.Parent))
                {
                    item.Parent = (byte)indexMap[item.Parent];
                }
                Data[i * MENU_ENTRY_SIZE] = item.Flags;
                Data[i * MENU_ENTRY_SIZE + 1] = item.Parent;
                Data[i * MENU_ENTRY_SIZE + 2] = item.TextIndex;
                Data[i * MENU_ENTRY_SIZE + 3] = item.SeqIndex;                
                for (int j = 0; j < ProntoMenuItem.NUM_CODE; ++j)
                {
                    Data[i * MENU_ENTRY_SIZE + 4 + j] = item.IRCodeIndex[j];
                }
                i++;
            }
            // Slot 0 is a header with Flags 0 and every other byte 0xff, including its Parent.
            Data[0] = 0;
            for (int j = 1; j < MENU_ENTRY_SIZE; ++j)
            {
                Data[j] = 0xff;
            }
            // i is mainMenu.Count + 1, counting the header.
            Data[TOTAL_MENU_ITEM_COUNT] = (byte)i;

            if (poweron)
            {
                Data[POWER_ON_FLAG] = 3;
            }
            else
            {
                Data[POWER_ON_FLAG] = 2;
            }

            AddChecksum();
            seq_menu.ClearContent();
            {
                byte parent = 0xff;
                List<ProntoMenuItem> items = new List<ProntoMenuItem>();
                // Consecutive steps with the same Parent form one sequence; 0xff never matches a
                // slot number below MaxCount, so the first step always opens a group.
                foreach (ProntoMenuItem item in seqItems)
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

        public List<ProntoMenuItem> GetMenuList()
        {
            if (Count < 1)
            {
                return null;
            }
            List<ProntoMenuItem> seqItems = new List<ProntoMenuItem>();
            mainMenu.Clear();
            int n = 0;
            Dictionary<int, int> indexMap = new Dictionary<int, int>();

            // Slot 0 is skipped; the stored count includes it, so i ends at the last written slot.
            for (int i = 1; i < Count; ++i)
            {
                ProntoMenuItem item = new ProntoMenuItem();
                item.Flags = Data[i * MENU_ENTRY_SIZE];
                item.Parent = Data[i * MENU_ENTRY_SIZE + 1];
                item.TextIndex = Data[i * MENU_ENTRY_SIZE + 2];
                item.SeqIndex = Data[i * MENU_ENTRY_SIZE + 3];
                for (int j = 0; j < ProntoMenuItem.NUM_CODE; ++j)
                {
                    item.IRCodeIndex[j] = Data[i * MENU_ENTRY_SIZE + 4 + j];
                }
                // A Parent of 0xff is rejected with an exception here, rather than ending the
                // read.
                if (item.Parent == 0xff)
                {
                    throw new IRException(IR_ERROR.IR_INVALID_PARAM);
                }

                seqItems.Add(item);
                mainMenu.Add(item);
                if (item.ItemType == MenuItemType.ItemMacro)
                {
                    if ( n > 0 )
                    {
                        // Maps slot i to the macro's 1-based position in the flat list before its
                        // own steps are appended. It is needed only once earlier steps have
                        // shifted positions.
                        indexMap.Add(i, seqItems.Count);
                    }                    
                    List<ProntoMenuItem> items = seq_menu.GetSequence(item.SeqIndex);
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

            // Converts every slot-based Parent, steps included, back to a list position as Load
            // expects.
            foreach (ProntoMenuItem item in seqItems)
            {
                if (indexMap.ContainsKey(item.Parent))
                {
                    item.Parent = (byte)indexMap[item.Parent];
                }
            }

            return seqItems;
        }
      
    }
}
