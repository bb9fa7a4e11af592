/*
 * Stores command sequences in one memory image: a table of 5-byte entries, followed by a 3000-byte
 * area of length-prefixed ASCII names. Each entry holds the next entry's index, the parent, a
 * big-endian text offset and an opcode index. In the first byte, 0xFE marks a free entry and 0xFF
 * ends a chain. AddSequence links free entries into a chain and returns its first index, and
 * GetSequence walks that chain back into menu items.
 */
using System;
using System.Collections.Generic;
using System.Text;
using IRConfigurator.Omni;


namespace IRConfigurator.Data
{
    public class OmniSequenceMenu : E2Mem
    {
        private const byte ENTRY_SIZE       = 5;
        private const int  TEXT_AREA_SIZE   = 3000;
        private const byte EMPTY_ENTRY      = 0xFE;
        private const byte END_ENTRY        = 0xFF;

        private UInt16 entryNo;
        private UInt16 totalTextSize;

        /// <summary>
        /// With 100 entries the image is 100*5 + 3000 = 3500 bytes, and names start at offset 500.
        /// </summary>
        public OmniSequenceMenu(UInt16 _location, UInt16 _entryNo)
                            :base(_location, (UInt16)(_entryNo * ENTRY_SIZE + TEXT_AREA_SIZE), 0)
        {
            entryNo = _entryNo;
        }

        public UInt16 TextOffset
        {
            get { return (UInt16)(entryNo * ENTRY_SIZE); }
        }

        public UInt16 TextSize
        {
            get { return totalTextSize; }
        }

        public int MaxCount
        {
            get { return entryNo; }
        }

        public int DataLength
        {
            // Counts only occupied table entries; the text area is not included.
            get
            {
                int cnt = 0;
                for (int i=0; i<MaxCount; i++)
                {
                    if (Data[i*ENTRY_SIZE] != EMPTY_ENTRY)
                    {
                        cnt ++;
                    }
                }

                return cnt * ENTRY_SIZE;
            }
        }

        public override void ClearContent()
        {
            // Replaces the base 0xFF fill: only the first byte of each entry is marked free, and
            // the text area is left as it is. When the base constructor calls this method, entryNo
            // is still 0, so nothing is marked at that point.
            totalTextSize = 0;

            for (int i = 0; i < entryNo; i++)
            {
                Data[i * ENTRY_SIZE] = EMPTY_ENTRY;
            }
        }

        public byte AddSequence(List<OmniMenuItem> seqList)
        {
            // An empty list writes nothing and returns this still-free index.
            byte newIndex = getNextFreeEntry(0);
            if (newIndex == END_ENTRY)
                throw new IRException(IR_ERROR.ERROR_DATASTORE_SIZE);
            byte currentIndex = newIndex;
            byte nextIndex = END_ENTRY;

            foreach (OmniMenuItem item in seqList)
            {
                // Links the previous entry to this one. For the first item, nextIndex is still
                // 0xFF, so only the end mark is written.
                this.Data[currentIndex * ENTRY_SIZE] = nextIndex;
                if (nextIndex != END_ENTRY)
                {
                    currentIndex = nextIndex;
                }
                // Past the first item, no free entry left means the table is full.
                else if (item != seqList[0])
                {
                    throw new IRException(IR_ERROR.ERROR_DATASTORE_SIZE);
                }

                // The new entry ends the chain until a later item links from it, and it no longer
                // counts as free.
                this.Data[currentIndex * ENTRY_SIZE] = END_ENTRY;

                this.Data[currentIndex * ENTRY_SIZE + 1] = item.Parent;

                byte[] bytes = Encoding.ASCII.GetBytes(item.Name);
                // One length byte holds at most 255, so a longer name is cut there.
                if (bytes.Length > 255)
                    Array.Resize(ref bytes, 255);
                // The length byte counts too: with 2990 bytes used, a 10-byte name needs 3001 and
                // is refused.
                if ((totalTextSize + 1 + bytes.Length) > TEXT_AREA_SIZE)
                {
                    throw new IRException(IR_ERROR.ERROR_TEXT_AREA_SIZE);
                }
                this.Data[currentIndex * ENTRY_SIZE + 2] = (byte)((totalTextSize >> 8) & 0xFF);
                this.Data[currentIndex * ENTRY_SIZE + 3] = (byte)(totalTextSize & 0xFF);
                this.Data[TextOffset + totalTextSize] = (byte)(bytes.Length);
                totalTextSize++;

                Array.Copy(bytes, 0, this.Data, TextOffset + totalTextSize, bytes.Length);
                totalTextSize += (byte)bytes.Length;

                this.Data[currentIndex * ENTRY_SIZE + 4] = item.OpCodeIndex;

                // Every entry before the current one is already taken, so the search can start
                // here.
                nextIndex = getNextFreeEntry(currentIndex);
            }

            return newIndex;
        }

        public List<OmniMenuItem> GetSequence(byte index)
        {
            List<OmniMenuItem> seqList = new List<OmniMenuItem>();
            byte currentIndex = index;
            int cnt = 1;

            while (currentIndex != END_ENTRY)
            {
                OmniMenuItem item = new OmniMenuItem(MenuItemType.ItemFunction);
                item.Parent = this.Data[currentIndex * ENTRY_SIZE + 1];
                UInt16 offset = this.Data[currentIndex * ENTRY_SIZE + 2];
                offset <<= 8;
                offset += this.Data[currentIndex * ENTRY_SIZE + 3];
                byte length;
                // Offset 0xFFFF or a zero length yields a numbered name, such as Command2 for the
                // second item.
                if (offset == 0xFFFF)
                {
                    length = 0;
                }
                else
                {
                    length = this.Data[TextOffset + offset];
                }
                String name;
                if (length == 0)
                {
                    name = String.Format("Command{0}", cnt);
                }
                else
                {
                    name = Encoding.ASCII.GetString(this.Data, TextOffset + offset + 1, length);
                }
                item.Name = name;
                item.OpCodeIndex = this.Data[currentIndex * ENTRY_SIZE + 4];
                // Opcode 255 means no code, so only other values mark the item completed.
                if (item.OpCodeIndex != 255)
                {
                    item.Flags |= (byte)MenuItemFlag.LEARNT;
                }
                item.TextIndex = 255;

                seqList.Add(item);

                currentIndex = this.Data[currentIndex * ENTRY_SIZE];
                cnt++;
            }
            return seqList;
        }

        private byte getNextFreeEntry(byte start)
        {
            for (byte i = start; i < MaxCount; i++)
            {
                if (this.Data[i * ENTRY_SIZE] == EMPTY_ENTRY)
                {
                    return i;
                }
            }

            return END_ENTRY;
        }
    }
}
