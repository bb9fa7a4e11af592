/*
 * Connects a WinForms menu editor to one in-memory menu and its device. The editor has a tree view
 * and an eight-slot shortcut list. UpdateOmniMenu flattens them into the menu, and UpdateOmniView
 * rebuilds them from it after an open or a device read. The constructor picks the Pronto or Omni
 * menu and device types from the version, and later branches on currentVersion pick the matching
 * item classes. Edits set fileDirty and raise ViewModified. New, Open and Close read fileDirty to
 * offer a save, and SaveFile leaves it true when its dialog is cancelled, which is how those
 * callers notice the cancel. Two library trees, the code library and the user's own library,
 * supply IR codes to menu items through numeric IDs stored in node names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing;
using System.IO;
using Microsoft.Win32;
using IRDatabase;
using IRConfigurator.Data;
using IRConfigurator.Device;
using IRConfigurator.Omni;
using IRConfigurator.Utilities;

namespace IRConfigurator
{
    public class FormViewAdapter
    {
        #region Fields
        /// <summary>
        /// Full path of the open menu file. Null or empty means the menu has no file yet: FileName,
        /// RootText and TitleText then show the localized new-menu name, and SaveFile answers with
        /// a Save As dialog.
        /// </summary>
        private string currentFile;
        /// <summary>
        /// True after an edit, a device read or an old-format save attempt that has not been
        /// written yet; NewTemplate, NewFile, OpenFile, SaveFile and SaveAsFile clear it.
        /// </summary>
        private bool fileDirty;
        /// <summary>
        /// Last segment of currentFile after splitting on backslashes, e.g. D:\menus\tv.RnIR3 gives
        /// tv.RnIR3; the properties read it only while currentFile is set.
        /// </summary>
        private string shortName;
        /// <summary>
        /// The constructor picks Pronto types for IRMENU_VERSION_4 and above, while file dialogs
        /// and item creation test for IRMENU_VERSION_4 exactly.
        /// </summary>
        private IRMENU_VERSION currentVersion;
        private IMenuConfig currentMenu;
        private IRDevice currentDevice;
        /// <summary>
        /// Recent-files menu, created only by the RecentFileMenuItem setter; that setter must run
        /// before OpenFile, SaveFile or SaveAsFile, since each of them calls mruMenu.
        /// </summary>
        private MruStripMenu mruMenu;
        /// <summary>
        /// Code library adaptor, created by the first loadLocalLibrary; LoadFunctionView,
        /// lib_export and lib_export_function read its LocalDB for nodes that sit in treeView2.
        /// </summary>
        public IRLibraryAdaptor adaptor;
        /// <summary>
        /// User library adaptor, created by the first loadMyLibrary; the export methods use it for
        /// source nodes in any tree other than treeView2, and lib_edit hands it to the editor form.
        /// </summary>
        public MyLibraryAdaptor mylib;
        /// <summary>
        /// One document shared by PageSetup, PrintFile and PrintPreview, so page settings chosen in
        /// setup carry over to both print and preview.
        /// </summary>
        private PrintDocument printDocument1;
        /// <summary>
        /// Position in the menu list of the next item to print; it survives between PrintPage calls
        /// and is reset to 0 before each print or preview.
        /// </summary>
        private int printLine;
        #endregion

        #region Construction
        /// <summary>
        /// Version 4 and later get a Pronto menu and device, and anything earlier gets an Omni
        /// pair; the device is handed this same menu instance.
        /// </summary>
        public FormViewAdapter(IRMENU_VERSION version)
        {            
            currentFile = null;
            if (version >= IRMENU_VERSION.IRMENU_VERSION_4)
            {
                currentMenu = new ProntoMenuConfig();
                currentDevice = new ProntoDevice(currentMenu);
            }
            else
            {
                currentMenu = new OmniMenuConfig();
                currentDevice = new OmniDevice(currentMenu);
            }
            // Device connection changes are relayed through DeviceConnectionUpdate, so form code
            // subscribes to DeviceConnectionUpdated rather than to the device.
            currentDevice.ConnectionUpdate += this.DeviceConnectionUpdate;
            currentVersion = version;

            printDocument1 = new PrintDocument();
            // Every page of a print or a preview is drawn by printDocument1_PrintPage.
            printDocument1.PrintPage += new PrintPageEventHandler(printDocument1_PrintPage);
            fileDirty = false;
        }

        /// <summary>
        /// Raised with null args after anything that can change Modified, FileName, RootText or
        /// TitleText, and after tree edits.
        /// </summary>
        public event EventHandler ViewModified;
        /// <summary>
        /// Raised before the menu is counted, saved, printed or sent, so changes a subscriber makes
        /// to currentMenu are seen by the MenuListCount checks that follow.
        /// </summary>
        public event EventHandler OmniMenuNeedUpdate;
        /// <summary>
        /// Raised after currentMenu has new contents from New, Clear, a file read or a device read,
        /// for subscribers that redraw the view from it.
        /// </summary>
        public event EventHandler OmniViewNeedUpdate;
        public event EventHandler<DeviceConnectionArgs> DeviceConnectionUpdated;

        /// <summary>
        /// Write-only. Assigning the host menu item creates mruMenu, which keeps its entries in the
        /// registry under mruRegKey plus \MRU.
        /// </summary>
        public ToolStripMenuItem RecentFileMenuItem 
        {
            set
            {
                RegistryKey keys = Registry.CurrentUser.OpenSubKey(mruRegKey);
                if (keys != null)
                {
                    keys.Close();
                }

                // Clicking a recent entry calls OnMruFile, which passes the path to OpenFile.
                mruMenu = new MruStripMenu(value, new MruStripMenu.ClickedHandler(OnMruFile), mruRegKey + @"\MRU", true, 6);
            }
        }

        /// <summary>
        /// Localized texts read once when the adapter is built. NEW_SHORTCUT also marks an empty
        /// shortcut row's second column.
        /// </summary>
        private string NEW_FILE_NAME = TextManager.GetString("ID_NEW_MENU");
        private string NEW_SHORTCUT = TextManager.GetString("ID_NEW_SHORTCUT");
        private string title = TextManager.GetString("ID_FORM_TITLE");
        private string msgTitle = TextManager.GetString("ID_APP_TITLE");

        /// <summary>
        /// Forwards the device's event with the device as sender; with no subscriber it is dropped.
        /// </summary>
        private void DeviceConnectionUpdate(object sender, DeviceConnectionArgs e)
        {
            if (DeviceConnectionUpdated != null)
            {
                DeviceConnectionUpdated(sender, e);
            }
        }

        #endregion

        #region Operations
        /// <summary>
        /// Creates the code library adaptor on first use, loads it, sorts brands and types by name
        /// and fills treeView2. A missing database clears the tree and throws. A loaded version of
        /// 0 throws without touching the tree, so the previous nodes stay shown.
        /// </summary>
        public void loadLocalLibrary(TreeView treeView2)
        {
            if (adaptor == null)
            {
                adaptor = new IRLibraryAdaptor(currentVersion);
            }

            if (!adaptor.DatabaseExists)
            {
                treeView2.Nodes.Clear();
                throw new Exception(TextManager.GetString("ID_ERROR_LIBRARY_MISSING"));
            }

            adaptor.LoadDB();
            if (adaptor.LocalDB.Version == 0)
            {
                throw new Exception(TextManager.GetString("ID_ERROR_LIBRARY_DATA"));
            }

            // Sorting here sets the order in which LoadLibraryView adds nodes, so brands and types
            // appear in string-comparison order.
            adaptor.LocalDB.BrandList.Sort(CompareByBrandName);
            adaptor.LocalDB.TypeList.Sort(CompareByTypeName);

            LoadLibraryView(treeView2);
        }

        /// <summary>
        /// Builds three levels, brand &gt; type &gt; model. Brands with no models and brand-type
        /// pairs with no models are skipped, so no empty folders appear. Only model nodes get a
        /// Tag, the value 1, and their Name holds the model ID; brand and type nodes have no Tag,
        /// which lets lib_export ignore them.
        /// </summary>
        private void LoadLibraryView(TreeView treeView2)
        {
            treeView2.Nodes.Clear();
            
            foreach (Brand b in adaptor.LocalDB.BrandList)
            {
                List<DeviceModel> modelList = adaptor.LocalDB.GetModels(b, null);
                if (modelList.Count == 0)
                    continue;

                TreeNode brandNode = new TreeNode(b.Name);                
                treeView2.Nodes.Add(brandNode);

                foreach (DeviceType t in adaptor.LocalDB.TypeList)
                {
                    modelList = adaptor.LocalDB.GetModels(b, t);
                    if (modelList.Count == 0)
                        continue;

                    TreeNode typeNode = new TreeNode(t.Name);
                    brandNode.Nodes.Add(typeNode);

                    foreach (DeviceModel m in modelList)
                    {
                        TreeNode modelNode = new TreeNode();
                        modelNode.Name = m.ID.ToString();
                        modelNode.Text = m.Name;
                        // Tag 1 marks a model; lib_export turns such a node into a menu category.
                        modelNode.Tag = 1;

                        typeNode.Nodes.Add(modelNode);
                    }
                }
            }
        }

        /// <summary>
        /// Follows loadLocalLibrary for the user library, except that a missing database is created
        /// empty instead of throwing and no version check is made.
        /// </summary>
        public void loadMyLibrary(TreeView treeView4)
        {
            if (mylib == null)
            {
                mylib = new MyLibraryAdaptor(currentVersion);
            }

            if (!mylib.DatabaseExists)
            {
                mylib.CreateDatabase();
            }

            mylib.LoadDB();

            mylib.LocalDB.BrandList.Sort(CompareByBrandName);
            mylib.LocalDB.TypeList.Sort(CompareByTypeName);

            LoadMyLibraryView(treeView4);
        }

        /// <summary>
        /// Same three-level build as LoadLibraryView but over mylib. It only redraws from the cache
        /// already loaded and does not reload the database.
        /// </summary>
        public void LoadMyLibraryView(TreeView treeView4)
        {
            treeView4.Nodes.Clear();

            foreach (Brand b in mylib.LocalDB.BrandList)
            {
                List<DeviceModel> modelList = mylib.LocalDB.GetModels(b, null);
                if (modelList.Count == 0)
                    continue;

                TreeNode brandNode = new TreeNode(b.Name);
                treeView4.Nodes.Add(brandNode);
                
                foreach (DeviceType t in mylib.LocalDB.TypeList)
                {
                    modelList = mylib.LocalDB.GetModels(b, t);
                    if (modelList.Count == 0)
                        continue;

                    TreeNode typeNode = new TreeNode(t.Name);
                    brandNode.Nodes.Add(typeNode);

                    foreach (DeviceModel m in modelList)
                    {
                        TreeNode modelNode = new TreeNode();
                        modelNode.Name = m.ID.ToString();
                        modelNode.Text = m.Name;
                        modelNode.Tag = 1;

                        typeNode.Nodes.Add(modelNode);
                    }
                }
            }
        }

        /// <summary>
        /// Fills a model node with its functions from whichever library owns the node's tree; a
        /// node in any other tree is left untouched. Existing children are cleared first, so
        /// repeated calls do not duplicate functions. Each function node's Name is # followed by
        /// its ID, e.g. #42, which the export methods read back with Substring(1).
        /// </summary>
        public void LoadFunctionView(TreeNode node, int ModelID, TreeView treeView2, TreeView treeView4)
        {
            DBCache adaptor_db;
            if (node.TreeView == treeView2)
            {
                adaptor_db = adaptor.LocalDB;
            }
            else if (node.TreeView == treeView4)
            {
                adaptor_db = mylib.LocalDB;
            }
            else
            {
                return;
            }

            List<Function> funcList = adaptor_db.GetFunctions(ModelID);

            node.Nodes.Clear();
            foreach (Function f in funcList)
            {
                TreeNode funcNode = new TreeNode();
                funcNode.Name = "#" + f.ID.ToString();
                funcNode.Text = f.Name;
                // Tag 3 marks a function; lib_export_function accepts only these as sources.
                funcNode.Tag = 3;

                node.Nodes.Add(funcNode);
            }
        }
        #endregion

        #region File operations
        /// <summary>
        /// Resets currentMenu through its New method and forgets the file name, after offering to
        /// save unsaved edits. NewFile is the same except that it calls Clear.
        /// </summary>
        public void NewTemplate()
        {
            if (fileDirty)
            {
                // Cancel aborts the whole operation. Yes saves first, and if the user then cancels
                // the save dialog, the menu is kept.
                DialogResult ret = MessageBox.Show(TextManager.GetString("ID_SAVE_TO") + " " + FileName + "?", msgTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (ret == DialogResult.Cancel)
                {
                    return;
                }
                if (ret == DialogResult.Yes)
                {
                    SaveFile();
                    // An overflow IRException from SaveFile propagates out of here before anything
                    // is reset.
                    if (fileDirty)
                    {
                        return;
                    }
                }
            }

            // The view redraw comes before fileDirty is cleared, and ViewModified comes last so
            // title text reads the final state.
            currentMenu.New();
            currentFile = null;
            shortName = null;
            if (OmniViewNeedUpdate != null)
            {
                OmniViewNeedUpdate(this, null);
            }

            fileDirty = false;
            if (ViewModified != null)
            {
                ViewModified(this, null);
            }
        }

        /// <summary>
        /// Same flow as NewTemplate but empties the menu through Clear. Answering No discards the
        /// unsaved edits.
        /// </summary>
        public void NewFile()
        {
            if (fileDirty)
            {
                DialogResult ret = MessageBox.Show(TextManager.GetString("ID_SAVE_TO") + " " + FileName + "?", msgTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (ret == DialogResult.Cancel)
                {
                    return;
                }
                if (ret == DialogResult.Yes)
                {
                    SaveFile();
                    if (fileDirty)
                    {
                        return;
                    }
                }
            }

            currentMenu.Clear();
            currentFile = null;
            shortName = null;
            if (OmniViewNeedUpdate != null)
            {
                OmniViewNeedUpdate(this, null);
            }

            fileDirty = false;
            if (ViewModified != null)
            {
                ViewModified(this, null);
            }
        }

        /// <summary>
        /// Opens fileName, or asks for one when it is null or empty; an MRU click passes its path
        /// here. If the read fails, the error is shown and the previous file, if there was one, is
        /// read again and shown as a clean menu.
        /// </summary>
        public void OpenFile(string fileName)
        {
            if (fileDirty)
            {
                // Cancel, or Yes followed by a cancelled save, keeps the current menu; No discards
                // its edits.
                DialogResult ret = MessageBox.Show(TextManager.GetString("ID_SAVE_TO") + " " + FileName + "?", msgTitle, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (ret == DialogResult.Cancel)
                {
                    return;
                }
                if (ret == DialogResult.Yes)
                {
                    SaveFile();
                    if (fileDirty)
                    {
                        return;
                    }
                }
            }

            if (string.IsNullOrEmpty(fileName))
            {
                OpenFileDialog openDialog = new OpenFileDialog();
                // Only IRMENU_VERSION_4 gets the RnIR3 filter. Other versions get RnIR2 with the
                // FILTER1 text, while the save dialogs use FILTER2.
                if (currentVersion == IRMENU_VERSION.IRMENU_VERSION_4)
                {
                    openDialog.DefaultExt = "RnIR3";
                    openDialog.Filter = TextManager.GetString("ID_FILE_FILTER3");
                }
                else
                {
                    openDialog.DefaultExt = "RnIR2";
                    openDialog.Filter = TextManager.GetString("ID_FILE_FILTER1");
                }
                openDialog.Title = TextManager.GetString("ID_OPEN_TITLE");

                DialogResult result = openDialog.ShowDialog();
                openDialog.Dispose();
                if (result == DialogResult.Cancel)
                {
                    return;
                }
                fileName = openDialog.FileName;
            }
            else
            {
                // An MRU path is taken off the list first. AddFile below puts a path back only
                // once a file is loaded, so a path that fails to load stays off the list.
                mruMenu.RemoveFile(fileName);
                mruMenu.SaveToRegistry();
            }

            try
            {
                currentMenu.Deserialize(fileName);
                // currentFile is set only after Deserialize returns, so on an exception it still
                // names the previous file.
                currentFile = fileName;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                if (!string.IsNullOrEmpty(currentFile))
                {
                    // Reading the previous file again gives currentMenu that file's contents after
                    // the failed read.
                    currentMenu.Deserialize(currentFile);
                }
            }

            // Reached both after a good open and after a recovery; in the recovery case the
            // previous file is re-added to the MRU list and shown unmodified.
            if (!string.IsNullOrEmpty(currentFile))
            {
                mruMenu.AddFile(currentFile);
                mruMenu.SaveToRegistry();
                if (OmniViewNeedUpdate != null)
                {
                    OmniViewNeedUpdate(this, null);
                }

                fileDirty = false;
                // Example: D:\menus\tv.RnIR3 splits into three parts, GetUpperBound(0) is 2, and
                // shortName becomes tv.RnIR3.
                string[] parts = currentFile.Split(new char[] { '\\' });
                shortName = parts[parts.GetUpperBound(0)];
                if (ViewModified != null)
                {
                    ViewModified(this, null);
                }
            }
        }

        /// <summary>
        /// Writes the menu to currentFile and asks for a name when there is none. It returns early
        /// while fileDirty is false, so an unchanged menu is never written. A cancelled dialog
        /// returns with fileDirty still true, which NewTemplate, NewFile and OpenFile treat as a
        /// cancel. Too many items throw IRException before any dialog appears.
        /// </summary>
        public void SaveFile()
        {
            if (!string.IsNullOrEmpty(currentFile))
            {
                // Upper-casing makes the extension test case-insensitive: old.rnir becomes
                // OLD.RNIR, which ends with RNIR.
                string upperName = currentFile.ToUpper();
                if (currentVersion == IRMENU_VERSION.IRMENU_VERSION_4)
                {
                    // Older file formats must be saved under a new name
                    if (upperName.EndsWith("RNIR2") || upperName.EndsWith("RNIR"))
                    {
                        // Dropping the name forces the dialog below; if that dialog is cancelled,
                        // the menu is left with no file name.
                        currentFile = null;
                        fileDirty = true;
                    }
                }
            }

            // A clean menu returns here whether or not it has a name; the old-format case above
            // sets fileDirty so that it gets past this check.
            if (!fileDirty)
            {
                return;
            }

            if (OmniMenuNeedUpdate != null)
            {
                OmniMenuNeedUpdate(this, null);
            }
            // Positions past 255 do not fit the byte that holds a parent.
            if (currentMenu.MenuListCount > 255)
            {
                throw new IRException(IR_ERROR.IR_ERROR_MENU_OVERFLOW);
            }

            if (string.IsNullOrEmpty(currentFile))
            {
                SaveFileDialog saveDialog = new SaveFileDialog();
                if (currentVersion == IRMENU_VERSION.IRMENU_VERSION_4)
                {
                    saveDialog.DefaultExt = "RnIR3";
                    saveDialog.Filter = TextManager.GetString("ID_FILE_FILTER3");
                }
                else
                {
                    saveDialog.DefaultExt = "RnIR2";
                    saveDialog.Filter = TextManager.GetString("ID_FILE_FILTER2");
                }
                saveDialog.Title = TextManager.GetString("ID_SAVE_TITLE");

                DialogResult result = saveDialog.ShowDialog();
                saveDialog.Dispose();
                if (result == DialogResult.Cancel)
                {
                    return;
                }
                currentFile = saveDialog.FileName;
            }

            // The MRU list, fileDirty and shortName change only after Serialize returns; an
            // exception from it leaves the menu marked dirty and propagates to the caller.
            currentMenu.Serialize(currentFile);
            mruMenu.AddFile(currentFile);
            mruMenu.SaveToRegistry();
            fileDirty = false;

            string[] parts = currentFile.Split(new char[] { '\\' });
            shortName = parts[parts.GetUpperBound(0)];
            if (ViewModified != null)
            {
                ViewModified(this, null);
            }
        }

        /// <summary>
        /// Always shows the dialog, whatever fileDirty says, and writes to the chosen path; unlike
        /// SaveFile it has no old-format rule and needs no prior name.
        /// </summary>
        public void SaveAsFile()
        {
            if (OmniMenuNeedUpdate != null)
            {
                OmniMenuNeedUpdate(this, null);
            }
            if (currentMenu.MenuListCount > 255)
            {
                throw new IRException(IR_ERROR.IR_ERROR_MENU_OVERFLOW);
            }

            SaveFileDialog saveDialog = new SaveFileDialog();
            if (currentVersion == IRMENU_VERSION.IRMENU_VERSION_4)
            {
                saveDialog.DefaultExt = "RnIR3";
                saveDialog.Filter = TextManager.GetString("ID_FILE_FILTER3");
            }
            else
            {
                saveDialog.DefaultExt = "RnIR2";
                saveDialog.Filter = TextManager.GetString("ID_FILE_FILTER2");
            }
            saveDialog.Title = TextManager.GetString("ID_SAVE_TITLE");

            DialogResult result = saveDialog.ShowDialog();
            saveDialog.Dispose();
            if (result == DialogResult.Cancel)
            {
                return;
            }

            // currentFile is replaced before Serialize runs, so if the write throws, the menu
            // already carries the new path.
            currentFile = saveDialog.FileName;
            currentMenu.Serialize(currentFile);
            mruMenu.AddFile(currentFile);
            mruMenu.SaveToRegistry();
            fileDirty = false;

            string[] parts = currentFile.Split(new char[] { '\\' });
            shortName = parts[parts.GetUpperBound(0)];
            if (ViewModified != null)
            {
                ViewModified(this, null);
            }
        }

        /// <summary>
        /// Offers Yes or No with no Cancel, and the device is closed whatever the answer.
        /// currentFile is dropped only when the menu was dirty.
        /// </summary>
        public void CloseFile()
        {
            if (fileDirty)
            {
                DialogResult ret = MessageBox.Show(TextManager.GetString("ID_SAVE_TO") + " " + FileName + "?", msgTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                if (ret == DialogResult.Yes)
                {
                    SaveFile();
                }
                currentFile = null;
            }
            currentDevice.Close();
        }

        /// <summary>
        /// Settings chosen here stay on printDocument1 and apply to later prints and previews.
        /// </summary>
        public void PageSetup()
        {
            PageSetupDialog setupDialog = new PageSetupDialog();
            setupDialog.Document = printDocument1;
            setupDialog.ShowDialog();
            setupDialog.Dispose();
        }

        /// <summary>
        /// Printing starts only on OK, and printLine is reset first so output begins with the first
        /// menu item.
        /// </summary>
        public void PrintFile()
        {
            if (OmniMenuNeedUpdate != null)
            {
                OmniMenuNeedUpdate(this, null);
            }

            PrintDialog printDialog = new PrintDialog();
            printDialog.Document = printDocument1;
            // Mono's print dialog wraps the document's controller in a status controller and leaves
            // it there, and a preview through that one prints; the next preview needs the one it had.
            PrintController controller = printDocument1.PrintController;
            if (printDialog.ShowDialog() == DialogResult.OK)
            {
                printLine = 0;
                printDocument1.Print();
            }
            printDialog.Dispose();
            // Restoring after Dispose covers both dialog outcomes, OK and Cancel.
            printDocument1.PrintController = controller;
        }

        /// <summary>
        /// The preview renders through printDocument1_PrintPage as well, so the same page layout
        /// and printLine rules apply.
        /// </summary>
        public void PrintPreview()
        {
            if (OmniMenuNeedUpdate != null)
            {
                OmniMenuNeedUpdate(this, null);
            }

            PrintPreviewDialog previewDialog = new PrintPreviewDialog();
            previewDialog.Document = printDocument1;
            printLine = 0;
            // Mono's preview leaves its preview controller on the document; the next Print needs
            // the one it had.
            PrintController controller = printDocument1.PrintController;
            previewDialog.ShowDialog();
            previewDialog.Dispose();
            printDocument1.PrintController = controller;
        }
        #endregion

        #region Implementation

        /// <summary>
        /// Orders by Name with string.CompareTo, which compares by the current culture;
        /// CompareByTypeName does the same for device types.
        /// </summary>
        static int CompareByBrandName(Brand x, Brand y)
        {
            return x.Name.CompareTo(y.Name);
        }

        static int CompareByTypeName(DeviceType x, DeviceType y)
        {
            return x.Name.CompareTo(y.Name);
        }

        /// <summary>
        /// Goes through OpenFile, so a dirty menu still gets the save prompt before the recent file
        /// is opened.
        /// </summary>
        void OnMruFile(int number, String filename)
        {
            OpenFile(filename);
        }

        /// <summary>
        /// Called once per printed page. printLine carries the next item across calls and goes back
        /// to 0 after the last page, so a print from the preview window starts at the top again.
        /// </summary>
        private void printDocument1_PrintPage(object sender, System.Drawing.Printing.PrintPageEventArgs e)
        {
            float linesPerPage, yPos, leftMargin;
            IRMenuItem node = null;
            Font printFontBoldLargeFont = new Font("Verdana", 14, FontStyle.Bold);
            Font printFontBoldUnderlinedFont = new Font("Times Roman", 10, FontStyle.Bold | FontStyle.Underline);
            Font printFontRegularFont = new Font("Times Roman", 10, FontStyle.Bold);
            Font printFontSmallFont = new Font("Times Roman", 8, FontStyle.Regular);
            SolidBrush printBrush = new SolidBrush(Color.Black);

            linesPerPage = (e.MarginBounds.Height - printFontBoldLargeFont.GetHeight(e.Graphics)) / printFontRegularFont.GetHeight(e.Graphics);
            leftMargin = e.MarginBounds.Left;
            yPos = e.MarginBounds.Top;

            String title = PrintHeader;
            SizeF stringSize = e.Graphics.MeasureString(title, printFontBoldLargeFont);
            // Centres the title across the printable width: a width of 827 with a 300-wide title
            // gives (827 - 300) / 2 = 263.5.
            leftMargin = (e.PageSettings.PrintableArea.Width - stringSize.Width) / 2;
            e.Graphics.DrawString(title, printFontBoldLargeFont, printBrush, leftMargin, yPos, new StringFormat());
            // Two large-font lines separate the title from the first item.
            yPos += 2 * printFontBoldLargeFont.GetHeight(e.Graphics);

            // Each pass draws one item, and the page ends once yPos reaches the bottom margin or
            // the list runs out.
            while (yPos < e.MarginBounds.Bottom && printLine < currentMenu.MenuListCount)
            {
                node = currentMenu.GetMenuList<IRMenuItem>().ElementAt(printLine);
                // Indent is 30 units per level as LevelOf reports it, e.g. level 2 starts 60 units
                // right of the left margin.
                leftMargin = e.MarginBounds.Left + currentMenu.LevelOf(node) * 30;

                // Top-level items get an extra line above, bold underlined text and a small-font
                // gap below. Functions use the small font. Other nested items use the regular bold
                // font plus half a small line.
                if (node.Parent == 0)
                {
                    yPos += printFontRegularFont.GetHeight(e.Graphics);
                    e.Graphics.DrawString(node.Name, printFontBoldUnderlinedFont, printBrush, leftMargin, yPos, new StringFormat());
                    yPos += printFontSmallFont.GetHeight(e.Graphics);
                }
                else if (node.ItemType == MenuItemType.ItemFunction)
                {
                    e.Graphics.DrawString(node.Name, printFontSmallFont, printBrush, leftMargin, yPos, new StringFormat());
                }
                else
                {
                    e.Graphics.DrawString(node.Name, printFontRegularFont, printBrush, leftMargin, yPos, new StringFormat());
                    yPos += printFontSmallFont.GetHeight(e.Graphics) / 2;
                }
                printLine++;
                // Every item also advances one regular line, on top of any gap added in its
                // branch.
                yPos += printFontRegularFont.GetHeight(e.Graphics);
            }

            // Setting HasMorePages makes the print system call this method again for the next
            // page, resuming at printLine.
            if (printLine < currentMenu.MenuListCount)
            {
                e.HasMorePages = true;
            }
            else
            {
                e.HasMorePages = false;
                printLine = 0;
            }

            // All fonts and the brush are created per page and released here, so each page call
            // pays for its own GDI objects.
            printFontBoldLargeFont.Dispose();
            printFontBoldUnderlinedFont.Dispose();
            printFontRegularFont.Dispose();
            printFontSmallFont.Dispose();
            printBrush.Dispose();

        }

        /// <summary>
        /// Registry path under the current user; the recent-files list lives in its MRU subkey.
        /// </summary>
        const string mruRegKey = @"SOFTWARE\IRConfigurator";

        #endregion

        #region Design formatting

        /// <summary>
        /// Leaves a single root node with the localized new-menu text, image 0 and no Tag. Other
        /// methods recognise the root either as Nodes[0] or by its null Tag.
        /// </summary>
        private void ClearOmniView(TreeView treeView1)
        {
            treeView1.Nodes.Clear();
            treeView1.Nodes.Add(TextManager.GetString("ID_NEW_MENU"));
            treeView1.Nodes[0].SelectedImageIndex = 0;
            treeView1.Nodes[0].ImageIndex = 0;
        }

        /// <summary>
        /// Rebuilds the eight shortcut rows #1 to #8 with no Tag and the NEW_SHORTCUT text;
        /// shortcut_add reads that text to tell that a slot is empty.
        /// </summary>
        private void ClearShortcutView(ListView listView1)
        {
            listView1.Items.Clear();
            for (int i = 0; i < 8; i++)
            {
                string name = "#" + (i + 1).ToString();

                ListViewItem item = new ListViewItem(name);
                item.SubItems.Add(NEW_SHORTCUT);
                listView1.Items.Add(item);
            }
        }

        /// <summary>
        /// Rebuilds the tree and shortcut rows from currentMenu's flat list. Items arrive in
        /// pre-order, and each Parent names the 1-based position of its container, or 0 for top
        /// level. A container must come before its children, or the dictionary lookup throws
        /// KeyNotFoundException. Each node's Tag is the menu item object itself. Example: DVD
        /// (directory), Play (Parent 1), TV (directory) take positions 1 to 3.
        /// </summary>
        public void UpdateOmniView(TreeView treeView1, ListView listView1)
        {
            ClearOmniView(treeView1);
            ClearShortcutView(listView1);

            Dictionary<int, TreeNode> containerNodes = new Dictionary<int, TreeNode>();
            // position counts from 1 to match Parent values, and it advances for every item
            // whether or not the item is registered as a container.
            int position = 1;

            foreach (IRMenuItem item in currentMenu.GetMenuList<IRMenuItem>())
            {
                TreeNode newNode = new TreeNode();
                newNode.Text = item.Name;
                // Image 8 is a function, 7 a macro and 6 any other item, the same indexes that
                // insertFunction, insertMacro and insertCategory use.
                if (item.ItemType == MenuItemType.ItemFunction)
                {
                    newNode.ImageIndex = 8;
                }
                else if (item.ItemType == MenuItemType.ItemMacro)
                {
                    newNode.ImageIndex = 7;
                }
                else
                {
                    newNode.ImageIndex = 6;
                }
                newNode.SelectedImageIndex = newNode.ImageIndex;

                newNode.Tag = item;

                if (item.Parent == 0)
                {
                    treeView1.Nodes[0].Nodes.Add(newNode);
                }
                else
                {
                    containerNodes[item.Parent].Nodes.Add(newNode);
                }

                // Items with the category or the macro bit set are registered as parents, so that
                // later items can attach under them.
                if ((item.Flags & (byte)(MenuItemFlag.DIRECTORY | MenuItemFlag.MACRO)) > 0)
                {
                    containerNodes.Add(position, newNode);
                }

                if (item.ItemType == MenuItemType.ItemFunction)
                {
                    // Only functions carry a completion mark; containers start unchecked here.
                    newNode.Checked = item.IsCompleted;
                }

                // All eight slots are scanned for each item, so an item bound to several slots
                // fills each of those rows; GetShortcutList has to yield at least eight entries
                // for ElementAt.
                for (int i = 0; i < 8; i++)
                {
                    if (currentMenu.GetShortcutList<IRMenuItem>().ElementAt(i) == item)
                    {
                        if (item.ItemType == MenuItemType.ItemFunction)
                        {
                            // Moves a function from 8 to 10, the shortcut form, once however
                            // many slots hold it. The % 5 checks elsewhere depend on this step:
                            // 8 % 5 = 3 becomes 10 % 5 = 0.
                            newNode.ImageIndex = 10;
                        }
                        else if (item.ItemType == MenuItemType.ItemMacro)
                        {
                            // Macros move from 7 to 9, so 7 % 5 = 2 becomes 9 % 5 = 4;
                            // shortcut_del and duplicate undo this by subtracting 2.
                            newNode.ImageIndex = 9;
                        }
                        newNode.SelectedImageIndex = newNode.ImageIndex;

                        // The row text is the item's path built from Parent positions, e.g. DVD >
                        // Play.
                        string name = shortcut_getName(item);
                        listView1.Items[i].SubItems[1].Text = name;
                        // The row keeps the tree node, not the item; UpdateOmniMenu reads the item
                        // back through node.Tag.
                        listView1.Items[i].Tag = newNode;
                    }                    
                }

                position++;
            }

            // The root starts expanded and selected, so an insertion made before any other
            // selection goes under it.
            treeView1.Nodes[0].Expand();
            treeView1.SelectedNode = treeView1.Nodes[0];

        }

        /// <summary>
        /// Walks Parent positions up to a top-level item, prefixing each name; Parent is 1-based,
        /// hence ElementAt(Parent - 1). Example: Play with Parent 1 under DVD with Parent 0 gives "
        /// &gt; Play", then "DVD &gt; Play".
        /// </summary>
        private string shortcut_getName(IRMenuItem item)
        {
            string result = "";
            while (item.Parent != 0)
            {
                result = result.Insert(0, " > " + item.Name);
                item = currentMenu.GetMenuList<IRMenuItem>().ElementAt(item.Parent - 1);
            }
            result = result.Insert(0, item.Name);
            return result;
        }

        /// <summary>
        /// Appends this node's item under the given parent position, then recurses into the
        /// children with this item's own 1-based position, so the list ends up in pre-order.
        /// Example: the first top-level DVD gets Parent 0 and position 1, so its children get
        /// Parent 1. The (byte) cast keeps only the low eight bits, so the save and commit paths
        /// reject item counts that no longer fit.
        /// </summary>
        private void ReadTreeNode(byte parentIndex, TreeNode parentNode)
        {
            ((IRMenuItem)parentNode.Tag).Parent = parentIndex;
            currentMenu.AddMenuList((IRMenuItem)parentNode.Tag);

            byte nextIndex = (byte)currentMenu.MenuListCount;

            foreach (TreeNode node in parentNode.Nodes)
            {
                ReadTreeNode(nextIndex, node);
            }
        }

        /// <summary>
        /// False for the root, whose Tag is null; true only when the node's item is a macro.
        /// </summary>
        public bool IsTreeNodeMacro(TreeNode node)
        {
            bool result = false;
            if (node.Tag != null)
            {
                IRMenuItem item = node.Tag as IRMenuItem;
                if (item.ItemType == MenuItemType.ItemMacro)
                {
                    result = true;
                }
            }
           
            return result;
        }

        /// <summary>
        /// True when the node is a function sitting directly in a macro; a function under the root
        /// reads the root's null Tag and gets false.
        /// </summary>
        public bool IsTreeNodeParentMacro(TreeNode node)
        {
            bool result = false;
            if (node.Tag != null)
            {
                IRMenuItem item = node.Tag as IRMenuItem;
                if (item.ItemType == MenuItemType.ItemFunction && node.Parent.Tag != null)
                {
                    item = node.Parent.Tag as IRMenuItem;
                    if (item.ItemType == MenuItemType.ItemMacro)
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Counts the node and all its descendants, e.g. a category with two functions gives 3.
        /// </summary>
        private int getTreeNodeCount(TreeNode parentNode)
        {
            int t_count = 1;
            foreach (TreeNode node in parentNode.Nodes)
            {
                t_count += getTreeNodeCount(node);
            }
            return t_count;
        }

        /// <summary>
        /// Total item nodes under the root, not counting the root itself; this is the length of the
        /// list UpdateOmniMenu builds from the same tree.
        /// </summary>
        private int GetTreeview1Count(TreeView treeView1)
        {
            int t_count = 0;
            foreach (TreeNode node in treeView1.Nodes[0].Nodes)
            {
                t_count += getTreeNodeCount(node);
            }
            return t_count;
        }

        /// <summary>
        /// Rebuilds currentMenu from the view. The menu list is cleared and refilled in tree
        /// pre-order, then each of the eight rows binds the item of its tree node or clears its
        /// slot.
        /// </summary>
        public void UpdateOmniMenu(TreeView treeView1, ListView listView1)
        {
            currentMenu.ClearMenuList();
            foreach (TreeNode node in treeView1.Nodes[0].Nodes)
            {
                ReadTreeNode(0, node);
            }

            for (int i = 0; i < 8; i++)
            {
                if (listView1.Items[i].Tag != null)
                {
                    TreeNode node = listView1.Items[i].Tag as TreeNode;
                    currentMenu.AddShortcut(i, (IRMenuItem)node.Tag);
                }
                else
                {
                    currentMenu.ClearShortcut(i);
                }
            }
        }
        #endregion

        #region Menu Manipulation
        /// <summary>
        /// Places newNode by the selection. With inside true and a non-function selected, it goes
        /// inside. Otherwise it goes right after the selected node among its siblings. With nothing
        /// or the root selected, it goes at the end of the root's children. The new node becomes
        /// the selection and its label opens for editing.
        /// </summary>
        public void insertTreeNode(TreeView treeView1, TreeNode newNode, bool inside)
        {
            if (treeView1.SelectedNode != null && treeView1.SelectedNode != treeView1.Nodes[0])
            {

                IRMenuItem selectedItem = treeView1.SelectedNode.Tag as IRMenuItem;

                // A function cannot hold children, so with a function selected the inside flag is
                // ignored and the node lands after it.
                if (selectedItem.ItemType != MenuItemType.ItemFunction && inside != false)
                {
                    treeView1.BeginUpdate();
                    treeView1.SelectedNode.Nodes.Add(newNode);
                    treeView1.SelectedNode = newNode;
                    treeView1.EndUpdate();
                    newNode.BeginEdit();
                }
                else
                {
                    TreeNode parentNode = treeView1.SelectedNode.Parent;
                    if (parentNode != null)
                    {
                        treeView1.BeginUpdate();
                        int insertIndex = treeView1.SelectedNode.Index + 1;
                        parentNode.Nodes.Insert(insertIndex, newNode);
                        treeView1.SelectedNode = newNode;
                        treeView1.EndUpdate();

                        newNode.BeginEdit();
                    }
                }
            }
            else
            {
                treeView1.BeginUpdate();
                treeView1.Nodes[0].Nodes.Add(newNode);
                treeView1.SelectedNode = newNode;
                treeView1.EndUpdate();
                newNode.BeginEdit();
            }

            fileDirty = true;
            if (ViewModified != null)
            {
                ViewModified(this, null);
            }
        }

        /// <summary>
        /// Makes a function node with image 8 whose Tag is a new item of the current version's
        /// type, named after the node's text.
        /// </summary>
        public void insertFunction(TreeView treeView1, bool inside)
        {
            TreeNode newNode = new TreeNode(TextManager.GetString("ID_NEW_FUNC"), 8, 8);
            IRMenuItem t;
            if (currentVersion == IRMENU_VERSION.IRMENU_VERSION_4)
            {
                t = new ProntoMenuItem(MenuItemType.ItemFunction, newNode.Text);
            }
            else
            {
                t = new OmniMenuItem(MenuItemType.ItemFunction, newNode.Text);
            }
            newNode.Tag = t;

            insertTreeNode(treeView1, newNode, inside);
        }
        /// <summary>
        /// Adds a category after the selection, then a function inside it. insertTreeNode selects
        /// the category, so the second call with inside set to true puts the function there, and
        /// each new category starts with one function.
        /// </summary>
        public void insertCategory(TreeView treeView1)
        {
            TreeNode newNode = new TreeNode(TextManager.GetString("ID_NEW_CAT"), 6, 6);
            IRMenuItem t;

            if (currentVersion == IRMENU_VERSION.IRMENU_VERSION_4)
            {
                t = new ProntoMenuItem(MenuItemType.ItemCategory, newNode.Text);
            }
            else
            {
                t = new OmniMenuItem(MenuItemType.ItemCategory, newNode.Text);
            }
            newNode.Tag = t;

            insertTreeNode(treeView1, newNode, false);
            insertFunction(treeView1, true);
        }
        /// <summary>
        /// Same two-step insert as insertCategory, giving a macro that starts with one function.
        /// </summary>
        public void insertMacro(TreeView treeView1)
        {
            TreeNode newNode = new TreeNode(TextManager.GetString("ID_NEW_MACRO"), 7, 7);
            IRMenuItem t;
            if (currentVersion == IRMENU_VERSION.IRMENU_VERSION_4)
            {
                t = new ProntoMenuItem(MenuItemType.ItemMacro, newNode.Text);
            }
            else
            {
                t = new OmniMenuItem(MenuItemType.ItemMacro, newNode.Text);
            }
            newNode.Tag = t;
            
            insertTreeNode(treeView1, newNode, false);
            insertFunction(treeView1, true);

        }

        /// <summary>
        /// Copies the selected node and its subtree right after it in the same parent. Clone
        /// carries over Tag references, so a pre-order walk gives each cloned node a new item built
        /// from its old one. The walk also turns shortcut images back into plain ones, since the
        /// copy is in no shortcut slot.
        /// </summary>
        public void duplicate(TreeView treeView1)
        {
            if (treeView1.SelectedNode == null)
            {
                return;
            }
            // The root has no Tag and cannot be copied.
            if (treeView1.SelectedNode.Tag == null)
            {
                return;
            }

            TreeNode newNode = (TreeNode)treeView1.SelectedNode.Clone();

            TreeNode workingNode = newNode;
            // pathNode is the last container entered; it lets the walk climb back up when a branch
            // runs out.
            TreeNode pathNode = null;

            while (workingNode != null)
            {
                if (workingNode.Nodes.Count > 0)
                {
                    // Shortcut images 9 and 10 give remainders 4 and 0, and drop by 2 to 7 and 8.
                    if (workingNode.ImageIndex % 5 == 4 || workingNode.ImageIndex % 5 == 0) 
                    {
                        workingNode.ImageIndex -= 2;
                        workingNode.SelectedImageIndex = workingNode.ImageIndex;
                    }
                    IRMenuItem item;
                    if (currentVersion == IRMENU_VERSION.IRMENU_VERSION_4)
                    {
                        item = new ProntoMenuItem(workingNode.Tag as ProntoMenuItem);
                    }
                    else
                    {
                        item = new OmniMenuItem(workingNode.Tag as OmniMenuItem);
                    }
                    workingNode.Tag = item;

                    pathNode = workingNode;
                    workingNode = workingNode.FirstNode;
                }
                else
                {
                    if (workingNode.ImageIndex % 5 == 4 || workingNode.ImageIndex % 5 == 0)
                    {
                        workingNode.ImageIndex -= 2;
                        workingNode.SelectedImageIndex = workingNode.ImageIndex;
                    }
                    IRMenuItem item;
                    if (currentVersion == IRMENU_VERSION.IRMENU_VERSION_4)
                    {
                        item = new ProntoMenuItem(workingNode.Tag as ProntoMenuItem);
                    }
                    else
                    {
                        item = new OmniMenuItem(workingNode.Tag as OmniMenuItem);
                    }
                    workingNode.Tag = item;

                    if (workingNode.NextNode != null)
                    {
                        workingNode = workingNode.NextNode;
                    }
                    else
                    {
                        // Climbs from the last container until one has a next sibling; the climb
                        // stops at the clone's own root, so nodes outside the copy are never
                        // visited.
                        workingNode = null;
                        while (pathNode != null && pathNode != newNode)
                        {
                            if (pathNode.NextNode != null)
                            {
                                workingNode = pathNode.NextNode;
                                // pathNode moves to the new branch's parent so the next climb
                                // starts at the right depth.
                                pathNode = workingNode.Parent;
                                break;
                            }
                            else
                            {
                                pathNode = pathNode.Parent;
                            }
                        }
                    }
                }
            }
            pathNode = treeView1.SelectedNode.Parent;
            int insertIndex = treeView1.SelectedNode.Index + 1;
            // The copy lands right after the original, e.g. an original at index 2 puts the copy
            // at index 3.
            pathNode.Nodes.Insert(insertIndex, newNode);
            fileDirty = true;
            if (ViewModified != null)
            {
                ViewModified(this, null);
            }
        }


        /// <summary>
        /// Removes the selected node after a prompt, or without one when mute is true, as move
        /// does. A selected root clears both views. Shortcut rows bound to the removed node, or to
        /// anything under it, are emptied, and then the container left behind gets its check mark
        /// recomputed.
        /// </summary>
        public void delete(TreeView treeView1, ListView listView1, bool mute)
        {
            bool deleteAll = false;

            // Check if function has any siblings
            // If function is last child => Both are included when deleted
            if (treeView1.SelectedNode != null)
            {
                TreeNode deleteNode = treeView1.SelectedNode;
                string prompt = null;

                if (treeView1.SelectedNode.Tag == null)
                {
                    prompt = TextManager.GetString("ID_DEL_ALL");
                    deleteAll = true;
                }
                else
                {
                    IRMenuItem treeTag = deleteNode.Tag as IRMenuItem;
                    if (treeTag.ItemType == MenuItemType.ItemCategory)
                    {
                        prompt = TextManager.GetString("ID_DEL_APP");
                    }
                    else if (treeTag.ItemType == MenuItemType.ItemMacro)
                    {
                        prompt = TextManager.GetString("ID_DEL_MACRO");
                    }
                    else if (treeTag.ItemType == MenuItemType.ItemFunction)
                    {
                        // A function directly under the root is removed on its own.
                        if (deleteNode.Parent != treeView1.Nodes[0])
                        {
                            deleteNode = treeView1.SelectedNode.Parent;
                            treeTag = deleteNode.Tag as IRMenuItem;
                            if (treeTag.ItemType == MenuItemType.ItemMacro)
                            {
                                // An only child takes its macro with it, under the macro prompt;
                                // with siblings, only the function is removed.
                                if (deleteNode.Nodes.Count == 1)
                                {
                                    prompt = TextManager.GetString("ID_DEL_MACRO");
                                }
                                else
                                {
                                    prompt = TextManager.GetString("ID_DEL_FUNC");
                                    deleteNode = treeView1.SelectedNode;
                                }
                            }
                            else
                            {
                                if (deleteNode.Nodes.Count == 1)
                                {
                                    prompt = TextManager.GetString("ID_DEL_APP");
                                }
                                else
                                {
                                    prompt = TextManager.GetString("ID_DEL_FUNC");
                                    deleteNode = treeView1.SelectedNode;
                                }
                            }
                        }
                        else
                        {
                            prompt = TextManager.GetString("ID_DEL_FUNC");
                        }
                    }
                }

                DialogResult ret;
                if (!mute)
                {
                    ret = MessageBox.Show(prompt, msgTitle, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button1);
                }
                else
                {
                    ret = DialogResult.Yes;
                }
                if (ret == DialogResult.Yes)
                {
                    if (deleteAll)
                    {
                        ClearOmniView(treeView1);
                        ClearShortcutView(listView1);
                    }
                    else
                    {
                        foreach (ListViewItem lvi in listView1.Items)
                        {
                            if (lvi.Tag != null)
                            {
                                // A removed container can hold bound nodes deeper down, so each
                                // bound node's ancestors are walked up toward the root, looking
                                // for the node being removed.
                                if (deleteNode.Nodes.Count > 0)
                                {
                                    TreeNode workingNode = lvi.Tag as TreeNode;
                                    // The walk expects bound nodes to lie under the root and stops
                                    // at Nodes[0].
                                    while (workingNode != treeView1.Nodes[0])
                                    {
                                        if (workingNode.Equals(deleteNode))
                                        {
                                            lvi.Tag = null;
                                            lvi.SubItems[1].Text = NEW_SHORTCUT;

                                            break;
                                        }
                                        workingNode = workingNode.Parent;
                                    }
                                }
                                else if (lvi.Tag.Equals(deleteNode))
                                {
                                    // A childless node can only match rows bound to itself.
                                    lvi.Tag = null;
                                    lvi.SubItems[1].Text = NEW_SHORTCUT;
                                }
                            }
                        }
                        TreeNode parentNode = deleteNode.Parent;
                        // The previous sibling, if any, becomes the selection after the removal.
                        TreeNode beforeNode = deleteNode.PrevNode;
                        treeView1.BeginUpdate();
                        deleteNode.Remove();
                        if (beforeNode != null)
                        {
                            treeView1.SelectedNode = beforeNode;
                        }
                        // Level 0 is the root, which has no item. Any other container stays
                        // checked and visible only while some child is checked, e.g. removing its
                        // last checked function unchecks it.
                        if (parentNode.Level != 0)
                        {
                            bool flag = false;
                            // Check if there are any other checked nodes on the same level
                            foreach (TreeNode t in parentNode.Nodes)
                            {
                                if (t.Checked)
                                {
                                    flag = true;
                                    break;
                                }
                            }
                            parentNode.Checked = flag;
                            ((IRMenuItem)parentNode.Tag).Visible = flag;
                        }

                        treeView1.EndUpdate();
                    }
                    fileDirty = true;
                }
                // Raised whether or not the deletion was confirmed.
                if (ViewModified != null)
                {
                    ViewModified(this, null);
                }
                
            }
        }

        /// <summary>
        /// Clears the IR code of the selected node only if it is a checked function, then unchecks
        /// it; categories and macros are left alone.
        /// </summary>
        public void clearIRCode(TreeView treeView1)
        {
            if (treeView1.SelectedNode != null)
            {
                if (treeView1.SelectedNode.Checked)
                {

                    IRMenuItem item = (IRMenuItem)treeView1.SelectedNode.Tag;
                    if (item.ItemType == MenuItemType.ItemFunction)
                    {
                        item.ClearIRCode();
                        treeView1.SelectedNode.Checked = false;
                        fileDirty = true;
                    }
                }
                if (ViewModified != null)
                {
                    ViewModified(this, null);
                } 
            }
        }

        /// <summary>
        /// Moves the selected node one index earlier by removing and reinserting it. The root,
        /// which has no parent, and a first child do not move.
        /// </summary>
        public void move_up(TreeView treeView1)
        {
            if (treeView1.SelectedNode != null)
            {
                TreeNode parent = treeView1.SelectedNode.Parent;
                TreeNode child = treeView1.SelectedNode;
                int index = child.Index;

                if (parent != null && index > 0)
                {
                    treeView1.BeginUpdate();
                    parent.Nodes.RemoveAt(index);
                    parent.Nodes.Insert(index - 1, child);
                    treeView1.SelectedNode = child;
                    fileDirty = true;
                    treeView1.EndUpdate();
                }
                if (ViewModified != null)
                {
                    ViewModified(this, null);
                }
            }
        }
        /// <summary>
        /// Mirror of move_up: moves one index later unless the node is already last, e.g. index 1
        /// of 3 becomes 2.
        /// </summary>
        public void move_down(TreeView treeView1)
        {
            if (treeView1.SelectedNode != null)
            {
                TreeNode parent = treeView1.SelectedNode.Parent;
                TreeNode child = treeView1.SelectedNode;
                int index = child.Index;

                if (parent != null && index < parent.Nodes.Count - 1)
                {
                    treeView1.BeginUpdate();
                    parent.Nodes.RemoveAt(index);
                    parent.Nodes.Insert(index + 1, child);
                    treeView1.SelectedNode = child;
                    fileDirty = true;
                    treeView1.EndUpdate();
                }
                if (ViewModified != null)
                {
                    ViewModified(this, null);
                }
            }
        }

        /// <summary>
        /// Renames the item and the node. If the name changed, each shortcut row bound to the node
        /// or to a descendant has the old name replaced in its path text, e.g. DVD &gt; Play
        /// becomes BluRay &gt; Play. An unchanged name leaves fileDirty and the rows alone.
        /// </summary>
        public void rename(TreeNode node, string name, ListView listView1)
        {
            string oldName = ((IRMenuItem)node.Tag).Name;
            ((IRMenuItem)node.Tag).Name = name;
            node.Text = name;

            if (oldName != name)
            {
                foreach (ListViewItem lvi in listView1.Items)
                {
                    // Slots bound to this node or to one of its descendants are updated.
                    for (TreeNode bound = lvi.Tag as TreeNode; bound != null; bound = bound.Parent)
                    {
                        if (bound == node)
                        {
                            lvi.SubItems[1].Text = lvi.SubItems[1].Text.Replace(oldName, name);
                            break;
                        }
                    }
                }
                fileDirty = true;
                if (ViewModified != null)
                {
                    ViewModified(this, null);
                } 
            }
        }

        /// <summary>
        /// Moves nodeSource into nodeTarget. A null target or the root means the end of the root's
        /// children, a function target means just before that function in its parent, and a
        /// container target means its end. Afterwards a macro emptied by the move is deleted, both
        /// containers get their check marks recomputed, and shortcuts bound to the moved node are
        /// renamed or dropped.
        /// </summary>
        public void move(TreeNode nodeSource, TreeNode nodeTarget, TreeView treeView1, ListView listView1)
        {
            
            int insertIndex;
            if(nodeSource != nodeTarget) 
            {
                if (nodeTarget == null)
                {
                    nodeTarget = treeView1.Nodes[0];
                    insertIndex = nodeTarget.Nodes.Count;
                }
                else if (nodeTarget == treeView1.Nodes[0])
                {
                    insertIndex = nodeTarget.Nodes.Count;
                }
                else if (((IRMenuItem)nodeTarget.Tag).ItemType == MenuItemType.ItemFunction)
                {
                    insertIndex = nodeTarget.Index;
                    nodeTarget = nodeTarget.Parent;

                    // A function inside the source itself is rejected here; the loop below catches
                    // deeper cases.
                    if (nodeTarget == nodeSource)
                    {
                        return;
                    }
                }
                else
                {
                    insertIndex = nodeTarget.Nodes.Count;
                }

                // Dropping into one's own subtree would insert a node into itself, so the move is
                // abandoned.
                for (TreeNode node = nodeTarget; node != null; node = node.Parent)
                {
                    if (node == nodeSource)
                    {
                        return;
                    }
                }

                treeView1.BeginUpdate();
                TreeNode sourceParent = nodeSource.Parent;
                // A source before the target in the same parent shifts the target up by one.
                if (sourceParent == nodeTarget && nodeSource.Index < insertIndex)
                {
                    // Example: the source at index 1 and insertIndex 4 in the same parent; after
                    // Remove the parent has 3 children, so the index becomes 3.
                    insertIndex--;
                }
                nodeSource.Remove();
                // Math.Min keeps the index within the child count left after Remove.
                nodeTarget.Nodes.Insert(Math.Min(insertIndex, nodeTarget.Nodes.Count), nodeSource);

                if (nodeTarget != treeView1.Nodes[0])
                {
                    nodeTarget.Checked = nodeSource.Checked;
                }

               // Check if the source parent is the macro and is empty => Delete the macro
                if (IsTreeNodeMacro(sourceParent) && sourceParent.Nodes.Count == 0)
                {
                    // delete works on the selection, so the empty macro is selected first;
                    // sourceParent steps up beforehand because the macro node is gone once delete
                    // returns.
                    treeView1.SelectedNode = sourceParent;
                    sourceParent = sourceParent.Parent;
                    delete(treeView1, listView1, true);
                }

                // Level 0 is the root. A container stays checked and visible only while one of its
                // children is checked.
                if (nodeTarget.Level != 0)
                {
                    bool flag = false;
                    // Check if there are any other checked nodes on the same level
                    foreach (TreeNode t in nodeTarget.Nodes)
                    {
                        if (t.Checked)
                        {
                            flag = true;
                            break;
                        }
                    }
                    nodeTarget.Checked = flag;
                    ((IRMenuItem)nodeTarget.Tag).Visible = flag;
                }

                if (sourceParent.Level != 0)
                {

                    // Check if there are any other checked nodes on the same level
                    bool flag = false;
                    foreach (TreeNode t in sourceParent.Nodes)
                    {
                        if (t.Checked)
                        {
                            flag = true;
                            break;
                        }
                    }
                    sourceParent.Checked = flag;
                    ((IRMenuItem)sourceParent.Tag).Visible = flag;
                }

                foreach (ListViewItem lvi in listView1.Items)
                {
                    // Only rows bound to the moved node itself are touched here.
                    if (nodeSource.Equals(lvi.Tag))
                    {
                        // A function now inside a macro cannot keep its own row, because
                        // shortcut_add binds the macro instead, so the row is emptied; otherwise
                        // the row shows the new path.
                        if (IsTreeNodeParentMacro(nodeSource))
                        {
                            shortcut_del(listView1, listView1.Items.IndexOf(lvi));
                        }
                        else
                        {
                            string shortCutName = shortcut_getName(nodeSource);
                            lvi.SubItems[1].Text = shortCutName;
                        }
                    }
                }


                treeView1.SelectedNode = nodeSource;
                treeView1.EndUpdate();

                fileDirty = true;
                if (ViewModified != null)
                {
                    ViewModified(this, null);
                }  
            }
        }
        #endregion

        #region Data access

        /// <summary>
        /// Both device properties pass straight through to currentDevice.
        /// </summary>
        public bool Online
        {
            get { return currentDevice.IsConnected; }
        }

        public byte NodeID
        {
            get { return currentDevice.NodeID; }
            set { currentDevice.NodeID = value; }
        }

        public bool Modified
        {
            get { return fileDirty; }
        }

        /// <summary>
        /// The short name of a saved menu, otherwise the localized new-menu name.
        /// </summary>
        public string FileName
        {
            get
            {
                if (!string.IsNullOrEmpty(currentFile))
                {
                    return shortName;
                }
                return NEW_FILE_NAME;
            }
        }

        /// <summary>
        /// An asterisk marks a named file with unsaved edits, e.g. tv.RnIR3*; an unnamed menu shows
        /// the new-menu name with no asterisk, dirty or not.
        /// </summary>
        public string RootText
        {
            get
            {
                string result;
                if (fileDirty)
                {
                    if (!string.IsNullOrEmpty(currentFile))
                    {
                        result = shortName + "*";
                    }
                    else
                    {
                        result = NEW_FILE_NAME;
                    }
                }
                else if (!string.IsNullOrEmpty(currentFile))
                {
                    result = shortName;
                }
                else
                {
                    result = NEW_FILE_NAME;
                }
                return result;
            }
        }

        /// <summary>
        /// Same rule as RootText with the form title appended, e.g. tv.RnIR3* - title; an unnamed
        /// menu shows only the title.
        /// </summary>
        public string TitleText
        {
            get
            {
                string result;
                if (fileDirty)
                {
                    if (!string.IsNullOrEmpty(currentFile))
                    {
                        result = shortName + "* - " + title;
                    }
                    else
                    {
                        result = title;
                    }
                }
                else if (!string.IsNullOrEmpty(currentFile))
                {
                    result = shortName + " - " + title;
                }
                else
                {
                    result = title;
                }
                return result;
            }
        }

        /// <summary>
        /// Drawn centred at the top of each printed page by printDocument1_PrintPage.
        /// </summary>
        public string PrintHeader
        {
            get { return title + " - " + FileName; }
        }

        /// <summary>
        /// Runs ProgressForm on the device with true. On OK the view is redrawn from currentMenu
        /// and the menu is marked modified, so New, Open and Close will offer to save; on any other
        /// result nothing changes here.
        /// </summary>
        public void update()
        {
            ProgressForm progressForm = new ProgressForm(currentDevice, true);

            DialogResult read = progressForm.ShowDialog();
            progressForm.Dispose();
            if (read == DialogResult.OK)
            {
                if (OmniViewNeedUpdate != null)
                {
                    OmniViewNeedUpdate(this, null);
                }

                fileDirty = true;
                if (ViewModified != null)
                {
                    ViewModified(this, null);
                }
            }

        }

        /// <summary>
        /// Sends the menu through ProgressForm with false after two checks. More than 250 items
        /// throws IRException, and an empty list throws an Exception with a localized text.
        /// </summary>
        public void commit()
        {
            if (OmniMenuNeedUpdate != null)
            {
                OmniMenuNeedUpdate(this, null);
            }

            // Check for exception 
            if (currentMenu.MenuListCount > 250)
            {
                throw new IRException(IR_ERROR.IR_ERROR_MENU_OVERFLOW);
            }
            if (currentMenu.MenuListCount == 0)
            {
                throw new Exception(TextManager.GetString("ID_ERROR_NOMENU"));
            }
            ProgressForm progressForm = new ProgressForm(currentDevice, false);
            progressForm.ShowDialog();
            progressForm.Dispose();
        }

        /// <summary>
        /// Replaces the IR codes of the menu item on nodeTarget with those of one library function.
        /// Only a function node (Tag 3) is accepted as the source. Visible and the check mark then
        /// follow IsCompleted.
        /// </summary>
        public void lib_export_function(TreeNode nodeSource, TreeNode nodeTarget, TreeView treeView2, TreeView treeView4)
        {
            if (nodeSource == null || nodeTarget == null)
                return;

            if (nodeTarget.Tag == null || nodeSource.Tag == null)
                return;

            // Library nodes hold a boxed int Tag: 1 for a model, 3 for a function.
            if ((int)nodeSource.Tag != 3)
                return;

            bool inLibrary = true;

            DBCache sourceCache;
            // Codes from the code library are passed with inLibrary true, and codes from the
            // user's own library with false.
            if(nodeSource.TreeView == treeView2)
            {
                sourceCache = adaptor.LocalDB;
                inLibrary = true;
            }
            else 
            {
                sourceCache = mylib.LocalDB;
                inLibrary = false;
            }

            IRMenuItem menuItem = nodeTarget.Tag as IRMenuItem;

            // Name is # plus the ID, so #42 gives 42.
            int functionID = Convert.ToInt32(nodeSource.Name.Substring(1));
            IRCode[] irCodes = sourceCache.GetIRCode(functionID);
            // Old codes are cleared first, so the item holds only the new ones.
            menuItem.ClearIRCode();

            if (currentVersion == IRMENU_VERSION.IRMENU_VERSION_4)
            {
                // The Pronto format takes an optional second code from irCodes[1]; the Omni format
                // takes only irCodes[0].
                if (irCodes[1] != null)
                {
                    ((ProntoMenuItem)menuItem).AddIRCode(irCodes[0].Data, irCodes[1].Data, inLibrary);
                }
                else
                {
                    ((ProntoMenuItem)menuItem).AddIRCode(irCodes[0].Data, null, inLibrary);
                }
            }
            else
            {
                ((OmniMenuItem)menuItem).AddIRCode(irCodes[0].Data, inLibrary);
            }
            menuItem.Visible = menuItem.IsCompleted;
            nodeTarget.Checked = menuItem.IsCompleted;
            fileDirty = true;
            if (ViewModified != null)
            {
                ViewModified(this, null);
            }
        }

        /// <summary>
        /// Copies a library node into the menu tree as new items. A model (Tag 1) becomes a
        /// category whose children become functions carrying their IR codes, and a function (Tag 3)
        /// becomes a single function. A root target appends under the root, a function target
        /// inserts right after it in its parent, and a container target appends inside it. The copy
        /// is selected and the file marked dirty.
        /// </summary>
        public void lib_export(TreeNode nodeSource, TreeNode nodeTarget, TreeView treeView2, TreeView treeView4)
        {
            if (nodeSource == null)
            {
                return;
            }

            // Brand and type nodes carry no Tag and stop here.
            if (nodeSource.Tag == null)
            {
                return;
            }

            bool inLibrary = true;
            DBCache sourceCache;
            if(nodeSource.TreeView == treeView2)
            {
                sourceCache = adaptor.LocalDB;
                inLibrary = true;
            }
            else 
            {
                sourceCache = mylib.LocalDB;
                inLibrary = false;
            }

            // Clone brings the children along, so a model's functions come with it only if
            // LoadFunctionView has already filled that node.
            TreeNode newNode = (TreeNode)nodeSource.Clone();            

            int insertIndex;
            if (nodeTarget.Tag == null)
            {
                insertIndex = nodeTarget.Nodes.Count;
            }
            else if (((IRMenuItem)nodeTarget.Tag).ItemType == MenuItemType.ItemFunction)
            {
                insertIndex = nodeTarget.Index + 1;
                nodeTarget = nodeTarget.Parent;
            }
            else
            {
                insertIndex = nodeTarget.Nodes.Count;
            }

            nodeTarget.Nodes.Insert(insertIndex, newNode);

            IRMenuItem item;
            if ((int)nodeSource.Tag == 1)
            {
                // A Sub Category 
                if (currentVersion == IRMENU_VERSION.IRMENU_VERSION_4)
                {
                    item = new ProntoMenuItem(MenuItemType.ItemCategory, newNode.Text);
                }
                else
                {
                    item = new OmniMenuItem(MenuItemType.ItemCategory, newNode.Text);
                }
                newNode.Tag = item;
                newNode.ImageIndex = 6;
                newNode.SelectedImageIndex = 6;

                // Each child comes from LoadFunctionView. Its code is fetched by the ID in its
                // name, and its Visible flag and check mark follow IsCompleted.
                foreach (TreeNode node in newNode.Nodes)
                {
                    node.ImageIndex = 8;
                    node.SelectedImageIndex = 8;

                    int functionID = Convert.ToInt32(node.Name.Substring(1));
                    IRCode[] irCodes = sourceCache.GetIRCode(functionID);
                    if (currentVersion == IRMENU_VERSION.IRMENU_VERSION_4)
                    {
                        item = new ProntoMenuItem(MenuItemType.ItemFunction, node.Text);
                        if (irCodes[1] != null)
                        {
                            ((ProntoMenuItem)item).AddIRCode(irCodes[0].Data, irCodes[1].Data, inLibrary);
                        }
                        else
                        {
                            ((ProntoMenuItem)item).AddIRCode(irCodes[0].Data, null, inLibrary);
                        }

                    }
                    else
                    {
                        item = new OmniMenuItem(MenuItemType.ItemFunction, node.Text);
                        ((OmniMenuItem)item).AddIRCode(irCodes[0].Data, inLibrary);
                    }
                    item.Visible = item.IsCompleted;
                    node.Tag = item;

                    node.Checked = item.IsCompleted;
                }
            }
            else
            {
                // A Function
                if (currentVersion == IRMENU_VERSION.IRMENU_VERSION_4)
                {
                    item = new ProntoMenuItem(MenuItemType.ItemFunction, newNode.Text);
                }
                else
                {
                    item = new OmniMenuItem(MenuItemType.ItemFunction, newNode.Text);
                }

                newNode.Tag = item;
                newNode.ImageIndex = 8;
                newNode.SelectedImageIndex = 8;

                int functionID = Convert.ToInt32(newNode.Name.Substring(1));
                IRCode[] irCodes = sourceCache.GetIRCode(functionID);
                if (currentMenu.Version == IRMENU_VERSION.IRMENU_VERSION_4)
                {
                    if (irCodes[1] != null)
                    {
                        ((ProntoMenuItem)item).AddIRCode(irCodes[0].Data, irCodes[1].Data, inLibrary);
                    }
                    else
                    {
                        ((ProntoMenuItem)item).AddIRCode(irCodes[0].Data, null, inLibrary);
                    }
                }
                else
                {
                    ((OmniMenuItem)item).AddIRCode(irCodes[0].Data, inLibrary);
                }
                item.Visible = item.IsCompleted;
                newNode.Checked = item.IsCompleted;
            }

            nodeTarget.TreeView.SelectedNode = newNode;

            fileDirty = true;
            if (ViewModified != null)
            {
                ViewModified(this, null);
            }
        }

        /// <summary>
        /// Opens the user-library editor on mylib with the menu tree passed along; loadMyLibrary
        /// must have created mylib first.
        /// </summary>
        public void lib_edit(TreeView treeView1)
        {
            MyDatabaseForm databaseForm = new MyDatabaseForm(mylib, treeView1);
            databaseForm.ShowDialog();
            databaseForm.Dispose();
        }

        #endregion

        #region Shortcut
        /// <summary>
        /// Builds the row text from node texts up to the root, without including it; DVD &gt; Play
        /// under the root first gives " &gt; DVD &gt; Play".
        /// </summary>
        private string shortcut_getName(TreeNode node)
        {
            string result = "";
            while (node.Parent != null)
            {
                result = result.Insert(0, " > " + node.Text);
                node = node.Parent;
            }

            // trim the leading ' > '
            result = result.TrimStart(" > ".ToCharArray());

            return result;
        }

        /// <summary>
        /// Binds the selection to shortcut row index. A function in a macro binds the macro
        /// instead, so a macro's functions share one row; other functions and macros bind
        /// themselves, and categories are refused. When the row was empty, the bound node's image
        /// moves to its shortcut form: 7 % 5 = 2 and 8 % 5 = 3 both gain 2, becoming 9 and 10.
        /// </summary>
        public void shortcut_add(TreeView treeView1, ListView listView1, int index)
        {
            if (treeView1.SelectedNode != null)
            {
                IRMenuItem item = treeView1.SelectedNode.Tag as IRMenuItem;
                // The root has no item and cannot be bound.
                if (item != null && (item.ItemType == MenuItemType.ItemFunction || item.ItemType == MenuItemType.ItemMacro))
                {
                    TreeNode workingNode;
                    if (item.ItemType == MenuItemType.ItemFunction)
                    {
                        workingNode = treeView1.SelectedNode.Parent;
                        if (workingNode != treeView1.Nodes[0])
                        {
                            item = workingNode.Tag as IRMenuItem;
                            if (item.ItemType != MenuItemType.ItemMacro)
                            {
                                workingNode = treeView1.SelectedNode;
                            }
                        }
                        else
                        {
                            workingNode = treeView1.SelectedNode;
                        }
                    }
                    else
                    {
                        workingNode = treeView1.SelectedNode;
                    }

                    string shortCutName = shortcut_getName(workingNode);
                    // index must be 0 to 7, one of the rows ClearShortcutView creates.
                    ListViewItem lvi = listView1.Items[index];
                    if (lvi.SubItems[1].Text != NEW_SHORTCUT)
                    {
                        lvi.SubItems[1].Text = shortCutName;
                    }
                    else
                    {
                        lvi.SubItems[1].Text = shortCutName;
                        if (workingNode.ImageIndex % 5 == 2 || workingNode.ImageIndex % 5 == 3)
                        {
                            workingNode.ImageIndex += 2;
                            workingNode.SelectedImageIndex = workingNode.ImageIndex;
                        }
                    }
                    lvi.Tag = workingNode;

                    fileDirty = true;
                    if (ViewModified != null)
                    {
                        ViewModified(this, null);
                    }
                }
            }
        }
        /// <summary>
        /// Empties row index. The node it held loses its shortcut image only when no other row
        /// still holds it, e.g. 10 drops back to 8. An already empty row leaves everything,
        /// fileDirty included, unchanged.
        /// </summary>
        public void shortcut_del(ListView listView1, int index)
        {
            if (listView1.Items[index].Tag != null)
            {
                TreeNode treeNode = listView1.Items[index].Tag as TreeNode;

                listView1.Items[index].SubItems[1].Text = NEW_SHORTCUT;
                listView1.Items[index].Tag = null;

                bool notFound = true;
                foreach (ListViewItem lvi in listView1.Items)
                {
                    if (lvi.Tag == treeNode)
                    {
                        notFound = false;
                        break;
                    }
                }

                if (notFound)
                {
                    if (treeNode.ImageIndex % 5 == 4 || treeNode.ImageIndex % 5 == 0)
                    {
                        treeNode.ImageIndex -= 2;
                        treeNode.SelectedImageIndex = treeNode.ImageIndex;

                    }
                }
                fileDirty = true;
                if (ViewModified != null)
                {
                    ViewModified(this, null);
                }      
            }
        }
        #endregion
    }
}
