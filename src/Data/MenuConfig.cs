/*
 * Keeps a generic menu model: a MenuFile of items of type T, plus a name table and an IR-code
 * table that subclasses fill. Callers edit the item list and the shortcut slots through the Add
 * and Clear members. They then call Init to rebuild both tables from the current items, so the
 * tables match the items only after Init. Subclass constructors must create menuFile and set the
 * two limit fields, because most members here read them.
 */
using System;
using System.Collections.Generic;

namespace IRConfigurator.Data
{
    abstract public class MenuConfig<T> : IMenuConfig where T : IRMenuItem
    {
        /// <summary>
        /// Both limits stay zero until a subclass constructor sets them.
        /// </summary>
        protected UInt32 MAX_IRCODE_SIZE;
        protected UInt32 MAX_FUNCTIONS_IN_FOLDER;

        protected MenuFile<T> menuFile;
        private List<string> nameList;
        private List<byte[]> irCodeList;

        abstract public void New();
        abstract public void Deserialize(string FileName);
        abstract public void Serialize(string FileName);
        abstract protected void GenNameList();
        abstract protected void GenIRCodeList();

        public MenuConfig()
        {
            nameList = new List<string>();
            irCodeList = new List<byte[]>();
        }

        public List<string> NameList { get { return nameList; } }
        public List<byte[]> IRCodeList { get { return irCodeList; } }

        public UInt32 MaxItemsInFolder { get { return MAX_FUNCTIONS_IN_FOLDER; } }
        public UInt32 MaxIRCodeSize { get { return MAX_IRCODE_SIZE; } }

        public IRMENU_VERSION Version { get { return menuFile.Version; } }

        /// <summary>
        /// The list itself is returned, not a copy, so later edits through this class show up in
        /// it.
        /// </summary>
        public IEnumerable<X> GetMenuList<X>() where X : IRMenuItem
        { return (IEnumerable<X>)menuFile.MenuList; }

        public IEnumerable<X> GetShortcutList<X>() where X : IRMenuItem
        { return (IEnumerable<X>)menuFile.Shortcuts; }

        /// <summary>
        /// The cast throws InvalidCastException when item is not a T.
        /// </summary>
        public void AddMenuList(IRMenuItem item)
        { menuFile.MenuList.Add((T)item); }

        public void ClearMenuList()
        { menuFile.MenuList.Clear(); }

        /// <summary>
        /// Replaces an existing slot rather than inserting one, so index must fall within the slots
        /// that Clear creates.
        /// </summary>
        public void AddShortcut(int index, IRMenuItem item)
        { menuFile.Shortcuts[index] = (T)item; }

        /// <summary>
        /// default(T) marks an empty slot and leaves the slot count unchanged.
        /// </summary>
        public void ClearShortcut(int index)
        { menuFile.Shortcuts[index] = default(T); }

        public int MenuListCount
        { get { return menuFile.MenuList.Count; } }

        public int ShortcutListCount {
            get { return menuFile.Shortcuts.Count; }
        }

        public List<T> MenuList { get { return menuFile.MenuList; } }
        public List<T> ShortcutList { get { return menuFile.Shortcuts; } }

        /// <summary>
        /// Parent is a 1-based position in MenuList, so Parent p means MenuList[p - 1]; each step
        /// up adds one level. For example, an item with Parent 3, where MenuList[2].Parent is 0,
        /// has level 1.
        /// </summary>
        public int LevelOf(int index)
        {
            T item = menuFile.MenuList[index];
            int level = 0;
            // Parent 0 is the top level and 255 no parent yet; both end the walk.
            while (item.Parent != 0 && item.Parent != 255)
            {
                level++;
                item = menuFile.MenuList[item.Parent - 1];
            }
            return level;
        }

        /// <summary>
        /// Runs the same walk but starts from the given item, which need not be in MenuList.
        /// </summary>
        public int LevelOf<X>(X item) where X : IRMenuItem
        {
            IRMenuItem item2 = item;
            int level = 0;
            while (item2.Parent != 0 && item2.Parent != 255)
            {
                level++;
                item2 = menuFile.MenuList[item2.Parent - 1];
            }
            return level;
        }

        /// <summary>
        /// Refills the shortcuts with SHORTCUT_MAX empty slots so AddShortcut can assign by index.
        /// </summary>
        public void Clear()
        {
            menuFile.MenuList.Clear();
            menuFile.Shortcuts.Clear();
            for (int i = 0; i < MenuFile<T>.SHORTCUT_MAX; i++)
                menuFile.Shortcuts.Add(default(T));
        }

        /// <summary>
        /// Both tables are rebuilt from MenuList, and each item's TextIndex and IRCodeIndex are
        /// rewritten as a side effect.
        /// </summary>
        public void Init()
        {
            GenNameList();
            GenIRCodeList();
        }

    }
}
