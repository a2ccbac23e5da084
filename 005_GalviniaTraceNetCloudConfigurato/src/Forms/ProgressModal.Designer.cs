using System;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;

namespace Galvinia.TraceNetCloud.Configurator.Forms;

public class ProgressModal : Form
{
    private readonly BackgroundWorker _worker;
    private readonly Action _action;

    public ProgressModal(string caption = null, string message = null, Action action = null)
    {
        _worker = new BackgroundWorker();
        _action = action;
        InitializeComponent();
        Text = caption ?? Text;
        lblOperationMessage.Text = message ?? lblOperationMessage.Text;
        _worker.DoWork += WorkerOnDoWork;
        _worker.RunWorkerCompleted += WorkerOnRunWorkerCompleted;
    }

    private void ProgressModal_Shown(object sender, EventArgs e)
    {
        if (_action == null)
        {
            return;
        }

        _worker.RunWorkerAsync(_action);
    }

    private void WorkerOnRunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
    {
        if (e.Error != null)
        {
            Close();
            ExceptionDispatchInfo.Capture(e.Error).Throw();
        }

        Close();
    }

    private void WorkerOnDoWork(object sender, DoWorkEventArgs e)
    {
        _action?.Invoke();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }

        base.Dispose(disposing);
    }


    #region Windows Form Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        this.pbMarquee = new System.Windows.Forms.ProgressBar();
        this.lblOperationMessage = new System.Windows.Forms.Label();
        this.SuspendLayout();

        this.pbMarquee.Anchor = ((AnchorStyles) ((AnchorStyles.Top | AnchorStyles.Left)
                | AnchorStyles.Right));
        this.pbMarquee.Location = new System.Drawing.Point(12, 35);
        this.pbMarquee.Name = "pbMarquee";
        this.pbMarquee.Size = new System.Drawing.Size(426, 23);
        this.pbMarquee.Style = ProgressBarStyle.Marquee;
        this.pbMarquee.TabIndex = 0;
        this.pbMarquee.TabStop = false;
        this.lblOperationMessage.Anchor = ((AnchorStyles) ((AnchorStyles.Top | AnchorStyles.Left)
                | AnchorStyles.Right));
        this.lblOperationMessage.Location = new System.Drawing.Point(12, 9);
        this.lblOperationMessage.Name = "lblOperationMessage";
        this.lblOperationMessage.Size = new System.Drawing.Size(426, 23);
        this.lblOperationMessage.TabIndex = 0;
        this.lblOperationMessage.TabStop = false;
        this.lblOperationMessage.Text = "Waiting for an operation to complete";
        this.lblOperationMessage.TextAlign = ContentAlignment.MiddleCenter;
        this.AutoScaleDimensions = new SizeF(7.0F, 15.0F);
        this.AutoScaleMode = AutoScaleMode.None;
        this.ClientSize = new System.Drawing.Size(450, 71);
        this.ControlBox = false;
        this.Controls.Add(this.lblOperationMessage);
        this.Controls.Add(this.pbMarquee);
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "ProgressModal";
        this.ShowIcon = false;
        this.ShowInTaskbar = false;
        this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
        this.StartPosition = FormStartPosition.CenterScreen;
        Text = "Working ...";
        Shown += ProgressModal_Shown;
        this.ResumeLayout(false);
    }

    private IContainer components;
    private ProgressBar pbMarquee;
    private Label lblOperationMessage;
    #endregion
}
