/*
 * Drives the program's main window through the App and Dialogs helpers to check the controller
 * connection, a menu written to the controller and read back, aborting a transfer, and what gets
 * refused: an empty or oversized menu and a device that is not open. Most tests loop over both
 * start-dialog choices (0 and 1), each with its own App that is disposed before the next one
 * starts. Two tests skip the window. One drives a device subclass directly to time a transfer
 * against a lingering Close. The other fills menu, sequence and text structures by hand to reach
 * their limits.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using IRConfigurator.Data;
using IRConfigurator.Device;
using IRConfigurator.Omni;
using Xunit;

namespace IRConfigurator.Tests
{
    public class ControllerTests
    {
        /// <summary>
        /// Gives a code as hex digits with trailing zeros trimmed: {0x01, 0x02, 0x00} becomes
        /// "01-02-00", then "010200", then "0102". A code ending in 0x10 also loses its last digit,
        /// and an empty code gives "".
        /// </summary>
        private static string Hex(byte[] code)
        {
            return BitConverter.ToString(code).Replace("-", "").TrimEnd('0');
        }

        /// <summary>
        /// Every node below the given one as path, type, check mark and code(s).
        /// </summary>
        private static List<string> Dump(TreeNode node, string path = "")
        {
            // Walks depth first and adds each node's row before the rows of its children, with the
            // path joined by " > ", e.g. "TV > Power|ItemFunction|True|...". Any Tag that is not
            // an OmniMenuItem is cast to ProntoMenuItem and gets two codes, toggle 0 and toggle 1,
            // joined by "/". Another IRMenuItem type would throw InvalidCastException.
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
                    // The handler is attached before WaitConnected so that the CONNECTED event is
                    // caught. Only the first word of each node name is kept.
                    app.View.DeviceConnectionUpdated += (s, e) => { if (e.Status == DeviceStatus.CONNECTED) nodes = e.NodeList.Select(n => n.NodeName.Split(' ')[0]).ToList(); };
                    app.WaitConnected();
                    Assert.Equal(TextManager.GetString("ID_STS_CONN"), app.Field<ToolStripStatusLabel>("toolStripStatusLabel1").Text);
                    // Choice 1 sees one controller. Choice 0 sees two, and the assertion on the
                    // next line expects node 1 to be chosen.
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
                // The dump from the first App is compared with the tree that a second, new App of
                // the same choice reads back. The match therefore comes from what Download_Click
                // stored, not from the window's own tree.
                List<string> written;
                using (App app = new App(index))
                {
                    app.WaitConnected();
                    TreeNode root = app.Menu.Nodes[0];
                    app.Menu.SelectedNode = root;
                    // The model node, the parent of Power, is selected, so the export brings the
                    // whole model.
                    app.Library.SelectedNode = LibraryTests.LibraryFunction(app.Library, "Acme", "TV", "AT-100", "Power").Parent;
                    app.Click("LibExport_Click");
                    app.Menu.SelectedNode = App.Node(app.Menu, root.Text, "DVD");
                    app.Click("InsertMacro_Click");
                    // The new macro's first step is selected so that the Play code from the
                    // library is copied onto it.
                    app.Menu.SelectedNode = App.Node(app.Menu, root.Text, TextManager.GetString("ID_NEW_MACRO")).Nodes[0];
                    LibraryTests.LibraryFunction(app.Library, "Acme", "DVD", "AD-20", "Play");
                    app.Click("LibCopy_Click");
                    app.Menu.SelectedNode = App.Node(app.Menu, root.Text, "AT-100", "Mute");
                    app.View.shortcut_add(app.Menu, app.Shortcuts, 3);
                    written = Dump(root);
                    // Single means only one modal form appeared, the progress dialog closed by
                    // WhenDone. An error message box would add a second entry.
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
                // The same answer stays at the head of the queue because it returns null until the
                // end, so it handles every dialog. Forms other than the progress form are
                // confirmed. The first time the progress bar is above 0, buttonOK is clicked once,
                // and pressed stops a second click. The form is closed once the button reads "OK".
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
                // The first recorded dialog is followed by a second one, and this second one must
                // carry the user-abort description.
                Assert.Equal(IRException.GetDescription(IR_ERROR.IR_USERABORT), said[1]);
            }
        }

        /// <summary>
        /// A controller whose Close, when the monitor finds its node gone, lingers long enough for
        /// a transfer to start meanwhile.
        /// </summary>
        private class LingeringDevice : ProntoDevice
        {
            /// <summary>
            /// Set as soon as Close begins, so the test knows the loss was noticed. The 300 ms
            /// sleep keeps Close running while the read starts.
            /// </summary>
            public ManualResetEvent Closing = new ManualResetEvent(false);
            public LingeringDevice() : base(new ProntoMenuConfig()) { }
            public override void Close()
            {
                Closing.Set();
                Thread.Sleep(300);
                base.Close();
            }
        }

        [Fact]
        public void ATransferStartingWhileTheControllerIsLostDoesNotHang()
        {
            LingeringDevice device = new LingeringDevice();
            // Waits for the device to report a connection before a node is chosen.
            App.Pump(() => device.IsConnected);
            device.NodeID = 1;
            device.Open();
            // The device is opened on node 1, then moved to node 9. Per the class summary, the
            // monitor is expected to find that node gone and call Close.
            device.NodeID = 9;
            Assert.True(device.Closing.WaitOne(10000));
            // Any exception from ReadConfig is swallowed because only returning matters here. As a
            // background thread, a hung read does not keep the test process alive.
            Thread read = new Thread(() => { try { device.ReadConfig(); } catch (Exception) { } }) { IsBackground = true };
            read.Start();
            // The read must end within 5 s, while Close is still in its 300 ms sleep or shortly
            // after.
            Assert.True(read.Join(5000));
        }

        private static List<string> Names<T>(List<T> items) where T : IRMenuItem
        {
            return items.Select(i => i.Name).ToList();
        }

        [Fact]
        public void AMacroWithoutStepsLinksNoSequenceAndFullTablesAreRefused()
        {
            OmniMenuStructure omni = new OmniMenuStructure(0, 0, 64, 4, 10);
            // A and B are macros under the root with no steps of their own, and b1 has Parent 2.
            // After the load the Omni list keeps all three items, and only the function keeps its
            // name.
            omni.Load(new List<OmniMenuItem> {
                new OmniMenuItem(MenuItemType.ItemMacro, "A") { Visible = true, Parent = 0, TextIndex = 0 },
                new OmniMenuItem(MenuItemType.ItemMacro, "B") { Visible = true, Parent = 0, TextIndex = 1 },
                new OmniMenuItem(MenuItemType.ItemFunction, "b1") { Visible = true, Parent = 2, TextIndex = 0xff } });
            Assert.Equal(new[] { null, null, "b1" }, Names(omni.GetMenuList()));
            ProntoMenuStructure pronto = new ProntoMenuStructure(0, 0, 68, 80);
            pronto.Load(new List<ProntoMenuItem> {
                new ProntoMenuItem(MenuItemType.ItemMacro, "A") { Visible = true, Parent = 0 },
                new ProntoMenuItem(MenuItemType.ItemMacro, "B") { Visible = true, Parent = 0 },
                new ProntoMenuItem(MenuItemType.ItemFunction, "b1") { Visible = true, Parent = 2 } });
            Assert.Equal(3, pronto.GetMenuList().Count);

            // two entries: the second sequence finds one free entry for two steps, the third none
            OmniSequenceMenu omniSteps = new OmniSequenceMenu(0, 2);
            ProntoSequenceMenu prontoSteps = new ProntoSequenceMenu(0, 16);
            Func<OmniMenuItem> omniStep = () => new OmniMenuItem(MenuItemType.ItemFunction, "s") { Visible = true };
            Func<ProntoMenuItem> prontoStep = () => new ProntoMenuItem(MenuItemType.ItemFunction, "s") { Visible = true };
            // Only the Omni sequence table is cleared before use. The Pronto one is filled
            // straight after construction.
            omniSteps.ClearContent();
            omniSteps.AddSequence(new List<OmniMenuItem> { omniStep() });
            prontoSteps.AddSequence(new List<ProntoMenuItem> { prontoStep() });
            // Two steps are refused on both devices, even though one step fitted on the line
            // above.
            Assert.Throws<IRException>(() => omniSteps.AddSequence(new List<OmniMenuItem> { omniStep(), omniStep() }));
            Assert.Throws<IRException>(() => prontoSteps.AddSequence(new List<ProntoMenuItem> { prontoStep(), prontoStep() }));
            Assert.Throws<IRException>(() => omniSteps.AddSequence(new List<OmniMenuItem> { omniStep() }));
            Assert.Throws<IRException>(() => prontoSteps.AddSequence(new List<ProntoMenuItem> { prontoStep() }));

            // the text ends before the two length bytes that precede the checksum
            Assert.Throws<IRException>(() => new ProntoTextTable(0, 16).Load(new List<string> { "abcdefghijklm" }));
        }

        [Fact]
        public void AnEmptyOrOversizedMenuAndADeviceNotOpenAreRefused()
        {
            // Choice 0. Root > TV is duplicated 41 times, which makes the menu exceed the
            // structure size, so Download_Click shows only the size message.
            using (App app = new App(0))
            {
                app.Menu.SelectedNode = app.Menu.Nodes[0].Nodes[0];
                for (int i = 0; i < 41; i++)
                    app.Click("Duplicate_Click");
                Assert.Equal(IRException.GetDescription(IR_ERROR.IR_STRUCTURESIZEEXCEEDED), app.Click("Download_Click", Dialogs.Reply(DialogResult.OK)).Single());
                app.Menu.SelectedNode = app.Menu.Nodes[0];
                // Deleting the root with Yes empties the menu. Download_Click then reports that
                // there is no menu instead of starting a transfer.
                app.Click("Delete_Click", Dialogs.Reply(DialogResult.Yes));
                Assert.Equal(TextManager.GetString("ID_ERROR_NOMENU"), app.Click("Download_Click", Dialogs.Reply(DialogResult.OK)).Single());
            }
            IRDevice pronto = new ProntoDevice(new ProntoMenuConfig());
            // A ProntoDevice that was never opened refuses WriteConfig with the device-closed
            // description as the exception message.
            Assert.Equal(IRException.GetDescription(IR_ERROR.IR_DEVICECLOSED), Assert.Throws<IRException>(() => pronto.WriteConfig()).Message);
            IRDevice omni = new OmniDevice(new OmniMenuConfig());
            // An OmniDevice created outside the window refuses Open with the no-Omni description.
            Assert.Equal(IRException.GetDescription(IR_ERROR.IR_NOOMNI), Assert.Throws<IRException>(() => omni.Open()).Message);
        }
    }
}
