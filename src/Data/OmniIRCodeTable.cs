/*
 * Packs a list of IR codes into fixed-size slots of a memory image, with each code at its list
 * position times the slot size. Slots are 120 bytes in the base class and 90 in the Pronto
 * variant. MaxCount and DataLength follow from the slot size and from the count set by the last
 * Load.
 */
using System;
using System.Collections.Generic;
using IRConfigurator;

namespace IRConfigurator.Data
{
    public class OmniIRCodeTable : E2Mem
    {
        private int count;

        protected UInt16 IRCODE_SIZE = 120;

        public OmniIRCodeTable(UInt16 _location, UInt16 _size)
                               :base(_location, _size, 0)
        {
            count = 0;
        }
        
        public int MaxCount
        {
            get { return Size / IRCODE_SIZE; }
        }

        public int Count
        {
            get { return count; }
        }

        public int DataLength
        {
            get { return (count * IRCODE_SIZE); }
        }

        public void Load(List<byte[]> irCodeList)
        {
            // A list longer than the slot count is rejected before any byte is written; a
            // 1200-byte table holds 10 slots of 120.
            if (irCodeList.Count > MaxCount)
            {
                throw new IRException(IR_ERROR.ERROR_DATASTORE_SIZE);
            }

            UInt16 index = 0;

            foreach (byte[] irCode in irCodeList)
            {
                // Shorter codes are padded with zeros, and longer ones are cut at the slot size.
                for (int j = 0; j < IRCODE_SIZE; j++)
                {
                    if (j < irCode.Length)
                    {
                        this.Data[index + j] = irCode[j];
                    }
                    else
                    {
                        this.Data[index + j] = 0;
                    }
                }

                index += IRCODE_SIZE;
            }

            count = irCodeList.Count;
        }
    }

    public class ProntoIRCodeTable : OmniIRCodeTable
    {
        public ProntoIRCodeTable(UInt16 _location, UInt16 _size)
                               : base(_location, _size)
        {
            // The base constructors never read the slot size, so setting it here still governs
            // every later MaxCount and Load.
            IRCODE_SIZE = 90;
        }

    }
}
