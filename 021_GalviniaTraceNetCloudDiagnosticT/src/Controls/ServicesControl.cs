/*
 * Shows one Windows service as a row with its display name, a status label and Start, Stop,
 * Restart and Details buttons. Each action handler locks the UI, runs the matching Start, Stop or
 * Restart helper, and then shows a success or failure icon on the button. Those helpers run
 * WindowsServiceUtilities calls on the thread pool and return any failure as an Exception value
 * rather than throwing it. The text of lblStatus serves as the known service state: the handlers
 * read it to refuse repeat actions and rewrite it only when an action succeeds.
 */
using System.ServiceProcess;

using Galvinia.TraceNetCloud.Core.ValueObjects;
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.DiagnosticTool.Forms;

namespace Galvinia.TraceNetCloud.DiagnosticTool.Controls
{
    public class ServicesControl : UserControl
    {
        /// <summary>
        /// Supplies the names used for every action. The live state is kept in lblStatus, not here.
        /// </summary>
        private readonly ValueServiceStats _service;

        private System.ComponentModel.IContainer components = null;
        private GroupBox grpbox;
        private Button btnStop;
        private Button btnStart;
        private Button btnRestart;
        private Label label5;
        private Label label6;
        private Label label7;
        private Button btnDetails;
        private Label lblStatus;
        private Label label2;
        private ImageList imgListStop;
        private ImageList imgListStart;
        private ImageList imgListRestart;
        private PictureBox imgRestartLoading;
        private PictureBox imgStopLoading;
        private PictureBox imgStartLoading;

        public ServicesControl(ValueServiceStats service)
        {
            InitializeComponent();
            _service = service;

            grpbox.Text = _service.DisplayName;
            lblStatus.Text = _service.ServiceState;
        }

        private void ResetUI()
        {
            // Index 0 is the idle icon in each image list. Resetting all three buttons clears a
            // check or cross left over from an earlier action on any button.
            btnRestart.ImageIndex = 0;
            btnStart.ImageIndex = 0;
            btnStop.ImageIndex = 0;
        }

        private async void btnRestart_Click_1(object sender, EventArgs e)
        {
            ResetUI();
            this.Cursor = Cursors.WaitCursor;
            string previousStatus = lblStatus.Text;
            lblStatus.Text = "...";
            btnRestart.Visible = false;
            imgRestartLoading.Visible = true;
            // Disabling the parent container blocks clicks on this row and on its siblings until
            // the awaited call finishes. Both the success and the failure branch re-enable it.
            Parent.Enabled = false;

            Exception? s = await Restart(_service.ServiceName);

            if (s is not null)
            {
                btnRestart.ImageIndex = 3;
                // On failure the saved status is put back, so the label changes only after a
                // success.
                lblStatus.Text = previousStatus;
                ErrorForm form = new ErrorForm(new string[] { s.Message.ToString() + " Make sure to run Diagnostic Tool as Admin." });
                form.ShowDialog();
            }
            else
            {
                btnRestart.ImageIndex = 2;
                lblStatus.Text = "Running";
            }

            Parent.Enabled = true;
            btnRestart.Visible = true;
            imgRestartLoading.Visible = false;
            this.Cursor = Cursors.Default;
        }

        private async void btnStart_Click_1(object sender, EventArgs e)
        {
            // The guard relies on the label text, so it only catches a state this control has
            // already shown.
            if (lblStatus.Text == "Running")
            {
                ErrorForm form = new ErrorForm(new string[] { "Already Running." });
                form.ShowDialog();
                return;
            }

            ResetUI();
            this.Cursor = Cursors.WaitCursor;
            string previousStatus = lblStatus.Text;
            lblStatus.Text = "...";
            btnStart.Visible = false;
            imgStartLoading.Visible = true;
            Parent.Enabled = false;

            Exception? s = await Start(_service.ServiceName);

            if (s is not null)
            {
                btnStart.ImageIndex = 3;
                lblStatus.Text = previousStatus;
                ErrorForm form = new ErrorForm(new string[] { s.Message.ToString() + " Make sure to run Diagnostic Tool as Admin." });
                form.ShowDialog();
            }
            else
            {
                btnStart.ImageIndex = 2;
                lblStatus.Text = "Running";
            }

            Parent.Enabled = true;
            btnStart.Visible = true;
            imgStartLoading.Visible = false;
            this.Cursor = Cursors.Default;
        }

        private async void btnStop_Click_1(object sender, EventArgs e)
        {
            if (lblStatus.Text == "Stopped")
            {
                ErrorForm form = new ErrorForm(new string[] { "Already Stopped." });
                form.ShowDialog();
                return;
            }

            ResetUI();
            this.Cursor = Cursors.WaitCursor;
            string previousStatus = lblStatus.Text;
            lblStatus.Text = "...";
            btnStop.Visible = false;
            imgStopLoading.Visible = true;
            Parent.Enabled = false;

            Exception? s = await Stop(_service.ServiceName);

            if (s is not null)
            {
                btnStop.ImageIndex = 3;
                lblStatus.Text = previousStatus;
                ErrorForm form = new ErrorForm(new string[] { s.Message.ToString() + " Make sure to run Diagnostic Tool as Admin." });
                form.ShowDialog();
            }
            else
            {
                // Image index 2 is the check-mark image and 3 is the cross, following the key
                // order set in InitializeComponent.
                btnStop.ImageIndex = 2;
                lblStatus.Text = "Stopped";
            }

            Parent.Enabled = true;
            btnStop.Visible = true;
            imgStopLoading.Visible = false;
            this.Cursor = Cursors.Default;
        }

        private void btnDetails_Click_1(object sender, EventArgs e)
        {
            // .Result waits synchronously for the stats before the dialog opens.
            frmServiceDetails detailsform = new frmServiceDetails(WindowsServiceUtilities.GetServiceStats(_service.ServiceName).Result);
            detailsform.ShowDialog();
        }

        /// <summary>
        /// Returns null on success. Otherwise it returns the Exception carried by the utility's
        /// result, or one thrown while calling it, so callers never need a try block. Task.Run
        /// keeps the blocking service call off the UI thread.
        /// </summary>
        public async Task<Exception?> Restart(string service)
        {
            try
            {
                var err = await Task.Run(() =>
                {
                    var x = WindowsServiceUtilities.RestartService(service, 300);
                    return x.Exception;
                });

                return err;
            }
            catch (Exception ex)
            {
                return ex;
            }
        }

        public async Task<Exception?> Stop(string service)
        {
            try
            {
                var err = await Task.Run(() =>
                {
                    // Stop and Start pass 30 to the utility, while Restart passes 300.
                    var x = WindowsServiceUtilities.StopService(service, 30);
                    return x.Exception;
                });

                return err;
            }
            catch (Exception ex)
            {
                return ex;
            }
        }

        public async Task<Exception?> Start(string service)
        {
            try
            {
                var err = await Task.Run(() =>
                {
                    var x = WindowsServiceUtilities.StartService(service, 30);
                    return x.Exception;
                });

                return err;
            }
            catch (Exception ex)
            {
                return ex;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// All three button image lists load four images in the same key order, so the handlers can
        /// use one set of indices (0, 2, 3) for every button.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServicesControl));
            grpbox = new GroupBox();
            imgStopLoading = new PictureBox();
            imgStartLoading = new PictureBox();
            imgRestartLoading = new PictureBox();
            btnStop = new Button();
            imgListStop = new ImageList(components);
            btnStart = new Button();
            imgListStart = new ImageList(components);
            btnRestart = new Button();
            imgListRestart = new ImageList(components);
            label5 = new Label();
            label6 = new Label();
            label7 = new Label();
            btnDetails = new Button();
            lblStatus = new Label();
            label2 = new Label();
            grpbox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)imgStopLoading).BeginInit();
            ((System.ComponentModel.ISupportInitialize)imgStartLoading).BeginInit();
            ((System.ComponentModel.ISupportInitialize)imgRestartLoading).BeginInit();
            SuspendLayout();
            // 
            // grpbox
            // 
            grpbox.Controls.Add(imgStopLoading);
            grpbox.Controls.Add(imgStartLoading);
            grpbox.Controls.Add(imgRestartLoading);
            grpbox.Controls.Add(btnStop);
            grpbox.Controls.Add(btnStart);
            grpbox.Controls.Add(btnRestart);
            grpbox.Controls.Add(label5);
            grpbox.Controls.Add(label6);
            grpbox.Controls.Add(label7);
            grpbox.Controls.Add(btnDetails);
            grpbox.Controls.Add(lblStatus);
            grpbox.Controls.Add(label2);
            grpbox.Location = new Point(0, 3);
            grpbox.Name = "grpbox";
            grpbox.Size = new Size(605, 119);
            grpbox.TabIndex = 24;
            grpbox.TabStop = false;
            grpbox.Text = "Service Name";
            // 
            // imgStopLoading
            // 
            imgStopLoading.Image = (Image)resources.GetObject("imgStopLoading.Image");
            imgStopLoading.Location = new Point(401, 30);
            imgStopLoading.Name = "imgStopLoading";
            imgStopLoading.Size = new Size(46, 46);
            imgStopLoading.SizeMode = PictureBoxSizeMode.AutoSize;
            imgStopLoading.TabIndex = 25;
            imgStopLoading.TabStop = false;
            imgStopLoading.Visible = false;
            // 
            // imgStartLoading
            // 
            imgStartLoading.Image = (Image)resources.GetObject("imgStartLoading.Image");
            imgStartLoading.Location = new Point(344, 30);
            imgStartLoading.Name = "imgStartLoading";
            imgStartLoading.Size = new Size(46, 46);
            imgStartLoading.SizeMode = PictureBoxSizeMode.AutoSize;
            imgStartLoading.TabIndex = 24;
            imgStartLoading.TabStop = false;
            imgStartLoading.Visible = false;
            // 
            // imgRestartLoading
            // 
            imgRestartLoading.Image = (Image)resources.GetObject("imgRestartLoading.Image");
            imgRestartLoading.Location = new Point(287, 30);
            imgRestartLoading.Name = "imgRestartLoading";
            imgRestartLoading.Size = new Size(46, 46);
            imgRestartLoading.SizeMode = PictureBoxSizeMode.AutoSize;
            imgRestartLoading.TabIndex = 23;
            imgRestartLoading.TabStop = false;
            imgRestartLoading.Visible = false;
            // 
            // btnStop
            // 
            btnStop.AutoSize = true;
            btnStop.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnStop.BackColor = SystemColors.Control;
            btnStop.FlatAppearance.BorderSize = 0;
            btnStop.FlatStyle = FlatStyle.Flat;
            btnStop.ImageIndex = 0;
            btnStop.ImageList = imgListStop;
            btnStop.Location = new Point(399, 30);
            btnStop.Name = "btnStop";
            btnStop.Size = new Size(48, 48);
            btnStop.TabIndex = 22;
            btnStop.UseVisualStyleBackColor = false;
            btnStop.Click += new EventHandler(btnStop_Click_1);
            // 
            // imgListStop
            // 
            imgListStop.ColorDepth = ColorDepth.Depth8Bit;
            imgListStop.ImageStream = (ImageListStreamer)resources.GetObject("imgListStop.ImageStream");
            imgListStop.TransparentColor = Color.Transparent;
            imgListStop.Images.SetKeyName(0, "48stop-circled.png");
            imgListStop.Images.SetKeyName(1, "kindpng_4678687.png");
            imgListStop.Images.SetKeyName(2, "64check.png");
            imgListStop.Images.SetKeyName(3, "64x.png");
            // 
            // btnStart
            // 
            btnStart.AutoSize = true;
            btnStart.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnStart.BackColor = SystemColors.Control;
            btnStart.FlatAppearance.BorderColor = SystemColors.Control;
            btnStart.FlatAppearance.BorderSize = 0;
            btnStart.FlatStyle = FlatStyle.Flat;
            btnStart.ImageIndex = 0;
            btnStart.ImageList = imgListStart;
            btnStart.Location = new Point(342, 30);
            btnStart.Name = "btnStart";
            btnStart.Size = new Size(48, 48);
            btnStart.TabIndex = 21;
            btnStart.UseVisualStyleBackColor = false;
            btnStart.Click += new EventHandler(btnStart_Click_1);
            // 
            // imgListStart
            // 
            imgListStart.ColorDepth = ColorDepth.Depth8Bit;
            imgListStart.ImageStream = (ImageListStreamer)resources.GetObject("imgListStart.ImageStream");
            imgListStart.TransparentColor = Color.Transparent;
            imgListStart.Images.SetKeyName(0, "48play-button-circled.png");
            imgListStart.Images.SetKeyName(1, "kindpng_4678687.png");
            imgListStart.Images.SetKeyName(2, "64check.png");
            imgListStart.Images.SetKeyName(3, "64x.png");
            // 
            // btnRestart
            // 
            btnRestart.AutoSize = true;
            btnRestart.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            btnRestart.BackColor = SystemColors.Control;
            btnRestart.FlatAppearance.BorderColor = SystemColors.Control;
            btnRestart.FlatStyle = FlatStyle.Flat;
            btnRestart.ImageIndex = 0;
            btnRestart.ImageList = imgListRestart;
            btnRestart.Location = new Point(286, 30);
            btnRestart.Name = "btnRestart";
            btnRestart.Size = new Size(50, 50);
            btnRestart.TabIndex = 20;
            btnRestart.UseVisualStyleBackColor = false;
            btnRestart.Visible = false;
            btnRestart.Click += new EventHandler(btnRestart_Click_1);
            // 
            // imgListRestart
            // 
            imgListRestart.ColorDepth = ColorDepth.Depth8Bit;
            imgListRestart.ImageStream = (ImageListStreamer)resources.GetObject("imgListRestart.ImageStream");
            imgListRestart.TransparentColor = Color.Transparent;
            imgListRestart.Images.SetKeyName(0, "48restart.png");
            imgListRestart.Images.SetKeyName(1, "kindpng_4678687.png");
            imgListRestart.Images.SetKeyName(2, "64check.png");
            imgListRestart.Images.SetKeyName(3, "64x.png");
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new Point(406, 86);
            label5.Name = "label5";
            label5.Size = new Size(40, 20);
            label5.TabIndex = 2;
            label5.Text = "Stop";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new Point(351, 86);
            label6.Name = "label6";
            label6.Size = new Size(40, 20);
            label6.TabIndex = 1;
            label6.Text = "Start";
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new Point(287, 86);
            label7.Name = "label7";
            label7.Size = new Size(55, 20);
            label7.TabIndex = 0;
            label7.Text = "Restart";
            label7.Visible = false;
            // 
            // btnDetails
            // 
            btnDetails.Location = new Point(486, 43);
            btnDetails.Name = "btnDetails";
            btnDetails.Size = new Size(94, 41);
            btnDetails.TabIndex = 18;
            btnDetails.Text = "Details";
            btnDetails.UseVisualStyleBackColor = true;
            btnDetails.Click += new EventHandler(btnDetails_Click_1);
            // 
            // lblStatus
            // 
            lblStatus.AutoSize = true;
            lblStatus.Font = new Font("Segoe UI", 13.8F, FontStyle.Regular, GraphicsUnit.Point);
            lblStatus.Location = new Point(122, 48);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new Size(23, 31);
            lblStatus.TabIndex = 19;
            lblStatus.Text = "-";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Font = new Font("Segoe UI", 13.8F, FontStyle.Underline, GraphicsUnit.Point);
            label2.Location = new Point(36, 47);
            label2.Name = "label2";
            label2.Size = new Size(81, 31);
            label2.TabIndex = 17;
            label2.Text = "Status:";
            // 
            // ServicesControl
            // 
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(grpbox);
            Name = "ServicesControl";
            Size = new Size(607, 128);
            grpbox.ResumeLayout(false);
            grpbox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)imgStopLoading).EndInit();
            ((System.ComponentModel.ISupportInitialize)imgStartLoading).EndInit();
            ((System.ComponentModel.ISupportInitialize)imgRestartLoading).EndInit();
            ResumeLayout(false);
        }
    }
}
