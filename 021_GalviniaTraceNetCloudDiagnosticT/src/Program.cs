/*
 * Runs the diagnostic tool's message loop with FrmRoot as its main window.
 */
using Galvinia.TraceNetCloud.DiagnosticTool.Forms;

namespace Galvinia.TraceNetCloud.DiagnosticTool
{
    internal static class Program
    {
        [STAThread]
        private static void Main()
        {
            Application.EnableVisualStyles();
            // This must be called before any window is created, or it throws
            // InvalidOperationException.
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FrmRoot());
        }
    }
}
