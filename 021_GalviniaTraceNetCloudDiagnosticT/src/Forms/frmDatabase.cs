/*
 * Fills a two-column details list with database check results, one row per (asset, result) pair in
 * the order given. The constructor must build the controls before SetFields adds the rows.
 */
namespace Galvinia.TraceNetCloud.DiagnosticTool.Forms
{
    /// <summary>
    /// One row per database checked: the connection (with its data file, when it was read) and
    /// the tester's message, or OK when there was none.
    /// </summary>
    public class frmDatabase : Form
    {
        private System.ComponentModel.IContainer components = null;
        private ListView lvDatabases;
        private ColumnHeader colDatabase;
        private ColumnHeader colResult;

        public frmDatabase(List<(string asset, string result)> databaseResults)
        {
            InitializeComponent();
            SetFields(databaseResults);
        }

        private void SetFields(List<(string asset, string result)> databaseResults)
        {
            foreach (var (asset, result) in databaseResults)
            {
                // The asset fills the Database column and the result fills the Result column. A
                // null result reads as OK, so ("main", null) shows as main | OK.
                lvDatabases.Items.Add(new ListViewItem(new[] { asset, result ?? "OK" }));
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
            lvDatabases = new ListView();
            colDatabase = new ColumnHeader();
            colResult = new ColumnHeader();
            SuspendLayout();
            // 
            // lvDatabases
            // 
            lvDatabases.Columns.AddRange(new ColumnHeader[] { colDatabase, colResult });
            lvDatabases.Dock = DockStyle.Fill;
            lvDatabases.FullRowSelect = true;
            lvDatabases.Name = "lvDatabases";
            lvDatabases.TabIndex = 0;
            lvDatabases.View = View.Details;
            // 
            // colDatabase
            // 
            colDatabase.Text = "Database";
            colDatabase.Width = 420;
            // 
            // colResult
            // 
            colResult.Text = "Result";
            colResult.Width = 360;
            // 
            // frmDatabase
            // 
            AutoScaleDimensions = new SizeF(8F, 20F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(800, 200);
            Controls.Add(lvDatabases);
            Name = "frmDatabase";
            Text = "Database";
            ResumeLayout(false);
        }
    }
}
