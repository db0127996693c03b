using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using AndroidHost;
using SqlServerStandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RestaurantBiz.Tests
{
    // Each test starts the SQL Server stand-in with its sample data and the app on a wiped device.
    public abstract class AppTest : IDisposable
    {
        /// <summary>
        /// The device folder is one per process and is reused by every test, so the constructor
        /// deletes it first; Restart starts the app again on the same path so that it finds what
        /// the last run saved.
        /// </summary>
        static readonly string deviceDir = Path.Combine(Path.GetTempPath(), "restaurantbiz-device-" + Environment.ProcessId);
        /// <summary>
        /// The Guid makes the SQL folder unique to each test instance, and Dispose deletes it.
        /// </summary>
        readonly string sqlDir = Path.Combine(Path.GetTempPath(), "restaurantbiz-sql-" + Guid.NewGuid().ToString("N"));
        protected readonly SqlServerStub server;
        protected Device device;

        protected AppTest()
        {
            if (Directory.Exists(deviceDir))
                Directory.Delete(deviceDir, true);
            string data = Path.Combine(AppContext.BaseDirectory, "data");
            // Port 0 is passed and ServerName later reads server.Port, so tests use whatever port
            // the stub reports.
            server = new SqlServerStub(sqlDir, 0, new Dictionary<string, string>
            {
                ["RALNEZOStartup"] = Path.Combine(data, "startup.sql"),
                ["DEMO1"] = Path.Combine(data, "demo.sql")
            });
            device = Device.Start(deviceDir);
            // Static fields outlive a test, so this flag is set back to false before each one.
            KOT.variables.mchangeClient = false;
        }

        /// <summary>
        /// The host,port form is typed into txtServerName and also used in Rows' connection string.
        /// </summary>
        protected string ServerName => "127.0.0.1," + server.Port;

        // Runs the device commands and returns the screen after the last one.
        protected string Do(params string[] commands)
        {
            // With no commands given, Do returns the empty string.
            string screen = "";
            foreach (var command in commands)
            {
                screen = device.Run(command);
                Assert.DoesNotContain("error:", screen);
            }
            return screen;
        }

        /// <summary>
        /// Only the device is restarted; the server and deviceDir stay as they are.
        /// </summary>
        protected void Restart() => device = Device.Start(deviceDir);

        /// <summary>
        /// Picks the first company the search lists, which JobTests shows is Demo Restaurant, then
        /// closes the picker and configures.
        /// </summary>
        protected string Configure() => Do("type txtServerName " + ServerName, "type txtClientID C100", "tap imgSearch",
            "row recyclelist 0 idRadio", "tap btnCancel", "tap btnconfigure");

        protected string Login(string user = "admin", string password = "admin") =>
            Do("type txtUserName " + user, "type txtPassword " + password, "tap btnLogin");

        protected string Start() { Configure(); return Login(); }

        protected string SetPrintType(int type) => Do("tap btnSettings", "pick spinnerPrintType " + type, "button Save");

        // The rows of a query on the company database, each as its columns joined by '|'.
        protected List<string> Rows(string sql)
        {
            var rows = new List<string>();
            // Tests also send their updates and inserts through Rows; these read no rows and give
            // an empty list.
            using (var con = new SqlConnection("Data Source=" + ServerName + ";Initial Catalog=DEMO1;User ID=sa;Password=x"))
            {
                con.Open();
                using (var reader = new SqlCommand(sql, con).ExecuteReader())
                    while (reader.Read())
                    {
                        var values = new object[reader.FieldCount];
                        reader.GetValues(values);
                        // Columns are joined in select order; a null column becomes an empty
                        // string, since DBNull prints as "".
                        rows.Add(string.Join("|", values));
                    }
            }
            return rows;
        }

        protected int Local(string sql)
        {
            // Returns the first column of the first row as an int, which is how the tests read
            // counts.
            using (var db = new SQLite.SQLiteConnection(KOT.sqldata.dbPath))
                return db.ExecuteScalar<int>(sql);
        }

        public void Dispose()
        {
            // The server is disposed before its data folder is deleted; deviceDir is left for the
            // next constructor to wipe.
            server.Dispose();
            Directory.Delete(sqlDir, true);
        }
    }
}
