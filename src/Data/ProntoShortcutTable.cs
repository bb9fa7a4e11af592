/*
 * Same slot table as the Omni one, but it resolves bytes against ProntoMenuItem lists. Each byte
 * is a one-based menu index, and zero means an unused slot. Load writes the bytes, DataLength
 * counts the used slots, and GetShortcutList maps every slot to an item or to null.
 */
using System;
using System.Collections.Generic;

namespace IRConfigurator.Data
{
    public class ProntoShortcutTable : E2Mem
    {
        public ProntoShortcutTable(UInt16 _location, UInt16 _size)
            : base(_location, _size, 0)
        {
        }
        public int MaxCount
        {
            get { return Size; }
        }
        public int DataLength
        {
            get
            {
                int current = 0;
                for (int i = 0; i < Size; i++)
                {
                    if (Data[i] > 0) current += 1;
                }
                return current;
            }
        }

        public void Load(List<byte> index)
        {
            // List.CopyTo throws if the list holds more bytes than Data. A shorter list overwrites
            // only the leading bytes and leaves the rest unchanged.
            index.CopyTo(Data);
        }
        public List<ProntoMenuItem> GetShortcutList(List<ProntoMenuItem> menuList)
        {
            List<ProntoMenuItem> list = new List<ProntoMenuItem>();

            for (int i = 0; i < Size; i++)
            {
                // Subtracting one turns the stored index into a zero-based list position, so a
                // stored 2 picks menuList[1].
                if (Data[i] != 0)
                    list.Add(menuList[Data[i] - 1]);
                else list.Add(null);
            }
            return list;
        }
    }
}
