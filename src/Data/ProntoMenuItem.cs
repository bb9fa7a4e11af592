using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace IRConfigurator.Data
{
    /// <summary>
    /// Menu item holding two toggle variants of a Pronto-format IR code, plus library indexes that
    /// are never serialized.
    /// </summary>
    [Serializable]
    public class ProntoMenuItem: IRMenuItem
    {
        public const byte NOIR = 0xFF;
        public const int NUM_CODE = 4;
        byte seqIndex;
        byte[] irCodeIndex;

        List<byte> irCode1;
        List<byte> irCode2;
        #region Constructros
        public ProntoMenuItem(): base()
        {
            seqIndex = NOIR;
            // The four NOIR entries mean no association, and NUM_CODE must be 4 for this
            // initializer to compile.
            irCodeIndex = new byte[NUM_CODE] { NOIR, NOIR, NOIR, NOIR };
            irCode1 = new List<byte>();
            irCode2 = new List<byte>();
        }

        public ProntoMenuItem(MenuItemType type): base(type)
        {
            seqIndex = NOIR;
            irCodeIndex = new byte[NUM_CODE] { NOIR, NOIR, NOIR, NOIR };
            irCode1 = new List<byte>();
            irCode2 = new List<byte>();
        }

        public ProntoMenuItem(MenuItemType type, string _name): base (type, _name)
        {
            seqIndex = NOIR;
            irCodeIndex = new byte[NUM_CODE] { NOIR, NOIR, NOIR, NOIR };
            irCode1 = new List<byte>();
            irCode2 = new List<byte>();
        }

        public ProntoMenuItem(IRMenuItem item) : base(item)
        {
            seqIndex = NOIR;
            irCodeIndex = new byte[NUM_CODE] { NOIR, NOIR, NOIR, NOIR };
            irCode1 = new List<byte>();
            irCode2 = new List<byte>();
        }

        public ProntoMenuItem(ProntoMenuItem item)
            : base(item)
        {
            seqIndex = NOIR;
            irCodeIndex = new byte[NUM_CODE] { NOIR, NOIR, NOIR, NOIR };
            irCode1 = new List<byte>();
            // Only the IR codes are copied, through GetIRCode copies so no list is shared; the
            // sequence and code indexes start empty as in the other constructors.
            irCode1.AddRange(item.GetIRCode(IRCodeToggle.IRCodeToggle0));
            irCode2 = new List<byte>();
            irCode2.AddRange(item.GetIRCode(IRCodeToggle.IRCodeToggle1));
        }
        #endregion Constructors
        #region Properties
        // Return the index of the sequence code in the library
        public byte SeqIndex { get { return seqIndex; } set { seqIndex = value; } }
        // Return an array with all IR codes index in the library.
        // Values with NOIR(0xFF) means no association
        public byte[] IRCodeIndex { get { return irCodeIndex; } }
        // Total number of IR codes
        public int IRCodeNumber 
        { 
            get 
            { 
                int nCode = 0; 
                for(int i = 0; i < NUM_CODE; i++ )
                {
                    // Example: indexes {3, NOIR, 7, NOIR} give 2.
                    if( irCodeIndex[i] != NOIR ) nCode++;
                }
                return nCode; 
            } 
        }
        #endregion Properties
        #region Public Methods

        /// <summary>
        /// Return a copy of the IR Code in pronto format
        /// </summary>
        /// <param name="toggle">Toggle1 or Toggle2 ( or 0 or 1)</param>
        /// <returns>Copy of the IR code</returns>
        public byte[] GetIRCode(IRCodeToggle toggle)
        {
            // Any toggle other than IRCodeToggle0 selects the second code.
            if( toggle == IRCodeToggle.IRCodeToggle0)
            {
                return irCode1.ToArray();
            } 
            else
            {
                return irCode2.ToArray();
            }
        }
        /// <summary>
        /// function called when the 2 IR codes have been copied from 
        /// reader or imported from library.
        /// </summary>
        /// <param name="_irCode1">IR code 1</param>
        /// <param name="_irCode2">IR code 2</param>
        /// <param name="inLibrary">true if we imported it from a library</param>
        public void AddIRCode(byte[] _irCode1, byte[] _irCode2, bool inLibrary)
        {
            // A null or empty first code leaves the stored codes and flags untouched; a null or
            // empty second code leaves it empty.
            if (_irCode1 == null ) return;
            if( _irCode1.Length > 0 )
            {
                irCode1.Clear();
                irCode2.Clear();
                irCode1.AddRange(_irCode1);
                if( _irCode2 != null && _irCode2.Length > 0) irCode2.AddRange(_irCode2);
                // Flags are only ORed here, so bit 8 from an earlier library import survives a
                // later learnt code.
                flags |= (byte)MenuItemFlag.LEARNT;
                if (inLibrary) flags |= (byte)MenuItemFlag.CODE_IN_LIB;
            }
        }
        /// <summary>
        /// Overwrite function to clear IR codes in pronto format
        /// </summary>
        public override void ClearIRCode()
        {
            irCode1.Clear();
            irCode2.Clear();
            // Clears only the bits AddIRCode sets (0x20 and 0x08); type and visibility stay.
            flags &= 0xD7;

        }

        #endregion

        #region Serialization
        public ProntoMenuItem(SerializationInfo info, StreamingContext ctxt): base(info, ctxt)
        {
            // These keys must match GetObjectData; renaming them makes earlier saved files
            // unreadable.
            irCode1 = (List<byte>)info.GetValue("IRCode0", typeof(List<byte>));
            irCode2 = (List<byte>)info.GetValue("IRCode1", typeof(List<byte>));
            // The following fields are not serialiazed
            // to be compatible with Keys library file
            seqIndex = NOIR;
            irCodeIndex = new byte[NUM_CODE] { NOIR, NOIR, NOIR, NOIR };
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            base.GetObjectData(info, ctxt);
            info.AddValue("IRCode0", irCode1);
            info.AddValue("IRCode1", irCode2);
        }
        #endregion
    }
}
