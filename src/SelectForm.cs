/*
 * Small modal dialog that lets the user choose a device type from a two-entry drop-down list and
 * returns the matching IRMENU_VERSION through SelectedVersion.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using IRConfigurator.Data;

namespace IRConfigurator
{
	public class SelectForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private ComboBox comboBoxSelectDevice;
		private Button buttonOK;

		public SelectForm()
		{
			InitializeComponent();
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		private void SelectForm_Load(object sender, EventArgs e)
		{
			// Preselects the first entry, so SelectedVersion has a valid index unless the list is
			// later changed.
			comboBoxSelectDevice.SelectedIndex = 0;
		}

		/// <summary>
		/// Index 0 maps to version 4 and index 1 to version 3. Any other index, such as -1 with
		/// nothing selected, throws InvalidOperationException.
		/// </summary>
		public IRMENU_VERSION SelectedVersion
		{
			get {
				if (comboBoxSelectDevice.SelectedIndex == 0) {
					return IRMENU_VERSION.IRMENU_VERSION_4;
				} else if (comboBoxSelectDevice.SelectedIndex == 1) {
					return IRMENU_VERSION.IRMENU_VERSION_3;
				} else {
					throw new InvalidOperationException();
				}
			}
		}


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
            ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectForm));
            this.comboBoxSelectDevice = new System.Windows.Forms.ComboBox();
            this.buttonOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // comboBoxSelectDevice
            // 
            this.comboBoxSelectDevice.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxSelectDevice.FormattingEnabled = true;
            this.comboBoxSelectDevice.Items.AddRange(new object[] {
            resources.GetString("comboBoxSelectDevice.Items"),
            resources.GetString("comboBoxSelectDevice.Items1")});
            resources.ApplyResources(this.comboBoxSelectDevice, "comboBoxSelectDevice");
            this.comboBoxSelectDevice.Name = "comboBoxSelectDevice";
            // 
            // buttonOK
            // 
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // SelectForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.comboBoxSelectDevice);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectForm";
            this.Load += new System.EventHandler(this.SelectForm_Load);
            this.ResumeLayout(false);

        }
	}
}
