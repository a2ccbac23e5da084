/*
 * Shows a window that runs four checks in order when Test is clicked: databases, MQTT, services
 * and available memory, each through TestControl. Each check has loading, success and failure
 * icons stacked at one spot. SetLoadingSymbols resets them, and each step then shows success or
 * failure. Results are kept in fields so the label click handlers can open detail dialogs once the
 * first run has finished.
 */
using Galvinia.TraceNetCloud.Core.Utilities;
using Galvinia.TraceNetCloud.DiagnosticTool.Controls;

namespace Galvinia.TraceNetCloud.DiagnosticTool.Forms
{
    public class FrmRoot : Form
    {
        #region Private Members

        private readonly TestControl _testControl = new();
        private List<(string asset, string result)> _databaseResults = [];
        /// <summary>
        /// Only Item1 is read here, as the pass flag; frmMQTT gets the whole tuple.
        /// </summary>
        private (bool success, string, int, string) _mqttResults;
        /// <summary>
        /// Static, so every FrmRoot constructor overwrites it for all instances. When it is empty,
        /// the services check fails and the services label shows an error.
        /// </summary>
        private static HashSet<string> _receiverServices = [];
        private List<Core.ValueObjects.ValueServiceStats> _servicesStats = [];
        private List<int> _systemResourceStats = [];
        /// <summary>
        /// Never reset once set, so clicking a label during a later run shows whatever fields that
        /// run has replaced so far.
        /// </summary>
        private bool _testComplete;

        #endregion Private Members

        #region Constructors

        public FrmRoot()
        {
            InitializeComponent();

            try
            {
                // Duplicate service names collapse in the set, which matters for the count
                // comparison in the services check.
                _receiverServices = [.. WindowsServiceUtilities.GetGenesisServerServices(false).Select(s => s.ServiceName)];
            }
            catch (NotImplementedException)
            {
                // Mono on Linux has no service manager: no Galvinia services are found, and the
                // services check fails.
            }
        }

        #endregion Constructors

        #region UI Events

        /// <summary>
        /// Disabling the button stops a second click from starting an overlapping run while the
        /// awaited checks are in progress.
        /// </summary>
        private async void btnTest_Click(object? sender, EventArgs e)
        {
            //Disable the Test Button
            btnTest.Enabled = false;
            Cursor = Cursors.WaitCursor;

            SetLoadingSymbols();

            //Validate Databases
            _databaseResults = await _testControl.ValidateDatabases();

            // A non-null result marks that asset as failed, and one failure is enough. An empty
            // list counts as success.
            foreach (var (asset, result) in _databaseResults)
            {
                if (result != null)
                {
                    imgDatabaseFailure.Visible = true;
                }
            }
            // Success is derived from the failure icon, so SetLoadingSymbols must have hidden that
            // icon first.
            imgDatabaseSuccess.Visible = !imgDatabaseFailure.Visible;
            imgDatabaseLoading.Visible = false;

            //Test MQTT
            _mqttResults = await _testControl.TestMQTT();

            if (_mqttResults.Item1)
            {
                imgMQTTSuccess.Visible = true;
            }
            else
            {
                imgMQTTFailure.Visible = true;
            }
            imgMQTTLoading.Visible = false;

            //Check Services
            _servicesStats = await _testControl.GetServicesStats(_receiverServices);
            foreach (var s in _servicesStats)
            {
                if (s.ServiceState != "Running")
                {
                    imgServicesFailure.Visible = true;
                }
            }
            // Fails when stats are missing for some services, e.g. 3 names but 2 stats, or when
            // there are none at all.
            if (_servicesStats.Count != _receiverServices.Count || _servicesStats.Count == 0)
            {
                imgServicesFailure.Visible = true;
            }

            imgServicesSuccess.Visible = !imgServicesFailure.Visible;
            imgServicesLoading.Visible = false;

            //Check System Resources
            _systemResourceStats = await _testControl.GetSystemResourceStats();

            //Total Available Memory
            if (_systemResourceStats[1] <= 256000)
            {
                // Index 1 is read as available memory, so the list needs at least two entries. A
                // value of 256000 fails and 256001 passes.
                imgSystemResourcesFailure.Visible = true;
            }

            imgSystemResourcesSuccess.Visible = !imgSystemResourcesFailure.Visible;
            imgSystemResourcesLoading.Visible = false;

            // Enable lbl events
            _testComplete = true;

            Cursor = Cursors.Default;
            btnTest.Enabled = true;
        }

        #endregion UI Events

        #region Methods

        /// <summary>
        /// Must run before the checks, because each success icon is set from its failure icon's
        /// visibility.
        /// </summary>
        private void SetLoadingSymbols()
        {
            imgDatabaseFailure.Visible = false;
            imgDatabaseSuccess.Visible = false;
            imgDatabaseLoading.Visible = true;

            imgMQTTFailure.Visible = false;
            imgMQTTSuccess.Visible = false;
            imgMQTTLoading.Visible = true;

            imgServicesFailure.Visible = false;
            imgServicesSuccess.Visible = false;
            imgServicesLoading.Visible = true;

            imgSystemResourcesFailure.Visible = false;
            imgSystemResourcesSuccess.Visible = false;
            imgSystemResourcesLoading.Visible = true;
        }

        /// <summary>
        /// Before the first run finishes, clicking does nothing.
        /// </summary>
        private void lblDatabase_Click(object? sender, EventArgs e)
        {
            if (_testComplete)
            {
                new frmDatabase(_databaseResults).ShowDialog();
            }
        }

        private void lblMQTT_Click(object? sender, EventArgs e)
        {
            if (_testComplete)
            {
                new frmMQTT(_mqttResults).ShowDialog();
            }
        }

        /// <summary>
        /// With no services found, the error shows even before any test has run.
        /// </summary>
        private void lblServices_Click(object? sender, EventArgs e)
        {
            if (_testComplete && _receiverServices.Count > 0)
            {
                new frmServices(_servicesStats).ShowDialog();
            }
            else if (_receiverServices.Count == 0)
            {
                new ErrorForm(["No Galvinia Services found."]).ShowDialog();
            }
        }

        private void lblSystemResources_Click(object? sender, EventArgs e)
        {
            if (_testComplete)
            {
                new frmSystemResources(_systemResourceStats).ShowDialog();
            }
        }

        #endregion Methods

        #region Designer

        /// <summary>
        /// InitializeComponent never assigns this, so Dispose skips it.
        /// </summary>
        private System.ComponentModel.IContainer? components = null;

        private Label lblServices;
        private PictureBox imgDatabaseSuccess;
        private Label lblMQTT;
        private PictureBox imgMQTTSuccess;
        private PictureBox imgServicesSuccess;
        private Label lblSystemResources;
        private PictureBox imgSystemResourcesSuccess;
        private Button btnTest;
        private GroupBox groupBox1;
        private Label lblDatabase;
        private PictureBox imgSystemResourcesLoading;
        private PictureBox imgServicesLoading;
        private PictureBox imgMQTTLoading;
        private PictureBox imgDatabaseLoading;
        private PictureBox imgDatabaseFailure;
        private PictureBox imgMQTTFailure;
        private PictureBox imgServicesFailure;
        private PictureBox imgSystemResourcesFailure;
        /// <summary>
        /// These four icons sit at the same spots as the status icons and stay visible. They are
        /// added to groupBox1 last, which puts them beneath the status icons in z-order, so they
        /// show only when no status icon does.
        /// </summary>
        private PictureBox pictureBox4;
        private PictureBox pictureBox3;
        private PictureBox pictureBox2;
        private PictureBox pictureBox1;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// All status icons start hidden. Images come from the form's resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmRoot));
            lblServices = new Label();
            imgDatabaseSuccess = new PictureBox();
            lblMQTT = new Label();
            imgMQTTSuccess = new PictureBox();
            imgServicesSuccess = new PictureBox();
            lblSystemResources = new Label();
            imgSystemResourcesSuccess = new PictureBox();
            btnTest = new Button();
            groupBox1 = new GroupBox();
            imgSystemResourcesLoading = new PictureBox();
            imgServicesLoading = new PictureBox();
            imgMQTTLoading = new PictureBox();
            imgDatabaseLoading = new PictureBox();
            imgDatabaseFailure = new PictureBox();
            imgMQTTFailure = new PictureBox();
            imgServicesFailure = new PictureBox();
            imgSystemResourcesFailure = new PictureBox();
            lblDatabase = new Label();
            pictureBox4 = new PictureBox();
            pictureBox3 = new PictureBox();
            pictureBox2 = new PictureBox();
            pictureBox1 = new PictureBox();
            ((System.ComponentModel.ISupportInitialize)imgDatabaseSuccess).BeginInit();
            ((System.ComponentModel.ISupportInitialize)imgMQTTSuccess).BeginInit();
            ((System.ComponentModel.ISupportInitialize)imgServicesSuccess).BeginInit();
            ((System.ComponentModel.ISupportInitialize)imgSystemResourcesSuccess).BeginInit();
            groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)imgSystemResourcesLoading).BeginInit();
            ((System.ComponentModel.ISupportInitialize)imgServicesLoading).BeginInit();
            ((System.ComponentModel.ISupportInitialize)imgMQTTLoading).BeginInit();
            ((System.ComponentModel.ISupportInitialize)imgDatabaseLoading).BeginInit();
            ((System.ComponentModel.ISupportInitialize)imgDatabaseFailure).BeginInit();
            ((System.ComponentModel.ISupportInitialize)imgMQTTFailure).BeginInit();
            ((System.ComponentModel.ISupportInitialize)imgServicesFailure).BeginInit();
            ((System.ComponentModel.ISupportInitialize)imgSystemResourcesFailure).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox4).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            SuspendLayout();
            // 
            // lblServices
            // 
            lblServices.AutoSize = true;
            lblServices.Font = new Font("Segoe UI", 13.8F, FontStyle.Underline, GraphicsUnit.Point);
            lblServices.ForeColor = SystemColors.ActiveCaptionText;
            lblServices.Location = new Point(132, 201);
            lblServices.Name = "lblServices";
            lblServices.Size = new Size(96, 31);
            lblServices.TabIndex = 3;
            lblServices.Text = "Services";
            lblServices.Click += lblServices_Click;
            // 
            // imgDatabaseSuccess
            // 
            imgDatabaseSuccess.Image = (Image)resources.GetObject("imgDatabaseSuccess.Image");
            imgDatabaseSuccess.Location = new Point(76, 40);
            imgDatabaseSuccess.Name = "imgDatabaseSuccess";
            imgDatabaseSuccess.Size = new Size(44, 44);
            imgDatabaseSuccess.SizeMode = PictureBoxSizeMode.AutoSize;
            imgDatabaseSuccess.TabIndex = 5;
            imgDatabaseSuccess.TabStop = false;
            imgDatabaseSuccess.Visible = false;
            // 
            // lblMQTT
            // 
            lblMQTT.AutoSize = true;
            lblMQTT.Font = new Font("Segoe UI", 13.8F, FontStyle.Underline, GraphicsUnit.Point);
            lblMQTT.ForeColor = SystemColors.ActiveCaptionText;
            lblMQTT.Location = new Point(132, 125);
            lblMQTT.Name = "lblMQTT";
            lblMQTT.Size = new Size(75, 31);
            lblMQTT.TabIndex = 2;
            lblMQTT.Text = "MQTT";
            lblMQTT.Click += lblMQTT_Click;
            // 
            // imgMQTTSuccess
            // 
            imgMQTTSuccess.Image = (Image)resources.GetObject("imgMQTTSuccess.Image");
            imgMQTTSuccess.Location = new Point(76, 116);
            imgMQTTSuccess.Name = "imgMQTTSuccess";
            imgMQTTSuccess.Size = new Size(44, 44);
            imgMQTTSuccess.SizeMode = PictureBoxSizeMode.AutoSize;
            imgMQTTSuccess.TabIndex = 6;
            imgMQTTSuccess.TabStop = false;
            imgMQTTSuccess.Visible = false;
            // 
            // imgServicesSuccess
            // 
            imgServicesSuccess.Image = (Image)resources.GetObject("imgServicesSuccess.Image");
            imgServicesSuccess.Location = new Point(76, 194);
            imgServicesSuccess.Name = "imgServicesSuccess";
            imgServicesSuccess.Size = new Size(44, 44);
            imgServicesSuccess.SizeMode = PictureBoxSizeMode.AutoSize;
            imgServicesSuccess.TabIndex = 7;
            imgServicesSuccess.TabStop = false;
            imgServicesSuccess.Visible = false;
            // 
            // lblSystemResources
            // 
            lblSystemResources.AutoSize = true;
            lblSystemResources.Font = new Font("Segoe UI", 13.8F, FontStyle.Underline, GraphicsUnit.Point);
            lblSystemResources.ForeColor = SystemColors.ActiveCaptionText;
            lblSystemResources.Location = new Point(132, 279);
            lblSystemResources.Name = "lblSystemResources";
            lblSystemResources.Size = new Size(194, 31);
            lblSystemResources.TabIndex = 1;
            lblSystemResources.Text = "System Resources";
            lblSystemResources.Click += lblSystemResources_Click;
            // 
            // imgSystemResourcesSuccess
            // 
            imgSystemResourcesSuccess.Image = (Image)resources.GetObject("imgSystemResourcesSuccess.Image");
            imgSystemResourcesSuccess.Location = new Point(76, 271);
            imgSystemResourcesSuccess.Name = "imgSystemResourcesSuccess";
            imgSystemResourcesSuccess.Size = new Size(44, 44);
            imgSystemResourcesSuccess.SizeMode = PictureBoxSizeMode.AutoSize;
            imgSystemResourcesSuccess.TabIndex = 8;
            imgSystemResourcesSuccess.TabStop = false;
            imgSystemResourcesSuccess.Visible = false;
            // 
            // btnTest
            // 
            btnTest.Location = new Point(132, 363);
            btnTest.Name = "btnTest";
            btnTest.Size = new Size(98, 44);
            btnTest.TabIndex = 10;
            btnTest.Text = "Test";
            btnTest.UseVisualStyleBackColor = true;
            btnTest.Click += btnTest_Click;
            // 
            // groupBox1
            // 
            groupBox1.Controls.Add(imgSystemResourcesLoading);
            groupBox1.Controls.Add(imgServicesLoading);
            groupBox1.Controls.Add(imgMQTTLoading);
            groupBox1.Controls.Add(imgDatabaseLoading);
            groupBox1.Controls.Add(imgDatabaseFailure);
            groupBox1.Controls.Add(imgMQTTFailure);
            groupBox1.Controls.Add(imgServicesFailure);
            groupBox1.Controls.Add(imgSystemResourcesFailure);
            groupBox1.Controls.Add(btnTest);
            groupBox1.Controls.Add(imgSystemResourcesSuccess);
            groupBox1.Controls.Add(lblSystemResources);
            groupBox1.Controls.Add(imgServicesSuccess);
            groupBox1.Controls.Add(lblDatabase);
            groupBox1.Controls.Add(imgMQTTSuccess);
            groupBox1.Controls.Add(lblMQTT);
            groupBox1.Controls.Add(imgDatabaseSuccess);
            groupBox1.Controls.Add(lblServices);
            groupBox1.Controls.Add(pictureBox4);
            groupBox1.Controls.Add(pictureBox3);
            groupBox1.Controls.Add(pictureBox2);
            groupBox1.Controls.Add(pictureBox1);
            groupBox1.Location = new Point(12, 4);
            groupBox1.Name = "groupBox1";
            groupBox1.Size = new Size(366, 434);
            groupBox1.TabIndex = 11;
            groupBox1.TabStop = false;
            // 
            // imgSystemResourcesLoading
            // 
            imgSystemResourcesLoading.Image = (Image)resources.GetObject("imgSystemResourcesLoading.Image");
            imgSystemResourcesLoading.Location = new Point(76, 271);
            imgSystemResourcesLoading.Name = "imgSystemResourcesLoading";
            imgSystemResourcesLoading.Size = new Size(44, 44);
            imgSystemResourcesLoading.SizeMode = PictureBoxSizeMode.AutoSize;
            imgSystemResourcesLoading.TabIndex = 18;
            imgSystemResourcesLoading.TabStop = false;
            imgSystemResourcesLoading.Visible = false;
            // 
            // imgServicesLoading
            // 
            imgServicesLoading.Image = (Image)resources.GetObject("imgServicesLoading.Image");
            imgServicesLoading.Location = new Point(76, 194);
            imgServicesLoading.Name = "imgServicesLoading";
            imgServicesLoading.Size = new Size(44, 44);
            imgServicesLoading.SizeMode = PictureBoxSizeMode.AutoSize;
            imgServicesLoading.TabIndex = 17;
            imgServicesLoading.TabStop = false;
            imgServicesLoading.Visible = false;
            // 
            // imgMQTTLoading
            // 
            imgMQTTLoading.Image = (Image)resources.GetObject("imgMQTTLoading.Image");
            imgMQTTLoading.Location = new Point(76, 116);
            imgMQTTLoading.Name = "imgMQTTLoading";
            imgMQTTLoading.Size = new Size(44, 44);
            imgMQTTLoading.SizeMode = PictureBoxSizeMode.AutoSize;
            imgMQTTLoading.TabIndex = 16;
            imgMQTTLoading.TabStop = false;
            imgMQTTLoading.Visible = false;
            // 
            // imgDatabaseLoading
            // 
            imgDatabaseLoading.Image = (Image)resources.GetObject("imgDatabaseLoading.Image");
            imgDatabaseLoading.Location = new Point(76, 40);
            imgDatabaseLoading.Name = "imgDatabaseLoading";
            imgDatabaseLoading.Size = new Size(44, 44);
            imgDatabaseLoading.SizeMode = PictureBoxSizeMode.AutoSize;
            imgDatabaseLoading.TabIndex = 15;
            imgDatabaseLoading.TabStop = false;
            imgDatabaseLoading.Visible = false;
            // 
            // imgDatabaseFailure
            // 
            imgDatabaseFailure.Image = (Image)resources.GetObject("imgDatabaseFailure.Image");
            imgDatabaseFailure.Location = new Point(76, 40);
            imgDatabaseFailure.Name = "imgDatabaseFailure";
            imgDatabaseFailure.Size = new Size(44, 44);
            imgDatabaseFailure.SizeMode = PictureBoxSizeMode.AutoSize;
            imgDatabaseFailure.TabIndex = 14;
            imgDatabaseFailure.TabStop = false;
            imgDatabaseFailure.Visible = false;
            // 
            // imgMQTTFailure
            // 
            imgMQTTFailure.Image = (Image)resources.GetObject("imgMQTTFailure.Image");
            imgMQTTFailure.Location = new Point(76, 116);
            imgMQTTFailure.Name = "imgMQTTFailure";
            imgMQTTFailure.Size = new Size(44, 44);
            imgMQTTFailure.SizeMode = PictureBoxSizeMode.AutoSize;
            imgMQTTFailure.TabIndex = 13;
            imgMQTTFailure.TabStop = false;
            imgMQTTFailure.Visible = false;
            // 
            // imgServicesFailure
            // 
            imgServicesFailure.Image = (Image)resources.GetObject("imgServicesFailure.Image");
            imgServicesFailure.Location = new Point(76, 194);
            imgServicesFailure.Name = "imgServicesFailure";
            imgServicesFailure.Size = new Size(44, 44);
            imgServicesFailure.SizeMode = PictureBoxSizeMode.AutoSize;
            imgServicesFailure.TabIndex = 12;
            imgServicesFailure.TabStop = false;
            imgServicesFailure.Visible = false;
            // 
            // imgSystemResourcesFailure
            // 
            imgSystemResourcesFailure.Image = (Image)resources.GetObject("imgSystemResourcesFailure.Image");
            imgSystemResourcesFailure.Location = new Point(76, 271);
            imgSystemResourcesFailure.Name = "imgSystemResourcesFailure";
            imgSystemResourcesFailure.Size = new Size(44, 44);
            imgSystemResourcesFailure.SizeMode = PictureBoxSizeMode.AutoSize;
            imgSystemResourcesFailure.TabIndex = 11;
            imgSystemResourcesFailure.TabStop = false;
            imgSystemResourcesFailure.Visible = false;
            // 
            // lblDatabase
            // 
            lblDatabase.AutoSize = true;
            lblDatabase.BackColor = Color.Transparent;
            lblDatabase.Font = new Font("Segoe UI", 13.8F, FontStyle.Underline, GraphicsUnit.Point);
            lblDatabase.ForeColor = SystemColors.ActiveCaptionText;
            lblDatabase.Location = new Point(132, 50);
            lblDatabase.Name = "lblDatabase";
            lblDatabase.Size = new Size(110, 31);
            lblDatabase.TabIndex = 0;
            lblDatabase.Text = "Database";
            lblDatabase.Click += lblDatabase_Click;
            // 
            // pictureBox4
            // 
            pictureBox4.Image = (Image)resources.GetObject("pictureBox4.Image");
            pictureBox4.Location = new Point(76, 271);
            pictureBox4.Name = "pictureBox4";
            pictureBox4.Size = new Size(44, 44);
            pictureBox4.SizeMode = PictureBoxSizeMode.AutoSize;
            pictureBox4.TabIndex = 22;
            pictureBox4.TabStop = false;
            // 
            // pictureBox3
            // 
            pictureBox3.Image = (Image)resources.GetObject("pictureBox3.Image");
            pictureBox3.Location = new Point(76, 194);
            pictureBox3.Name = "pictureBox3";
            pictureBox3.Size = new Size(44, 44);
            pictureBox3.SizeMode = PictureBoxSizeMode.AutoSize;
            pictureBox3.TabIndex = 21;
            pictureBox3.TabStop = false;
            // 
            // pictureBox2
            // 
            pictureBox2.Image = (Image)resources.GetObject("pictureBox2.Image");
            pictureBox2.Location = new Point(76, 116);
            pictureBox2.Name = "pictureBox2";
            pictureBox2.Size = new Size(44, 44);
            pictureBox2.SizeMode = PictureBoxSizeMode.AutoSize;
            pictureBox2.TabIndex = 20;
            pictureBox2.TabStop = false;
            // 
            // pictureBox1
            // 
            pictureBox1.Image = (Image)resources.GetObject("pictureBox1.Image");
            pictureBox1.Location = new Point(76, 40);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(44, 44);
            pictureBox1.SizeMode = PictureBoxSizeMode.AutoSize;
            pictureBox1.TabIndex = 19;
            pictureBox1.TabStop = false;
            // 
            // FrmRoot
            // 
            AutoScaleDimensions = new SizeF(120F, 120F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new Size(391, 451);
            Controls.Add(groupBox1);
            Icon = (Icon)resources.GetObject("$this.Icon");
            Name = "FrmRoot";
            Text = "Diagnostic Tool";
            ((System.ComponentModel.ISupportInitialize)imgDatabaseSuccess).EndInit();
            ((System.ComponentModel.ISupportInitialize)imgMQTTSuccess).EndInit();
            ((System.ComponentModel.ISupportInitialize)imgServicesSuccess).EndInit();
            ((System.ComponentModel.ISupportInitialize)imgSystemResourcesSuccess).EndInit();
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)imgSystemResourcesLoading).EndInit();
            ((System.ComponentModel.ISupportInitialize)imgServicesLoading).EndInit();
            ((System.ComponentModel.ISupportInitialize)imgMQTTLoading).EndInit();
            ((System.ComponentModel.ISupportInitialize)imgDatabaseLoading).EndInit();
            ((System.ComponentModel.ISupportInitialize)imgDatabaseFailure).EndInit();
            ((System.ComponentModel.ISupportInitialize)imgMQTTFailure).EndInit();
            ((System.ComponentModel.ISupportInitialize)imgServicesFailure).EndInit();
            ((System.ComponentModel.ISupportInitialize)imgSystemResourcesFailure).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox4).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox3).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox2).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            ResumeLayout(false);
        }

        #endregion Designer
    }
}
