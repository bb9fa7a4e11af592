/*
 * Builds a version-4 menu with at most 30 items per folder and IR code pieces of at most 90 bytes.
 * New loads a menu from an embedded resource. Deserialize picks one of three formats by file
 * extension: the two older formats are read as Omni menus and converted item by item, and the
 * newest is loaded directly. Serialize writes only the newest format. GenNameList and
 * GenIRCodeList turn the items into a name table with no duplicates and a table of IR code pieces,
 * and they store each item's byte indexes into those tables.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;
using IRConfigurator.Properties;
using IRConfigurator.Omni;


namespace IRConfigurator.Data
{
    public class ProntoMenuConfig : MenuConfig<ProntoMenuItem>
    {
        public const byte MAX_MENUITEM_COUNT = 254;

        public ProntoMenuConfig()
        {
            menuFile = new MenuFile<ProntoMenuItem>(IRMENU_VERSION.IRMENU_VERSION_4);
            MAX_FUNCTIONS_IN_FOLDER = 30;
            MAX_IRCODE_SIZE = 90;
        }

        public override void New()
        {
            // The resource holds an Omni menu, which then goes through the same conversion as the
            // older file formats.
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream ms = new MemoryStream(Resources.menu);
            OmniMenuFile file = (OmniMenuFile)formatter.Deserialize(ms);
            Convert(file);
        }

        /// <summary>
        /// Replaces the items with ProntoMenuItems built from the Omni items, keeps the shortcut
        /// indexes, then rebuilds the shortcut slots from those indexes through SetShortcutList.
        /// The version is forced to 4 whatever the source was.
        /// </summary>
        private void Convert(MenuFile<OmniMenuItem> file)
        {
            menuFile.Version = IRMENU_VERSION.IRMENU_VERSION_4;
            menuFile.MenuList.Clear();
            ProntoMenuItem item;
            foreach (OmniMenuItem item1 in file.MenuList)
            {
                item = new ProntoMenuItem(item1);
                // Completed function items are passed through ClearIRCode, so their place in the
                // menu carries over but not their code.
                if (item.IsCompleted == true && item.ItemType == MenuItemType.ItemFunction)
                    item.ClearIRCode();
                menuFile.MenuList.Add(item);
            }
            // The old indexes are cleared first so that none from the previous menu remain.
            menuFile.ShortcutIndex.Clear();
            menuFile.ShortcutIndex.AddRange(file.ShortcutIndex);
            menuFile.SetShortcutList();
        }

        public override void Deserialize(string FileName)
        {
            Stream fs = null;
            try
            {
                // The file is opened before the extension is checked, so a missing file fails here
                // whatever its name.
                fs = File.Open(FileName, FileMode.Open, FileAccess.Read);
                // ToUpper makes the match ignore case. A name ending in ".rnir2" does not end with
                // ".RNIR", so this branch is not taken for it.
                if (FileName.ToUpper().EndsWith(".RNIR"))
                {
                    // Any parse or conversion failure becomes one localized bad-file exception,
                    // and the original exception is dropped.
                    try
                    {
                        MenuFile<OmniMenuItem> file =
                            new MenuFile<OmniMenuItem>(IRMENU_VERSION.IRMENU_VERSION_2);
                        OmniDatFormatter.Deserialize(fs, file);
                        Convert(file);
                    }
                    catch (Exception)
                    {
                        throw new Exception(TextManager.GetString("ID_ERROR_BAD_FILE"));
                    }
                }
                else if (FileName.ToUpper().EndsWith(".RNIR2"))
                {
                    try
                    {
                        BinaryFormatter formatter = new BinaryFormatter();
                        // MenuFileBinder is used to resolve the serialized type names while the
                        // file is read.
                        formatter.Binder = new MenuFileBinder();
                        MenuFile<OmniMenuItem> file =
                            (MenuFile<OmniMenuItem>)formatter.Deserialize(fs);
                        Convert(file);
                    }
                    catch (Exception)
                    {
                        throw new Exception(TextManager.GetString("ID_ERROR_BAD_FILE"));
                    }
                }
                else if (FileName.ToUpper().EndsWith(".RNIR3"))
                {
                    try
                    {
                        BinaryFormatter formatter = new BinaryFormatter();
                        formatter.Binder = new MenuFileBinder();
                        // The whole menuFile is replaced only after deserialization succeeds. Its
                        // version comes from the file, and no conversion is applied.
                        menuFile = (MenuFile<ProntoMenuItem>)formatter.Deserialize(fs);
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
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                // Closes the stream on every path, including the wrong-extension throw.
                if (fs != null) fs.Close();
            }
        }

        public override void Serialize(string FileName)
        {
            Stream stream = null;
            try
            {
                // Opened only once the extension is accepted, so a refused name leaves an
                // existing file as it was.
                if (FileName.ToUpper().EndsWith(".RNIR3"))
                {
                    // FileMode.Create truncates an existing file of that name before writing.
                    stream = File.Open(FileName, FileMode.Create);
                    BinaryFormatter formatter = new BinaryFormatter();
                    formatter.Serialize(stream, menuFile);
                }
                else
                {
                    throw new Exception(TextManager.GetString("ID_ERROR_WRONG_FILE"));
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (stream != null) stream.Close();
            }
        }

        /// <summary>
        /// Each distinct non-empty name gets one slot, and its TextIndex is that slot. For example,
        /// names "A", "B", "A" give NameList [A, B] and TextIndex values 0, 1, 0. Items with an
        /// empty or null name keep their old TextIndex.
        /// </summary>
        protected override void GenNameList()
        {
            NameList.Clear();
            int index; 
            foreach (ProntoMenuItem item in this.MenuList)
            {
                if (!string.IsNullOrEmpty(item.Name))
                {
                    index = NameList.IndexOf(item.Name);
                    if (index == -1)
                    {
                        item.TextIndex = (byte)NameList.Count;
                        NameList.Add(item.Name);
                    } 
                    else
                        item.TextIndex = (byte)index;
                }
            }
        }

        /// <summary>
        /// Each function item has four code slots: [0] and [1] hold toggle 0, and [2] and [3] hold
        /// toggle 1. NOIR marks a slot that is unused. Items that are not functions are left
        /// untouched.
        /// </summary>
        protected override void GenIRCodeList()
        {
            IRCodeList.Clear();
            byte[] ircode, ircode1, ircode2;
            foreach (ProntoMenuItem item in this.MenuList)
            {
                if (item.ItemType == MenuItemType.ItemFunction)
                {
                    if (item.IsCompleted)
                    {   // toggle 1
                        ircode = item.GetIRCode(IRCodeToggle.IRCodeToggle0);
                        // Toggle 0 is required for a completed item, while an empty toggle 1 only
                        // sets its slots to NOIR.
                        if (ircode.Length == 0)
                            throw new IRException(IR_ERROR.IR_ERROR_INVALID_IRCODE);
                        // A code longer than the limit is split once into the first 90 bytes and
                        // the rest. For example, a 130-byte code arriving when the list holds 5
                        // entries becomes entry 5 (90 bytes) and entry 6 (40 bytes), with
                        // IRCodeIndex[0]=5 and IRCodeIndex[1]=6.
                        if (ircode.Length > MAX_IRCODE_SIZE)
                        {
                            ircode1 = new byte[MAX_IRCODE_SIZE]; ircode2 = new byte[ircode.Length - MAX_IRCODE_SIZE];
                            Array.Copy(ircode, 0, ircode1, 0, MAX_IRCODE_SIZE);
                            Array.Copy(ircode, MAX_IRCODE_SIZE, ircode2, 0, ircode2.Length);
                            item.IRCodeIndex[0] = (byte)IRCodeList.Count;
                            IRCodeList.Add(ircode1);
                            item.IRCodeIndex[1] = (byte)IRCodeList.Count;
                            IRCodeList.Add(ircode2);
                        }
                        else
                        {
                            item.IRCodeIndex[0] = (byte)IRCodeList.Count;
                            item.IRCodeIndex[1] = ProntoMenuItem.NOIR;
                            IRCodeList.Add(ircode);
                        }
                        // toggle 2
                        ircode = item.GetIRCode(IRCodeToggle.IRCodeToggle1);
                        if (ircode.Length == 0)
                        {
                            item.IRCodeIndex[2] = ProntoMenuItem.NOIR;
                            item.IRCodeIndex[3] = ProntoMenuItem.NOIR;
                        }
                        else if (ircode.Length > MAX_IRCODE_SIZE)
                        {
                            ircode1 = new byte[MAX_IRCODE_SIZE]; ircode2 = new byte[ircode.Length - MAX_IRCODE_SIZE];
                            Array.Copy(ircode, 0, ircode1, 0, MAX_IRCODE_SIZE);
                            Array.Copy(ircode, MAX_IRCODE_SIZE, ircode2, 0, ircode2.Length);
                            item.IRCodeIndex[2] = (byte)IRCodeList.Count;
                            IRCodeList.Add(ircode1);
                            item.IRCodeIndex[3] = (byte)IRCodeList.Count;
                            IRCodeList.Add(ircode2);
                        }
                        else
                        {
                            item.IRCodeIndex[2] = (byte)IRCodeList.Count;
                            item.IRCodeIndex[3] = ProntoMenuItem.NOIR;
                            IRCodeList.Add(ircode);
                        }
                        item.Visible = true;
                    }
                    else
                    {
                        // A function item that is not completed adds no codes and is hidden.
                        item.IRCodeIndex[0] = item.IRCodeIndex[1] =
                            item.IRCodeIndex[2] = item.IRCodeIndex[3] = ProntoMenuItem.NOIR;
                        item.Visible = false;
                    }
                }
            }
        }
    }
}
