/*
 * Shows one broker connection check: host, port and a Connected or Failed status in labels, plus
 * the error text in a read-only scrolling box. InitializeComponent must run first, because
 * SetFields writes into the controls it creates.
 */
namespace Galvinia.TraceNetCloud.DiagnosticTool.Forms
{
    /// <summary>
    /// The broker check's result: success flag, error message (unset on success), port and host.
    /// </summary>
    public class frmMQTT : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label label1;
        private Label label2;
        private Label label3;
        private Label lblHost;
        private Label lblPort;
        private Label lblStatus;
        private TextBox txtError;

        /// <summary>
        /// The tuple is unnamed here, so SetFields matches its items by position: success, error,
        /// port, host. Reordering them would mislabel the fields.
        /// </summary>
        public frmMQTT((bool, string, int, string) mqttResults)
        {
            InitializeComponent();
            SetFields(mqttResults);
        }

        private void SetFields((bool success, string error, int port, string host) mqttResults)
        {
            lblHost.Text = mqttResults.host;
            lblPort.Text = mqttResults.port.ToString();
            // The status text comes only from the flag, so a failed check with a null error still
            // reads Failed.
            lblStatus.Text = mqttResults.success ? "Connected" : "Failed";
            // A null error leaves the box empty instead of showing null.
            txtError.Text = mqttResults.error ?? string.Empty;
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
            label1 = new Label();
            label2 = new Label();
            label3 = new Label();
            lblHost = new Label();
            lblPort = new Label();
            lblStatus = new Label();
            txtError = new TextBox();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(23, 30);
            label1.Name = "label1";
            label1.Size = new Size(43, 20);
            label1.TabIndex = 0;
            label1.Text = "Host:";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(23, 65);
            label2.Name = "label2";
            label2.Size = new Size(38, 20);
            label2.TabIndex = 1;
            label2.Text = "Port:";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(23, 100);
            label3.Name = "label3";
            label3.Size = new Size(52, 20);
            label3.TabIndex = 2;
            label3.Text = "Status:";
            // 
            // lblHost
            // 
            lblHost.AutoSize = true;
            lblHost.Location = new Point(130, 30);
            lblHost.Name = "lblHost";
            lblHost.Size = new Size(15, 20);
            lblHost.TabIndex = 3;
            lblHost.Text = "-";
            // 
            // lblPort
            // 
            lblPort.AutoSize = true;
            lblPort.Location = new Point(130, 65);
            lblPort.Name = "lblPort";
            lblPort.Size = new Size(15, 20);
            lblPort.TabIndex = 4;
            lblPort.Text = "-";
            // 
            // lblStatus
            // 
            lblStatus.AutoSize = true;
            lblStatus.Location = new Point(130, 100);
            lblStatus.Name = "lblStatus";
            lblStatus.Size = new Size(15, 20);
            lblStatus.TabIndex = 5;
            lblStatus.Text = "-";
            // 
            // txtError
            // 
            txtError.Location = new Point(23, 135);
            txtError.Multiline = true;
            txtError.Name = "txtError";
            txtError.ReadOnly = true;
            txtError.ScrollBars = ScrollBars.Vertical;
            txtError.Size = new Size(392, 90);
            txtError.TabIndex = 6;
            // 
            // frmMQTT
            // 
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(438, 245);
            Controls.Add(label1);
            Controls.Add(label2);
            Controls.Add(label3);
            Controls.Add(lblHost);
            Controls.Add(lblPort);
            Controls.Add(lblStatus);
            Controls.Add(txtError);
            Name = "frmMQTT";
            Text = "MQTT";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
