/*
 * Stacks one ServicesControl per service top-down in a scrolling panel, in list order. Each
 * control is built from its own ValueServiceStats after InitializeComponent has created the panel.
 */
using Galvinia.TraceNetCloud.Core.ValueObjects;
using Galvinia.TraceNetCloud.DiagnosticTool.Controls;

namespace Galvinia.TraceNetCloud.DiagnosticTool.Forms
{
    /// <summary>
    /// One ServicesControl panel per service, stacked in a scrolling panel.
    /// </summary>
    public class frmServices : Form
    {
        private System.ComponentModel.IContainer components = null;
        private FlowLayoutPanel pnlServices;

        public frmServices(List<ValueServiceStats> servicesStats)
        {
            InitializeComponent();
            SetFields(servicesStats);
        }

        private void SetFields(List<ValueServiceStats> servicesStats)
        {
            foreach (var service in servicesStats)
            {
                // With WrapContents false, the controls stay in a single column and the panel
                // scrolls once they outgrow the window.
                pnlServices.Controls.Add(new ServicesControl(service));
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

        private void InitializeComponent()
        {
            pnlServices = new FlowLayoutPanel();
            SuspendLayout();
            // 
            // pnlServices
            // 
            pnlServices.AutoScroll = true;
            pnlServices.Dock = DockStyle.Fill;
            pnlServices.FlowDirection = FlowDirection.TopDown;
            pnlServices.Name = "pnlServices";
            pnlServices.TabIndex = 0;
            pnlServices.WrapContents = false;
            // 
            // frmServices
            // 
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(640, 420);
            Controls.Add(pnlServices);
            Name = "frmServices";
            Text = "Services";
            ResumeLayout(false);
        }
    }
}
