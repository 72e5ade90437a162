/*
 * Entry point of the Windows Forms process: sets rendering defaults, hooks both global exception
 * events, then runs the main form on this STA thread until it closes.
 */
using System;
using System.Windows.Forms;

namespace K12SmartLessonForPad.WPS
{
    static class Program
    {
        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            // Must run before any window is created, or it throws InvalidOperationException.
            Application.SetCompatibleTextRenderingDefault(false);
            //【自定义异常的处理信息】
            Application.ThreadException += Application_ThreadException;//处理UI线程异常  
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;//处理非UI线程异常  
            Application.Run(new Form1());
        }
        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
        }

        private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
        }
    }
}
