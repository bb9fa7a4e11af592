/*
 * Shows the running assembly's name and version, plus a library version handed in by the caller.
 * The constructor builds the controls first and then fills the three labels. The library line
 * joins a localized caption from TextManager with that version. OK closes the dialog with
 * DialogResult.OK.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace IRConfigurator
{
	/// <summary>
	/// Shows the program's name and version and the version of the code library.
	/// </summary>
	public class AboutBox1 : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private Label labelProductName;
		private Label labelVersion;
		private Label labelLibraryVersion;
		private Button okButton;

		public AboutBox1(string version)
		{
			InitializeComponent();
			AssemblyName assembly = Assembly.GetExecutingAssembly().GetName();
			labelProductName.Text = assembly.Name;
			labelVersion.Text = "Version " + assembly.Version.ToString();
			// The version comes from the caller, not from this assembly, and is shown as given
			// after the caption and one space.
			labelLibraryVersion.Text = TextManager.GetString("ID_VERSION_LIB") + " " + version;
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
			this.labelProductName = new System.Windows.Forms.Label();
			this.labelVersion = new System.Windows.Forms.Label();
			this.labelLibraryVersion = new System.Windows.Forms.Label();
			this.okButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// labelProductName
			// 
			this.labelProductName.Font = new System.Drawing.Font(this.Font, System.Drawing.FontStyle.Bold);
			this.labelProductName.Location = new System.Drawing.Point(12, 12);
			this.labelProductName.Name = "labelProductName";
			this.labelProductName.Size = new System.Drawing.Size(290, 20);
			// 
			// labelVersion
			// 
			this.labelVersion.Location = new System.Drawing.Point(12, 40);
			this.labelVersion.Name = "labelVersion";
			this.labelVersion.Size = new System.Drawing.Size(290, 20);
			// 
			// labelLibraryVersion
			// 
			this.labelLibraryVersion.Location = new System.Drawing.Point(12, 68);
			this.labelLibraryVersion.Name = "labelLibraryVersion";
			this.labelLibraryVersion.Size = new System.Drawing.Size(290, 20);
			// 
			// okButton
			// 
			this.okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.okButton.Location = new System.Drawing.Point(227, 100);
			this.okButton.Name = "okButton";
			this.okButton.Size = new System.Drawing.Size(75, 23);
			this.okButton.Text = "OK";
			this.okButton.UseVisualStyleBackColor = true;
			// 
			// AboutBox1
			// 
			this.AcceptButton = this.okButton;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(314, 135);
			this.Controls.Add(this.okButton);
			this.Controls.Add(this.labelLibraryVersion);
			this.Controls.Add(this.labelVersion);
			this.Controls.Add(this.labelProductName);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AboutBox1";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "About";
			this.ResumeLayout(false);

		}
	}
}
