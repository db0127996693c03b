// The device's console (part of the RestaurantBiz device stand-in for Android):
//   dotnet run --project stubs/AndroidHost -- [--data DIR]
// starts the app with DIR (default ./device-data) as its data folder, reads one command a line from standard input
// (type ID TEXT, tap ID, row LIST N [ID], tab ID N, pick ID N, button TEXT, back, screen) and prints the screen after each.
using System;

namespace AndroidHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = "device-data";
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else { Console.Error.WriteLine("usage: AndroidHost [--data DIR]"); return 2; }
            }
            var device = Device.Start(data);
            Console.WriteLine(device.Run("screen"));
            string line;
            while (!device.Ended && (line = Console.ReadLine()) != null)
            {
                if (line.Trim().Length == 0) continue;
                Console.WriteLine();
                Console.WriteLine(device.Run(line));
            }
            return 0;
        }
    }
}
