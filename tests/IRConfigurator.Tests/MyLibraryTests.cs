using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IRConfigurator.Data;
using Xunit;

namespace IRConfigurator.Tests
{
    public class MyLibraryTests
    {
        /// <summary>
        /// Returns the exception message, or null when the call goes through, so a call that is
        /// accepted fails the sequence comparison below.
        /// </summary>
        private static string Refusal(Action action)
        {
            try
            {
                action();
                return null;
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        [Fact]
        public void TheEditorAddsAMenuCategoryAsAModelDeletesClearsAndRefusesWhatIsMissing()
        {
            string[] refused = null;
            using (App app = new App(0))
            {
                // Starts from an empty personal library; the second App instance expects Den to
                // hold only the Power function.
                app.View.mylib.ClearDatabase();
                TreeNode tv = App.Node(app.Menu, app.Menu.Nodes[0].Text, "TV");
                app.Menu.SelectedNode = tv.Nodes[0];
                LibraryTests.LibraryFunction(app.Library, "Acme", "TV", "AT-100", "Power");
                app.Click("LibCopy_Click");

                // Only TV received a library code, so adding a model while DVD is selected is
                // expected to be refused with the no-command message.
                app.Menu.SelectedNode = App.Node(app.Menu, app.Menu.Nodes[0].Text, "DVD");
                app.Click("libEdit_Click", f =>
                {
                    MyDatabaseForm editor = (MyDatabaseForm)f;
                    refused = new[] { Refusal(() => editor.AddModel("Acme", "TV", "Den")) };
                    return DialogResult.OK;
                });
                app.Menu.SelectedNode = tv;
                app.Click("libEdit_Click", f =>
                {
                    MyDatabaseForm editor = (MyDatabaseForm)f;
                    // The order here must match the expected messages: a whitespace-only brand, an
                    // empty type and an empty model name in turn.
                    refused = refused.Concat(new[] {
                        Refusal(() => editor.AddModel(" ", "TV", "Den")),
                        Refusal(() => editor.AddModel("Acme", "", "Den")),
                        Refusal(() => editor.AddModel("Acme", "TV", "")) }).ToArray();
                    // A valid add after the refusals; this creates the Den model checked for
                    // below.
                    editor.AddModel("Acme", "TV", "Den");
                    return DialogResult.OK;
                });
                Assert.Equal(new[] { "ID_ERROR_NO_CMD", "ID_ERROR_NO_BRAND", "ID_ERROR_NO_TYPE", "ID_ERROR_NO_APP" }.Select(TextManager.GetString), refused);
                TreeNode den = App.Node(app.MyLibrary, "Acme", "TV", "Den");

                // back into the menu from the personal library tab
                app.Field<TabControl>("tabControl1").SelectedTab = app.Field<TabPage>("tabPage2");
                app.MyLibrary.SelectedNode = den;
                app.Menu.SelectedNode = app.Menu.Nodes[0];
                app.Click("LibExport_Click");
                // Exporting with the menu root selected adds the model as a new Den category
                // holding its functions.
                TreeNode power = App.Node(app.Menu, app.Menu.Nodes[0].Text, "Den", "Power");
                Assert.True(power.Checked);
                // The exported code comes from the personal library, so it is not flagged as
                // present in the main library.
                Assert.False(((IRMenuItem)power.Tag).IsCodeInLibrary);
            }
            // A new App instance, so Den must have been written to the personal database, not only
            // to the tree.
            using (App app = new App(0))
            {
                Assert.Equal(new[] { "Power" }, LibraryTests.LibraryFunction(app.MyLibrary, "Acme", "TV", "Den", "Power").Parent.Nodes.Cast<TreeNode>().Select(n => n.Text));
                app.Click("libEdit_Click", f =>
                {
                    ListView models = (ListView)f.Controls["listViewModels"];
                    models.Items[0].Selected = true;
                    ((Button)f.Controls["buttonDelete"]).PerformClick();
                    return DialogResult.OK;
                });
                // Deleting the only model empties both the tree and the stored function list.
                Assert.Empty(app.MyLibrary.Nodes);
                Assert.Empty(app.View.mylib.LocalDB.FunctionList);
            }
        }

        [Fact]
        public void ClearEmptiesThePersonalLibrary()
        {
            using (App app = new App(1))
            {
                TreeNode tv = App.Node(app.Menu, app.Menu.Nodes[0].Text, "TV");
                ((IRConfigurator.Omni.OmniMenuItem)tv.Nodes[0].Tag).AddIRCode(new byte[] { 7 }, false);
                app.Menu.SelectedNode = tv;
                app.Click("libEdit_Click", f =>
                {
                    ((MyDatabaseForm)f).AddModel("Acme", "TV", "Den");
                    ((Button)f.Controls["buttonClear"]).PerformClick();
                    return DialogResult.OK;
                });
                Assert.Empty(app.MyLibrary.Nodes);
                app.View.mylib.LoadDB();
                Assert.Empty(app.View.mylib.LocalDB.ModelList);
            }
        }

        [Fact]
        public void EmailSendsThePersonalLibraryAsAnAttachment()
        {
            string outbox = Path.Combine(App.Temp, "outbox");
            using (App app = new App(0))
            {
                app.Click("Email_Click");
            }
            string mail = File.ReadAllText(Directory.GetFiles(outbox, "*.eml").Single());
            Assert.Contains("library-updates@vendor.example", mail);
            Assert.Contains("IR Library Update", mail);
            Assert.Contains("MyProntoDatabase.sdf", mail);
        }
    }
}
