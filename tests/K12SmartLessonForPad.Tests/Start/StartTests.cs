using System;
using System.Configuration;
using System.Data.SQLite;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using FluentMigrator.Runner;
using K12SmartLessonForPad.Data.Dto;
using K12SmartLessonForPad.Data.Dto.Models;
using K12SmartLessonForPad.EventBus;
using K12SmartLessonForPad.Forms.Migrations;
using K12SmartLessonForPad.Forms.Utility;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace K12SmartLessonForPad.Tests.Start
{
    /// <summary>
    /// The steps of Program.Bootstrap before the main window, each as Program runs it.
    /// </summary>
    public class StartTests
    {
        // The runner as Program.StartDBMigration builds it.
        private static void Migrate(string connectionString)
        {
            var serviceProvider = new ServiceCollection().AddFluentMigratorCore()
                .ConfigureRunner(rb => rb.AddSQLite().WithGlobalConnectionString(connectionString)
                    .ScanIn(typeof(_201902251947_Initialize).Assembly).For.Migrations())
                .BuildServiceProvider(false);
            using (var scope = serviceProvider.CreateScope())
            {
                scope.ServiceProvider.GetRequiredService<IMigrationRunner>().MigrateUp();
            }
        }

        [Fact]
        public void TheMigrationsCreateTheStoreOfTheProgramsConnectionStringAndKeepItsRowsOnTheNextStart()
        {
            var program = typeof(_201902251947_Initialize).Assembly;
            var config = ConfigurationManager.OpenMappedExeConfiguration(new ExeConfigurationFileMap { ExeConfigFilename = program.Location + ".config" }, ConfigurationUserLevel.None);
            var connectionString = config.ConnectionStrings.ConnectionStrings["SmartLessonForPadDbContext"].ConnectionString;
            var dir = Path.Combine(Path.GetTempPath(), "k12db-" + Guid.NewGuid().ToString("N")) + "/";
            Directory.CreateDirectory(Path.Combine(dir, "db"));
            AppDomain.CurrentDomain.SetData("DataDirectory", dir);
            try
            {
                Migrate(connectionString);
                using (var connection = new SQLiteConnection(connectionString))
                {
                    connection.Open();
                    new SQLiteCommand("INSERT INTO tbStudent (StudentName, ClassId, DateAdded, DateUpdated) VALUES ('Li', 3, '2020-01-01', '2020-01-01')", connection).ExecuteNonQuery();
                }
                Migrate(connectionString);

                Assert.True(File.Exists(Path.Combine(dir, "db", "SmartLessonForPad.db")));
                using (var connection = new SQLiteConnection(connectionString))
                {
                    connection.Open();
                    Func<string, string[]> column = sql =>
                    {
                        using (var reader = new SQLiteCommand(sql, connection).ExecuteReader())
                            return Enumerable.Range(0, int.MaxValue).TakeWhile(i => reader.Read()).Select(i => Convert.ToString(reader[0])).ToArray();
                    };
                    Assert.Equal(new[] { "TbCloudConfiguration", "TbWhitelist", "VersionInfo", "tbCloudAttendRoom", "tbCourseWareResource", "tbStudent", "tbStudentGroup", "tbStudentPadVersion", "tbStudentShare", "tbTeacher", "tbUpdate" },
                        column("SELECT name FROM sqlite_master WHERE type = 'table' AND name <> 'sqlite_sequence' ORDER BY name"));
                    Assert.Contains("Title", column("SELECT name FROM pragma_table_info('tbCourseWareResource')"));
                    Assert.Contains("IsDir", column("SELECT name FROM pragma_table_info('tbCourseWareResource')"));
                    Assert.Contains("ClassId", column("SELECT name FROM pragma_table_info('tbStudentGroup')"));
                    Assert.Equal(new[] { "Li" }, column("SELECT StudentName FROM tbStudent"));
                    Assert.Equal(8, column("SELECT Version FROM VersionInfo").Length);
                }
            }
            finally
            {
                AppDomain.CurrentDomain.SetData("DataDirectory", null);
                SQLiteConnection.ClearAllPools();
                Directory.Delete(dir, true);
            }
        }

        public class BusRegistration : MarshalByRefObject
        {
            // The bus as Program.RegisterEventBus registers it, then a teacher's sign-in as LoginCommandHandler publishes it.
            public string PublishASignIn()
            {
                var bus = EventBusManager.RegisterInstanceForXml();
                var answer = "no answer";
                bus.Publish(new LoginInfo { Type = "T", Kid = "T1", Name = "Wang", ClassId = 3 }, (e, ok, ex) => answer = ok + " " + e.Result);
                return answer;
            }
        }

        [Fact]
        public void TheShippedRegisterEventBusXmlHandsASignInToLoginService()
        {
            // A fresh application domain with the program's config, since registration only happens before the bus exists.
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            var setup = new AppDomainSetup { ApplicationBase = dir, ConfigurationFile = Path.Combine(dir, "K12SmartLessonForPad.Forms.dll.config") };
            var domain = AppDomain.CreateDomain("start", null, setup);
            try
            {
                var registration = (BusRegistration)domain.CreateInstanceAndUnwrap(typeof(BusRegistration).Assembly.FullName, typeof(BusRegistration).FullName);
                // LoginService answers (with no handler the callback gets False). Its store does not open under
                // Mono: no Entity Framework provider for System.Data.SQLite runs there, so none is registered
                // and the first query fails; LoginService answers DBError.
                Assert.Equal("True DBError", registration.PublishASignIn());
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        private static HttpStatusCode? Get(string url)
        {
            var request = (HttpWebRequest)WebRequest.Create(url);
            request.Proxy = null;
            request.Timeout = 2000;
            try
            {
                using (var response = (HttpWebResponse)request.GetResponse()) return response.StatusCode;
            }
            catch (WebException e) when (e.Response != null)
            {
                return ((HttpWebResponse)e.Response).StatusCode;
            }
            catch (WebException)
            {
                return null;
            }
        }

        [Fact]
        public void NginxStartsFromTheProgramFolderServesTheUploadsAndKillNgixStopsIt()
        {
            // The program folder's nginx.exe and nginx folder, listening on a free loopback port.
            var app = Path.Combine(Path.GetTempPath(), "k12app-" + Guid.NewGuid().ToString("N"));
            var shipped = AppDomain.CurrentDomain.BaseDirectory;
            Directory.CreateDirectory(Path.Combine(app, "nginx", "conf"));
            foreach (var file in new[] { "nginx.exe", "nginx/nginx.exe", "nginx/conf/nginx.conf" })
                File.Copy(Path.Combine(shipped, file), Path.Combine(app, file));
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var conf = Path.Combine(app, "nginx/conf/nginx.conf");
            File.WriteAllText(conf, File.ReadAllText(conf).Replace("listen " + NginxConfig.NginxPort + ";", "listen 127.0.0.1:" + port + ";"));
            var url = "http://127.0.0.1:" + port + "/T1/UploadFiles/a.txt";

            var cwd = Directory.GetCurrentDirectory();
            Directory.SetCurrentDirectory(app);
            try
            {
                K12SoftwareEnvironmentSetHelper.EnvironmentSet();
                Directory.CreateDirectory(Path.Combine(NginxConfig.BasicFileFolder, "T1", "UploadFiles"));
                File.WriteAllText(Path.Combine(NginxConfig.BasicFileFolder, "T1", "UploadFiles", "a.txt"), "lesson");
                // As Program.BootNginx starts it.
                ProcessHelper.KillNgix();
                var startInfo = new ProcessStartInfo("nginx.exe") { WindowStyle = ProcessWindowStyle.Hidden, WorkingDirectory = NginxConfig.NginxExeFileFloder };
                new Process { StartInfo = startInfo }.Start();

                var deadline = DateTime.Now.AddSeconds(10);
                while (Get(url) != HttpStatusCode.OK && DateTime.Now < deadline) Thread.Sleep(200);
                Assert.Equal(HttpStatusCode.OK, Get(url));
                Assert.Equal("lesson", new WebClient { Proxy = null }.DownloadString(url));

                ProcessHelper.KillNgix();
                deadline = DateTime.Now.AddSeconds(5);
                while (Get(url) != null && DateTime.Now < deadline) Thread.Sleep(200);
                Assert.Null(Get(url));
            }
            finally
            {
                ProcessHelper.KillNgix();
                Directory.SetCurrentDirectory(cwd);
                Directory.Delete(app, true);
            }
        }
    }
}
