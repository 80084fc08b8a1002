/*
 * Starts the Windows Forms application with visual styles and non-compatible text rendering, then
 * runs a Main form until it closes.
 */
using System;
using System.Windows.Forms;
using IMClient.OA.form;
using IMClient.OA.layout;
using IMClient.OA.tools;

namespace IMClient
{
    static class Program
    {
        /// <summary>
        /// 应用程序的主入口点。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Main());
        } 
    }
}
