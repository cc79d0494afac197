using System;
using System.Windows.Forms;

namespace ProcessInformation
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            var startupArguments = new StartupArguments(args);
            // With process names, only their information window opens, and the program ends when it is closed.
            if (startupArguments.ProcessNames.Length == 0)
                Application.Run(new MainForm());
            else
                Application.Run(InformationForm.Show(() => ProcessInformationService.GetProcessInformation(startupArguments.ProcessNames)));
        }
    }
}
