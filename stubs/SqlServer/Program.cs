// Stand-in for the restaurant's back-office SQL Server (part of the RestaurantBiz test setup):
// the command line: dotnet run --project stubs/SqlServer -- [--data DIR] [--port N] [--load DB=FILE]...
using System;
using System.Collections.Generic;
using System.Threading;

namespace SqlServerStandIn
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = "./sql-data";
            int port = 1433;
            var loads = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (args.Length % 2 != 0) return Usage();
            for (int i = 0; i < args.Length; i += 2)
            {
                string value = args[i + 1];
                int eq = value.IndexOf('=');
                if (args[i] == "--data") data = value;
                else if (args[i] == "--port" && int.TryParse(value, out int n)) port = n;
                else if (args[i] == "--load" && eq > 0) loads[value.Substring(0, eq)] = value.Substring(eq + 1);
                else return Usage();
            }
            using (var server = new SqlServerStub(data, port, loads))
            {
                Console.WriteLine($"SQL Server stand-in listening on 127.0.0.1,{server.Port}");
                Thread.Sleep(Timeout.Infinite);
            }
            return 0;
        }

        static int Usage()
        {
            Console.Error.WriteLine("usage: SqlServer [--data DIR] [--port N] [--load DB=FILE]...");
            return 2;
        }
    }
}
