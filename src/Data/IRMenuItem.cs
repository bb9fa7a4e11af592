using System;
using System.Runtime.Serialization;

namespace IRConfigurator.Data
{
    /// <summary>
    /// Menu item flags: 0x80 visible, 0x40 category, 0x20 completed, 0x10 macro, 0x08 code in
    /// library.
    /// </summary>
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

        public IRMenuItem(MenuItemType type)
        {
            if (type == MenuItemType.ItemCategory)
            {
                // 64 is 0x40, the category bit; 255 in parent means no parent.
                flags = 64;
                parent = 255;
            }
            else if (type == MenuItemType.ItemMacro)
            {
                // 16 is 0x10, the macro bit.
                flags = 16;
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
                // 0x50 tests the category and macro bits together; macro wins when both are set.
                if ((flags & 0x50) > 0)
                {
                    if ((flags & 0x10) > 0)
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
                if ((flags & 0x80) > 0) 
                    return true;
                else
                    return false;
            }
            set 
            { 
                if (value == true)
                    flags |= 0x80;
                else
                    flags &= 0x7F;
            }
        }

        public bool IsCompleted
        {
            get
            {
                if ((flags & 0x20) > 0)
                    return true;
                else
                    return false;
            }
        }
          
        public bool IsCodeInLibrary
        {
            get
            {
                if ((flags & 0x8) > 0)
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

            // TextIndex is written by GetObjectData but always reset to 255 here on load.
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
