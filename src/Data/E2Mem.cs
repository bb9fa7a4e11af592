/*
 * Holds a fixed-size byte image of a memory block along with its start address and an offset. The
 * last two bytes of the image hold a checksum. The constructors allocate the buffer and fill it
 * through the virtual ClearContent, so a subclass override runs during base construction.
 * Subclasses write their content into Data, then use AddChecksum and VerifyChecksum, which walk
 * the same bytes.
 */
using System;

namespace IRConfigurator.Data
{
    public class E2Mem
    {
        private UInt16  location;   //start 
        private UInt16  size;       //size with checksum
        private byte    offset;     //will set just in case
        private byte[]  data;       //data minus the checksum

        public E2Mem()
        {
        }

        public E2Mem(UInt16 _size)
        {
            size        = _size;
            data        = new byte[_size];
            ClearContent();
        }

        public E2Mem(UInt16 _location, UInt16 _size, byte _offset)
        {
            location    = _location;
            size        = _size;
            offset      = _offset;
            data        = new byte[_size];
            ClearContent();
        }

        public UInt16 StartAddr
        {
            get { return location; }
            set { location = value; }
        }

        public UInt16 Size
        {
            get { return size; }
            set { size = value; }
        }

        public byte Offset
        {
            get { return offset; }
            set { offset = value; }
        }

        public byte[] Data
        {
            get { return data; }
        }

        public UInt16 CheckSum
        {
            get
            {
                // The second-to-last byte is the high byte, so 0x12 followed by 0x34 reads as
                // 0x1234.
                return (UInt16)((data[size-2]*256) + data[size-1]);
            }
        }     

        public virtual void ClearContent()
        {
            for (int i = 0; i < data.Length; i++)
            {
                data[i] = 0xFF;
            }
        }

        protected void AddChecksum()
        {
            // Starts at 0xFFFF and subtracts every byte except the last two, wrapping in 16 bits.
            // For example, bytes 0x01 and 0x02 give 0xFFFC, which is stored as 0xFF then 0xFC.
            UInt16 _cs = 0xFFFF;
            for (int i = 0; i < size - 2; i++)
            {
                _cs -= data[i];
            }

            data[size-2] = (byte)(_cs / 256);
            data[size-1] = (byte)(_cs % 256);
        }

        protected bool VerifyChecksum()
        {
            UInt16 _cs = 0xFFFF;
            for (int i = 0; i < size - 2; i++)
            {
                _cs -= data[i];
            }

            if (CheckSum != _cs)
            {
                return false;
            }

            return true;
        }
    }
}
