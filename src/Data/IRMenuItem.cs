/*
 * Serves as the base for menu entries whose type, visibility and completion state are packed as
 * bits in one flags byte, next to a parent index, a text index and a display name. The type
 * constructors set the flag bits for a category, macro or function entry. ItemType, Visible,
 * IsCompleted and IsCodeInLibrary read those bits back, so every state change goes through flags.
 * Entries serialize through ISerializable under the keys Flags, Parent, TextIndex and Name.
 */
using System;
using System.Runtime.Serialization;

namespace IRConfigurator.Data
{
    [Serializable]
    public abstract class IRMenuItem : ISerializable 
    {
        protected byte   flags;
        protected byte   parent;
        protected byte   textIndex;
        protected string name;

        public abstract void ClearIRCode();

        public IRMenuItem()
        {
        }

        /// <summary>
        /// Any type other than category or macro becomes a function entry with no flag bits set.
        /// Every type starts with no parent and with text index 255.
        /// </summary>
        public IRMenuItem(MenuItemType type)
        {
            if (type == MenuItemType.ItemCategory)
            {
                // 255 in parent means no parent.
                flags = (byte)MenuItemFlag.DIRECTORY;
                parent = 255;
            }
            else if (type == MenuItemType.ItemMacro)
            {
                flags = (byte)MenuItemFlag.MACRO;
                parent = 255;
            }
            else
            {
                flags = 0;
                parent = 255;
            }
            textIndex = 255;
        }

        public IRMenuItem(MenuItemType type, string _name)
            :this(type)
        {
            name  = _name;
            textIndex = 255;
        }

        /// <summary>
        /// Copies only the four base fields, so a subclass copy constructor has to copy its own
        /// data.
        /// </summary>
        public IRMenuItem(IRMenuItem item)
        {
            this.flags = item.flags;
            this.parent = item.parent;
            this.textIndex = item.textIndex;
            this.name = item.name;
        }

        public byte Flags
        {
            get { return flags; }
            set { flags = value; }
        }

        public byte Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        public byte TextIndex
        {
            get { return textIndex; }
            set { textIndex = value; }
        }

        public MenuItemType ItemType
        {
            get 
            {
                // Tests the category and macro bits together; macro wins when both are set.
                if ((flags & (byte)(MenuItemFlag.DIRECTORY | MenuItemFlag.MACRO)) > 0)
                {
                    if ((flags & (byte)MenuItemFlag.MACRO) > 0)
                    {
                        return MenuItemType.ItemMacro;
                    }
                    else
                    {
                        return MenuItemType.ItemCategory;
                    }
                }
                else
                {
                    return MenuItemType.ItemFunction;
                }
            }
        }

        public bool Visible
        {
            get 
            { 
                if ((flags & (byte)MenuItemFlag.VISIBLE) > 0) 
                    return true;
                else
                    return false;
            }
            set 
            { 
                // True ORs in the VISIBLE bit and false ANDs flags with INVISIBLE_MASK. Other
                // bits, such as the type bits, survive only as far as that mask keeps them.
                if (value == true)
                    flags |= (byte)MenuItemFlag.VISIBLE;
                else
                    flags &= (byte)MenuItemFlag.INVISIBLE_MASK;
            }
        }

        public bool IsCompleted
        {
            get
            {
                // Completion is the LEARNT bit, which OmniMenuItem sets when it receives a
                // non-empty IR code.
                if ((flags & (byte)MenuItemFlag.LEARNT) > 0)
                    return true;
                else
                    return false;
            }
        }
          
        public bool IsCodeInLibrary
        {
            get
            {
                if ((flags & (byte)MenuItemFlag.CODE_IN_LIB) > 0)
                    return true;
                else
                    return false;
            }
        }

        public string Name
        {
            get{return name;}
            set{name = value;}
        }

        //serialization interface functions
        public IRMenuItem(SerializationInfo  info,
                              StreamingContext ctxt
                             )
        {
            flags = (byte)info.GetValue("Flags", typeof(byte));
            parent = (byte)info.GetValue("Parent", typeof(byte));       
            name = (string)info.GetValue("Name", typeof(string));

            // GetObjectData writes TextIndex, but this constructor does not read it back, so every
            // entry deserialized here returns with text index 255.
            textIndex = 255;
        }

        public virtual void GetObjectData(SerializationInfo info,
                                      StreamingContext ctxt)
        {
            info.AddValue("Flags", flags);
            info.AddValue("Parent", parent);
            info.AddValue("TextIndex", textIndex);
            info.AddValue("Name", name);
        }
    }
}
