using System;

namespace IRConfigurator.Data
{
    /// <summary>
    /// Where one string of the text table starts, counted from the table's Offset, and how many
    /// bytes it takes.
    /// </summary>
    public class TextIndex
    {
        public UInt32 Offset;
        public UInt32 Length;
    }
}
