// Stand-in for MruStripMenu, an outside recent-files menu component whose source the project does
// not have. Only what FormViewAdapter calls: it fills the Recent Files drop-down, keeps the list
// under a key of the current user's registry, and clicking an entry calls the handler.
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Win32;

namespace IRConfigurator
{
    public class MruStripMenu
    {
        public delegate void ClickedHandler(int number, string filename);

        private ToolStripMenuItem recentFileMenuItem;
        private ClickedHandler clickedHandler;
        private string registryKeyName;
        private int maxEntries;
        private List<string> files = new List<string>();

        public MruStripMenu(ToolStripMenuItem recentFileMenuItem, ClickedHandler clickedHandler, string registryKeyName, bool loadFromRegistry, int maxEntries)
        {
            this.recentFileMenuItem = recentFileMenuItem;
            this.clickedHandler = clickedHandler;
            this.registryKeyName = registryKeyName;
            this.maxEntries = maxEntries;
            if (loadFromRegistry)
            {
                RegistryKey key = Registry.CurrentUser.OpenSubKey(registryKeyName);
                if (key != null)
                {
                    for (int i = 0; i < maxEntries; i++)
                    {
                        string file = key.GetValue("File" + (i + 1)) as string;
                        if (!string.IsNullOrEmpty(file))
                            files.Add(file);
                    }
                    key.Close();
                }
            }
            Rebuild();
        }

        /// <summary>
        /// Puts the file first; the oldest entry drops off past the maximum.
        /// </summary>
        public void AddFile(string filename)
        {
            RemoveFile(filename);
            files.Insert(0, filename);
            if (files.Count > maxEntries)
                files.RemoveAt(maxEntries);
            Rebuild();
        }

        public void RemoveFile(string filename)
        {
            files.RemoveAll(f => string.Equals(f, filename, StringComparison.OrdinalIgnoreCase));
            Rebuild();
        }

        public void SaveToRegistry()
        {
            RegistryKey key = Registry.CurrentUser.CreateSubKey(registryKeyName);
            for (int i = 0; i < maxEntries; i++)
            {
                if (i < files.Count)
                    key.SetValue("File" + (i + 1), files[i]);
                else
                    key.DeleteValue("File" + (i + 1), false);
            }
            key.Close();
        }

        private void Rebuild()
        {
            recentFileMenuItem.DropDownItems.Clear();
            for (int i = 0; i < files.Count; i++)
            {
                int number = i + 1;
                string file = files[i];
                ToolStripMenuItem item = new ToolStripMenuItem(number + " " + file);
                item.Click += delegate { clickedHandler(number, file); };
                recentFileMenuItem.DropDownItems.Add(item);
            }
            recentFileMenuItem.Enabled = files.Count > 0;
        }
    }
}
