using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using IRConfigurator.Data;
using IRConfigurator.Omni;
using Xunit;

namespace IRConfigurator.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartOpensTheTemplateMenuForTheChosenVersionAndCancelCloses()
        {
            // Index 0 must yield Pronto menu items and index 1 Omni menu items.
            foreach (int index in new[] { 0, 1 })
            {
                using (App app = new App(index))
                {
                    Assert.True(app.Form.Visible);
                    Assert.Equal(new[] { "TV", "DVD" }, app.Menu.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
                    Assert.IsType(index == 0 ? typeof(ProntoMenuItem) : typeof(OmniMenuItem), app.Menu.Nodes[0].Nodes[0].Tag);
                }
            }
            Assert.True(File.Exists(OmniDatabase.IOHelper.GetCurrentDirectory("IRConfigurator.exe")));
            Form1 form = new Form1();
            // Cancelling the start dialog must leave the main form hidden.
            Dialogs.Answer(() => form.Show(), Dialogs.Reply(DialogResult.Cancel));
            Assert.False(form.Visible);
        }

        [Fact]
        public void SwitchesReturnTheLanguageAndTheVersion()
        {
            // -q from the built program: French is 0x040C, of which the shell sees the low byte.
            ProcessStartInfo start = new ProcessStartInfo("mono", "IRConfigurator.exe -q");
            start.WorkingDirectory = Path.GetDirectoryName(typeof(Form1).Assembly.Location);
            start.UseShellExecute = false;
            start.EnvironmentVariables["LANG"] = "fr_FR.UTF-8";
            Process process = Process.Start(start);
            process.WaitForExit();
            Assert.Equal(0x0C, process.ExitCode);

            // -i packs major and minor version above the language ID.
            Version version = typeof(Form1).Assembly.GetName().Version;
            // Runs in-process without the LANG override, so the language part is 0x0809; for
            // version 2.5 the packed value is 0x02050809.
            int packed = (int)typeof(Form1).Assembly.EntryPoint.Invoke(null, new object[] { new[] { "-i" } });
            Assert.Equal((((version.Major << 8) + version.Minor) << 16) + 0x0809, packed);
        }

        [Fact]
        public void ExitAsksToSaveAChangedMenu()
        {
            // Not disposed, because Exit_Click is expected to close the window itself.
            App app = new App(0);
            app.Menu.SelectedNode = App.Node(app.Menu, app.Menu.Nodes[0].Text, "TV");
            app.Click("Duplicate_Click");
            var said = app.Click("Exit_Click", Dialogs.Reply(DialogResult.No));
            Assert.StartsWith(TextManager.GetString("ID_SAVE_TO"), said.Single());
            Assert.False(app.Form.Visible);

            // a menu that cannot be saved keeps the window open, with the error shown
            string gone = Path.Combine(App.Temp, "gone");
            Directory.CreateDirectory(gone);
            using (App kept = new App(0))
            {
                kept.Click("SaveAsFile_Click", Dialogs.File(Path.Combine(gone, "kept.RnIR3")));
                // Removing the directory behind the saved file makes the save on exit fail.
                Directory.Delete(gone, true);
                kept.Menu.SelectedNode = kept.Menu.Nodes[0].Nodes[0];
                kept.Click("Duplicate_Click");
                // Yes answers the save prompt and OK dismisses the error, so two dialogs are
                // shown.
                said = kept.Click("Exit_Click", Dialogs.Reply(DialogResult.Yes), Dialogs.Reply(DialogResult.OK));
                Assert.Equal(2, said.Count);
                Assert.True(kept.Form.Visible);
            }
        }
    }
}
