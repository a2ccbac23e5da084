/*
 * Builds a fixed-size, centred dialog that joins the given messages into one label. The OK button
 * closes it, and so does Enter, because OK is the AcceptButton.
 */
namespace Galvinia.TraceNetCloud.DiagnosticTool.Forms
{
    /// <summary>
    /// Shows the given messages, one per line, with an OK button.
    /// </summary>
    public class ErrorForm : Form
    {
        private System.ComponentModel.IContainer components = null;
        private Label lblMessage;
        private Button btnOk;

        public ErrorForm(string[] messages)
        {
            InitializeComponent();
            // A null array makes string.Join throw ArgumentNullException, and an empty one leaves
            // the label blank. Text past the label's fixed 414 by 100 size is not shown.
            lblMessage.Text = string.Join(Environment.NewLine, messages);
        }

        private void btnOk_Click(object? sender, EventArgs e)
        {
            // The button's DialogResult of OK already ends a modal ShowDialog with OK. Close also
            // shuts the form when it was opened with Show.
            Close();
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
            lblMessage = new Label();
            btnOk = new Button();
            SuspendLayout();
            // 
            // lblMessage
            // 
            lblMessage.Location = new Point(12, 12);
            lblMessage.Name = "lblMessage";
            lblMessage.Size = new Size(414, 100);
            lblMessage.TabIndex = 0;
            lblMessage.Text = "-";
            // 
            // btnOk
            // 
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Location = new Point(332, 120);
            btnOk.Name = "btnOk";
            btnOk.Size = new Size(94, 34);
            btnOk.TabIndex = 1;
            btnOk.Text = "OK";
            btnOk.UseVisualStyleBackColor = true;
            btnOk.Click += btnOk_Click;
            // 
            // ErrorForm
            // 
            AcceptButton = btnOk;
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(438, 166);
            Controls.Add(lblMessage);
            Controls.Add(btnOk);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ErrorForm";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Error";
            ResumeLayout(false);
        }
    }
}
