/*
 * Lists the NodeName of each NodeID it is given, preselects the first one, and reports the chosen
 * node's ID through SelectedID. Double-clicking a name works like OK: it sets DialogResult.OK,
 * which closes the modal dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using IRConfigurator.Device;

namespace IRConfigurator
{
	/// <summary>
	/// Lets the user pick one controller when several answer on the bus.
	/// </summary>
	public class NodeListForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		private ListBox listBoxNodes;
		private Button buttonOK;
		private List<NodeID> nodeList;

		public NodeListForm(List<NodeID> _nodeList)
		{
			InitializeComponent();
			nodeList = _nodeList;
			foreach (NodeID node in nodeList)
			{
				listBoxNodes.Items.Add(node.NodeName);
			}
			// Setting index 0 throws when the list is empty, so the caller must pass at least one
			// node.
			listBoxNodes.SelectedIndex = 0;
		}

		/// <summary>
		/// The ID of the chosen node; the first one unless the user picks another.
		/// </summary>
		public byte SelectedID
		{
			// List rows are added in nodeList order, so a row's index is also the node's index.
			get { return nodeList[listBoxNodes.SelectedIndex].ID; }
		}

		private void buttonOK_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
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
			this.listBoxNodes = new System.Windows.Forms.ListBox();
			this.buttonOK = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// listBoxNodes
			// 
			this.listBoxNodes.FormattingEnabled = true;
			this.listBoxNodes.Location = new System.Drawing.Point(12, 12);
			this.listBoxNodes.Name = "listBoxNodes";
			this.listBoxNodes.Size = new System.Drawing.Size(260, 95);
			this.listBoxNodes.DoubleClick += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonOK
			// 
			this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOK.Location = new System.Drawing.Point(197, 117);
			this.buttonOK.Name = "buttonOK";
			this.buttonOK.Size = new System.Drawing.Size(75, 23);
			this.buttonOK.Text = "OK";
			this.buttonOK.UseVisualStyleBackColor = true;
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// NodeListForm
			// 
			this.AcceptButton = this.buttonOK;
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(284, 152);
			this.Controls.Add(this.buttonOK);
			this.Controls.Add(this.listBoxNodes);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "NodeListForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select Controller";
			this.ResumeLayout(false);

		}
	}
}
