/*
 * Holds a list of menu items plus a fixed set of eight shortcut slots, and saves and restores both
 * through .NET serialization. In memory the shortcuts are item references. When saved, they are
 * one-based positions in shortcutIndex. GetObjectData turns references into positions before
 * writing. The serialization constructor reads the positions back and rebuilds the references from
 * menuList.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;



namespace IRConfigurator.Data
{
    [Serializable()]
    public class MenuFile<T> : ISerializable where T : IRMenuItem
    {
       

        /// <summary>
        /// Number of shortcut slots. After either conversion, shortcuts and shortcutIndex each hold
        /// exactly this many entries.
        /// </summary>
        public const int SHORTCUT_MAX = 8;

        protected byte version;
        protected List<T> menuList;
        protected List<T> shortcuts;
        /// <summary>
        /// One-based positions into menuList, with 0 marking an empty slot.
        /// </summary>
        protected List<byte> shortcutIndex;               

        public MenuFile(IRMENU_VERSION _version)
        {
            version = (byte)_version;
            menuList = new List<T>();
            shortcuts = new List<T>();
            shortcutIndex = new List<byte>();
        }

        // Properties
        //- - - - - - - - - - - - - - - - - - - - - - - - - - -
        public IRMENU_VERSION Version
        {
            get { return (IRMENU_VERSION)version; }
            set { version = (byte)value; }
        }

        public List<T> MenuList
        {
            get { return menuList; }
        }

        public List<T> Shortcuts
        {
            get { return shortcuts; }
        }

        public List<byte> ShortcutIndex
        {
            get { return shortcutIndex; }
        }

        //Methods
        //- - - - - - - - - - - - - - - - - - - - - - - - - - -

        public void SetShortcutList()
        {
            shortcuts = new List<T>();

            // shortcutIndex must hold at least SHORTCUT_MAX entries, or the indexer throws
            // ArgumentOutOfRangeException.
            for (int i = 0; i < SHORTCUT_MAX; i++)
            {
                if (shortcutIndex[i] != 0)
                {
                    // The stored position is one-based. For example, a value of 3 picks
                    // menuList[2].
                    T menuItem = menuList[shortcutIndex[i] - 1];
                    shortcuts.Add(menuItem);
                }
                else
                {
                    shortcuts.Add(default(T));
                }
            }
        }

        public void SetShortcutIndex()
        {
            shortcutIndex.Clear();
            for (int i = 0; i < SHORTCUT_MAX; i++)
            {
                // With no shortcuts at all, every slot is written as empty. Otherwise shortcuts
                // must have SHORTCUT_MAX entries.
                if(shortcuts.Count == 0)
                {
                    shortcutIndex.Add(0);
                }                
                else  if (shortcuts[i] != null)
                {
                    // IndexOf returns -1 for an item not in menuList, which becomes 0, so that
                    // slot is saved as empty. The first menu item is saved as 1.
                    shortcutIndex.Add((byte)(menuList.IndexOf(shortcuts[i]) + 1));
                }
                else
                {
                    shortcutIndex.Add(0);
                }
            }
        }

       
        //Serialization Constructor
        public MenuFile(SerializationInfo info, StreamingContext ctxt)
        {
            version = (byte)info.GetValue("Version", typeof(byte));
            menuList = (List<T>)info.GetValue("MenuList", typeof(List<T>));
            shortcutIndex = (List<byte>)info.GetValue("ShortcutIndex", typeof(List<byte>));
            // An empty saved index is padded with SHORTCUT_MAX zeros so that SetShortcutList can
            // read every slot.
            if (shortcutIndex.Count == 0)
            {
                byte[] index = new byte[SHORTCUT_MAX];
                shortcutIndex.AddRange(index);                
            }            
            // Shortcuts are not stored, so they are rebuilt here from the loaded positions.
            SetShortcutList();            
        }

        //Serialization function
        public virtual void GetObjectData(SerializationInfo info, StreamingContext ctxt)
        {
            // Refreshes the positions first so that the saved index matches the current shortcut
            // references.
            SetShortcutIndex();
            info.AddValue("Version", version);
            info.AddValue("MenuList", menuList);
            info.AddValue("ShortcutIndex", shortcutIndex);            
        }



      
   }
}
