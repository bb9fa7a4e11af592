/*
 * Reuses OmniTextIndex with offset 0, moving the three bank counters and the total to bytes Size -
 * 6 through Size - 3.
 */
using System;

namespace IRConfigurator.Data
{
    public class ProntoTextIndex : OmniTextIndex
    {
        public ProntoTextIndex(UInt16 _location, UInt16 _size) : base(_location,_size,0)
        {
            BANK0_STRING_NO = _size - 6;
            BANK1_STRING_NO = _size - 5;
            BANK2_STRING_NO = _size - 4;
            TOTAL_STRING_NO = _size - 3;
        }   
    }
}
