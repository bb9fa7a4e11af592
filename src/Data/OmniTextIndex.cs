/*
 * Builds and reads a table of string boundaries, where each offset is kept modulo 256 within a
 * bank. Load records the start of each string, the end of the last one, per-bank counters and a
 * total, then adds the checksum. GetTextIndexList rebuilds absolute offsets and lengths from those
 * bytes by detecting where the offsets wrap.
 */
using System;
using System.Collections.Generic;

namespace IRConfigurator.Data
{
    public class OmniTextIndex : E2Mem
    {
        /// <summary>
        /// Byte positions of the three bank counters and the total; they are protected so
        /// ProntoTextIndex can move them.
        /// </summary>
        protected int BANK0_STRING_NO;
        protected int BANK1_STRING_NO;
        protected int BANK2_STRING_NO;
        protected int TOTAL_STRING_NO;
        public OmniTextIndex(UInt16 _location, UInt16 _size, byte _offset) : base(_location, _size, _offset)
        {
            BANK0_STRING_NO = 0;
            BANK1_STRING_NO = 1;
            BANK2_STRING_NO = 2;
            TOTAL_STRING_NO = 3;
        }
        
        public int MaxCount
        {
            get
            {
                // Two bytes are held back, and each remaining byte holds one boundary.
                return Size - Offset - 2;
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
                return Offset + Data[TOTAL_STRING_NO];
            }
        }
                
        public void Load(List<String> nameList)
        {
            // N strings need N + 1 boundary bytes, hence >=.
            if (nameList.Count >= MaxCount)
            {
                throw new IRException(IR_ERROR.IR_TOO_MANY_STRINGS);
            }

            // Banks the strings never reach keep 0xff.
            Data[BANK0_STRING_NO] = 0xff;
            Data[BANK1_STRING_NO] = 0xff;
            Data[BANK2_STRING_NO] = 0xff;

            UInt16 total_length = 0;
            UInt16 total_length_inbank = 0; 
            int index = BANK0_STRING_NO;
            foreach (string item in nameList)
            {
                // Boundary k is where string k starts within its bank. When the running offset
                // passes 0xff, it wraps and the next bank's counter takes over. For example,
                // lengths 200, 100 and 50 give boundaries 0, 200, 44, 94, with bank 0 = 2, bank 1
                // = 4 and total = 4.
                Data[Offset + total_length] = (byte)total_length_inbank;
                total_length_inbank += (UInt16)item.Length;
                total_length++;
                Data[index] = (byte)total_length;
                if ( total_length_inbank > 0xff )
                {
                    index++;
                    total_length_inbank %=0x100;
                }
            }

            // The final boundary marks the end of the last string, and the current bank's counter
            // is bumped to include it.
            Data[Offset + total_length] = (byte)total_length_inbank;
            Data[index] = (byte)(total_length + 1);
            Data[TOTAL_STRING_NO] = (byte)(nameList.Count + 1);
            AddChecksum();
        }

        public List<TextIndex> GetTextIndexList()
        {
            if (!VerifyChecksum())
            {
                return null;
            }            
            List<TextIndex> list = new List<TextIndex>();
            UInt32 offset = 0;
            UInt32 offset_inbank = 0;
            for (int i = 1; i < Data[TOTAL_STRING_NO]; ++i)
            {                
                TextIndex txt = new TextIndex();
                txt.Offset = offset_inbank;
                // A boundary below the previous absolute offset means the bank wrapped, so 0x100
                // is added. For example, boundaries 0, 200, 44, 94 give offsets 0, 200, 300 and
                // lengths 200, 100, 50.
                if (offset_inbank > Data[Offset + i] + offset)
                {
                    offset += 0x100;
                }
                txt.Length = Data[Offset + i] + offset - offset_inbank;
                list.Add(txt);
                offset_inbank = Data[Offset + i] + offset;
            }
            return list;
        }
    }
}
