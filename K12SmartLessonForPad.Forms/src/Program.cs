/*
 * Starts the WinForms client as a single instance. Main hooks up error logging and exit cleanup
 * and sets the working directory, then runs the start-up sequence only when it newly creates the
 * named mutex. Bootstrap migrates the SQLite database, registers the event bus, sets the
 * environment, kills leftover student-side processes and restarts nginx, then shows MainForm.
 * Every step except the event bus and environment calls catches its own failures, so start-up goes
 * on after those. On exit a new status model is published on the event bus and nginx is killed.
 */
using FluentMigrator;
using FluentMigrator.Runner;
using FluentMigrator.Runner.Announcers;
using FluentMigrator.Runner.Initialization;
using FluentMigrator.Runner.Processors.SQLite;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Manager;
using K12SmartLessonForPad.Forms.Migrations;
using K12SmartLessonForPad.Forms.Models;
using K12SmartLessonForPad.Forms.Utility;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace K12SmartLessonForPad.Forms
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
            // With CatchException, UI-thread exceptions go to Application_ThreadException instead
            // of ending the app; that handler only logs, so the form keeps running.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += Application_ThreadException;
            // Catches exceptions from non-UI threads; logging here does not stop the runtime from
            // ending the process.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            Application.ApplicationExit += Application_ApplicationExit;
            // Relative paths then resolve against the executable's folder even when the app is
            // launched from a shortcut or another directory.
            Directory.SetCurrentDirectory(Application.StartupPath);//设置应用程序工作目录为当前目录

            // 只允许运行一个实例
            System.Threading.Mutex mutex = new System.Threading.Mutex(true, "SmartLessonPad", out bool createNew);

            // The mutex is requested as initially owned; disposing it at the end of Main releases
            // the name for the next launch.
            using (mutex)
            {
                // A second launch sees createNew false and returns at once, without showing any
                // window.
                if (createNew)
                {
                    Bootstrap();
                }
            }
        }

        /// <summary>
        /// 启动
        /// </summary>
        static void Bootstrap()
        {
            // Runs before MainForm is created, so the form starts against whatever schema the
            // migration left, even when the migration failed.
            StartDBMigration();

            RegisterEventBus();

            K12SoftwareEnvironmentSetHelper.EnvironmentSet();
            ClearProcesses();
            BootNginx();

            Application.Run(new MainForm());
        }

        private static void Application_ApplicationExit(object sender, EventArgs e)
        {
            EventBusManager.Instance.Publish(new MultiScreenLivingStatusControlModel());

            // 关闭智传nginx
            ProcessHelper.KillNgix();
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            LoggerManager.LogInstance.Error(e.ExceptionObject);
        }

        private static void Application_ThreadException(object sender, System.Threading.ThreadExceptionEventArgs e)
        {
            LoggerManager.LogInstance.Error(e.Exception);
        }

        /// <summary>
        /// 注册事件总线
        /// </summary>
        private static void RegisterEventBus()
        {
            EventBusManager.RegisterInstanceForXml();
        }

        private static void BootNginx()
        {
            try
            {
                // Ends any nginx left from an earlier run before starting a new one, so two copies
                // are not running at once.
                ProcessHelper.KillNgix();

                Process process = new Process();
                ProcessStartInfo startInfo = new ProcessStartInfo("nginx.exe");

                // 隐藏dos窗体
                startInfo.WindowStyle = ProcessWindowStyle.Hidden;
                // The configured folder is also shown in the failure message, so a wrong path can
                // be seen by the user.
                startInfo.WorkingDirectory = Data.Dto.NginxConfig.NginxExeFileFloder;
                process.StartInfo = startInfo;
                process.Start();
            }
            catch (Exception ex)
            {
                MessageBox.Show("启动文件服务器失败:" + ex.Message + "|" + Data.Dto.NginxConfig.NginxExeFileFloder);
            }
        }

        // 清理学生端进程
        private static void ClearProcesses()
        {
            try
            {
                // GetProcessesByName takes the name without the .exe extension; an empty result
                // leaves the loop with nothing to do.
                var processes = Process.GetProcessesByName("sample_encode_ts_udp");//sample_encode.ts_udp   --前面的sample_encode_ts_udp为学生端程序
                foreach (var item in processes)
                {
                    // An exception from one Kill leaves the loop, so processes after it stay
                    // running; the error is only logged.
                    item.Kill();
                }
            }
            catch (Exception ex)
            {
                LoggerManager.LogInstance.Error(ex);
            }
        }

        /// <summary>
        /// 启动是否需要数据库迁移
        /// </summary>
        private static void StartDBMigration()
        {
            try
            {
                // Makes sure the db folder under the application base directory exists before the
                // runner opens its connection.
                var directoryInfo = new DirectoryInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "db"));
                if (!directoryInfo.Exists)
                {
                    directoryInfo.Create();
                }

                // The served runner is put together by dependency injection; it writes each step
                // and its SQL to the console.
                var serviceProvider = new ServiceCollection().AddFluentMigratorCore()
                    .ConfigureRunner(rb => rb.AddSQLite().WithGlobalConnectionString(ConfigurationManager.ConnectionStrings["SmartLessonForPadDbContext"].ConnectionString)
                        .ScanIn(typeof(_201902251947_Initialize).Assembly).For.Migrations())
                    .AddLogging(lb => lb.AddFluentMigratorConsole()).Configure<FluentMigratorLoggerOptions>(o => o.ShowSql = true)
                    .BuildServiceProvider(false);

                using (var scope = serviceProvider.CreateScope())
                {
                    // MigrateUp applies, in version order, each migration in the scanned assembly
                    // that the version table does not yet record.
                    scope.ServiceProvider.GetRequiredService<IMigrationRunner>().MigrateUp();
                }
            }
            catch (Exception ex)
            {
                // A failed migration is only logged; the app then starts with the schema as it
                // stands.
                LoggerManager.LogInstance.Error(ex);
            }
        }
    }
}
