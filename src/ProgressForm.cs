/*
 * Modal progress window that runs one device read or write on a background thread while the UI
 * thread shows status text and a progress bar. The constructor chooses the operation, Load
 * subscribes to the device's events and starts the thread, and the device's StatusUpdate and
 * RWProgressed events are marshalled back to the UI thread to update the controls. The button's
 * caption is the shared state: while it shows the abort text, closing is refused and clicking
 * aborts. Once it reads "OK", clicking or closing ends the dialog and unsubscribes from the
 * device.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using IRConfigurator.Data;
using IRConfigurator.Device;

namespace IRConfigurator
{
    public class ProgressForm : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;

        private Label labelStatus;
        private ProgressBar progressBar1;
        private Button buttonOK;

        private IRDevice device;

        /// <summary>
        /// Built once in the constructor and kept in fields, so FormClosing removes the same
        /// delegate instances that Load added.
        /// </summary>
        private EventHandler<DeviceStatusArgs> StatusUpdate;
        private EventHandler<RWProgressEventArgs> ProgressUpdate;

        /// <summary>
        /// Runs ReadConfig or WriteConfig; created in the constructor but started only in Load.
        /// </summary>
        private Thread workThread;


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

        #region Windows Form Designer generated code


        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ProgressForm));
            this.labelStatus = new System.Windows.Forms.Label();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.buttonOK = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelStatus
            // 
            this.labelStatus.AccessibleDescription = null;
            this.labelStatus.AccessibleName = null;
            resources.ApplyResources(this.labelStatus, "labelStatus");
            this.labelStatus.Name = "labelStatus";
            // 
            // progressBar1
            // 
            this.progressBar1.AccessibleDescription = null;
            this.progressBar1.AccessibleName = null;
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.BackgroundImage = null;
            this.progressBar1.Font = null;
            this.progressBar1.Name = "progressBar1";
            // 
            // buttonOK
            // 
            this.buttonOK.AccessibleDescription = null;
            this.buttonOK.AccessibleName = null;
            resources.ApplyResources(this.buttonOK, "buttonOK");
            this.buttonOK.BackgroundImage = null;
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // ProgressForm
            // 
            this.AccessibleDescription = null;
            this.AccessibleName = null;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = null;
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.labelStatus);
            this.Font = null;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = null;
            this.MaximizeBox = false;
            this.Name = "ProgressForm";
            this.Load += new System.EventHandler(this.ProgressForm_Load);
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ProgressForm_FormClosing);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// read selects ReadConfig, otherwise WriteConfig; the title and first status line are set
        /// to match.
        /// </summary>
        public ProgressForm(IRDevice _device, bool read)
        {
            this.InitializeComponent();

            device = _device;
            StatusUpdate = new EventHandler<DeviceStatusArgs>(device_StatusUpdate);
            ProgressUpdate = new EventHandler<RWProgressEventArgs>(device_RWProgressed);

            if (read) {
                this.Text = TextManager.GetString("ID_READING_TITLE");
                labelStatus.Text = TextManager.ConcatString("ID_START", "ID_READING");
                workThread = new Thread(new ThreadStart(ReadConfig));
            } else {
                this.Text = TextManager.GetString("ID_WRITING_TITLE");
                labelStatus.Text = TextManager.ConcatString("ID_START", "ID_WRITING");
                workThread = new Thread(new ThreadStart(WriteConfig));
            }
            // As a background thread it does not keep the process alive if the application exits
            // mid-transfer.
            workThread.IsBackground = true;
        }

        /// <summary>
        /// Subscribing before Start ensures no early device event is missed. Setting the abort
        /// caption here puts FormClosing into its refuse-and-ask mode.
        /// </summary>
        private void ProgressForm_Load(object sender, EventArgs e)
        {
            device.StatusUpdate += StatusUpdate;
            device.RWProgressed += ProgressUpdate;
            buttonOK.Text = TextManager.GetString("ID_ABORT");
            workThread.Start();
        }

        /// <summary>
        /// While the caption is the abort text, any close attempt asks for confirmation and is
        /// always cancelled, even after Yes. Abort is only requested, and the form stays open until
        /// a final status or error sets the caption to "OK".
        /// </summary>
        private void ProgressForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (buttonOK.Text.Equals(TextManager.GetString("ID_ABORT"))) {
                DialogResult result = MessageBox.Show(TextManager.GetString("ID_ABORT_OP"), TextManager.GetString("ID_ABORT"), MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);
                if (result == DialogResult.Yes) {
                    device.Abort();
                }
                e.Cancel = true;
            } else {
                device.StatusUpdate -= StatusUpdate;
                device.RWProgressed -= ProgressUpdate;
            }
        }

        /// <summary>
        /// Raised from the worker thread, so the call is re-posted to the UI thread with Invoke
        /// before touching the progress bar.
        /// </summary>
        private void device_RWProgressed(object sender, RWProgressEventArgs e)
        {
            if (InvokeRequired) {
                Invoke(new EventHandler<IRConfigurator.Device.RWProgressEventArgs>(device_RWProgressed), sender, e);
                return;
            }
            switch (e.Status) {
                case IRConfigurator.Device.DeviceRWStatus.RW_READY:
                    // RW_READY gives the total; for example, READY with 1024 bytes and then four
                    // BUSY events of 256 bytes each bring Value to 1024. The BUSY amounts must not
                    // sum past Maximum, because ProgressBar throws ArgumentOutOfRangeException for
                    // a Value above Maximum.
                    progressBar1.Maximum = (int)e.Bytes;
                    progressBar1.Value = 0;
                    break;
                case IRConfigurator.Device.DeviceRWStatus.RW_ERROR:
                    progressBar1.Value = 0;
                    break;
                case IRConfigurator.Device.DeviceRWStatus.RW_BUSY:
                    progressBar1.Value += (int)e.Bytes;
                    break;
                case IRConfigurator.Device.DeviceRWStatus.RW_DONE:
                    // Filling to Maximum makes the bar full at the end even if the BUSY amounts
                    // fell short.
                    progressBar1.Value = progressBar1.Maximum;
                    break;
            }
        }

        /// <summary>
        /// Also re-posted to the UI thread. Each step status shows the operation and the section
        /// being transferred.
        /// </summary>
        private void device_StatusUpdate(object sender, DeviceStatusArgs e)
        {
            if (InvokeRequired) {
                Invoke(new EventHandler<IRConfigurator.Device.DeviceStatusArgs>(device_StatusUpdate), sender, e);
                return;
            }
            switch (e.Status) {
                case IRConfigurator.Device.DeviceStatus.READ_STRUCTURE:
                    labelStatus.Text = TextManager.ConcatString("ID_READING", "ID_MENU_STRUCTURE") + "...";
                    break;
                case IRConfigurator.Device.DeviceStatus.READ_INDEX:
                    labelStatus.Text = TextManager.ConcatString("ID_READING", "ID_MENU_INDEX") + "...";
                    break;
                case IRConfigurator.Device.DeviceStatus.READ_TEXT:
                    labelStatus.Text = TextManager.ConcatString("ID_READING", "ID_MENU_TEXT") + "...";
                    break;
                case IRConfigurator.Device.DeviceStatus.READ_IRCODE:
                    labelStatus.Text = TextManager.ConcatString("ID_READING", "ID_IR_CODE") + "...";
                    break;
                case IRConfigurator.Device.DeviceStatus.WRITE_STRUCTURE:
                    labelStatus.Text = TextManager.ConcatString("ID_WRITING", "ID_MENU_STRUCTURE") + "...";
                    break;
                case IRConfigurator.Device.DeviceStatus.WRITE_INDEX:
                    labelStatus.Text = TextManager.ConcatString("ID_WRITING", "ID_MENU_INDEX") + "...";
                    break;
                case IRConfigurator.Device.DeviceStatus.WRITE_TEXT:
                    labelStatus.Text = TextManager.ConcatString("ID_WRITING", "ID_MENU_TEXT") + "...";
                    break;
                case IRConfigurator.Device.DeviceStatus.WRITE_IRCODE:
                    labelStatus.Text = TextManager.ConcatString("ID_WRITING", "ID_IR_CODE") + "...";
                    break;
                case IRConfigurator.Device.DeviceStatus.READ_OK:
                    labelStatus.Text = TextManager.GetString("ID_READ_OK");
                    // Switching the caption to "OK" is what lets the button and FormClosing end
                    // the dialog.
                    buttonOK.Text = "OK";
                    break;
                case IRConfigurator.Device.DeviceStatus.WRITE_OK:
                    labelStatus.Text = TextManager.GetString("ID_WRITE_OK");
                    buttonOK.Text = "OK";
                    break;
            }
        }

        /// <summary>
        /// Runs on workThread. The device is opened only if it is not already open. Any exception
        /// is passed to the UI thread instead of escaping the thread.
        /// </summary>
        private void ReadConfig()
        {
            try {
                if (!device.IsOpen) {
                    device.Open();
                }
                device.ReadConfig();
            } catch (Exception e) {
                // The exception travels as the sender argument. Invoke is synchronous, so this
                // thread waits until OnError, including its message box, returns.
                this.Invoke(new EventHandler(OnError), e, null);
                return;
            }
        }

        private void WriteConfig()
        {
            try {
                if (!device.IsOpen) {
                    device.Open();
                }
                device.WriteConfig();
            } catch (Exception e) {
                this.Invoke(new EventHandler(OnError), e, null);
                return;
            }
        }

        /// <summary>
        /// Runs on the UI thread and casts sender back to the exception that ReadConfig or
        /// WriteConfig caught.
        /// </summary>
        private void OnError(object sender, EventArgs e)
        {
            Exception error = (Exception)sender;
            MessageBox.Show(error.Message, TextManager.GetString("ID_ERROR"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            labelStatus.Text = TextManager.GetString("ID_FAILED");
            buttonOK.Enabled = true;
            // The caption must read "OK" before DialogResult is set, because setting it closes a
            // modal form, and FormClosing would otherwise cancel the close.
            buttonOK.Text = "OK";
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// On "OK" it sets DialogResult to close the dialog. Otherwise it disables the button so
        /// only one abort request is sent; the caption stays on the abort text.
        /// </summary>
        private void buttonOK_Click(object sender, EventArgs e)
        {
            if (buttonOK.Text.Equals("OK")) {
                this.DialogResult = DialogResult.OK;
            } else {
                buttonOK.Enabled = false;
                device.Abort();
            }
        }

    }
}
