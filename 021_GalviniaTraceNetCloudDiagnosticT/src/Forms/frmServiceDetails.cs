/*
 * Shows one ValueServiceStats as name-value rows in a headerless two-column list and titles the
 * form with the service's display name. SetFields adds a fixed set of rows in a fixed order, each
 * through AddRow. It runs after InitializeComponent, so the title replaces the default Service
 * Details caption.
 */
using Galvinia.TraceNetCloud.Core.ValueObjects;

namespace Galvinia.TraceNetCloud.DiagnosticTool.Forms
{
    /// <summary>
    /// Every figure of one service's stats, as text.
    /// </summary>
    public class frmServiceDetails : Form
    {
        private System.ComponentModel.IContainer components = null;
        private ListView lvDetails;
        private ColumnHeader colName;
        private ColumnHeader colValue;

        public frmServiceDetails(ValueServiceStats serviceStats)
        {
            InitializeComponent();
            SetFields(serviceStats);
        }

        private void SetFields(ValueServiceStats serviceStats)
        {
            // The caption comes from the same DisplayName that is also listed as a row.
            Text = serviceStats.DisplayName;
            AddRow("Service Name", serviceStats.ServiceName);
            AddRow("Display Name", serviceStats.DisplayName);
            AddRow("State", serviceStats.ServiceState);
            AddRow("Status", serviceStats.ServiceStatus);
            AddRow("Physical Memory Usage", serviceStats.PhysicalMemoryUsage);
            AddRow("Peak Physical Memory Usage", serviceStats.PeakPhysicalMemoryUsage);
            AddRow("Paged System Memory Size", serviceStats.PagedSystemMemorySize);
            AddRow("Peak Paged System Memory Size", serviceStats.PeakPagedSystemMemorySize);
            AddRow("Paged Memory Size", serviceStats.PagedMemorySize);
            AddRow("Peak Paged Memory Size", serviceStats.PeakPagedMemorySize);
            // The (min) unit exists only in the label text. The value string is shown exactly as
            // the stats object supplies it.
            AddRow("Privileged Processor Time (min)", serviceStats.PrivilegedProcessorTime);
            AddRow("Total Processor Time (min)", serviceStats.TotalProcessorTime);
        }

        /// <summary>
        /// The name becomes the item text in the first column and the value becomes its sub-item in
        /// the second. Rows appear in the order they are added.
        /// </summary>
        private void AddRow(string name, string value)
        {
            lvDetails.Items.Add(new ListViewItem(new[] { name, value }));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            lvDetails = new ListView();
            colName = new ColumnHeader();
            colValue = new ColumnHeader();
            SuspendLayout();
            // 
            // lvDetails
            // 
            lvDetails.Columns.AddRange(new ColumnHeader[] { colName, colValue });
            lvDetails.Dock = DockStyle.Fill;
            lvDetails.FullRowSelect = true;
            lvDetails.HeaderStyle = ColumnHeaderStyle.None;
            lvDetails.Name = "lvDetails";
            lvDetails.TabIndex = 0;
            lvDetails.View = View.Details;
            // 
            // colName
            // 
            colName.Text = "";
            colName.Width = 250;
            // 
            // colValue
            // 
            colValue.Text = "";
            colValue.Width = 200;
            // 
            // frmServiceDetails
            // 
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(470, 330);
            Controls.Add(lvDetails);
            Name = "frmServiceDetails";
            Text = "Service Details";
            ResumeLayout(false);
        }
    }
}
