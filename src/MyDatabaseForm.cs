/*
 * Edits the DBCache held by a MyLibraryAdaptor and takes new models from the menu tree passed in.
 * The constructor prefills the model name from the selected category or macro, then fills the list
 * and the combo boxes. AddModel checks the names, collects the completed functions directly under
 * the selection, finds or creates the brand and type, and adds one model with one function per
 * item. Each edit ends with LoadView, which rebuilds the list and both combo boxes from the cache.
 * The button handlers show any exception's message in an error box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IRDatabase;
using IRConfigurator.Data;
using IRConfigurator.Omni;
using IRConfigurator.Utilities;

namespace IRConfigurator
{
	/// <summary>
	/// Edits the personal library: adds the menu container selected in the menu tree as a model
	/// whose functions are its coded functions, deletes a model, or clears the library. Every
	/// change is saved through the adaptor.
	/// </summary>
	public class MyDatabaseForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private ListView listViewModels;
		private ColumnHeader columnHeaderBrand;
		private ColumnHeader columnHeaderType;
		private ColumnHeader columnHeaderModel;
		private Label labelBrand;
		private ComboBox comboBoxBrand;
		private Label labelType;
		private ComboBox comboBoxType;
		private Label labelModel;
		private TextBox textBoxModel;
		private Button buttonAdd;
		private Button buttonDelete;
		private Button buttonClear;
		private Button buttonClose;

		private MyLibraryAdaptor mylib;
		private TreeView menuTree;

		public MyDatabaseForm(MyLibraryAdaptor _mylib, TreeView _menuTree)
		{
			InitializeComponent();
			mylib = _mylib;
			menuTree = _menuTree;
			// With a function or nothing selected, the model box stays empty.
			TreeNode container = SelectedContainer();
			if (container != null)
			{
				textBoxModel.Text = container.Text;
			}
			LoadView();
		}

		#region Library editing
		/// <summary>
		/// The selected category or macro of the menu tree, or null.
		/// </summary>
		private TreeNode SelectedContainer()
		{
			TreeNode node = menuTree.SelectedNode;
			// A node with no Tag counts as no selection. Every other node's Tag is cast to
			// IRMenuItem.
			if (node == null || node.Tag == null || ((IRMenuItem)node.Tag).ItemType == MenuItemType.ItemFunction)
			{
				return null;
			}
			return node;
		}

		/// <summary>
		/// Adds the selected container as a model of the brand and type, which are made when they
		/// are new. Throws with the matching message when something is missing.
		/// </summary>
		internal void AddModel(string brandName, string typeName, string modelName)
		{
			DBCache db = mylib.LocalDB;
			// Names are trimmed before the checks, so all-blank input counts as missing and the
			// stored names carry no outer spaces.
			brandName = brandName.Trim();
			typeName = typeName.Trim();
			modelName = modelName.Trim();
			if (brandName.Length == 0)
				throw new Exception(TextManager.GetString("ID_ERROR_NO_BRAND"));
			if (typeName.Length == 0)
				throw new Exception(TextManager.GetString("ID_ERROR_NO_TYPE"));
			if (modelName.Length == 0)
				throw new Exception(TextManager.GetString("ID_ERROR_NO_APP"));

			List<IRMenuItem> coded = new List<IRMenuItem>();
			TreeNode container = SelectedContainer();
			if (container != null)
			{
				// Only direct children are scanned, so items inside nested containers are not
				// added.
				foreach (TreeNode node in container.Nodes)
				{
					IRMenuItem item = (IRMenuItem)node.Tag;
					if (item.ItemType == MenuItemType.ItemFunction && item.IsCompleted)
						coded.Add(item);
				}
			}
			// With no container selected, coded is empty and this throws too. Nothing has been
			// added to the cache yet, so a rejected add leaves the library unchanged.
			if (coded.Count == 0)
				throw new Exception(TextManager.GetString("ID_ERROR_NO_CMD"));

			// Brands and types are matched by exact, case-sensitive name, so "Sony" and "sony"
			// become two brands.
			Brand brand = db.BrandList.Find(b => b.Name == brandName);
			if (brand == null)
			{
				brand = new Brand { ID = NextID(db.BrandList.ConvertAll(b => b.ID)), Name = brandName };
				db.BrandList.Add(brand);
			}
			DeviceType type = db.TypeList.Find(t => t.Name == typeName);
			if (type == null)
			{
				type = new DeviceType { ID = NextID(db.TypeList.ConvertAll(t => t.ID)), Name = typeName };
				db.TypeList.Add(type);
			}
			// A new model is always created, even when one with the same brand, type and name
			// exists.
			DeviceModel model = new DeviceModel { ID = NextID(db.ModelList.ConvertAll(m => m.ID)), BrandID = brand.ID, TypeID = type.ID, Name = modelName };
			db.ModelList.Add(model);

			foreach (IRMenuItem item in coded)
			{
				// NextID rescans the list each time and sees the functions just added, so with a
				// highest ID of 10, three items get 11, 12 and 13.
				Function function = new Function { ID = NextID(db.FunctionList.ConvertAll(f => f.ID)), ModelID = model.ID, Name = item.Name };
				if (item is ProntoMenuItem)
				{
					function.Code = new IRCode(((ProntoMenuItem)item).GetIRCode(IRCodeToggle.IRCodeToggle0));
					byte[] toggle = ((ProntoMenuItem)item).GetIRCode(IRCodeToggle.IRCodeToggle1);
					// An empty second code means no toggle, so ToggleCode stays null and SaveDB
					// writes no toggle row.
					if (toggle.Length > 0)
						function.ToggleCode = new IRCode(toggle);
				}
				else
				{
					function.Code = new IRCode(((OmniMenuItem)item).GetIRCode());
				}
				db.FunctionList.Add(function);
			}
			// If SaveDB throws, the cache keeps the new entries but the list is not refreshed.
			mylib.SaveDB();
			LoadView();
		}

		internal void DeleteModel(DeviceModel model)
		{
			// Only the model and its functions are removed; its brand and type stay in the
			// library.
			mylib.LocalDB.ModelList.Remove(model);
			mylib.DeleteFunctions(model.ID);
			mylib.SaveDB();
			LoadView();
		}

		/// <summary>
		/// Returns one more than the largest ID, or 1 when every ID is below 1 or the list is
		/// empty. For example, {3, 7, 5} gives 8. Gaps left by deletions are not reused.
		/// </summary>
		private static int NextID(List<int> ids)
		{
			int next = 1;
			foreach (int id in ids)
			{
				if (id >= next)
					next = id + 1;
			}
			return next;
		}

		private void LoadView()
		{
			listViewModels.Items.Clear();
			foreach (DeviceModel model in mylib.LocalDB.ModelList)
			{
				ListViewItem lvi = new ListViewItem(mylib.GetBrandName(model.BrandID));
				lvi.SubItems.Add(mylib.GetTypeName(model.TypeID));
				lvi.SubItems.Add(mylib.GetModelName(model.ID));
				// The Tag holds the DeviceModel itself, so Delete can hand that same object to
				// DeleteModel.
				lvi.Tag = model;
				listViewModels.Items.Add(lvi);
			}
			comboBoxBrand.Items.Clear();
			foreach (Brand brand in mylib.LocalDB.BrandList)
				comboBoxBrand.Items.Add(brand.Name);
			comboBoxType.Items.Clear();
			foreach (DeviceType type in mylib.LocalDB.TypeList)
				comboBoxType.Items.Add(type.Name);
		}
		#endregion

		#region Event handlers
		private void buttonAdd_Click(object sender, EventArgs e)
		{
			try
			{
				AddModel(comboBoxBrand.Text, comboBoxType.Text, textBoxModel.Text);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void buttonDelete_Click(object sender, EventArgs e)
		{
			try
			{
				// With no row selected, the click does nothing.
				if (listViewModels.SelectedItems.Count > 0)
					DeleteModel((DeviceModel)listViewModels.SelectedItems[0].Tag);
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		private void buttonClear_Click(object sender, EventArgs e)
		{
			try
			{
				mylib.ClearDatabase();
				LoadView();
			}
			catch (Exception ex)
			{
				MessageBox.Show(ex.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.listViewModels = new System.Windows.Forms.ListView();
			this.columnHeaderBrand = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderType = new System.Windows.Forms.ColumnHeader();
			this.columnHeaderModel = new System.Windows.Forms.ColumnHeader();
			this.labelBrand = new System.Windows.Forms.Label();
			this.comboBoxBrand = new System.Windows.Forms.ComboBox();
			this.labelType = new System.Windows.Forms.Label();
			this.comboBoxType = new System.Windows.Forms.ComboBox();
			this.labelModel = new System.Windows.Forms.Label();
			this.textBoxModel = new System.Windows.Forms.TextBox();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonClear = new System.Windows.Forms.Button();
			this.buttonClose = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// listViewModels
			// 
			this.listViewModels.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this.columnHeaderBrand,
			this.columnHeaderType,
			this.columnHeaderModel});
			this.listViewModels.FullRowSelect = true;
			this.listViewModels.HideSelection = false;
			this.listViewModels.Location = new System.Drawing.Point(12, 12);
			this.listViewModels.MultiSelect = false;
			this.listViewModels.Name = "listViewModels";
			this.listViewModels.Size = new System.Drawing.Size(420, 200);
			this.listViewModels.UseCompatibleStateImageBehavior = false;
			this.listViewModels.View = System.Windows.Forms.View.Details;
			// 
			// columnHeaderBrand
			// 
			this.columnHeaderBrand.Text = "Brand";
			this.columnHeaderBrand.Width = 140;
			// 
			// columnHeaderType
			// 
			this.columnHeaderType.Text = "Type";
			this.columnHeaderType.Width = 120;
			// 
			// columnHeaderModel
			// 
			this.columnHeaderModel.Text = "Model";
			this.columnHeaderModel.Width = 150;
			// 
			// labelBrand
			// 
			this.labelBrand.Location = new System.Drawing.Point(12, 226);
			this.labelBrand.Name = "labelBrand";
			this.labelBrand.Size = new System.Drawing.Size(60, 20);
			this.labelBrand.Text = "Brand";
			// 
			// comboBoxBrand
			// 
			this.comboBoxBrand.Location = new System.Drawing.Point(78, 223);
			this.comboBoxBrand.Name = "comboBoxBrand";
			this.comboBoxBrand.Size = new System.Drawing.Size(200, 21);
			// 
			// labelType
			// 
			this.labelType.Location = new System.Drawing.Point(12, 254);
			this.labelType.Name = "labelType";
			this.labelType.Size = new System.Drawing.Size(60, 20);
			this.labelType.Text = "Type";
			// 
			// comboBoxType
			// 
			this.comboBoxType.Location = new System.Drawing.Point(78, 251);
			this.comboBoxType.Name = "comboBoxType";
			this.comboBoxType.Size = new System.Drawing.Size(200, 21);
			// 
			// labelModel
			// 
			this.labelModel.Location = new System.Drawing.Point(12, 282);
			this.labelModel.Name = "labelModel";
			this.labelModel.Size = new System.Drawing.Size(60, 20);
			this.labelModel.Text = "Model";
			// 
			// textBoxModel
			// 
			this.textBoxModel.Location = new System.Drawing.Point(78, 279);
			this.textBoxModel.Name = "textBoxModel";
			this.textBoxModel.Size = new System.Drawing.Size(200, 20);
			// 
			// buttonAdd
			// 
			this.buttonAdd.Location = new System.Drawing.Point(292, 222);
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.Size = new System.Drawing.Size(140, 23);
			this.buttonAdd.Text = "Add selected menu";
			this.buttonAdd.UseVisualStyleBackColor = true;
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// buttonDelete
			// 
			this.buttonDelete.Location = new System.Drawing.Point(292, 250);
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.Size = new System.Drawing.Size(140, 23);
			this.buttonDelete.Text = "Delete model";
			this.buttonDelete.UseVisualStyleBackColor = true;
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// buttonClear
			// 
			this.buttonClear.Location = new System.Drawing.Point(292, 278);
			this.buttonClear.Name = "buttonClear";
			this.buttonClear.Size = new System.Drawing.Size(140, 23);
			this.buttonClear.Text = "Clear library";
			this.buttonClear.UseVisualStyleBackColor = true;
			this.buttonClear.Click += new System.EventHandler(this.buttonClear_Click);
			// 
			// buttonClose
			// 
			this.buttonClose.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonClose.Location = new System.Drawing.Point(357, 316);
			this.buttonClose.Name = "buttonClose";
			this.buttonClose.Size = new System.Drawing.Size(75, 23);
			this.buttonClose.Text = "Close";
			this.buttonClose.UseVisualStyleBackColor = true;
			// 
			// MyDatabaseForm
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonClose;
			this.ClientSize = new System.Drawing.Size(444, 351);
			this.Controls.Add(this.buttonClose);
			this.Controls.Add(this.buttonClear);
			this.Controls.Add(this.buttonDelete);
			this.Controls.Add(this.buttonAdd);
			this.Controls.Add(this.textBoxModel);
			this.Controls.Add(this.labelModel);
			this.Controls.Add(this.comboBoxType);
			this.Controls.Add(this.labelType);
			this.Controls.Add(this.comboBoxBrand);
			this.Controls.Add(this.labelBrand);
			this.Controls.Add(this.listViewModels);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MyDatabaseForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "My Library";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
	}
}
