/*
 * Adds an opcode index and a learnt IR byte sequence to the menu item base. The completed and
 * library flag bits follow whether a code is held: AddIRCode sets them and ClearIRCode removes
 * them. Serialization stores the opcode index, text index and IR bytes alongside the base fields.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IRConfigurator.Data;

namespace IRConfigurator.Omni
{
    [Serializable]
    public class OmniMenuItem : IRMenuItem 
    {
        private byte    opCodeIndex;
        private List<byte> irCode; 

        public OmniMenuItem()
        {
            // 255 means no opcode; GetSequence treats that value as not completed.
            opCodeIndex = 255;
            irCode = new List<byte>();
        }

        public OmniMenuItem(MenuItemType type)
            :base(type)
        {
            opCodeIndex = 255;
            irCode = new List<byte>();
        }

        public OmniMenuItem(MenuItemType type, string _name)
            :base(type, _name)
        {
            opCodeIndex = 255;
            irCode = new List<byte>();
        }

        public OmniMenuItem(OmniMenuItem item)
            :base(item)
        {
            this.opCodeIndex = item.opCodeIndex;
            this.irCode = new List<byte>();
            // Copies through GetIRCode, so the two items never share one list.
            this.irCode.AddRange(item.GetIRCode());
        }

        public byte OpCodeIndex
        {
            get { return opCodeIndex; }
            set { opCodeIndex = value; }
        }

        public byte[] GetIRCode()
        {
            return irCode.ToArray();
        }

        public void AddIRCode(byte[] _irCode, bool inLibrary)
        {
            if (_irCode == null)
                return;

            // Null or empty input leaves the current code and flags unchanged. A false inLibrary
            // never clears a library bit that is already set.
            if (_irCode.Length > 0)
            {
                irCode.Clear();
                irCode.AddRange(_irCode);
                this.flags |= (byte)MenuItemFlag.LEARNT; //it is completed
                if (inLibrary == true)
                {
                    this.flags |= (byte)MenuItemFlag.CODE_IN_LIB;
                }
            }
        }

        public override void ClearIRCode()
        {
            irCode.Clear();
            // Only the completed (0x20) and library (0x08) bits go; type and visibility stay.
            this.flags &= 0xD7;
        }

        //serialization interface functions
        public OmniMenuItem(SerializationInfo  info,
                              StreamingContext ctxt
                             )
        {
            // Does not chain to the base serialization constructor; it reads each base field
            // itself, including TextIndex, which the base version skips.
            flags = (byte)info.GetValue("Flags", typeof(byte));
            parent = (byte)info.GetValue("Parent", typeof(byte));

            textIndex = (byte)info.GetValue("TextIndex", typeof(byte));      
            opCodeIndex = (byte)info.GetValue("OpCodeIndex", typeof(byte));        

            name = (string)info.GetValue("Name", typeof(string));

            irCode = (List<byte>)info.GetValue("IRCode", typeof(List<byte>));
        }

        public override void GetObjectData(SerializationInfo info,
                                      StreamingContext ctxt)  
        {
            info.AddValue("Flags", flags);
            info.AddValue("Parent", parent);
            
            info.AddValue("TextIndex", textIndex);
            info.AddValue("OpCodeIndex", opCodeIndex);
            info.AddValue("Name", name);

            info.AddValue("IRCode", irCode);
        }
    }
}
