/*
 * Shows four memory figures as text in a dialog. Each value passes through a double division by
 * 1024, is truncated to four characters and gets a " GB" suffix.
 */
using Galvinia.TraceNetCloud.Core.Utilities;

namespace Galvinia.TraceNetCloud.DiagnosticTool.Forms
{
    public class frmSystemResources : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label lblTotalVisibleMemory;
        private Label lblFreePhysicalMemory;
        private Label label1;
        private Label label2;
        private Label lblTotalVirtualMemory;
        private Label lblFreeVirtualMemory;
        private Label label5;
        private Label label6;

        public frmSystemResources(List<int> SystemResourceStats)
        {
            InitializeComponent();
            SetFields(SystemResourceStats);
        }

        private void SetFields(List<int> systemResourceStats)
        {
            // The list needs at least four entries. The order is total visible, free physical,
            // total virtual, then free virtual.
            lblTotalVisibleMemory.Text = FirstFourCharacters(ConvertBytesToMegabytes(systemResourceStats[0]).ToString()) + " GB";
            lblFreePhysicalMemory.Text = FirstFourCharacters(ConvertBytesToMegabytes(systemResourceStats[1]).ToString()) + " GB";
            lblTotalVirtualMemory.Text = FirstFourCharacters(ConvertBytesToMegabytes(systemResourceStats[2]).ToString()) + " GB";
            lblFreeVirtualMemory.Text = FirstFourCharacters(ConvertBytesToMegabytes(systemResourceStats[3]).ToString()) + " GB";
        }

        private static string FirstFourCharacters(string text)
        {
            // This truncates without rounding. For example, 15.87890625 becomes "15.8", and a
            // value of 12345.6 becomes "1234", which drops digits.
            return text.Length > 4 ? text.Substring(0, 4) : text;
        }

        private static double ConvertBytesToMegabytes(long bytes)
        {
            // Dividing by the float 1024 makes the arithmetic floating point. For example, 8388608
            // / 1024 / 1024 gives 8, which displays as "8 GB".
            return bytes / 1024f / 1024f;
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSystemResources));
            lblTotalVisibleMemory = new Label();
            lblFreePhysicalMemory = new Label();
            label1 = new Label();
            label2 = new Label();
            lblTotalVirtualMemory = new Label();
            lblFreeVirtualMemory = new Label();
            label5 = new Label();
            label6 = new Label();
            SuspendLayout();
            // 
            // lblTotalVisibleMemory
            // 
            lblTotalVisibleMemory.AutoSize = true;
            lblTotalVisibleMemory.Location = new Point(334, 30);
            lblTotalVisibleMemory.Name = "lblTotalVisibleMemory";
            lblTotalVisibleMemory.Size = new Size(50, 20);
            lblTotalVisibleMemory.TabIndex = 15;
            lblTotalVisibleMemory.Text = "label8";
            // 
            // lblFreePhysicalMemory
            // 
            lblFreePhysicalMemory.AutoSize = true;
            lblFreePhysicalMemory.Location = new Point(334, 65);
            lblFreePhysicalMemory.Name = "lblFreePhysicalMemory";
            lblFreePhysicalMemory.Size = new Size(58, 20);
            lblFreePhysicalMemory.TabIndex = 16;
            lblFreePhysicalMemory.Text = "label10";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(23, 30);
            label1.Name = "label1";
            label1.Size = new Size(152, 20);
            label1.TabIndex = 10;
            label1.Text = "Total Visible Memory:";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(24, 67);
            label2.Name = "label2";
            label2.Size = new Size(155, 20);
            label2.TabIndex = 11;
            label2.Text = "Free Physical Memory:";
            // 
            // lblTotalVirtualMemory
            // 
            lblTotalVirtualMemory.AutoSize = true;
            lblTotalVirtualMemory.Location = new Point(334, 105);
            lblTotalVirtualMemory.Name = "lblTotalVirtualMemory";
            lblTotalVirtualMemory.Size = new Size(50, 20);
            lblTotalVirtualMemory.TabIndex = 19;
            lblTotalVirtualMemory.Text = "label3";
            // 
            // lblFreeVirtualMemory
            // 
            lblFreeVirtualMemory.AutoSize = true;
            lblFreeVirtualMemory.Location = new Point(334, 141);
            lblFreeVirtualMemory.Name = "lblFreeVirtualMemory";
            lblFreeVirtualMemory.Size = new Size(50, 20);
            lblFreeVirtualMemory.TabIndex = 20;
            lblFreeVirtualMemory.Text = "label4";
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new Point(24, 105);
            label5.Name = "label5";
            label5.Size = new Size(151, 20);
            label5.TabIndex = 17;
            label5.Text = "Total Virtual Memory:";
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new Point(25, 141);
            label6.Name = "label6";
            label6.Size = new Size(146, 20);
            label6.TabIndex = 18;
            label6.Text = "Free Virtual Memory:";
            // 
            // frmSystemResources
            // 
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(438, 193);
            Controls.Add(lblTotalVirtualMemory);
            Controls.Add(lblFreeVirtualMemory);
            Controls.Add(label5);
            Controls.Add(label6);
            Controls.Add(lblTotalVisibleMemory);
            Controls.Add(lblFreePhysicalMemory);
            Controls.Add(label1);
            Controls.Add(label2);
            Icon = (Icon)resources.GetObject("$this.Icon");
            Name = "frmSystemResources";
            Text = "System Resources";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
