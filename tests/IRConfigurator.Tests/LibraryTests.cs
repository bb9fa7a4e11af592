/*
 * Checks the code library tree of brand, type, model and function, and what happens at start when
 * the library file holds version 0 or is missing. It also covers the creation of the personal
 * library and the copy and export of library codes into the menu. Further tests check what the
 * About boxes report and that a library file keeps its data through DBManager save and load.
 * LibraryFunction is shared with ControllerTests. Tests that damage the installed library restore
 * it from a copy in the temp folder.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IRConfigurator.Data;
using IRConfigurator.Omni;
using IRConfigurator.Utilities;
using IRDatabase;
using Mono.Data.Sqlite;
using Xunit;

namespace IRConfigurator.Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// Expands a library model's type so its functions are loaded, and selects the function.
        /// </summary>
        internal static TreeNode LibraryFunction(TreeView library, string brand, string type, string model, string function)
        {
            App.Node(library, brand, type).Expand();
            // First throws InvalidOperationException if any text along the path is absent, so a
            // function that was not loaded fails here.
            TreeNode node = App.Node(library, brand, type, model, function);
            library.SelectedNode = node;
            return node;
        }

        private static string[] Texts(TreeNode node)
        {
            // Only the direct children are listed, in tree order.
            return node.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
        }

        [Fact]
        public void TheCodeLibraryListsBrandTypeModelAndFunctions()
        {
            foreach (int index in new[] { 0, 1 })
            {
                using (App app = new App(index))
                {
                    // Both choices show the same brands and types, so both versions read the same
                    // sample library content.
                    Assert.Equal(new[] { "Acme", "Brightvale", "Corvex" }, app.Library.Nodes.Cast<TreeNode>().Select(n => n.Text));
                    Assert.Equal(new[] { "DVD", "TV" }, Texts(App.Node(app.Library, "Acme")));
                    TreeNode power = LibraryFunction(app.Library, "Acme", "TV", "AT-100", "Power");
                    Assert.Equal(new[] { "Power", "Volume Up", "Volume Down", "Mute" }, Texts(power.Parent));
                    // In the sample library the Power node's Tag is 3 and its model node's Tag is
                    // 1.
                    Assert.Equal(3, power.Tag);
                    Assert.Equal(1, power.Parent.Tag);
                }
            }
        }

        [Fact]
        public void AMissingOrVersion0CodeLibraryIsReportedAndTheProgramStillOpens()
        {
            string installed = new IRLibraryAdaptor(IRMENU_VERSION.IRMENU_VERSION_4).DatabaseLocation;
            string backup = Path.Combine(App.Temp, "library.sdf");
            // Copies the installed library to the temp folder first. The finally block copies it
            // back even when an assertion fails, so later tests see the original file.
            File.Copy(installed, backup, true);
            try
            {
                // Sqlite takes the path with forward slashes. The UPDATE sets Version to 0 on
                // every row of Library.
                using (SqliteConnection conn = new SqliteConnection("Data Source=" + installed.Replace('\\', '/')))
                {
                    conn.Open();
                    new SqliteCommand("UPDATE Library SET Version = 0", conn).ExecuteNonQuery();
                }
                using (App app = new App(0))
                {
                    // The library-data error appears among the start-up dialogs, and the window
                    // still shows.
                    Assert.Contains(TextManager.GetString("ID_ERROR_LIBRARY_DATA"), app.Started);
                    Assert.True(app.Form.Visible);
                }
                // The file is then deleted. The next start reports a missing library and leaves
                // the library tree empty.
                File.Delete(installed);
                using (App app = new App(0))
                {
                    Assert.Contains(TextManager.GetString("ID_ERROR_LIBRARY_MISSING"), app.Started);
                    Assert.Empty(app.Library.Nodes);
                }
            }
            finally
            {
                File.Copy(backup, installed, true);
            }
        }

        [Fact]
        public void ThePersonalLibraryIsCreatedEmptyOnTheFirstStart()
        {
            string mine = new MyLibraryAdaptor(IRMENU_VERSION.IRMENU_VERSION_3).DatabaseLocation;
            // The version 3 personal library is deleted before the start. The assertions below
            // expect the start to create it again, with no nodes, and to keep tabPage2 in the tab
            // control.
            File.Delete(mine);
            using (App app = new App(1))
            {
                Assert.True(File.Exists(mine));
                Assert.Empty(app.MyLibrary.Nodes);
                Assert.Contains(app.Field<TabPage>("tabPage2"), app.Field<TabControl>("tabControl1").TabPages.Cast<TabPage>());
            }
        }

        [Fact]
        public void CopyPutsALibraryCodeOnTheFunctionAndAsksBeforeOverwriting()
        {
            using (App app = new App(0))
            {
                TreeNode power = App.Node(app.Menu, app.Menu.Nodes[0].Text, "TV", "Power");
                app.Menu.SelectedNode = power;
                LibraryFunction(app.Library, "Acme", "TV", "AT-100", "Power");
                // With no answers given, copying onto Power asks no question. The Acme Power code
                // has a second toggle code, so toggle 1 is not empty afterwards.
                app.Click("LibCopy_Click");
                ProntoMenuItem item = (ProntoMenuItem)power.Tag;
                Assert.True(power.Checked);
                Assert.True(item.IsCodeInLibrary);
                Assert.NotEmpty(item.GetIRCode(IRCodeToggle.IRCodeToggle1));

                byte[] code = item.GetIRCode(IRCodeToggle.IRCodeToggle0);
                LibraryFunction(app.Library, "Acme", "TV", "AT-100", "Volume Up");
                // Copying onto a function that already has a code asks ID_IR_OVERWRITE_TEXT. No
                // leaves the toggle 0 code as it was.
                var said = app.Click("LibCopy_Click", Dialogs.Reply(DialogResult.No));
                Assert.Equal(TextManager.GetString("ID_IR_OVERWRITE_TEXT"), said.Single());
                Assert.Equal(code, item.GetIRCode(IRCodeToggle.IRCodeToggle0));
                // Yes replaces the code. The empty toggle 1 shows that the old second code does
                // not survive next to the new first one.
                app.Click("LibCopy_Click", Dialogs.Reply(DialogResult.Yes));
                Assert.NotEqual(code, item.GetIRCode(IRCodeToggle.IRCodeToggle0));
                Assert.Empty(item.GetIRCode(IRCodeToggle.IRCodeToggle1));
            }
        }

        [Fact]
        public void ExportAddsAModelAsACategoryOrAFunctionBesideTheSelection()
        {
            using (App app = new App(1))
            {
                TreeNode root = app.Menu.Nodes[0];
                app.Menu.SelectedNode = root;
                TreeNode model = LibraryFunction(app.Library, "Brightvale", "TV", "BV-42", "Power").Parent;
                app.Library.SelectedNode = model;
                // With the root selected and a model node chosen, the export adds a category at
                // root.Nodes[2], after TV and DVD. The category is named after the model and holds
                // each function checked and with a code.
                app.Click("LibExport_Click");
                TreeNode category = root.Nodes[2];
                Assert.Equal("BV-42", category.Text);
                Assert.Equal(MenuItemType.ItemCategory, ((IRMenuItem)category.Tag).ItemType);
                Assert.Equal(new[] { "Power", "Channel Up", "Channel Down" }, Texts(category));
                Assert.True(category.Nodes.Cast<TreeNode>().All(n => n.Checked && ((OmniMenuItem)n.Tag).GetIRCode().Length > 0));

                // a function dragged onto a menu function lands beside it
                TreeNode stop = App.Node(app.Menu, root.Text, "DVD", "Stop");
                app.Menu.SelectedNode = stop;
                TreeNode play = LibraryFunction(app.Library, "Acme", "DVD", "AD-20", "Play");
                // Calls the drag handler directly. Index 3 is checked as the library item, so the
                // exported Play lands after Stop.
                app.View.lib_export(play, stop, app.Library, app.MyLibrary);
                Assert.Equal(new[] { "Power", "Play", "Stop", "Play" }, Texts(stop.Parent));
                Assert.True(((IRMenuItem)stop.Parent.Nodes[3].Tag).IsCodeInLibrary);
            }
        }

        [Fact]
        public void AboutIRCodeTellsWhereTheCodeCameFrom()
        {
            using (App app = new App(1))
            {
                TreeNode power = App.Node(app.Menu, app.Menu.Nodes[0].Text, "TV", "Power");
                app.Menu.SelectedNode = power;
                LibraryFunction(app.Library, "Acme", "TV", "AT-100", "Power");
                app.Click("LibCopy_Click");
                // The Help drop-down's opening handler must run first. It is what the next
                // assertion relies on to enable the About IR code item.
                app.Click("helpToolStripMenuItem_DropDownOpening");
                Assert.True(app.Field<ToolStripMenuItem>("aboutIRCodeToolStripMenuItem").Enabled);
                Assert.Equal(TextManager.GetString("ID_IR_IN_LIBRARY"), app.Click("aboutIRCodeToolStripMenuItem_Click", Dialogs.Reply(DialogResult.OK)).Single());

                OmniMenuItem item = (OmniMenuItem)power.Tag;
                item.ClearIRCode();
                // A code added with false as the second argument is reported as learnt rather than
                // as coming from the library.
                item.AddIRCode(new byte[] { 9, 9 }, false);
                Assert.Equal(TextManager.GetString("ID_IR_LEARNT"), app.Click("aboutIRCodeToolStripMenuItem_Click", Dialogs.Reply(DialogResult.OK)).Single());
            }
        }

        [Fact]
        public void AboutShowsTheCodeLibraryVersion()
        {
            using (App app = new App(0))
            {
                string said = app.Click("About_Click", Dialogs.Reply(DialogResult.OK)).Single();
                // The About box shows the library version label followed by 42, the version of the
                // sample library.
                Assert.Contains(TextManager.GetString("ID_VERSION_LIB") + " 42", said);
            }
        }

        [Fact]
        public void TheLibraryFileKeepsBrandsModelsFunctionsAndBothCodes()
        {
            string path = Path.Combine(App.Temp, "kept.sdf");
            DBManager manager = new DBManager(DBType.SqlCE);
            // Creates a fresh file whose stored version is 1, as LoadDB shows on the next line.
            manager.CreateDB(App.Temp, "kept", "Data Source=" + path, 1);
            DBCache cache = new DBCache();
            manager.LoadDB("Data Source=" + path, cache);
            Assert.Equal(1, cache.Version);
            cache.BrandList.Add(new Brand { ID = 3, Name = "Acme" });
            cache.TypeList.Add(new DeviceType { ID = 4, Name = "TV" });
            // The model links to brand 3 and type 4 by ID, and functions 6 and 7 link to model 5.
            // Only Power has a ToggleCode.
            cache.ModelList.Add(new DeviceModel { ID = 5, BrandID = 3, TypeID = 4, Name = "AT-1" });
            cache.FunctionList.Add(new Function { ID = 6, ModelID = 5, Name = "Power", Code = new IRCode(new byte[] { 1, 2 }), ToggleCode = new IRCode(new byte[] { 3 }) });
            cache.FunctionList.Add(new Function { ID = 7, ModelID = 5, Name = "Mute", Code = new IRCode(new byte[] { 4 }) });
            manager.SaveDB("Data Source=" + path, cache);

            // A new cache is loaded, so the checks read from the file and not from the cache that
            // was saved.
            DBCache loaded = new DBCache();
            manager.LoadDB("Data Source=" + path, loaded);
            DeviceModel model = loaded.GetModels(loaded.BrandList.Single(), null).Single();
            Assert.Equal("AT-1", model.Name);
            Assert.Equal("TV", loaded.TypeList.Single(t => t.ID == model.TypeID).Name);
            Assert.Equal(new[] { "Power", "Mute" }, loaded.GetFunctions(model.ID).Select(f => f.Name));
            // GetIRCode gives the code at index 0 and the toggle code at index 1. For Mute, which
            // was saved without a ToggleCode, index 1 is null.
            IRCode[] power = loaded.GetIRCode(6), mute = loaded.GetIRCode(7);
            Assert.Equal(new byte[] { 1, 2 }, power[0].Data);
            Assert.Equal(new byte[] { 3 }, power[1].Data);
            Assert.Null(mute[1]);
        }
    }
}
