/*
 * Main window of the configurator: it lays out an editable menu tree (treeView1), two library
 * trees (treeView2, treeView4) and a shortcut list (listView1), and passes almost every user
 * action to a FormViewAdapter built in Form1_Load. The adapter reports back through the
 * ViewModified, OmniMenuNeedUpdate, OmniViewNeedUpdate and DeviceConnectionUpdated events, whose
 * handlers here refresh the title, the trees and the connection status. UpdateButtons and
 * treeViewLib_AfterSelect keep the toolbar state in step with both selections, and the
 * menu-opening handlers copy that state onto the matching menu items. Handlers that call the
 * adapter catch any exception and show its message in an error box, so one failed action leaves
 * the window open.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using IRConfigurator.Data;
using System.Text;
using IRConfigurator.Device;

namespace IRConfigurator
{ 
    public partial class Form1 : Form
    {
        /// <summary>
        /// Set only in Form1_Load after the start dialog returns OK; it stays null if that dialog
        /// is cancelled or the load throws first.
        /// </summary>
        private FormViewAdapter formView;
        /// <summary>
        /// True while the selected treeView1 node is a function item. Together with
        /// libFunctionSelected it decides whether the library-copy button is enabled.
        /// </summary>
        private bool menuFunctionSelected;
        /// <summary>
        /// True while the selected node of the active library tree has a Tag of 3; written by
        /// treeViewLib_AfterSelect.
        /// </summary>
        private bool libFunctionSelected;

        /// <summary>
        /// Builds the designer controls, then places the splitter about halfway across the space
        /// left after toolStrip2, less 20 pixels. With a form 800 wide and a toolbar 40 wide: 40 +
        /// (800 - 40) / 2 - 20 = 400.
        /// </summary>
        public Form1()
        {
            InitializeComponent();
            splitContainer1.SplitterDistance = toolStrip2.Width + (this.Width - toolStrip2.Width) / 2 - 20;
        }

        #region Interface
        /// <summary>
        /// Handler for formView.ViewModified. It copies the adapter's title and root label into the
        /// form and recomputes the button states, since the change may have altered the selection.
        /// </summary>
        private void UpdateFormView(object sender, EventArgs e)
        {
            Text = formView.TitleText;
            // Nodes[0] is taken as the root of the user menu; the indexer throws if the tree has
            // no nodes yet.
            treeView1.Nodes[0].Text = formView.RootText;
            UpdateButtons();
        }

        /// <summary>
        /// Handler for OmniMenuNeedUpdate; the adapter rebuilds both views itself from the two
        /// controls passed in.
        /// </summary>
        private void UpdateOmniMenu(object sender, EventArgs e)
        {
            formView.UpdateOmniMenu(treeView1, listView1);
        }

        /// <summary>
        /// Handler for OmniViewNeedUpdate; as above, all of the work is done in the adapter.
        /// </summary>
        private void UpdateOmniView(object sender, EventArgs e)
        {
            formView.UpdateOmniView(treeView1, listView1);
        }

        /// <summary>
        /// Sets the enabled state of the menu-editing buttons from treeView1's selection, in one of
        /// three cases: nothing selected, the root selected, or any other node. The context menu
        /// copies these states when it opens, so this is the single place that decides what can be
        /// done to a node.
        /// </summary>
        private void UpdateButtons()
        {
            // With nothing selected, the insert buttons are left as they were; only the editing,
            // shortcut and copy buttons are turned off.
            if (treeView1.SelectedNode == null)
            {
                toolStripButtonUserUp.Enabled = false;
                toolStripButtonUserDown.Enabled = false;
                toolStripButtonUserCopy.Enabled = false;
                toolStripButtonUserRename.Enabled = false;
                toolStripButtonUserDelete.Enabled = false;
                toolStripButtonUserClear.Enabled = false;
                toolStripButtonAddShortcut.Enabled = false;
                toolStripButtonLibCopy.Enabled = false;
                this.menuFunctionSelected = false;
            }
            else if (treeView1.SelectedNode == treeView1.Nodes[0])
            {
                toolStripButtonUserUp.Enabled = false;
                toolStripButtonUserDown.Enabled = false;
                toolStripButtonUserInsertFunc.Enabled = true;
                toolStripButtonUserInsertCat.Enabled = true;
                toolStripButtonUserInsertMacro.Enabled = true;
                toolStripButtonUserCopy.Enabled = false;
                toolStripButtonUserRename.Enabled = false;
                toolStripButtonUserDelete.Enabled = true;
                toolStripButtonUserClear.Enabled = false;
                toolStripButtonAddShortcut.Enabled = false;
                toolStripButtonLibCopy.Enabled = false;
                this.menuFunctionSelected = false;
            }
            else
            {
                // Up and down are enabled only when a sibling exists on that side, so the first
                // child of a parent cannot move up and the last cannot move down.
                if (treeView1.SelectedNode.PrevNode == null)
                {
                    toolStripButtonUserUp.Enabled = false;
                }
                else
                {
                    toolStripButtonUserUp.Enabled = true;
                }
                if (treeView1.SelectedNode.NextNode == null)
                {
                    toolStripButtonUserDown.Enabled = false;
                }
                else
                {
                    toolStripButtonUserDown.Enabled = true;
                }
                toolStripButtonUserInsertFunc.Enabled = true;
                toolStripButtonUserInsertCat.Enabled = true;
                toolStripButtonUserInsertMacro.Enabled = true;
                // A node whose parent is a macro can only take new functions beside it, so
                // category and macro inserts are turned off here after all three were turned on
                // just above.
                if (formView.IsTreeNodeParentMacro(treeView1.SelectedNode))
                {
                    toolStripButtonUserInsertCat.Enabled = false;
                    toolStripButtonUserInsertMacro.Enabled = false;
                }
                toolStripButtonUserCopy.Enabled = true;
                toolStripButtonUserRename.Enabled = true;
                toolStripButtonUserDelete.Enabled = true;
                // Every node below the root is expected to carry an IRMenuItem in its Tag; the
                // code reads ItemType straight from the cast result.
                IRMenuItem item = treeView1.SelectedNode.Tag as IRMenuItem;
                // Clearing applies only to a function that already holds a code (IsCompleted).
                if (item.IsCompleted && item.ItemType == MenuItemType.ItemFunction)
                {
                    toolStripButtonUserClear.Enabled = true;
                }
                else
                {
                    toolStripButtonUserClear.Enabled = false;
                }
                // A shortcut can be assigned only to functions and macros, not to categories.
                if (item.ItemType == MenuItemType.ItemFunction || item.ItemType == MenuItemType.ItemMacro)
                {
                    toolStripButtonAddShortcut.Enabled = true;
                }
                else
                {
                    toolStripButtonAddShortcut.Enabled = false;
                }

                if (item.ItemType == MenuItemType.ItemFunction)
                {
                    this.menuFunctionSelected = true;
                }
                else
                {
                    this.menuFunctionSelected = false;
                }
                // Copying from the library needs a function on both sides: here in the menu and in
                // the library tree.
                toolStripButtonLibCopy.Enabled = this.menuFunctionSelected && this.libFunctionSelected;
            }

            // Removing shortcuts is possible as soon as one list row has a Tag; the scan stops at
            // the first one found.
            toolStripButtonDelShortcut.Enabled = false;
            foreach (ListViewItem item in listView1.Items)
            {
                if (item.Tag != null)
                {
                    toolStripButtonDelShortcut.Enabled = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Startup: asks for a version in SelectForm, builds the adapter for it, subscribes to the
        /// adapter's events, loads both libraries and opens a new template. A cancelled dialog or
        /// any exception closes the window, and Form1_FormClosing then sees a null formView.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            try
            {
                SelectForm selectForm = new SelectForm();
                if (selectForm.ShowDialog() != DialogResult.OK)
                {
                    Close();
                }
                else
                {
                    formView = new FormViewAdapter(selectForm.SelectedVersion);
                    formView.RecentFileMenuItem = recentFileToolStripMenuItem;
                    formView.ViewModified += UpdateFormView;
                    formView.OmniMenuNeedUpdate += UpdateOmniMenu;
                    formView.OmniViewNeedUpdate += UpdateOmniView;
                    formView.DeviceConnectionUpdated += UpdateConnectionStatus;

                    // Index 2 is tabPage3 (the shortcut list). It is removed before index 1 below,
                    // so that index 1 still refers to tabPage2 later on.
                    tabControl1.Controls.RemoveAt(2);
                    // The shortcut buttons and their separator go together with the shortcut tab.
                    toolStripSeparator.Visible = false;
                    toolStripButtonAddShortcut.Visible = false;
                    toolStripButtonDelShortcut.Visible = false;
                    
                    try
                    {
                        // A failure to load the local library is reported, but loading carries on
                        // with an empty library tab.
                        formView.loadLocalLibrary(treeView2);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    try
                    {
                        // If "my library" fails to load, its tab, its edit button and the email
                        // command are removed without any message.
                        formView.loadMyLibrary(treeView4);
                        emailMyLibraryToolStripMenuItem.Enabled = true;
                    }
                    catch (Exception)
                    {
                        tabControl1.Controls.RemoveAt(1);
                        toolStripButtonLibEdit.Visible = false;
                        emailMyLibraryToolStripMenuItem.Enabled = false;

                    }
                    // Called by hand because selecting the first tab at startup raises no change
                    // event, and the library buttons still need their first state.
                    tabControl1_SelectedIndexChanged(this, null);

                    // The form starts as disconnected, with the first connection image and the
                    // controller buttons off, until the adapter reports a connection.
                    toolStripStatusLabel1.Text = TextManager.GetString("ID_STS_DISCONN");
                    toolStripStatusLabel1.Image = imageListConnection.Images[0];
                    toolStripButtonUpload.Enabled = false;
                    toolStripButtonDownload.Enabled = false;

                    //It is necessary, as StatusStrip1.width will be modified after Load() and before Show(). Otherwise the text will be cut off.
                    statusStrip1_SizeChanged(this, null);
                    // Opened last so that the ViewModified and menu-update events it may raise
                    // find the handlers already subscribed.
                    formView.NewTemplate();
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR_LOADFORM"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                Close();
            }
        }

        /// <summary>
        /// Lets the adapter close the current file before the window goes. If that throws while an
        /// adapter exists, the error is shown and the close is cancelled.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                formView.CloseFile();
            }
            catch (Exception ex)
            {
                // A menu that could not be saved keeps the window open; with no formView (the
                // start dialog was cancelled) there is nothing to keep.
                if (formView != null)
                {
                    MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    e.Cancel = true;
                }
            }
        }
        #endregion

        #region Device notification
        /// <summary>
        /// The adapter can raise this event from a thread other than the UI thread, so the call is
        /// re-sent to the UI thread with Invoke before any control is touched.
        /// </summary>
        private void UpdateConnectionStatus(object sender, DeviceConnectionArgs e)
        {
            if (InvokeRequired)
            {
                Invoke(new EventHandler<DeviceConnectionArgs>(UpdateConnectionStatus),
                    new object[] {sender, e});
            }
            else
            {
                updateConnStatus(e);
            }
        }
        
        /// <summary>
        /// Applies one of three states to the status label and the controller buttons. Only
        /// CONNECTED enables upload and download; DISCONNECTED and any other status (shown as
        /// searching) disable them.
        /// </summary>
        private void updateConnStatus(DeviceConnectionArgs e)
        {
            if (e.Status == DeviceStatus.CONNECTED)
            {
                // When more than one node is reported, the user picks one in NodeListForm; a
                // single entry is used directly.
                if (e.NodeList.Count > 1)
                {
                    NodeListForm nodeListForm = new NodeListForm(e.NodeList);
                    nodeListForm.ShowDialog();
                    formView.NodeID = nodeListForm.SelectedID;
                }
                else
                {
                    formView.NodeID = e.NodeList[0].ID;
                }
                toolStripStatusLabel1.Text = TextManager.GetString("ID_STS_CONN");
                toolStripStatusLabel1.Image = imageListConnection.Images[1];
                toolStripButtonUpload.Enabled = true;
                toolStripButtonDownload.Enabled = true;
            }
            else if (e.Status == DeviceStatus.DISCONNECTED)
            {
                toolStripStatusLabel1.Text = TextManager.GetString("ID_STS_DISCONN");
                toolStripStatusLabel1.Image = imageListConnection.Images[0];
                toolStripButtonUpload.Enabled = false;
                toolStripButtonDownload.Enabled = false;
            }
            else
            {
                toolStripStatusLabel1.Text = TextManager.GetString("ID_SEARCHING");
                toolStripStatusLabel1.Image = imageListConnection.Images[0];
                toolStripButtonUpload.Enabled = false;
                toolStripButtonDownload.Enabled = false;
            }
        }

        /// <summary>
        /// Keeps the status label 30 pixels narrower than its strip so that long texts fit; a
        /// 600-pixel strip gives a 570-pixel label. Form1_Load also calls it once by hand.
        /// </summary>
        private void statusStrip1_SizeChanged(object sender, EventArgs e)
        {
            toolStripStatusLabel1.Width = statusStrip1.Width - 30;
        }
        #endregion

        #region EventHandle for treeview
        /// <summary>
        /// Runs after an in-place rename. A null label (edit cancelled) or an empty one rejects the
        /// edit so that the node keeps its old text; anything else goes to formView.rename.
        /// </summary>
        private void treeView1_AfterLabelEdit(object sender, NodeLabelEditEventArgs e)
        {
            if (string.IsNullOrEmpty(e.Label))
            {
                e.CancelEdit = true;
                return;
            }
            formView.rename(e.Node, e.Label, listView1);
        }

        /// <summary>
        /// Selects the node under the pointer on every click, including a right click, so that the
        /// context menu and buttons act on the clicked node. The TreeView passes MouseEventArgs
        /// here, which makes the cast valid.
        /// </summary>
        private void treeView1_Click(object sender, EventArgs e)
        {
            TreeView tv = (TreeView)sender;
            MouseEventArgs mea = (MouseEventArgs)e;
            Point p = new Point(mea.X, mea.Y);
            TreeNode node = tv.GetNodeAt(p);
            if (node != null) { treeView1.SelectedNode = node; }
        }

        /// <summary>
        /// Only mouse clicks are blocked. Checks set from code arrive with another action and still
        /// reach treeView1_AfterCheck.
        /// </summary>
        private void treeView1_BeforeCheck(object sender, TreeViewCancelEventArgs e)
        {
            //Cancel manual CheckBox checking.
            if (e.Action == TreeViewAction.ByMouse) e.Cancel = true;
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            UpdateButtons();
        }

        /// <summary>
        /// Accepts a TreeNode drag only when the node has a Tag. Untagged library category nodes
        /// get no effect, and DragOver refines the effect from then on.
        /// </summary>
        private void treeView1_DragEnter(object sender, DragEventArgs e)
        {
            TreeNode sourceNode = (TreeNode)e.Data.GetData(typeof(TreeNode));
            if (sourceNode != null)
            {
                if (sourceNode.Tag == null)
                {
                    return;
                }
                e.Effect = DragDropEffects.Move;
            }            
        }

        /// <summary>
        /// Starts a move drag of the dragged treeView1 node. Drags out of the library trees begin
        /// in treeViewLib_MouseDown.
        /// </summary>
        private void treeView1_ItemDrag(object sender, ItemDragEventArgs e)
        {
            DoDragDrop(e.Item, DragDropEffects.Move);         
        }

        /// <summary>
        /// Resets the effect to None on each move and then allows the drop only for valid targets.
        /// As a side effect it selects the target node, which DragDrop reads back.
        /// </summary>
        private void treeView1_DragOver(object sender, DragEventArgs e)
        {
            try
            {
                TreeView tv = (TreeView)sender;
                e.Effect = DragDropEffects.None;
                TreeNode sourceNode = (TreeNode)e.Data.GetData(typeof(TreeNode));
                if (sourceNode != null)
                {
                    Point sourcePoint = new Point(e.X, e.Y);
                    sourcePoint = tv.PointToClient(sourcePoint);
                    TreeNode destinationNode = tv.GetNodeAt(sourcePoint);
                    // Library source: a target node is required, and a library node with Tag 1
                    // cannot be dropped onto a macro or onto a macro's child. Anything else is a
                    // copy.
                    if (sourceNode.TreeView != tv)
                    {
                        if (destinationNode != null)
                        {
                            if (formView.IsTreeNodeMacro(destinationNode) || formView.IsTreeNodeParentMacro(destinationNode))
                            {
                                if ((int)sourceNode.Tag == 1) return;
                            }
                            e.Effect = DragDropEffects.Copy;
                            tv.SelectedNode = destinationNode;
                        }
                    }
                    else if (sourceNode.Tag != null)
                    {
                        if (formView.IsTreeNodeMacro(destinationNode) || formView.IsTreeNodeParentMacro(destinationNode))
                        {
                            if (((IRMenuItem)sourceNode.Tag).ItemType != MenuItemType.ItemFunction) return;
                        }
                        e.Effect = DragDropEffects.Move;
                        tv.SelectedNode = destinationNode;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }

        /// <summary>
        /// Completes the drop. A library node is exported into the menu, and a treeView1 node is
        /// moved by the adapter.
        /// </summary>
        private void treeView1_DragDrop(object sender, DragEventArgs e)
        {
            try
            {
                TreeView tv = (TreeView)sender;
                Point sourcePoint = new Point(e.X, e.Y);
                sourcePoint = tv.PointToClient(sourcePoint);
                TreeNode destinationNode = tv.GetNodeAt(sourcePoint);
                TreeNode sourceNode = (TreeNode)e.Data.GetData(typeof(TreeNode));
                if (sourceNode.TreeView != tv)
                {
                    // Dropping on empty space exports under the root; otherwise the node selected
                    // by DragOver is the target.
                    if (destinationNode == null)
                    {
                        destinationNode = treeView1.Nodes[0];
                    }
                    else
                    {
                        destinationNode = treeView1.SelectedNode;
                    }
                    formView.lib_export(sourceNode, destinationNode, treeView2, treeView4);
                }
                else
                {
                    // destinationNode can be null here when a node is dropped below the last row;
                    // the adapter receives it as it is.
                    formView.move(sourceNode, destinationNode, treeView1, listView1);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }

        /// <summary>
        /// Shared AfterSelect handler for both library trees; it reads only the sender, which lets
        /// tabControl1_SelectedIndexChanged call it with null arguments. A selected node with a Tag
        /// enables export, and a Tag of 3 also sets libFunctionSelected.
        /// </summary>
        private void treeViewLib_AfterSelect(object sender, TreeViewEventArgs e)
        {
            TreeView tv = sender as TreeView;
            this.libFunctionSelected = false;
            if (tv.SelectedNode == null)
            {
                toolStripButtonLibExport.Enabled = false;
            }
            else
            {
                if (tv.SelectedNode.Tag==null)
                {
                    toolStripButtonLibExport.Enabled = false;
                }
                else
                {
                    toolStripButtonLibExport.Enabled = true;
                    // Tags on library nodes are boxed ints. A non-int Tag would make this unboxing
                    // throw.
                    if ((int)tv.SelectedNode.Tag == 3)
                    {
                        this.libFunctionSelected = true;
                    }
                }
            }
            toolStripButtonLibCopy.Enabled = this.menuFunctionSelected && this.libFunctionSelected;
        }

        /// <summary>
        /// When a level-1 library node is expanded, each of its children is filled in by the
        /// adapter. The child's Name must parse as an int, since it is passed as the id argument.
        /// </summary>
        private void treeViewLib_AfterExpand(object sender, TreeViewEventArgs e)
        {
            if (e.Node.Level == 1)
            {
                foreach(TreeNode node in e.Node.Nodes)
                {
                    formView.LoadFunctionView(node, Convert.ToInt32(node.Name), treeView2, treeView4);
                }
            }
        }

        /// <summary>
        /// Selects the node under the mouse and, if it has a Tag, starts a copy drag at once.
        /// DoDragDrop blocks until the drop ends or is cancelled.
        /// </summary>
        private void treeViewLib_MouseDown(object sender, MouseEventArgs e)
        {
            TreeView tv = (TreeView)sender;
            TreeNode node = tv.GetNodeAt(e.X, e.Y);
            if (node != null)
            {
                tv.SelectedNode = node;
                if (node.Tag != null) { tv.DoDragDrop(node, DragDropEffects.Copy); }
            }
        }
        #endregion

        #region EventHandle forlistView
        /// <summary>
        /// A list row's Tag holds the TreeNode it refers to; selecting that node raises
        /// AfterSelect, which refreshes the buttons. Rows without a Tag are ignored.
        /// </summary>
        private void listView1_DoubleClick(object sender, EventArgs e)
        {
            if (listView1.SelectedItems.Count > 0 && listView1.SelectedItems[0].Tag != null)
            {
                TreeNode node = listView1.SelectedItems[0].Tag as TreeNode;
                treeView1.SelectedNode = node;
            }
        }
        #endregion

        #region Event for toolstrip shortcut drop-down button
        /// <summary>
        /// Shared by both split buttons. It fills contextMenuStrip2 with one entry per list row, in
        /// row order, so an entry's index equals its row index. The text is the first column plus
        /// the second when present, for example "1" and "Power" give "1 Power".
        /// </summary>
        private void toolStripButtonShortcut_DropDownOpening(object sender, EventArgs e)
        {
            ToolStripSplitButton ssb = sender as ToolStripSplitButton;
            contextMenuStrip2.Items.Clear();
            string text;
            ToolStripMenuItem item;
            foreach(ListViewItem lvi in listView1.Items)
            {
                text = lvi.SubItems[0].Text;
                if(lvi.SubItems.Count > 1)
                {
                    text = text + " " + lvi.SubItems[1].Text;
                }
                item = new ToolStripMenuItem(text);
                contextMenuStrip2.Items.Add(item);
            }
            // The menu opens at the button's bottom-left corner, in toolStrip2 coordinates. The
            // Tag records which split button opened it, and ItemClicked reads it later to choose
            // between adding and deleting.
            contextMenuStrip2.Show(toolStrip2, ssb.Bounds.Left, ssb.Bounds.Bottom);
            contextMenuStrip2.Tag = ssb;
        }

        /// <summary>
        /// Maps the clicked entry back to its list row by position. For the add button, any
        /// shortcut already in that slot is removed before the selected tree node is assigned;
        /// otherwise the slot is only cleared.
        /// </summary>
        private void contextMenuStrip2_ItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                int index = contextMenuStrip2.Items.IndexOf(e.ClickedItem);
                if (contextMenuStrip2.Tag == toolStripButtonAddShortcut)
                {
                    formView.shortcut_del(listView1, index);
                    formView.shortcut_add(treeView1, listView1, index);
                }
                else
                {
                    formView.shortcut_del(listView1, index);
                }
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }

        /// <summary>
        /// Same add sequence as above, but for items clicked in the split button's own drop-down
        /// list: the slot is cleared, then filled from the selected treeView1 node.
        /// </summary>
        private void toolStripButtonAddShortcut_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                int index = toolStripButtonAddShortcut.DropDownItems.IndexOf(e.ClickedItem);
                formView.shortcut_del(listView1, index);
                formView.shortcut_add(treeView1, listView1, index);
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Clears the shortcut at the clicked index.
        /// </summary>
        private void toolStripButtonDelShortcut_DropDownItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            try
            {
                int index = toolStripButtonDelShortcut.DropDownItems.IndexOf(e.ClickedItem);
                formView.shortcut_del(listView1, index);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region EventHandle for Apllication Menu

        #region EventHandle for Controller Menu

        /// <summary>
        /// The controller items follow the toolbar buttons, which updateConnStatus enables only
        /// while a device is connected.
        /// </summary>
        private void controllerToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            readFromControllerToolStripMenuItem.Enabled = toolStripButtonUpload.Enabled;
            writeToControllerToolStripMenuItem.Enabled = toolStripButtonDownload.Enabled;
        }

        #endregion

        /// <summary>
        /// Copies the toolStrip2 states computed by UpdateButtons onto the context menu each time
        /// it opens, so that the two stay in step. The Insert parent is enabled when at least one
        /// of its three children is.
        /// </summary>
        private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
        {
            copyToolStripMenuItem.Enabled = toolStripButtonUserCopy.Enabled;
            deleteToolStripMenuItem.Enabled = toolStripButtonUserDelete.Enabled;
            clearToolStripMenuItem.Enabled = toolStripButtonUserClear.Enabled;
            moveDownToolStripMenuItem.Enabled = toolStripButtonUserDown.Enabled;
            moveUpToolStripMenuItem.Enabled = toolStripButtonUserUp.Enabled;
            functionToolStripMenuItem.Enabled = toolStripButtonUserInsertFunc.Enabled;
            macroToolStripMenuItem.Enabled = toolStripButtonUserInsertMacro.Enabled;
            categoryToolStripMenuItem.Enabled = toolStripButtonUserInsertCat.Enabled;
            insertToolStripMenuItem.Enabled = functionToolStripMenuItem.Enabled || macroToolStripMenuItem.Enabled 
                || categoryToolStripMenuItem.Enabled;
        }

        /// <summary>
        /// The IR-code info item is enabled only when a function that holds a code is selected.
        /// </summary>
        private void helpToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            this.aboutIRCodeToolStripMenuItem.Enabled = false;
            if (treeView1.SelectedNode != null && treeView1.SelectedNode.Tag != null)
            {
                IRMenuItem item = treeView1.SelectedNode.Tag as IRMenuItem;
                if (item.ItemType == MenuItemType.ItemFunction && item.IsCompleted)
                {
                    this.aboutIRCodeToolStripMenuItem.Enabled = true;
                }
            }
        }

        /// <summary>
        /// Starts a new template through the adapter; what happens to the current file is decided
        /// there.
        /// </summary>
        private void NewFile_Click(object sender, EventArgs e)
        {
            try
            {
                formView.NewTemplate();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Passing null makes the adapter choose the file itself; no path is given from here.
        /// </summary>
        private void OpenFile_Click(object sender, EventArgs e)
        {
            try
            {
                formView.OpenFile(null);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void SaveFile_Click(object sender, EventArgs e)
        {
            try
            {
                formView.SaveFile();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void SaveAsFile_Click(object sender, EventArgs e)
        {
            try
            {
                formView.SaveAsFile();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void PrintFile_Click(object sender, EventArgs e)
        {
            try
            {
                formView.PrintFile();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void PrintPreview_Click(object sender, EventArgs e)
        {
            try
            {
                formView.PrintPreview();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        private void pageSetup_Click(object sender, EventArgs e)
        {
            try
            {
                formView.PageSetup();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

        }
        /// <summary>
        /// Goes through the normal close path, so Form1_FormClosing can still cancel it.
        /// </summary>
        private void Exit_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Tells whether the selected function's code came from the library or was learned. Nothing
        /// is shown for an item without a code.
        /// </summary>
        private void aboutIRCodeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (treeView1.SelectedNode == null) return;
            if (treeView1.SelectedNode.Tag == null) return;
            IRMenuItem item = treeView1.SelectedNode.Tag as IRMenuItem;
            if (item.IsCompleted)
            {
                if (item.IsCodeInLibrary)
                {
                    MessageBox.Show(TextManager.GetString("ID_IR_IN_LIBRARY"));
                }
                else
                {
                    MessageBox.Show(TextManager.GetString("ID_IR_LEARNT"));
                }
            }
        }

        /// <summary>
        /// A LocalDB version of 0 is shown as an empty string; any other value is shown as its
        /// number, for example 12 gives "12".
        /// </summary>
        private void About_Click(object sender, EventArgs e)
        {
            string version;
            if (formView.adaptor.LocalDB.Version == 0)
            {
                version = "";
            }
            else
            {
                version = formView.adaptor.LocalDB.Version.ToString();
            }
            AboutBox1 aboutBox = new AboutBox1(version);
            aboutBox.ShowDialog();
            // A dialog shown with ShowDialog is not disposed when it closes, so it is disposed
            // here by hand.
            aboutBox.Dispose();
        }

        #endregion
        #region Smart ToolStripButton Event handler
        /// <summary>
        /// Inserts a function at the current treeView1 position; the adapter works out the
        /// placement from the tree's selection.
        /// </summary>
        private void InsertFunc_Click(object sender, EventArgs e)
        {
            try
            {
                formView.insertFunction(treeView1, false);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Inserts a category; UpdateButtons disables this when the selection sits under a macro.
        /// </summary>
        private void InsertCat_Click(object sender, EventArgs e)
        {
            try
            {
                formView.insertCategory(treeView1);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Inserts a macro; it is disabled in the same cases as category insert.
        /// </summary>
        private void InsertMacro_Click(object sender, EventArgs e)
        {
            try
            {
                formView.insertMacro(treeView1);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Copies the selected node through the adapter; it is enabled only below the root.
        /// </summary>
        private void Duplicate_Click(object sender, EventArgs e)
        {
            try
            {
                formView.duplicate(treeView1);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Deletes the selected node. The list is passed as well, so the adapter can also update
        /// the shortcut rows.
        /// </summary>
        private void Delete_Click(object sender, EventArgs e)
        {
            try
            {
                formView.delete(treeView1, listView1, false);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Only starts the in-place edit; the new name is checked and applied in
        /// treeView1_AfterLabelEdit.
        /// </summary>
        private void Rename_Click(object sender, EventArgs e)
        {
            if (treeView1.SelectedNode != null) treeView1.SelectedNode.BeginEdit();
        }
        /// <summary>
        /// Removes the code from the selected function; it is enabled only for completed functions.
        /// </summary>
        private void Clear_Click(object sender, EventArgs e)
        {
            try
            {
                formView.clearIRCode(treeView1);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Moves the selected node up among its siblings; it is enabled only when a previous
        /// sibling exists.
        /// </summary>
        private void Up_Click(object sender, EventArgs e)
        {
            try
            {
                formView.move_up(treeView1);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Moves the selected node down; it is enabled only when a next sibling exists.
        /// </summary>
        private void Down_Click(object sender, EventArgs e)
        {
            try
            {
                formView.move_down(treeView1);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion

        #region Smart ToolStripButton Event handler

        /// <summary>
        /// Order matters: the adapter first resets to an empty file and then fills it with
        /// update().
        /// </summary>
        private void Upload_Click(object sender, EventArgs e)
        {
            try
            {
                // Read database from controller
                formView.NewFile();
                formView.update();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Sends the current menu to the connected node through commit(); the button is enabled
        /// only while connected.
        /// </summary>
        private void Download_Click(object sender, EventArgs e)
        {
            try
            {
                // Save database to contoller
                formView.commit();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        /// <summary>
        /// Copies the selected library function onto the selected menu function. If the target
        /// already holds a code, a Yes/No prompt (No by default) guards the overwrite.
        /// </summary>
        private void LibCopy_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.treeView1.SelectedNode==null)
                {
                    return;
                }
                if (this.treeView1.SelectedNode.Tag==null)
                {
                    return;
                }
                IRMenuItem item = this.treeView1.SelectedNode.Tag as IRMenuItem;
                if (item.IsCompleted)
                {
                    DialogResult result = MessageBox.Show(TextManager.GetString("ID_IR_OVERWRITE_TEXT"), TextManager.GetString("ID_IR_OVERWRITE"),
                        MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                    if (result == DialogResult.No)
                    {
                        return;
                    }
                }
                // The source is taken from whichever library tree is visible, that is, from the
                // library tab that is selected.
                if (this.treeView2.Visible)
                {
                    formView.lib_export_function(treeView2.SelectedNode, treeView1.SelectedNode, treeView2, treeView4);
                }
                else
                {
                    formView.lib_export_function(treeView4.SelectedNode, treeView1.SelectedNode, treeView2, treeView4);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Exports the selected library node into the menu, under the selected menu node or under
        /// the root when nothing is selected.
        /// </summary>
        private void LibExport_Click(object sender, EventArgs e)
        {
            try
            {
                TreeNode tn;
                if (treeView1.SelectedNode == null)
                {
                    tn = treeView1.Nodes[0];
                }
                else
                {
                    tn = treeView1.SelectedNode;
                }
                if (treeView2.Visible)
                {
                    formView.lib_export(this.treeView2.SelectedNode, tn, treeView2, treeView4);
                }
                else
                {
                    formView.lib_export(this.treeView4.SelectedNode, tn, treeView2, treeView4);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// The main window is hidden while the library editor runs and shown again afterwards, even
        /// when an error was reported. treeView4 is reloaded so that the edits appear in it.
        /// </summary>
        private void libEdit_Click(object sender, EventArgs e)
        {
            this.Visible = false;
            try
            {
                formView.lib_edit(treeView1);
                formView.LoadMyLibraryView(treeView4);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            this.Visible = true;
        }

        #endregion
        /// <summary>
        /// Only the second library tab allows editing. Each library tab refreshes the export and
        /// copy buttons from its own selection; the shortcut tab turns off both library buttons.
        /// </summary>
        private void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tabControl1.SelectedTab == tabPage1)
            {
                toolStripButtonLibEdit.Enabled = false;
                treeViewLib_AfterSelect(treeView2, null);
            }
            else if (tabControl1.SelectedTab == tabPage2)
            {
                toolStripButtonLibEdit.Enabled = true;
                treeViewLib_AfterSelect(treeView4, null);
            }
            else if (tabControl1.SelectedTab == tabPage3)
            {
                UpdateButtons();
                toolStripButtonLibExport.Enabled = false;
                toolStripButtonLibEdit.Enabled = false;
            }
        }

        /// <summary>
        /// Keeps node icons and parent visibility in step with check marks. Checking swaps a grey
        /// icon (index above 5) for its color one 5 lower, for example 8 to 3. Unchecking does the
        /// reverse, for example 3 to 8.
        /// </summary>
        private void treeView1_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (e.Node.Checked)
            {
                if (e.Node.ImageIndex > 5)
                {
                    e.Node.ImageIndex = e.Node.ImageIndex - 5;
                    e.Node.SelectedImageIndex = e.Node.ImageIndex;
                    // Parents at level 0 (the root) are left alone. Setting Parent.Checked from
                    // code raises AfterCheck again for the parent, which swaps its icon too.
                    if (e.Node.Parent.Level != 0)
                    {
                        // Checking a child always checks its parent and marks the parent's
                        // IRMenuItem as visible.
                        e.Node.Parent.Checked = true;
                        ((IRMenuItem)e.Node.Parent.Tag).Visible = true;
                    }
                }
            }
            else
            {
                if (e.Node.ImageIndex <= 5)
                {
                    e.Node.ImageIndex = e.Node.ImageIndex + 5;
                    e.Node.SelectedImageIndex = e.Node.ImageIndex;
                    // After an uncheck, the parent stays checked and visible only while at least
                    // one of its children is still checked.
                    if (e.Node.Parent.Level != 0)
                    {
                        // Set parent check status
                        bool isVisible = false;
                        foreach (TreeNode node in e.Node.Parent.Nodes)
                        {
                            if (node.Checked)
                            {
                                isVisible = true;
                                break;
                            }
                        }
                        e.Node.Parent.Checked = isVisible;
                        ((IRMenuItem)e.Node.Parent.Tag).Visible = isVisible;

                    }
                }
            }
        }

        /// <summary>
        /// Opens a mail dialog with the "my library" database file attached. If that database does
        /// not exist, a localized error is thrown and shown by the catch below.
        /// </summary>
        private void Email_Click(object sender, EventArgs e)
        {
            try
            {
                if (this.formView.mylib.DatabaseExists == true)
                {
                    MAPI mail = new MAPI();
                    mail.AddAttachment(this.formView.mylib.DatabaseLocation);
                    mail.AddRecipientTo("library-updates@vendor.example");
                    mail.SendMailPopup("IR Library Update", "");
                }
                else
                {
                    throw new Exception(TextManager.GetString("ID_ERROR_LIBRARY_EMAIL"));
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
