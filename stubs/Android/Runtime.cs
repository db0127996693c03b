// Stand-in for Mono.Android (part of the RestaurantBiz device stand-in): Java.Lang.Object, JavaSystem,
// OutputStreamInvoker, and the device's main thread: its message queue, activities, dialogs and resources.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Views;

namespace Java.Lang
{
    public class Object : IDisposable
    {
        /// <summary>
        /// Dispose does nothing here. In Xamarin.Android it releases the object's Java peer.
        /// </summary>
        public void Dispose() { }
    }

    internal sealed class Boxed : Object
    {
        readonly object value;
        internal Boxed(object value) { this.value = value; }
        public override string ToString() => value?.ToString();
    }

    public static class JavaSystem
    {
        /// <summary>
        /// The status is ignored and the process keeps running, since only the device's app state
        /// is cleared. Java's System.exit ends the process.
        /// </summary>
        public static void Exit(int status) => Android.Runtime.Ui.Exit();
    }
}

namespace Android.Runtime
{
    public class OutputStreamInvoker : Stream
    {
        public Java.IO.OutputStream BaseOutputStream { get; }
        public OutputStreamInvoker(Java.IO.OutputStream stream) { BaseOutputStream = stream; }
        public override void Write(byte[] buffer, int offset, int count) => BaseOutputStream.Write(buffer, offset, count);
        public override void Flush() => BaseOutputStream.Flush();
        public override bool CanRead => false;
        public override bool CanSeek => false;
        public override bool CanWrite => true;
        public override long Length => throw new NotSupportedException();
        public override long Position { get => throw new NotSupportedException(); set => throw new NotSupportedException(); }
        public override int Read(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
        public override void SetLength(long value) => throw new NotSupportedException();
    }

    /// <summary>Posts to the main thread's queue and counts the async-void operations running on it.</summary>
    internal sealed class UiContext : SynchronizationContext
    {
        public override void Post(SendOrPostCallback d, object state) => Ui.Post(() => d(state));
        public override void OperationStarted() => Interlocked.Increment(ref Ui.Operations);
        public override void OperationCompleted() => Interlocked.Decrement(ref Ui.Operations);
    }

    /// <summary>The device: one main thread with its queue, the activity stack, open dialogs, messages and resources.</summary>
    internal static class Ui
    {
        static BlockingCollection<Action> queue;
        static Thread thread;
        internal static int Pending, Operations, Progress;
        internal static volatile bool Exited;
        internal static Assembly App;
        internal static string DataDir, LayoutDir;
        internal static readonly List<Activity> Activities = new List<Activity>();
        internal static readonly List<Dialog> Dialogs = new List<Dialog>();
        static readonly List<string> messages = new List<string>();
        static Dictionary<int, string> layouts = new Dictionary<int, string>(), idNames = new Dictionary<int, string>();
        static Dictionary<string, int> ids = new Dictionary<string, int>();

        internal static void Start(Assembly app, string dataDir)
        {
            queue?.CompleteAdding();
            App = app; DataDir = dataDir; Exited = false; Pending = Operations = Progress = 0;
            Activities.Clear(); Dialogs.Clear(); lock (messages) messages.Clear();
            layouts = Constants(app, "Layout"); idNames = Constants(app, "Id");
            ids = idNames.GroupBy(p => p.Value).ToDictionary(g => g.Key, g => g.First().Key);
            LayoutDir = new[] { Path.GetDirectoryName(app.Location), AppContext.BaseDirectory }
                .Select(d => Path.Combine(d ?? "", "Resources", "layout")).FirstOrDefault(Directory.Exists) ?? Path.Combine(AppContext.BaseDirectory, "Resources", "layout");
            Application.Context = new Application();
            var q = queue = new BlockingCollection<Action>();
            thread = new Thread(() => Loop(q)) { IsBackground = true, Name = "main" };
            thread.Start();
        }

        static Dictionary<int, string> Constants(Assembly app, string kind) =>
            app.GetTypes().Where(t => t.Name == "Resource" && t.GetNestedType(kind) != null).Take(1)
               .SelectMany(t => t.GetNestedType(kind).GetFields(BindingFlags.Public | BindingFlags.Static))
               .Where(f => f.FieldType == typeof(int)).GroupBy(f => (int)f.GetValue(null)).ToDictionary(g => g.Key, g => g.First().Name);

        static void Loop(BlockingCollection<Action> q)
        {
            SynchronizationContext.SetSynchronizationContext(new UiContext());
            foreach (var action in q.GetConsumingEnumerable())
            {
                try { if (!Exited) action(); }
                catch (Exception e) { Crash(e); }
                finally { Interlocked.Decrement(ref Pending); }
            }
        }

        internal static bool OnUiThread => Thread.CurrentThread == thread;
        internal static bool Idle => Volatile.Read(ref Pending) == 0 && Volatile.Read(ref Operations) == 0 && Volatile.Read(ref Progress) == 0;
        internal static bool Ended => Exited || Activities.Count == 0;

        internal static void Post(Action action)
        {
            var q = queue;
            Interlocked.Increment(ref Pending);
            try { q.Add(action); } catch (InvalidOperationException) { Interlocked.Decrement(ref Pending); }
        }

        /// <summary>An exception the app did not catch on the main thread: Android stops the app.</summary>
        internal static void Crash(Exception e)
        {
            if (e is TargetInvocationException t && t.InnerException != null) e = t.InnerException;
            var at = e.StackTrace?.Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.Length > 0);
            Message("error: the app crashed: " + e.GetType().Name + ": " + e.Message + (at != null ? " (" + at + ")" : ""));
            Exit();
        }

        internal static void Exit() { Exited = true; Activities.Clear(); Dialogs.Clear(); Progress = 0; }

        internal static void Message(string line) { lock (messages) messages.Add(line); }
        internal static List<string> TakeMessages() { lock (messages) { var m = messages.ToList(); messages.Clear(); return m; } }

        internal static void CheckLooper(string what)
        {
            if (!OnUiThread) throw new InvalidOperationException("Can't " + what + " on a thread that has not called Looper.prepare()");
        }

        internal static void StartActivity(Intent intent) => Post(() =>
        {
            var activity = (Activity)Activator.CreateInstance(intent.Type);
            Activities.Add(activity);
            activity.Create();
        });

        internal static void Finish(Activity activity)
        {
            Activities.Remove(activity);
            Dialogs.RemoveAll(d => d.Owner == activity && d.Forget());
        }

        internal static string IdName(int id) => idNames.TryGetValue(id, out var n) ? n : null;
        internal static int IdOf(string name) => ids.TryGetValue(name, out var id) ? id : -1;

        internal static string LayoutFile(int layout)
        {
            if (!layouts.TryGetValue(layout, out var name)) throw new ArgumentException("Resource ID #0x" + layout.ToString("x") + " is not a layout");
            return Path.Combine(LayoutDir, name + ".axml");
        }

        internal static string NewFile(string folder, string name, string ext)
        {
            var dir = Directory.CreateDirectory(Path.Combine(DataDir, folder)).FullName;
            name = string.Concat(name.Select(c => char.IsLetterOrDigit(c) || c == '-' || c == '_' ? c : '_'));
            for (int n = 1; ; n++)
            {
                var file = Path.Combine(dir, name + "-" + n + ext);
                if (!File.Exists(file)) { File.WriteAllBytes(file, new byte[0]); return file; }
            }
        }

        internal static void Printed(string file, IEnumerable<string> lines)
        {
            Message("printed: " + Path.GetFileName(file));
            foreach (var line in lines) Message("printed: " + line);
        }

        internal static IEnumerable<string> TextLines(byte[] data) =>
            System.Text.Encoding.UTF8.GetString(data).Replace("\r", "").TrimEnd('\n').Split('\n')
                  .Select(l => new string(l.Where(c => c >= ' ' || c == '\t').ToArray()));
    }
}
