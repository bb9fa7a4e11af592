/*
 * Stores the menu names as one run of ASCII text inside an E2Mem byte block, along with a two-byte
 * total length (high byte first) and a checksum. Names are read back through separate offset and
 * length entries. In the Omni layout the length sits in bytes 0 and 1 and the text starts at
 * Offset. In the Pronto layout the text starts at 0 and the length sits at Size-4 and Size-3.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace IRConfigurator.Data
{
    public class OmniTextTable : E2Mem
    {
        /// <summary>
        /// These are the positions of the length's high and low bytes within Data.
        /// </summary>
        protected int TOTAL_LENGTH_HI;
        protected int TOTAL_LENGTH_LO; 

        public OmniTextTable(UInt16 _location, UInt16 _size, byte _offset)
            : base(_location, _size, _offset)
        {
            TOTAL_LENGTH_HI = 0;
            TOTAL_LENGTH_LO = 1; 
        }

        /// <summary>
        /// This is a position limit inside Data, compared with a running position that starts at
        /// Offset, not with the text length alone.
        /// </summary>
        public virtual int MaxCount
        {
            get { return Size - Offset - 2; }
        }

        /// <summary>
        /// Returns 0 when the checksum fails; otherwise it returns the position just past the text.
        /// For example, Offset 2 with length bytes 0x01 and 0x2C gives 2+256+44 = 302.
        /// </summary>
        public int DataLength
        {
            get
            {
                if (!this.VerifyChecksum())
                    return 0;
                else
                    return Offset + this.Data[TOTAL_LENGTH_HI] * 256 +
                        this.Data[TOTAL_LENGTH_LO];
            }
        }

        /// <summary>
        /// Names are joined with no separators, so their boundaries must come from TextIndex
        /// entries. Encoding.ASCII turns non-ASCII characters into '?'. For example, Offset 2 with
        /// "AB" and "CDE" fills positions 2 to 6 and stores length 5 as bytes 0 and 5.
        /// </summary>
        public void Load(List<string> nameList)
        {
            UInt16 total = this.Offset;
            {
                foreach (string name in nameList)
                {
                    byte[] namebytes = Encoding.ASCII.GetBytes(name);
                    // An overflow throws before the length and checksum are updated, but names
                    // already copied stay in Data.
                    if (total + namebytes.Length > this.MaxCount)
                        throw new IRException(IR_ERROR.IR_ERROR_MENU_TEXT_OVERFLOW);
                    Array.Copy(namebytes, 0, this.Data, total, namebytes.Length);
                    total += (UInt16)namebytes.Length;
                }
            }
            if (total > this.MaxCount)
                throw new IRException(IR_ERROR.IR_ERROR_MENU_TEXT_OVERFLOW);
            this.Data[TOTAL_LENGTH_HI] = (byte)((total - Offset) / 256);
            this.Data[TOTAL_LENGTH_LO] = (byte)((total - Offset) % 256);
            this.AddChecksum();
        }

        /// <summary>
        /// Returns null when the checksum fails or when the last entry's end differs from the
        /// stored length. TextIndex offsets count from Offset, and the list must not be empty.
        /// </summary>
        public List<string> GetTextList(List<TextIndex> textIndexList)
        {
            if (!this.VerifyChecksum())
                return null;
            int last = textIndexList.Count - 1;
            TextIndex lastItem = textIndexList[last];
            uint total = (uint)(this.Data[TOTAL_LENGTH_HI] * 256 +
                this.Data[TOTAL_LENGTH_LO]);
            if (total != lastItem.Offset + lastItem.Length)
                return null;
            List<string> result = new List<string>();
            foreach (TextIndex item in textIndexList)
            {
                byte[] itembytes = new byte[item.Length];
                Array.Copy(this.Data, Offset + item.Offset, itembytes, 0,
                    item.Length);
                result.Add(Encoding.ASCII.GetString(itembytes));
            }
            return result;
        }
    }

    public class ProntoTextTable : OmniTextTable
    {
        public ProntoTextTable(UInt16 _location, UInt16 _size)
            : base(_location, _size, 0)
        {
            // For example, a Size of 512 puts the length bytes at 508 and 509.
            TOTAL_LENGTH_HI = _size - 4;
            TOTAL_LENGTH_LO = _size - 3;
        }

        /// <summary>
        /// The two length bytes sit before the checksum here, so the text ends before them.
        /// </summary>
        public override int MaxCount
        {
            get { return Size - Offset - 4; }
        }
    }
}
