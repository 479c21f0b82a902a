using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace MainGameClient
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。The running instances of this program, this one included, pick
        /// the cache folder and the title suffix.
        /// </summary>
        [STAThread]
        static void Main()
        {
            MainForm.processCount = Process.GetProcessesByName(Process.GetCurrentProcess().ProcessName).Length;
            Application.EnableVisualStyles();
            Application.Run(new MainForm());
        }
    }
}
