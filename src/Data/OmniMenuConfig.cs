/*
 * Holds the Omni menu and moves it between disk and menuFile. New loads a default menu from an
 * embedded resource, and Deserialize reads either the flat .RNIR layout through OmniDatFormatter
 * or a BinaryFormatter .RNIR2 file, while Serialize writes only .RNIR2. GenNameList and
 * GenIRCodeList rebuild NameList and IRCodeList from the items, storing each item's position in
 * those lists on the item.
 */
using System;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using System.Xml.Serialization;
using IRConfigurator.Omni;

namespace IRConfigurator.Data
{
    public class OmniMenuConfig : MenuConfig<OmniMenuItem>
    {
        public const byte MAX_MENUITEM_COUNT = 250;

        /// <summary>
        /// MAX_IRCODE_SIZE of 120 matches the fixed code block that OmniDatFormatter writes and
        /// reads.
        /// </summary>
        public OmniMenuConfig() : base()
        {
            menuFile = new MenuFile<OmniMenuItem>(IRMENU_VERSION.IRMENU_VERSION_OMNI);
            MAX_FUNCTIONS_IN_FOLDER = 20;
            MAX_IRCODE_SIZE = 120;
        }

        /// <summary>
        /// Discards the current menu and takes the one stored with BinaryFormatter in the menu
        /// resource.
        /// </summary>
        public override void New()
        {
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream ms = new MemoryStream(Properties.Resources.menu);

            menuFile = (MenuFile<OmniMenuItem>)formatter.Deserialize(ms);

        }

        /// <summary>
        /// The file is opened before its extension is checked, so a missing file fails with the
        /// open error whatever its name. The ToUpper tests ignore case, and a name ending in .RNIR2
        /// does not match .RNIR.
        /// </summary>
        public override void Deserialize(String FileName)
        {
            Stream s = null;
            try
            {
                s = File.Open(FileName, FileMode.Open, FileAccess.Read);

                if(FileName.ToUpper().EndsWith(".RNIR"))
                {
                    try
                    {
                        // This reader refills the existing menuFile in place, and any exception it
                        // throws is replaced by the localized bad-file message.
                        OmniDatFormatter.Deserialize(s, menuFile);
                    }
                    catch (Exception)
                    {
                        throw new Exception(TextManager.GetString("ID_ERROR_BAD_FILE"));
                    }
                }
                else if(FileName.ToUpper().EndsWith(".RNIR2"))
                {
                    // Deserialize binary file
                    try
                    {
                        BinaryFormatter formatter = new BinaryFormatter();
                        formatter.Binder = new MenuFileBinder();
                        // This path replaces menuFile with a new object instead of refilling it.
                        menuFile = (MenuFile<OmniMenuItem>)formatter.Deserialize(s);

                    }
                    catch (Exception)
                    {
                        throw new Exception(TextManager.GetString("ID_ERROR_BAD_FILE"));
                    }        
                }
                else
                {
                    throw new Exception(TextManager.GetString("ID_ERROR_WRONG_FILE"));
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (s != null)
                    s.Close();
            }
        }

        public override void Serialize(String FileName)
        {
            Stream s = null;
            try
            {
                // The file is opened only once its extension is accepted, so a refused name
                // leaves an existing file as it was.
                if (FileName.ToUpper().EndsWith(".RNIR2"))
                {
                    s = File.Open(FileName, FileMode.Create);
                    BinaryFormatter formatter = new BinaryFormatter();
                    
                    formatter.Serialize(s, menuFile);
                }
                else
                {
                    throw new Exception(TextManager.GetString("ID_ERROR_WRONG_FILE"));
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                if (s != null)
                    s.Close();
            }
        }

        protected override void GenNameList()
        {
            int index;

            NameList.Clear();

            foreach (OmniMenuItem item in menuFile.MenuList)
            {
                // Parent is a 1-based position in MenuList, with 0 meaning top level; a function
                // under a macro gets text index 0xFF and adds no name.
                if (item.Parent != 0 && item.ItemType == MenuItemType.ItemFunction &&
                    menuFile.MenuList[item.Parent - 1].ItemType == MenuItemType.ItemMacro)
                {
                    item.TextIndex = 0xFF;
                }
                else if (!String.IsNullOrEmpty(item.Name))
                {
                    // Equal names share one entry, so names TV, DVD, TV get text indexes 0, 1, 0.
                    // An item with an empty name keeps its old TextIndex.
                    index = NameList.IndexOf(item.Name);

                    if (index == -1)
                    {
                        item.TextIndex = (byte)NameList.Count;
                        NameList.Add(item.Name);
                    }
                    else
                    {
                        item.TextIndex = (byte)index;
                    }
                }
            }
        }

        protected override void GenIRCodeList()
        {
            IRCodeList.Clear();
            foreach (OmniMenuItem item in menuFile.MenuList)
            {
                if (item.ItemType == MenuItemType.ItemFunction)
                {
                    // Completed functions get consecutive code indexes: for functions A, B
                    // (incomplete) and C the indexes are 0, 0xFF and 1, and B is hidden.
                    if (item.IsCompleted)
                    {
                        item.OpCodeIndex = (byte)IRCodeList.Count;
                        IRCodeList.Add(item.GetIRCode());
                    }
                    else
                    {
                        item.OpCodeIndex = 0xFF;
                        item.Visible = false;
                    }
                }
            }
        }
    }
}
