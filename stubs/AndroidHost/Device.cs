// The device (part of the RestaurantBiz device stand-in for Android): starts the app's launcher activity on the
// Mono.Android stand-in, relays a user's commands to it and prints the screen. Used by Program and by the tests.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace AndroidHost
{
    public sealed class Device
    {
        public string DataDir { get; }
        public string PrintsDir => Path.Combine(DataDir, "prints");
        /// <summary>How long a command may keep the app busy before the screen is printed anyway.</summary>
        public TimeSpan Timeout { get; } = TimeSpan.FromSeconds(30);
        /// <summary>True once the app has ended (no activity left, JavaSystem.Exit, or a crash).</summary>
        public bool Ended => Ui.Ended;

        Device(string dataDir) { DataDir = dataDir; }

        /// <summary>
        /// Starts the app (the assembly holding an [Activity(MainLauncher = true)] activity, found beside this program)
        /// with dataDir as its data folder, and waits until its launch is done. One device runs at a time;
        /// the app's own static fields (e.g. KOT.sqldata.dbPath) keep the data folder of the first start in this process.
        /// </summary>
        public static Device Start(string dataDir)
        {
            dataDir = Path.GetFullPath(dataDir);
            Directory.CreateDirectory(Path.Combine(dataDir, "prints"));
            Environment.SetEnvironmentVariable("HOME", dataDir);
            Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", dataDir);
            var app = FindApp() ?? throw new InvalidOperationException("no assembly with an [Activity(MainLauncher = true)] activity beside " + AppContext.BaseDirectory);
            var launcher = Types(app).First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            Ui.Start(app, dataDir);
            Ui.StartActivity(new Intent(Application.Context, launcher));
            var device = new Device(dataDir);
            device.WaitIdle();
            return device;
        }

        static Type[] Types(Assembly a)
        {
            try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
        }

        static Assembly FindApp()
        {
            bool isApp(Assembly a) => Types(a).Any(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var loaded = AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(a => !a.IsDynamic && isApp(a));
            if (loaded != null) return loaded;
            foreach (var file in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                try
                {
                    using (var pe = new PEReader(File.OpenRead(file)))
                    {
                        if (!pe.HasMetadata) continue;
                        var md = pe.GetMetadataReader();
                        if (!md.IsAssembly || !md.AssemblyReferences.Any(r => md.GetString(md.GetAssemblyReference(r).Name) == "Mono.Android")) continue;
                    }
                    var a = Assembly.Load(AssemblyName.GetAssemblyName(file));
                    if (isApp(a)) return a;
                }
                catch (BadImageFormatException) { }
            }
            return null;
        }

        /// <summary>Runs one command (type, tap, row, tab, pick, button, back, screen) and returns the screen after it.</summary>
        public string Run(string command)
        {
            if (Ended) return Screen(false);
            command = command.Trim();
            string verb = command.Split(' ')[0], rest = command.Length > verb.Length ? command.Substring(verb.Length + 1) : "";
            string error = null;
            using (var done = new ManualResetEventSlim())
            {
                Ui.Post(() =>
                {
                    try { error = Execute(verb, rest); }
                    catch (Exception e) { Ui.Crash(e); }
                    finally { done.Set(); }
                });
                if (!done.Wait(Timeout)) return "error: the app is not responding";
            }
            if (error != null) return "error: " + error;
            return Screen(!WaitIdle());
        }

        /// <summary>Waits until the posted work is run, no async-void operation is pending and no progress dialog shows.</summary>
        bool WaitIdle()
        {
            var until = DateTime.UtcNow + Timeout;
            while (DateTime.UtcNow < until)
            {
                if (Ui.Exited) return true;
                if (Ui.Idle) { Thread.Sleep(20); if (Ui.Idle) return true; }
                else Thread.Sleep(5);
            }
            return false;
        }

        string Screen(bool busy)
        {
            var sb = new StringBuilder();
            if (!Ended)
            {
                using var done = new ManualResetEventSlim();
                Ui.Post(() => { try { Render(sb); } finally { done.Set(); } });
                if (!done.Wait(TimeSpan.FromSeconds(5))) sb.AppendLine("error: the app is not responding");
            }
            if (busy) Ui.Message("error: the app is still busy after " + Timeout.TotalSeconds + " s");
            foreach (var m in Ui.TakeMessages()) sb.AppendLine(m);
            if (Ended) sb.AppendLine("app ended");
            return sb.ToString().TrimEnd('\n');
        }

        static void Render(StringBuilder sb)
        {
            var activity = Ui.Activities.Last();
            sb.AppendLine(activity.GetType().Name);
            Tree(sb, activity.Content, 1);
            foreach (var d in Ui.Dialogs)
            {
                sb.AppendLine(string.IsNullOrEmpty(d.Title) ? "dialog" : "dialog: " + d.Title);
                if (!string.IsNullOrEmpty(d.Message)) sb.AppendLine("  message: " + d.Message);
                Tree(sb, d.View, 1);
                if (d is AlertDialog a && a.Buttons.Count > 0) sb.AppendLine("  buttons: " + string.Join(" ", a.Buttons.Select(b => "[" + b.Key + "]")));
            }
        }

        static void Tree(StringBuilder sb, View view, int depth)
        {
            if (view == null || view.Visibility != ViewStates.Visible) return;
            var name = Ui.IdName(view.Id);
            if (name != null) sb.Append(' ', depth++ * 2).Append(name).AppendLine(Describe(view).Replace('\n', ' '));
            if (view is RecyclerView list)
                for (int i = 0; list.FindViewHolderForAdapterPosition(i) is RecyclerView.ViewHolder row; i++)
                {
                    sb.Append(' ', depth * 2).Append('#').Append(i).AppendLine();
                    Tree(sb, row.ItemView, depth + 1);
                }
            else
                foreach (var child in view.Children) Tree(sb, child, depth);
        }

        static string Describe(View view) => view switch
        {
            CompoundButton c => (c.Checked ? " [x]" : " [ ]") + (c.Text.Length > 0 ? " " + c.Text : ""),
            EditText e => " [" + e.Text + "]",
            TextView t => t.Text.Length > 0 ? " " + t.Text : "",
            Spinner s => s.SelectedItem != null ? " " + s.SelectedItem : "",
            TabLayout tabs => " " + string.Join(" | ", tabs.Tabs.Select((t, i) => (i == tabs.SelectedTabPosition ? "*" : "") + t.Text)),
            _ => "",
        };

        /// <summary>Runs a command on the main thread; returns an error or null.</summary>
        static string Execute(string verb, string rest)
        {
            var args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (verb)
            {
                case "type": case "tap": case "row": case "tab": case "pick": break;
                case "screen": return null;
                case "back":
                    var top = Ui.Dialogs.LastOrDefault();
                    if (top == null) Ui.Activities.Last().OnBackPressed();
                    else if (top.Cancelable) top.Cancel();
                    return null;
                case "button":
                    if (!(Ui.Dialogs.LastOrDefault() is AlertDialog dialog)) return "no dialog is open";
                    var index = dialog.Buttons.FindIndex(b => b.Key == rest);
                    if (index < 0) index = dialog.Buttons.FindIndex(b => string.Equals(b.Key, rest, StringComparison.OrdinalIgnoreCase));
                    if (index < 0) return "the dialog has no button " + rest;
                    dialog.Press(index);
                    return null;
                default:
                    return "unknown command " + verb + " (type, tap, row, tab, pick, button, back, screen)";
            }
            if (args.Length == 0) return verb + ": which view?";
            var error = Find(args[0], out var view);
            if (error != null) return error;
            int n = 0;
            if ((verb == "row" || verb == "tab" || verb == "pick") && (args.Length < 2 || !int.TryParse(args[1], out n))) return verb + " " + args[0] + ": which number?";
            switch (verb)
            {
                case "type":
                    if (!(view is EditText edit)) return args[0] + " is not a text field";
                    rest = rest.TrimStart();
                    edit.Text = rest.Length > args[0].Length ? rest.Substring(args[0].Length + 1) : "";
                    return null;
                case "row":
                    if (!(view is RecyclerView list)) return args[0] + " is not a list";
                    var row = list.FindViewHolderForAdapterPosition(n)?.ItemView;
                    if (row == null) return args[0] + " has no row " + n;
                    if (args.Length < 3) return Tap(row, args[0] + " #" + n);
                    int id = Ui.IdOf(args[2]);
                    var target = id == -1 ? null : row.Descendants().Where(v => v.Id == id).OrderBy(v => v.IsShown ? 0 : 1).FirstOrDefault();
                    return target == null ? "row " + n + " of " + args[0] + " has no " + args[2] : Tap(target, args[2]);
                case "tab":
                    if (!(view is TabLayout tabs)) return args[0] + " is not a tab layout";
                    if (n < 0 || n >= tabs.TabCount) return args[0] + " has no tab " + n;
                    tabs.Select(n);
                    return null;
                case "pick":
                    if (!(view is Spinner spinner)) return args[0] + " is not a spinner";
                    if (spinner.Adapter == null || n < 0 || n >= spinner.Adapter.Count) return args[0] + " has no item " + n;
                    spinner.SetSelection(n);
                    return null;
                default:
                    return Tap(view, args[0]);
            }
        }

        static string Tap(View view, string name)
        {
            if (!view.IsShown) return name + " is not visible";
            view.PerformClick();
            return null;
        }

        /// <summary>The view with that Resource.Id name: in the topmost dialog first, then in the activity; a visible one first.</summary>
        static string Find(string name, out View view)
        {
            view = null;
            int id = Ui.IdOf(name);
            if (id == -1) return "no view id " + name;
            var roots = new[] { Ui.Dialogs.LastOrDefault()?.View, Ui.Activities.Last().Content }.Where(r => r != null);
            var found = roots.SelectMany(r => r.Descendants()).Where(v => v.Id == id).ToList();
            view = found.FirstOrDefault(v => v.IsShown) ?? found.FirstOrDefault();
            return view == null ? "no view " + name + " on the screen" : null;
        }
    }
}
