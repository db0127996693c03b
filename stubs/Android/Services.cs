// Stand-in for Mono.Android, the Android support libraries and Plugin.DeviceInfo (part of the RestaurantBiz
// device stand-in): device services (telephony, Bluetooth printer, permissions, device info) and framework ids.
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Android.App;
using Android.Runtime;

namespace Android
{
    public sealed class Manifest
    {
        public static class Permission
        {
            public const string ReadPhoneState = "android.permission.READ_PHONE_STATE";
        }
    }

    public sealed class Resource
    {
        public sealed class Layout
        {
            public const int SimpleDropDownItem1Line = 17367050;
        }
    }
}

namespace Android.Telephony
{
    public class TelephonyManager : Java.Lang.Object
    {
        internal TelephonyManager() { }
        /// <summary>
        /// Always an empty string in this stub, whatever the SIM holds.
        /// </summary>
        public string Line1Number => "";
    }
}

namespace Android.Support.V4.App
{
    public static class ActivityCompat
    {
        /// <summary>
        /// Does nothing here: no prompt appears and no result callback reaches the activity, unlike
        /// Android.
        /// </summary>
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode) { }
    }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat { }
}

namespace Android.Bluetooth
{
    /// <summary>The phone has Bluetooth on and one paired printer.</summary>
    public sealed class BluetoothAdapter : Java.Lang.Object
    {
        BluetoothAdapter() { }
        public static BluetoothAdapter DefaultAdapter { get; } = new BluetoothAdapter();
        public ICollection<BluetoothDevice> BondedDevices => new List<BluetoothDevice> { new BluetoothDevice() };
    }

    public sealed class BluetoothDevice : Java.Lang.Object
    {
        internal BluetoothDevice() { }
        public BluetoothSocket CreateRfcommSocketToServiceRecord(Java.Util.UUID uuid) => new BluetoothSocket();
    }

    /// <summary>The printer's socket: what it is sent is appended to DATA/prints/bluetooth-printer.txt.</summary>
    public sealed class BluetoothSocket : Java.Lang.Object
    {
        PrinterStream stream;
        internal BluetoothSocket() { }
        public void Connect() { if (stream == null) stream = new PrinterStream(); }
        public Task ConnectAsync() => Task.Run(Connect);
        public Stream OutputStream => stream ?? throw new IOException("socket not connected");

        public void Close()
        {
            if (stream == null) return;
            var sent = stream.ToArray();
            stream = null;
            if (sent.Length > 0) Ui.Printed(PrinterStream.File, Ui.TextLines(sent));
        }

        sealed class PrinterStream : MemoryStream
        {
            internal static string File => Path.Combine(Ui.DataDir, "prints", "bluetooth-printer.txt");
            void Print(ReadOnlySpan<byte> data)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(File));
                using var f = new FileStream(File, FileMode.Append, FileAccess.Write);
                f.Write(data);
            }
            public override void Write(byte[] buffer, int offset, int count) { base.Write(buffer, offset, count); Print(buffer.AsSpan(offset, count)); }
        }
    }
}

namespace Java.Util
{
    public sealed class UUID : Java.Lang.Object
    {
        UUID() { }
        /// <summary>
        /// Only checks that the string parses as a GUID, and the value is not kept. A bad string
        /// throws FormatException rather than Java's IllegalArgumentException.
        /// </summary>
        public static UUID FromString(string name) { Guid.Parse(name); return new UUID(); }
    }
}

namespace Plugin.DeviceInfo
{
    public interface IDeviceInfo
    {
        string Id { get; }
        string DeviceName { get; }
    }

    /// <summary>This machine: its machine id (or a hash of its name) and its name.</summary>
    public static class CrossDeviceInfo
    {
        public static IDeviceInfo Current { get; } = new Info();

        sealed class Info : IDeviceInfo
        {
            public string Id => File.Exists("/etc/machine-id") ? File.ReadAllText("/etc/machine-id").Trim()
                : BitConverter.ToString(System.Security.Cryptography.SHA256.HashData(System.Text.Encoding.UTF8.GetBytes(Environment.MachineName)), 0, 8).Replace("-", "").ToLowerInvariant();
            public string DeviceName => Environment.MachineName;
        }
    }
}

// Namespaces the app only imports: one small type each.
namespace Android.Media { public class AudioManager : Java.Lang.Object { } }
namespace Android.Util { public static class Log { } }
namespace Android.Views.InputMethods { public class InputMethodManager : Java.Lang.Object { } }
namespace Android.Net.Wifi { public class WifiManager : Java.Lang.Object { } }
