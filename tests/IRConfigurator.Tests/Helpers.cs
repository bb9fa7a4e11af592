using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using IRConfigurator;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace IRConfigurator.Tests
{
    /// <summary>
    /// Answers the modal dialogs that the code under test opens on this thread, in order, and
    /// records what each one said. The controller choice is always confirmed.
    /// </summary>
    public static class Dialogs
    {
        public static List<string> Answer(Action action, params Func<Form, DialogResult?>[] answers)
        {
            List<string> seen = new List<string>();
            Queue<Func<Form, DialogResult?>> queue = new Queue<Func<Form, DialogResult?>>(answers);
            Form current = null;
            DateTime openedAt = DateTime.Now;
            Timer timer = new Timer { Interval = 50 };
            timer.Tick += delegate
            {
                Form f = Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Modal && x.Visible);
                if (f == null)
                    return;
                if (f is NodeListForm)
                {
                    f.DialogResult = DialogResult.OK;
                    return;
                }
                if (f != current)
                {
                    current = f;
                    openedAt = DateTime.Now;
                    seen.Add(Describe(f));
                }
                Func<Form, DialogResult?> answer = queue.Count > 0 ? queue.Peek() : Reply(DialogResult.Cancel);
                DialogResult? result = (DateTime.Now - openedAt).TotalSeconds > 30 ? DialogResult.Cancel : answer(f);
                if (result.HasValue)
                {
                    if (queue.Count > 0)
                        queue.Dequeue();
                    f.DialogResult = result.Value;
                }
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Stop();
                timer.Dispose();
            }
            return seen;
        }

        public static Func<Form, DialogResult?> Reply(DialogResult result)
        {
            return f => result;
        }

        /// <summary>
        /// Types a file name into an open or save dialog and presses its button.
        /// </summary>
        public static Func<Form, DialogResult?> File(string path)
        {
            return f =>
            {
                BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
                object dialog = f.GetType().GetField("owner", flags).GetValue(f);
                // an existing file is replaced, as a Yes to the overwrite question does
                if (dialog is SaveFileDialog)
                    ((SaveFileDialog)dialog).OverwritePrompt = false;
                ((ComboBox)typeof(FileDialog).GetField("fileNameComboBox", flags).GetValue(dialog)).Text = path;
                ((Button)typeof(FileDialog).GetField("openSaveButton", flags).GetValue(dialog)).PerformClick();
                return f.DialogResult;
            };
        }

        /// <summary>
        /// Closes the progress dialog once its transfer has finished.
        /// </summary>
        public static Func<Form, DialogResult?> WhenDone()
        {
            return f =>
            {
                if (!(f is ProgressForm))
                    f.DialogResult = DialogResult.OK;
                else if (f.Controls["buttonOK"].Text == "OK")
                    return DialogResult.OK;
                return null;
            };
        }

        private static string Describe(Form f)
        {
            FieldInfo text = f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
            if (text != null)
                return (string)text.GetValue(f);
            return f.Text + ": " + string.Join(" | ", Texts(f));
        }

        private static IEnumerable<string> Texts(Control control)
        {
            foreach (Control child in control.Controls)
            {
                yield return child.Text;
                foreach (string t in Texts(child))
                    yield return t;
            }
        }
    }

    /// <summary>
    /// The program's main window, started as Program.Main starts it, with the version chosen in
    /// the start dialog (0: version 4, 1: version 3).
    /// </summary>
    public class App : IDisposable
    {
        public static readonly string Temp = Path.Combine(Path.GetTempPath(), "irconfigurator-tests-" + Guid.NewGuid().ToString("N"));

        static App()
        {
            Directory.CreateDirectory(Temp);
            Environment.SetEnvironmentVariable("DONGLE_STATE_DIR", Path.Combine(Temp, "dongle"));
            Environment.SetEnvironmentVariable("MAPI_OUTBOX", Path.Combine(Temp, "outbox"));
            TextManager.Create();
        }

        public Form1 Form;
        public List<string> Started;
        private Timer guard = new Timer { Interval = 20000 };
        private List<Form> open = new List<Form>();

        public App(int versionIndex)
        {
            // Closes a dialog that stays open over two ticks, which no test answers.
            guard.Tick += delegate
            {
                List<Form> now = Application.OpenForms.Cast<Form>().Where(f => f.Modal && f.Visible).ToList();
                foreach (Form f in now.Intersect(open))
                    f.DialogResult = DialogResult.Cancel;
                open = now;
            };
            guard.Start();
            Form = new Form1();
            Started = Dialogs.Answer(() => Form.Show(), f =>
            {
                ((ComboBox)f.Controls["comboBoxSelectDevice"]).SelectedIndex = versionIndex;
                return DialogResult.OK;
            });
        }

        public FormViewAdapter View { get { return Field<FormViewAdapter>("formView"); } }
        public TreeView Menu { get { return Field<TreeView>("treeView1"); } }
        public TreeView Library { get { return Field<TreeView>("treeView2"); } }
        public TreeView MyLibrary { get { return Field<TreeView>("treeView4"); } }
        public ListView Shortcuts { get { return Field<ListView>("listView1"); } }

        public T Field<T>(string name)
        {
            return (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Form);
        }

        /// <summary>
        /// Runs one of Form1's event handlers, as a click on its menu item or button does.
        /// </summary>
        public List<string> Click(string handler, params Func<Form, DialogResult?>[] answers)
        {
            MethodInfo method = typeof(Form1).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance);
            return Dialogs.Answer(() => method.Invoke(Form, new object[] { Form, EventArgs.Empty }), answers);
        }

        /// <summary>
        /// Finds a node of a tree by its path of texts.
        /// </summary>
        public static TreeNode Node(TreeView tree, params string[] path)
        {
            TreeNodeCollection nodes = tree.Nodes;
            TreeNode node = null;
            foreach (string text in path)
            {
                node = nodes.Cast<TreeNode>().First(n => n.Text == text);
                nodes = node.Nodes;
            }
            return node;
        }

        /// <summary>
        /// Processes window messages until the condition holds.
        /// </summary>
        public static void Pump(Func<bool> until, int seconds = 20)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!until() && DateTime.Now < end)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(20);
            }
            Assert.True(until());
        }

        /// <summary>
        /// Waits until the dongle has found the controllers and one is chosen.
        /// </summary>
        public void WaitConnected()
        {
            Dialogs.Answer(() => Pump(() => Field<ToolStripButton>("toolStripButtonUpload").Enabled));
        }

        public void Dispose()
        {
            guard.Dispose();
            Dialogs.Answer(() => Form.Close(), Dialogs.Reply(DialogResult.No));
            Form.Dispose();
        }
    }
}
