/*
 * Stores menu sequences as singly linked chains of fixed 8-byte entries inside one memory block.
 * AddSequence takes the first free entry as the chain head, gives each later item the next free
 * entry after the previous one, and patches the previous entry's link byte to point at it.
 * GetSequence follows those links back into item objects. Whether an entry is free is judged by
 * its first byte alone, which ClearContent resets; entry indices are bytes, and 0xff ends a chain.
 */
using System;
using System.Collections.Generic;

namespace IRConfigurator.Data
{
    public class ProntoSequenceMenu : E2Mem
    {
        /// <summary>
        /// Entry layout: byte 0 flags (0 means free), byte 1 parent, byte 2 text index, byte 3
        /// index of the next entry in the chain, and bytes from 4 on the IR code indices.
        /// </summary>
        private const byte ENTRY_SIZE = 8;
        private const byte EMPTY_ENTRY = 0x00;
        private const byte END_ENTRY = 0xff;

        ushort entryNo;
        public ProntoSequenceMenu(ushort _location, ushort _size)
            : base(_location, _size, 0x00)
        {
            // For example, a 1200-byte block yields 150 entries; a remainder smaller than one
            // entry is never used.
            entryNo = (ushort)(_size / ENTRY_SIZE);
        }

        public int MaxCount
        {
            get { return entryNo; }
        }

        /// <summary>
        /// Counts used entries, not bytes: a block with entries 0 and 3 in use reports 2.
        /// </summary>
        public int DataLength
        {
            get
            {
                int size = 0;
                for (int i = 0; i < MaxCount; i++)
                {
                    if (Data[i * ENTRY_SIZE] != EMPTY_ENTRY)
                        size += 1;
                }
                return size;
            }
        }

        /// <summary>
        /// Searches upward from start. When AddSequence passes the entry it has just filled, the
        /// search moves past that entry only because its flags byte is nonzero.
        /// </summary>
        private byte getNextFreeEntry(byte start)
        {
            for (byte i = start; i < MaxCount; i++)
            {
                if (Data[i * ENTRY_SIZE] == EMPTY_ENTRY)
                    return i;
            }
            return END_ENTRY;
        }

        /// <summary>
        /// Only the flags byte of each entry is zeroed and the other bytes keep their old values,
        /// which is enough because every free-entry test reads byte 0 alone.
        /// </summary>
        public override void ClearContent()
        {
            for (int i = 0; i < entryNo; i++)
                Data[i * ENTRY_SIZE] = EMPTY_ENTRY;
        }

        public byte AddSequence(List<ProntoMenuItem> seqList)
        {
            byte head = getNextFreeEntry(0);
            if (head == END_ENTRY)
                throw new IRException(IR_ERROR.IR_ERROR_IR_MENU_FULL);
            byte last = head;
            byte next = END_ENTRY;
            // Trace with free entries 2 and 3: the first item lands in 2 with link 0xff and the
            // search then finds 3. On the second pass, 3 is written into entry 2's link before
            // entry 3 is filled. An empty list writes nothing and still returns the free entry it
            // found.
            foreach (ProntoMenuItem item in seqList)
            {
                Data[last * ENTRY_SIZE + 3] = next;
                if (next != END_ENTRY)
                {
                    last = next;
                }
                // Past the first item, no free entry left means the menu is full.
                else if (item != seqList[0])
                {
                    throw new IRException(IR_ERROR.IR_ERROR_IR_MENU_FULL);
                }
                Data[last * ENTRY_SIZE] = item.Flags;
                Data[last * ENTRY_SIZE + 1] = item.Parent;
                Data[last * ENTRY_SIZE + 2] = item.TextIndex;
                Data[last * ENTRY_SIZE + 3] = END_ENTRY;
                for (int i = 0; i < ProntoMenuItem.NUM_CODE; i++)
                {
                    Data[last * ENTRY_SIZE + 4 + i] = item.IRCodeIndex[i];
                }
                next = getNextFreeEntry(last);
            }
            return head;
        }

        public List<ProntoMenuItem> GetSequence(byte index)
        {
            List<ProntoMenuItem> seqList = new List<ProntoMenuItem>();
            byte current = index;
            // The walk stops only at a 0xff link, so the starting index has to be the head of a
            // chain built by AddSequence.
            while (current != END_ENTRY)
            {
                ProntoMenuItem item = new ProntoMenuItem(MenuItemType.ItemFunction);
                item.Flags = Data[current * ENTRY_SIZE];
                item.Parent = Data[current * ENTRY_SIZE + 1];
                item.TextIndex = Data[current * ENTRY_SIZE + 2];
                if (item.TextIndex == 0xff) //Ignore missing text
                    item.Name = "New Command";
                for (int i = 0; i < ProntoMenuItem.NUM_CODE; i++)
                    item.IRCodeIndex[i] = Data[current * ENTRY_SIZE + 4 + i];
                if (item.IRCodeIndex[0] != ProntoMenuItem.NOIR) //Ignore missing IR Code
                    item.Flags |= (byte)MenuItemFlag.LEARNT;
                seqList.Add(item);
                current = Data[current * ENTRY_SIZE + 3];
            }
            return seqList;
        }
    }
}
