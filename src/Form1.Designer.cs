#pragma warning disable 1591

namespace IRConfigurator
{
    partial class Form1
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The ImageLists and ContextMenuStrips were created with this container, so they are
            // released here; controls placed on the form are released through base.Dispose.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.tabControlUserMenu = new System.Windows.Forms.TabControl();
            this.tabPage4 = new System.Windows.Forms.TabPage();
            this.toolStripContainer1 = new System.Windows.Forms.ToolStripContainer();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.insertToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.categoryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.functionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.macroToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.deleteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.renameToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.clearToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.moveUpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.moveDownToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.imageListUser = new System.Windows.Forms.ImageList(this.components);
            this.toolStrip2 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonUserInsertCat = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonUserInsertFunc = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonUserInsertMacro = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonUserDelete = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonUserCopy = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonUserRename = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonUserUp = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonUserDown = new System.Windows.Forms.ToolStripButton();
            this.toolStripLabel2 = new System.Windows.Forms.ToolStripLabel();
            this.toolStripButtonUserClear = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonLibEdit = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonLibCopy = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonLibExport = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonAddShortcut = new System.Windows.Forms.ToolStripSplitButton();
            this.toolStripButtonDelShortcut = new System.Windows.Forms.ToolStripSplitButton();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.tabPage1 = new System.Windows.Forms.TabPage();
            this.treeView2 = new System.Windows.Forms.TreeView();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.treeView4 = new System.Windows.Forms.TreeView();
            this.tabPage3 = new System.Windows.Forms.TabPage();
            this.listView1 = new System.Windows.Forms.ListView();
            this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
            this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.newtCtrlNToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.opentCtrlOToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveCtrlSToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.ppToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.pageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.printToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.emailMyLibraryToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.recentFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.controllerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.readFromControllerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.writeToControllerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutIRCodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutIRConfiguratorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this.toolStripButtonNewFile = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonOpenFile = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonSaveFile = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonPrintFile = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripButtonUpload = new System.Windows.Forms.ToolStripButton();
            this.toolStripButtonDownload = new System.Windows.Forms.ToolStripButton();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.imageListConnection = new System.Windows.Forms.ImageList(this.components);
            this.contextMenuStrip2 = new System.Windows.Forms.ContextMenuStrip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.tabControlUserMenu.SuspendLayout();
            this.tabPage4.SuspendLayout();
            this.toolStripContainer1.ContentPanel.SuspendLayout();
            this.toolStripContainer1.RightToolStripPanel.SuspendLayout();
            this.toolStripContainer1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.toolStrip2.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.tabPage1.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tabPage3.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this.toolStrip1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.FixedPanel = System.Windows.Forms.FixedPanel.Panel1;
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            resources.ApplyResources(this.splitContainer1.Panel1, "splitContainer1.Panel1");
            this.splitContainer1.Panel1.Controls.Add(this.tabControlUserMenu);
            // 
            // splitContainer1.Panel2
            // 
            resources.ApplyResources(this.splitContainer1.Panel2, "splitContainer1.Panel2");
            this.splitContainer1.Panel2.Controls.Add(this.tabControl1);
            // 
            // tabControlUserMenu
            // 
            this.tabControlUserMenu.Controls.Add(this.tabPage4);
            resources.ApplyResources(this.tabControlUserMenu, "tabControlUserMenu");
            this.tabControlUserMenu.Name = "tabControlUserMenu";
            this.tabControlUserMenu.SelectedIndex = 0;
            // 
            // tabPage4
            // 
            this.tabPage4.Controls.Add(this.toolStripContainer1);
            resources.ApplyResources(this.tabPage4, "tabPage4");
            this.tabPage4.Name = "tabPage4";
            this.tabPage4.UseVisualStyleBackColor = true;
            // 
            // toolStripContainer1
            // 
            this.toolStripContainer1.BottomToolStripPanelVisible = false;
            // 
            // toolStripContainer1.ContentPanel
            // 
            this.toolStripContainer1.ContentPanel.Controls.Add(this.treeView1);
            resources.ApplyResources(this.toolStripContainer1.ContentPanel, "toolStripContainer1.ContentPanel");
            resources.ApplyResources(this.toolStripContainer1, "toolStripContainer1");
            this.toolStripContainer1.LeftToolStripPanelVisible = false;
            this.toolStripContainer1.Name = "toolStripContainer1";
            // 
            // toolStripContainer1.RightToolStripPanel
            // 
            this.toolStripContainer1.RightToolStripPanel.Controls.Add(this.toolStrip2);
            this.toolStripContainer1.TopToolStripPanelVisible = false;
            // 
            // treeView1
            // 
            this.treeView1.AllowDrop = true;
            this.treeView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.treeView1.ContextMenuStrip = this.contextMenuStrip1;
            resources.ApplyResources(this.treeView1, "treeView1");
            this.treeView1.HideSelection = false;
            this.treeView1.ImageList = this.imageListUser;
            this.treeView1.LabelEdit = true;
            this.treeView1.Name = "treeView1";
            this.treeView1.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeView1_AfterLabelEdit);
            this.treeView1.BeforeCheck += new System.Windows.Forms.TreeViewCancelEventHandler(this.treeView1_BeforeCheck);
            this.treeView1.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterCheck);
            this.treeView1.ItemDrag += new System.Windows.Forms.ItemDragEventHandler(this.treeView1_ItemDrag);
            this.treeView1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.Click += new System.EventHandler(this.treeView1_Click);
            this.treeView1.DragDrop += new System.Windows.Forms.DragEventHandler(this.treeView1_DragDrop);
            this.treeView1.DragEnter += new System.Windows.Forms.DragEventHandler(this.treeView1_DragEnter);
            this.treeView1.DragOver += new System.Windows.Forms.DragEventHandler(this.treeView1_DragOver);
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.insertToolStripMenuItem,
            this.toolStripSeparator7,
            this.deleteToolStripMenuItem,
            this.copyToolStripMenuItem,
            this.renameToolStripMenuItem,
            this.clearToolStripMenuItem,
            this.toolStripSeparator8,
            this.moveUpToolStripMenuItem,
            this.moveDownToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
            // 
            // insertToolStripMenuItem
            // 
            this.insertToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.categoryToolStripMenuItem,
            this.functionToolStripMenuItem,
            this.macroToolStripMenuItem});
            this.insertToolStripMenuItem.Name = "insertToolStripMenuItem";
            resources.ApplyResources(this.insertToolStripMenuItem, "insertToolStripMenuItem");
            // 
            // categoryToolStripMenuItem
            // 
            resources.ApplyResources(this.categoryToolStripMenuItem, "categoryToolStripMenuItem");
            this.categoryToolStripMenuItem.Name = "categoryToolStripMenuItem";
            this.categoryToolStripMenuItem.Click += new System.EventHandler(this.InsertCat_Click);
            // 
            // functionToolStripMenuItem
            // 
            resources.ApplyResources(this.functionToolStripMenuItem, "functionToolStripMenuItem");
            this.functionToolStripMenuItem.Name = "functionToolStripMenuItem";
            this.functionToolStripMenuItem.Click += new System.EventHandler(this.InsertFunc_Click);
            // 
            // macroToolStripMenuItem
            // 
            resources.ApplyResources(this.macroToolStripMenuItem, "macroToolStripMenuItem");
            this.macroToolStripMenuItem.Name = "macroToolStripMenuItem";
            this.macroToolStripMenuItem.Click += new System.EventHandler(this.InsertMacro_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = "toolStripSeparator7";
            resources.ApplyResources(this.toolStripSeparator7, "toolStripSeparator7");
            // 
            // deleteToolStripMenuItem
            // 
            resources.ApplyResources(this.deleteToolStripMenuItem, "deleteToolStripMenuItem");
            this.deleteToolStripMenuItem.Name = "deleteToolStripMenuItem";
            this.deleteToolStripMenuItem.Click += new System.EventHandler(this.Delete_Click);
            // 
            // copyToolStripMenuItem
            // 
            resources.ApplyResources(this.copyToolStripMenuItem, "copyToolStripMenuItem");
            this.copyToolStripMenuItem.Name = "copyToolStripMenuItem";
            this.copyToolStripMenuItem.Click += new System.EventHandler(this.Duplicate_Click);
            // 
            // renameToolStripMenuItem
            // 
            resources.ApplyResources(this.renameToolStripMenuItem, "renameToolStripMenuItem");
            this.renameToolStripMenuItem.Name = "renameToolStripMenuItem";
            this.renameToolStripMenuItem.Click += new System.EventHandler(this.Rename_Click);
            // 
            // clearToolStripMenuItem
            // 
            resources.ApplyResources(this.clearToolStripMenuItem, "clearToolStripMenuItem");
            this.clearToolStripMenuItem.Name = "clearToolStripMenuItem";
            this.clearToolStripMenuItem.Click += new System.EventHandler(this.Clear_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = "toolStripSeparator8";
            resources.ApplyResources(this.toolStripSeparator8, "toolStripSeparator8");
            // 
            // moveUpToolStripMenuItem
            // 
            resources.ApplyResources(this.moveUpToolStripMenuItem, "moveUpToolStripMenuItem");
            this.moveUpToolStripMenuItem.Name = "moveUpToolStripMenuItem";
            this.moveUpToolStripMenuItem.Click += new System.EventHandler(this.Up_Click);
            // 
            // moveDownToolStripMenuItem
            // 
            resources.ApplyResources(this.moveDownToolStripMenuItem, "moveDownToolStripMenuItem");
            this.moveDownToolStripMenuItem.Name = "moveDownToolStripMenuItem";
            this.moveDownToolStripMenuItem.Click += new System.EventHandler(this.Down_Click);
            // 
            // imageListUser
            // 
            this.imageListUser.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListUser.ImageStream")));
            this.imageListUser.TransparentColor = System.Drawing.Color.White;
            this.imageListUser.Images.SetKeyName(0, "omni.bmp");
            this.imageListUser.Images.SetKeyName(1, "appliance.bmp");
            this.imageListUser.Images.SetKeyName(2, "Macro.bmp");
            this.imageListUser.Images.SetKeyName(3, "Function.bmp");
            this.imageListUser.Images.SetKeyName(4, "Macro_shortcut.bmp");
            this.imageListUser.Images.SetKeyName(5, "Function_shortcut.bmp");
            this.imageListUser.Images.SetKeyName(6, "appliance_bw.bmp");
            this.imageListUser.Images.SetKeyName(7, "Macro_bw.bmp");
            this.imageListUser.Images.SetKeyName(8, "Function_bw.bmp");
            this.imageListUser.Images.SetKeyName(9, "Macro_shortcut_bw.bmp");
            this.imageListUser.Images.SetKeyName(10, "Function_shortcut-bw.bmp");
            // 
            // toolStrip2
            // 
            this.toolStrip2.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.toolStrip2, "toolStrip2");
            this.toolStrip2.GripMargin = new System.Windows.Forms.Padding(0);
            this.toolStrip2.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonUserInsertCat,
            this.toolStripButtonUserInsertFunc,
            this.toolStripButtonUserInsertMacro,
            this.toolStripButtonUserDelete,
            this.toolStripButtonUserCopy,
            this.toolStripButtonUserRename,
            this.toolStripButtonUserUp,
            this.toolStripButtonUserDown,
            this.toolStripLabel2,
            this.toolStripButtonUserClear,
            this.toolStripSeparator5,
            this.toolStripButtonLibEdit,
            this.toolStripButtonLibCopy,
            this.toolStripButtonLibExport,
            this.toolStripSeparator,
            this.toolStripButtonAddShortcut,
            this.toolStripButtonDelShortcut});
            this.toolStrip2.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.VerticalStackWithOverflow;
            this.toolStrip2.Name = "toolStrip2";
            this.toolStrip2.Stretch = true;
            // 
            // toolStripButtonUserInsertCat
            // 
            resources.ApplyResources(this.toolStripButtonUserInsertCat, "toolStripButtonUserInsertCat");
            this.toolStripButtonUserInsertCat.Name = "toolStripButtonUserInsertCat";
            this.toolStripButtonUserInsertCat.Click += new System.EventHandler(this.InsertCat_Click);
            // 
            // toolStripButtonUserInsertFunc
            // 
            resources.ApplyResources(this.toolStripButtonUserInsertFunc, "toolStripButtonUserInsertFunc");
            this.toolStripButtonUserInsertFunc.Name = "toolStripButtonUserInsertFunc";
            this.toolStripButtonUserInsertFunc.Click += new System.EventHandler(this.InsertFunc_Click);
            // 
            // toolStripButtonUserInsertMacro
            // 
            resources.ApplyResources(this.toolStripButtonUserInsertMacro, "toolStripButtonUserInsertMacro");
            this.toolStripButtonUserInsertMacro.Name = "toolStripButtonUserInsertMacro";
            this.toolStripButtonUserInsertMacro.Click += new System.EventHandler(this.InsertMacro_Click);
            // 
            // toolStripButtonUserDelete
            // 
            resources.ApplyResources(this.toolStripButtonUserDelete, "toolStripButtonUserDelete");
            this.toolStripButtonUserDelete.Name = "toolStripButtonUserDelete";
            this.toolStripButtonUserDelete.Click += new System.EventHandler(this.Delete_Click);
            // 
            // toolStripButtonUserCopy
            // 
            resources.ApplyResources(this.toolStripButtonUserCopy, "toolStripButtonUserCopy");
            this.toolStripButtonUserCopy.Name = "toolStripButtonUserCopy";
            this.toolStripButtonUserCopy.Click += new System.EventHandler(this.Duplicate_Click);
            // 
            // toolStripButtonUserRename
            // 
            resources.ApplyResources(this.toolStripButtonUserRename, "toolStripButtonUserRename");
            this.toolStripButtonUserRename.Name = "toolStripButtonUserRename";
            this.toolStripButtonUserRename.Click += new System.EventHandler(this.Rename_Click);
            // 
            // toolStripButtonUserUp
            // 
            resources.ApplyResources(this.toolStripButtonUserUp, "toolStripButtonUserUp");
            this.toolStripButtonUserUp.Name = "toolStripButtonUserUp";
            this.toolStripButtonUserUp.Click += new System.EventHandler(this.Up_Click);
            // 
            // toolStripButtonUserDown
            // 
            resources.ApplyResources(this.toolStripButtonUserDown, "toolStripButtonUserDown");
            this.toolStripButtonUserDown.Name = "toolStripButtonUserDown";
            this.toolStripButtonUserDown.Click += new System.EventHandler(this.Down_Click);
            // 
            // toolStripLabel2
            // 
            this.toolStripLabel2.Name = "toolStripLabel2";
            resources.ApplyResources(this.toolStripLabel2, "toolStripLabel2");
            // 
            // toolStripButtonUserClear
            // 
            resources.ApplyResources(this.toolStripButtonUserClear, "toolStripButtonUserClear");
            this.toolStripButtonUserClear.Name = "toolStripButtonUserClear";
            this.toolStripButtonUserClear.Click += new System.EventHandler(this.Clear_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Margin = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
            // 
            // toolStripButtonLibEdit
            // 
            resources.ApplyResources(this.toolStripButtonLibEdit, "toolStripButtonLibEdit");
            this.toolStripButtonLibEdit.Name = "toolStripButtonLibEdit";
            this.toolStripButtonLibEdit.Click += new System.EventHandler(this.libEdit_Click);
            // 
            // toolStripButtonLibCopy
            // 
            resources.ApplyResources(this.toolStripButtonLibCopy, "toolStripButtonLibCopy");
            this.toolStripButtonLibCopy.Name = "toolStripButtonLibCopy";
            this.toolStripButtonLibCopy.Click += new System.EventHandler(this.LibCopy_Click);
            // 
            // toolStripButtonLibExport
            // 
            resources.ApplyResources(this.toolStripButtonLibExport, "toolStripButtonLibExport");
            this.toolStripButtonLibExport.Name = "toolStripButtonLibExport";
            this.toolStripButtonLibExport.Click += new System.EventHandler(this.LibExport_Click);
            // 
            // toolStripSeparator
            // 
            this.toolStripSeparator.Margin = new System.Windows.Forms.Padding(0, 5, 0, 5);
            this.toolStripSeparator.Name = "toolStripSeparator";
            resources.ApplyResources(this.toolStripSeparator, "toolStripSeparator");
            // 
            // toolStripButtonAddShortcut
            // 
            resources.ApplyResources(this.toolStripButtonAddShortcut, "toolStripButtonAddShortcut");
            this.toolStripButtonAddShortcut.Name = "toolStripButtonAddShortcut";
            this.toolStripButtonAddShortcut.DropDownOpening += new System.EventHandler(this.toolStripButtonShortcut_DropDownOpening);
            this.toolStripButtonAddShortcut.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStripButtonAddShortcut_DropDownItemClicked);
            // 
            // toolStripButtonDelShortcut
            // 
            resources.ApplyResources(this.toolStripButtonDelShortcut, "toolStripButtonDelShortcut");
            this.toolStripButtonDelShortcut.Name = "toolStripButtonDelShortcut";
            this.toolStripButtonDelShortcut.DropDownOpening += new System.EventHandler(this.toolStripButtonShortcut_DropDownOpening);
            this.toolStripButtonDelShortcut.DropDownItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.toolStripButtonDelShortcut_DropDownItemClicked);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.tabPage1);
            this.tabControl1.Controls.Add(this.tabPage2);
            this.tabControl1.Controls.Add(this.tabPage3);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
            // 
            // tabPage1
            // 
            this.tabPage1.BackColor = System.Drawing.Color.Transparent;
            this.tabPage1.Controls.Add(this.treeView2);
            resources.ApplyResources(this.tabPage1, "tabPage1");
            this.tabPage1.Name = "tabPage1";
            this.tabPage1.UseVisualStyleBackColor = true;
            // 
            // treeView2
            // 
            this.treeView2.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.treeView2, "treeView2");
            this.treeView2.HideSelection = false;
            this.treeView2.Name = "treeView2";
            this.treeView2.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeViewLib_AfterExpand);
            this.treeView2.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewLib_AfterSelect);
            this.treeView2.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeViewLib_MouseDown);
            // 
            // tabPage2
            // 
            this.tabPage2.BackColor = System.Drawing.Color.Transparent;
            this.tabPage2.Controls.Add(this.treeView4);
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // treeView4
            // 
            this.treeView4.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this.treeView4, "treeView4");
            this.treeView4.HideSelection = false;
            this.treeView4.Name = "treeView4";
            this.treeView4.AfterExpand += new System.Windows.Forms.TreeViewEventHandler(this.treeViewLib_AfterExpand);
            this.treeView4.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeViewLib_AfterSelect);
            this.treeView4.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeViewLib_MouseDown);
            // 
            // tabPage3
            // 
            this.tabPage3.BackColor = System.Drawing.Color.Transparent;
            this.tabPage3.Controls.Add(this.listView1);
            resources.ApplyResources(this.tabPage3, "tabPage3");
            this.tabPage3.Name = "tabPage3";
            this.tabPage3.UseVisualStyleBackColor = true;
            // 
            // listView1
            // 
            this.listView1.AutoArrange = false;
            this.listView1.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.listView1.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2});
            resources.ApplyResources(this.listView1, "listView1");
            this.listView1.FullRowSelect = true;
            this.listView1.LargeImageList = this.imageListUser;
            this.listView1.MultiSelect = false;
            this.listView1.Name = "listView1";
            this.listView1.UseCompatibleStateImageBehavior = false;
            this.listView1.View = System.Windows.Forms.View.Details;
            this.listView1.DoubleClick += new System.EventHandler(this.listView1_DoubleClick);
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // menuStrip1
            // 
            this.menuStrip1.BackColor = System.Drawing.SystemColors.Control;
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.controllerToolStripMenuItem,
            this.helpToolStripMenuItem});
            resources.ApplyResources(this.menuStrip1, "menuStrip1");
            this.menuStrip1.Name = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.BackColor = System.Drawing.SystemColors.Control;
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.newtCtrlNToolStripMenuItem,
            this.opentCtrlOToolStripMenuItem,
            this.saveCtrlSToolStripMenuItem,
            this.saveAsToolStripMenuItem,
            this.toolStripSeparator9,
            this.ppToolStripMenuItem,
            this.pageToolStripMenuItem,
            this.printToolStripMenuItem,
            this.toolStripSeparator1,
            this.emailMyLibraryToolStripMenuItem,
            this.toolStripSeparator4,
            this.recentFileToolStripMenuItem,
            this.toolStripSeparator2,
            this.exitToolStripMenuItem});
            resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            // 
            // newtCtrlNToolStripMenuItem
            // 
            resources.ApplyResources(this.newtCtrlNToolStripMenuItem, "newtCtrlNToolStripMenuItem");
            this.newtCtrlNToolStripMenuItem.Name = "newtCtrlNToolStripMenuItem";
            this.newtCtrlNToolStripMenuItem.Click += new System.EventHandler(this.NewFile_Click);
            // 
            // opentCtrlOToolStripMenuItem
            // 
            resources.ApplyResources(this.opentCtrlOToolStripMenuItem, "opentCtrlOToolStripMenuItem");
            this.opentCtrlOToolStripMenuItem.Name = "opentCtrlOToolStripMenuItem";
            this.opentCtrlOToolStripMenuItem.Click += new System.EventHandler(this.OpenFile_Click);
            // 
            // saveCtrlSToolStripMenuItem
            // 
            this.saveCtrlSToolStripMenuItem.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this.saveCtrlSToolStripMenuItem, "saveCtrlSToolStripMenuItem");
            this.saveCtrlSToolStripMenuItem.Name = "saveCtrlSToolStripMenuItem";
            this.saveCtrlSToolStripMenuItem.Click += new System.EventHandler(this.SaveFile_Click);
            // 
            // saveAsToolStripMenuItem
            // 
            this.saveAsToolStripMenuItem.Name = "saveAsToolStripMenuItem";
            resources.ApplyResources(this.saveAsToolStripMenuItem, "saveAsToolStripMenuItem");
            this.saveAsToolStripMenuItem.Click += new System.EventHandler(this.SaveAsFile_Click);
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = "toolStripSeparator9";
            resources.ApplyResources(this.toolStripSeparator9, "toolStripSeparator9");
            // 
            // ppToolStripMenuItem
            // 
            this.ppToolStripMenuItem.Name = "ppToolStripMenuItem";
            resources.ApplyResources(this.ppToolStripMenuItem, "ppToolStripMenuItem");
            this.ppToolStripMenuItem.Click += new System.EventHandler(this.PrintPreview_Click);
            // 
            // pageToolStripMenuItem
            // 
            resources.ApplyResources(this.pageToolStripMenuItem, "pageToolStripMenuItem");
            this.pageToolStripMenuItem.Name = "pageToolStripMenuItem";
            this.pageToolStripMenuItem.Click += new System.EventHandler(this.pageSetup_Click);
            // 
            // printToolStripMenuItem
            // 
            resources.ApplyResources(this.printToolStripMenuItem, "printToolStripMenuItem");
            this.printToolStripMenuItem.Name = "printToolStripMenuItem";
            this.printToolStripMenuItem.Click += new System.EventHandler(this.PrintFile_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
            // 
            // emailMyLibraryToolStripMenuItem
            // 
            this.emailMyLibraryToolStripMenuItem.Name = "emailMyLibraryToolStripMenuItem";
            resources.ApplyResources(this.emailMyLibraryToolStripMenuItem, "emailMyLibraryToolStripMenuItem");
            this.emailMyLibraryToolStripMenuItem.Click += new System.EventHandler(this.Email_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
            // 
            // recentFileToolStripMenuItem
            // 
            this.recentFileToolStripMenuItem.Name = "recentFileToolStripMenuItem";
            resources.ApplyResources(this.recentFileToolStripMenuItem, "recentFileToolStripMenuItem");
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
            // 
            // exitToolStripMenuItem
            // 
            this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
            resources.ApplyResources(this.exitToolStripMenuItem, "exitToolStripMenuItem");
            this.exitToolStripMenuItem.Click += new System.EventHandler(this.Exit_Click);
            // 
            // controllerToolStripMenuItem
            // 
            this.controllerToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.readFromControllerToolStripMenuItem,
            this.writeToControllerToolStripMenuItem});
            resources.ApplyResources(this.controllerToolStripMenuItem, "controllerToolStripMenuItem");
            this.controllerToolStripMenuItem.Name = "controllerToolStripMenuItem";
            this.controllerToolStripMenuItem.DropDownOpening += new System.EventHandler(this.controllerToolStripMenuItem_DropDownOpening);
            // 
            // readFromControllerToolStripMenuItem
            // 
            resources.ApplyResources(this.readFromControllerToolStripMenuItem, "readFromControllerToolStripMenuItem");
            this.readFromControllerToolStripMenuItem.Name = "readFromControllerToolStripMenuItem";
            this.readFromControllerToolStripMenuItem.Click += new System.EventHandler(this.Upload_Click);
            // 
            // writeToControllerToolStripMenuItem
            // 
            resources.ApplyResources(this.writeToControllerToolStripMenuItem, "writeToControllerToolStripMenuItem");
            this.writeToControllerToolStripMenuItem.Name = "writeToControllerToolStripMenuItem";
            this.writeToControllerToolStripMenuItem.Click += new System.EventHandler(this.Download_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutIRCodeToolStripMenuItem,
            this.aboutIRConfiguratorToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
            this.helpToolStripMenuItem.DropDownOpening += new System.EventHandler(this.helpToolStripMenuItem_DropDownOpening);
            // 
            // aboutIRCodeToolStripMenuItem
            // 
            this.aboutIRCodeToolStripMenuItem.Name = "aboutIRCodeToolStripMenuItem";
            resources.ApplyResources(this.aboutIRCodeToolStripMenuItem, "aboutIRCodeToolStripMenuItem");
            this.aboutIRCodeToolStripMenuItem.Click += new System.EventHandler(this.aboutIRCodeToolStripMenuItem_Click);
            // 
            // aboutIRConfiguratorToolStripMenuItem
            // 
            this.aboutIRConfiguratorToolStripMenuItem.Name = "aboutIRConfiguratorToolStripMenuItem";
            resources.ApplyResources(this.aboutIRConfiguratorToolStripMenuItem, "aboutIRConfiguratorToolStripMenuItem");
            this.aboutIRConfiguratorToolStripMenuItem.Click += new System.EventHandler(this.About_Click);
            // 
            // toolStrip1
            // 
            this.toolStrip1.BackColor = System.Drawing.SystemColors.Control;
            this.toolStrip1.GripMargin = new System.Windows.Forms.Padding(0);
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonNewFile,
            this.toolStripButtonOpenFile,
            this.toolStripButtonSaveFile,
            this.toolStripButtonPrintFile,
            this.toolStripSeparator3,
            this.toolStripButtonUpload,
            this.toolStripButtonDownload});
            this.toolStrip1.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Flow;
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.Stretch = true;
            // 
            // toolStripButtonNewFile
            // 
            this.toolStripButtonNewFile.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonNewFile, "toolStripButtonNewFile");
            this.toolStripButtonNewFile.Margin = new System.Windows.Forms.Padding(0);
            this.toolStripButtonNewFile.Name = "toolStripButtonNewFile";
            this.toolStripButtonNewFile.Click += new System.EventHandler(this.NewFile_Click);
            // 
            // toolStripButtonOpenFile
            // 
            this.toolStripButtonOpenFile.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonOpenFile, "toolStripButtonOpenFile");
            this.toolStripButtonOpenFile.Margin = new System.Windows.Forms.Padding(0);
            this.toolStripButtonOpenFile.Name = "toolStripButtonOpenFile";
            this.toolStripButtonOpenFile.Click += new System.EventHandler(this.OpenFile_Click);
            // 
            // toolStripButtonSaveFile
            // 
            this.toolStripButtonSaveFile.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonSaveFile, "toolStripButtonSaveFile");
            this.toolStripButtonSaveFile.Margin = new System.Windows.Forms.Padding(0);
            this.toolStripButtonSaveFile.Name = "toolStripButtonSaveFile";
            this.toolStripButtonSaveFile.Click += new System.EventHandler(this.SaveFile_Click);
            // 
            // toolStripButtonPrintFile
            // 
            this.toolStripButtonPrintFile.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonPrintFile, "toolStripButtonPrintFile");
            this.toolStripButtonPrintFile.Margin = new System.Windows.Forms.Padding(0);
            this.toolStripButtonPrintFile.Name = "toolStripButtonPrintFile";
            this.toolStripButtonPrintFile.Click += new System.EventHandler(this.PrintFile_Click);
            // 
            // toolStripSeparator3
            // 
            resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            // 
            // toolStripButtonUpload
            // 
            this.toolStripButtonUpload.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonUpload, "toolStripButtonUpload");
            this.toolStripButtonUpload.Name = "toolStripButtonUpload";
            this.toolStripButtonUpload.Click += new System.EventHandler(this.Upload_Click);
            // 
            // toolStripButtonDownload
            // 
            this.toolStripButtonDownload.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.toolStripButtonDownload, "toolStripButtonDownload");
            this.toolStripButtonDownload.Name = "toolStripButtonDownload";
            this.toolStripButtonDownload.Click += new System.EventHandler(this.Download_Click);
            // 
            // statusStrip1
            // 
            this.statusStrip1.BackColor = System.Drawing.SystemColors.Control;
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel1});
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.SizeChanged += new System.EventHandler(this.statusStrip1_SizeChanged);
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.MergeIndex = 0;
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            resources.ApplyResources(this.toolStripStatusLabel1, "toolStripStatusLabel1");
            // 
            // imageListConnection
            // 
            this.imageListConnection.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListConnection.ImageStream")));
            this.imageListConnection.TransparentColor = System.Drawing.Color.Transparent;
            this.imageListConnection.Images.SetKeyName(0, "DRIVEDSC.BMP");
            this.imageListConnection.Images.SetKeyName(1, "DRIVENET.BMP");
            // 
            // contextMenuStrip2
            // 
            this.contextMenuStrip2.LayoutStyle = System.Windows.Forms.ToolStripLayoutStyle.Table;
            this.contextMenuStrip2.Name = "contextMenuStrip2";
            this.contextMenuStrip2.ShowImageMargin = false;
            resources.ApplyResources(this.contextMenuStrip2, "contextMenuStrip2");
            this.contextMenuStrip2.ItemClicked += new System.Windows.Forms.ToolStripItemClickedEventHandler(this.contextMenuStrip2_ItemClicked);
            // 
            // Form1
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.toolStrip1);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.menuStrip1);
            this.KeyPreview = true;
            this.MainMenuStrip = this.menuStrip1;
            this.Name = "Form1";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.tabControlUserMenu.ResumeLayout(false);
            this.tabPage4.ResumeLayout(false);
            this.toolStripContainer1.ContentPanel.ResumeLayout(false);
            this.toolStripContainer1.RightToolStripPanel.ResumeLayout(false);
            this.toolStripContainer1.RightToolStripPanel.PerformLayout();
            this.toolStripContainer1.ResumeLayout(false);
            this.toolStripContainer1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.toolStrip2.ResumeLayout(false);
            this.toolStrip2.PerformLayout();
            this.tabControl1.ResumeLayout(false);
            this.tabPage1.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tabPage3.ResumeLayout(false);
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        #region Others

        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem newtCtrlNToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem opentCtrlOToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveCtrlSToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveAsToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem printToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        /// <summary>
        /// Handed to the view adapter in Form1_Load, which fills its drop-down with recent files.
        /// </summary>
        private System.Windows.Forms.ToolStripMenuItem recentFileToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutIRConfiguratorToolStripMenuItem;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private System.Windows.Forms.ToolStripButton toolStripButtonNewFile;
        private System.Windows.Forms.ToolStripButton toolStripButtonOpenFile;
        private System.Windows.Forms.ToolStripButton toolStripButtonSaveFile;
        private System.Windows.Forms.ToolStripButton toolStripButtonPrintFile;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        /// <summary>
        /// Upload reads the menu from the controller and Download writes it; the Controller menu
        /// items share these handlers and copy their Enabled state.
        /// </summary>
        private System.Windows.Forms.ToolStripButton toolStripButtonUpload;
        private System.Windows.Forms.ToolStripButton toolStripButtonDownload;
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
        private System.Windows.Forms.ToolStripMenuItem insertToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem functionToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem categoryToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem macroToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem copyToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem deleteToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripMenuItem moveUpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem moveDownToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem clearToolStripMenuItem;
        /// <summary>
        /// Index 0 is shown while disconnected or searching and index 1 while connected.
        /// </summary>
        private System.Windows.Forms.ImageList imageListConnection;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripMenuItem pageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem ppToolStripMenuItem;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripMenuItem controllerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem readFromControllerToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem writeToControllerToolStripMenuItem;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ToolStripContainer toolStripContainer1;
        /// <summary>
        /// User menu tree. Nodes[0] is the root, and every other node carries an IRMenuItem in its
        /// Tag.
        /// </summary>
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.ToolStrip toolStrip2;
        private System.Windows.Forms.ToolStripButton toolStripButtonUserInsertCat;
        private System.Windows.Forms.ToolStripButton toolStripButtonUserInsertFunc;
        private System.Windows.Forms.ToolStripButton toolStripButtonUserInsertMacro;
        private System.Windows.Forms.ToolStripButton toolStripButtonUserCopy;
        private System.Windows.Forms.ToolStripButton toolStripButtonUserDelete;
        private System.Windows.Forms.ToolStripButton toolStripButtonUserClear;
        private System.Windows.Forms.ToolStripButton toolStripButtonUserUp;
        private System.Windows.Forms.ToolStripButton toolStripButtonUserDown;
        private System.Windows.Forms.ToolStripButton toolStripButtonLibEdit;
        /// <summary>
        /// Form1_Load always removes the third tab and removes the second one too when the personal
        /// library fails to load.
        /// </summary>
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage tabPage1;
        private System.Windows.Forms.TreeView treeView2;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TreeView treeView4;
        private System.Windows.Forms.TabPage tabPage3;
        /// <summary>
        /// Shortcut list. An item whose Tag is set holds the TreeNode of treeView1 it points to.
        /// </summary>
        private System.Windows.Forms.ListView listView1;
        private System.Windows.Forms.TabControl tabControlUserMenu;
        private System.Windows.Forms.TabPage tabPage4;
        private System.Windows.Forms.ToolStripLabel toolStripLabel2;
        private System.Windows.Forms.ToolStripButton toolStripButtonLibExport;
        private System.Windows.Forms.ColumnHeader columnHeader1;
        private System.Windows.Forms.ColumnHeader columnHeader2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator;
        /// <summary>
        /// Icon order matters: indices 6 to 10 are the black-and-white forms of 1 to 5, and
        /// treeView1_AfterCheck moves between them by adding or subtracting 5.
        /// </summary>
        public System.Windows.Forms.ImageList imageListUser;
        private System.Windows.Forms.ToolStripButton toolStripButtonUserRename;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        /// <summary>
        /// Filled at runtime each time a shortcut split button opens; its Tag records which button
        /// opened it.
        /// </summary>
        private System.Windows.Forms.ContextMenuStrip contextMenuStrip2;
        private System.Windows.Forms.ToolStripSplitButton toolStripButtonAddShortcut;
        private System.Windows.Forms.ToolStripSplitButton toolStripButtonDelShortcut;
        private System.Windows.Forms.ToolStripMenuItem aboutIRCodeToolStripMenuItem;
        private System.Windows.Forms.ToolStripButton toolStripButtonLibCopy;
        private System.Windows.Forms.ToolStripMenuItem renameToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem emailMyLibraryToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;

        #endregion
    }
}

#pragma warning restore 1591
