using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IRConfigurator.Data;
using IRConfigurator.Device;
using IRConfigurator.Omni;
using Xunit;

namespace IRConfigurator.Tests
{
    public class ControllerTests
    {
        private static string Hex(byte[] code)
        {
            return BitConverter.ToString(code).Replace("-", "").TrimEnd('0');
        }

        /// <summary>
        /// Every node below the given one as path, type, check mark and code(s).
        /// </summary>
        private static List<string> Dump(TreeNode node, string path = "")
        {
            List<string> rows = new List<string>();
            foreach (TreeNode child in node.Nodes)
            {
                IRMenuItem item = (IRMenuItem)child.Tag;
                string code = item is OmniMenuItem ? Hex(((OmniMenuItem)item).GetIRCode())
                    : Hex(((ProntoMenuItem)item).GetIRCode(IRCodeToggle.IRCodeToggle0)) + "/" + Hex(((ProntoMenuItem)item).GetIRCode(IRCodeToggle.IRCodeToggle1));
                rows.Add(path + child.Text + "|" + item.ItemType + "|" + child.Checked + "|" + code);
                rows.AddRange(Dump(child, path + child.Text + " > "));
            }
            return rows;
        }

        [Fact]
        public void TheConnectionShowsInTheStatusBarAndSeveralControllersAreOfferedToChoose()
        {
            foreach (int index in new[] { 1, 0 })
            {
                using (App app = new App(index))
                {
                    List<string> nodes = null;
                    app.View.DeviceConnectionUpdated += (s, e) => { if (e.Status == DeviceStatus.CONNECTED) nodes = e.NodeList.Select(n => n.NodeName.Split(' ')[0]).ToList(); };
                    app.WaitConnected();
                    Assert.Equal(TextManager.GetString("ID_STS_CONN"), app.Field<ToolStripStatusLabel>("toolStripStatusLabel1").Text);
                    Assert.Equal(index == 1 ? new[] { "Omni" } : new[] { "Omni", "JSM" }, nodes);
                    Assert.Equal(index == 1 ? 0 : 1, app.View.NodeID);
                }
            }
        }

        [Fact]
        public void WriteThenReadBringsBackTheMenuWithCodesMacrosAndShortcuts()
        {
            foreach (int index in new[] { 0, 1 })
            {
                List<string> written;
                using (App app = new App(index))
                {
                    app.WaitConnected();
                    TreeNode root = app.Menu.Nodes[0];
                    app.Menu.SelectedNode = root;
                    app.Library.SelectedNode = LibraryTests.LibraryFunction(app.Library, "Acme", "TV", "AT-100", "Power").Parent;
                    app.Click("LibExport_Click");
                    app.Menu.SelectedNode = App.Node(app.Menu, root.Text, "DVD");
                    app.Click("InsertMacro_Click");
                    app.Menu.SelectedNode = App.Node(app.Menu, root.Text, TextManager.GetString("ID_NEW_MACRO")).Nodes[0];
                    LibraryTests.LibraryFunction(app.Library, "Acme", "DVD", "AD-20", "Play");
                    app.Click("LibCopy_Click");
                    app.Menu.SelectedNode = App.Node(app.Menu, root.Text, "AT-100", "Mute");
                    app.View.shortcut_add(app.Menu, app.Shortcuts, 3);
                    written = Dump(root);
                    Assert.Single(app.Click("Download_Click", Dialogs.WhenDone()));
                }
                using (App app = new App(index))
                {
                    app.WaitConnected();
                    Assert.Single(app.Click("Upload_Click", Dialogs.WhenDone()));
                    Assert.Equal(written, Dump(app.Menu.Nodes[0]));
                    Assert.Equal("AT-100 > Mute", app.Shortcuts.Items[3].SubItems[1].Text);
                }
            }
        }

        [Fact]
        public void AbortStopsATransfer()
        {
            using (App app = new App(1))
            {
                app.WaitConnected();
                bool pressed = false;
                var said = app.Click("Upload_Click", f =>
                {
                    if (!(f is ProgressForm))
                        f.DialogResult = DialogResult.OK;
                    else if (!pressed && ((ProgressBar)f.Controls["progressBar1"]).Value > 0)
                    {
                        pressed = true;
                        ((Button)f.Controls["buttonOK"]).PerformClick();
                    }
                    else if (f.Controls["buttonOK"].Text == "OK")
                        return DialogResult.OK;
                    return null;
                });
                Assert.Equal(IRException.GetDescription(IR_ERROR.IR_USERABORT), said[1]);
            }
        }

        [Fact]
        public void AnEmptyOrOversizedMenuAndADeviceNotOpenAreRefused()
        {
            using (App app = new App(0))
            {
                app.Menu.SelectedNode = app.Menu.Nodes[0].Nodes[0];
                for (int i = 0; i < 41; i++)
                    app.Click("Duplicate_Click");
                Assert.Equal(IRException.GetDescription(IR_ERROR.IR_STRUCTURESIZEEXCEEDED), app.Click("Download_Click", Dialogs.Reply(DialogResult.OK)).Single());
                app.Menu.SelectedNode = app.Menu.Nodes[0];
                app.Click("Delete_Click", Dialogs.Reply(DialogResult.Yes));
                Assert.Equal(TextManager.GetString("ID_ERROR_NOMENU"), app.Click("Download_Click", Dialogs.Reply(DialogResult.OK)).Single());
            }
            IRDevice pronto = new ProntoDevice(new ProntoMenuConfig());
            Assert.Equal(IRException.GetDescription(IR_ERROR.IR_DEVICECLOSED), Assert.Throws<IRException>(() => pronto.WriteConfig()).Message);
            IRDevice omni = new OmniDevice(new OmniMenuConfig());
            Assert.Equal(IRException.GetDescription(IR_ERROR.IR_NOOMNI), Assert.Throws<IRException>(() => omni.Open()).Message);
        }
    }
}
