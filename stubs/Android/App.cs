// Stand-in for Mono.Android (part of the RestaurantBiz device stand-in): activities, dialogs, contexts,
// intents, shared preferences and the Android.OS basics, doing plainly what Android does for these calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Views;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
    }

    public class Application : Context
    {
        public static Context Context { get; internal set; }
    }

    public class Activity : Context
    {
        View content;
        public bool IsFinishing { get; private set; }
        public Window Window { get; } = new Window();
        public LayoutInflater LayoutInflater => LayoutInflater.From(this);

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual void OnBackPressed() => Finish();

        public void SetContentView(int layoutResID) => content = LayoutInflater.Inflate(layoutResID, null);
        public T FindViewById<T>(int id) where T : View => (T)content?.FindViewById(id);
        public void RunOnUiThread(Action action) { if (Ui.OnUiThread) action(); else Ui.Post(action); }
        public void Finish() { if (!IsFinishing) { IsFinishing = true; Ui.Finish(this); } }

        internal View Content => content;
        internal void Create() => OnCreate(null);
    }

    public class Dialog : Java.Lang.Object
    {
        internal Context Owner;
        internal string Title, Message;
        internal View View;
        internal bool Cancelable = true;
        public Dialog(Context context) { Owner = context; }
        public bool IsShowing { get; private set; }

        public virtual void Show()
        {
            Ui.CheckLooper("create a dialog");
            if (IsShowing) return;
            IsShowing = true;
            if (this is ProgressDialog) System.Threading.Interlocked.Increment(ref Ui.Progress);
            Ui.Dialogs.Add(this);
        }

        public void Dismiss() { Ui.Dialogs.Remove(this); Forget(); }
        public void Cancel() => Dismiss();

        internal bool Forget()
        {
            if (!IsShowing) return false;
            IsShowing = false;
            if (this is ProgressDialog) System.Threading.Interlocked.Decrement(ref Ui.Progress);
            return true;
        }
    }

    public class AlertDialog : Dialog
    {
        internal readonly List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>> Buttons = new List<KeyValuePair<string, EventHandler<DialogClickEventArgs>>>();
        protected AlertDialog(Context context) : base(context) { }

        internal void Press(int index)
        {
            Buttons[index].Value?.Invoke(this, new DialogClickEventArgs());
            Dismiss();
        }

        public class Builder : Java.Lang.Object
        {
            readonly Context context;
            string title, message;
            View view;
            readonly List<(string, EventHandler<DialogClickEventArgs>, int)> buttons = new List<(string, EventHandler<DialogClickEventArgs>, int)>();
            public Builder(Context context) { this.context = context; }
            public Builder SetTitle(string title) { this.title = title; return this; }
            public Builder SetMessage(string message) { this.message = message; return this; }
            public Builder SetView(View view) { this.view = view; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(text, handler, -1);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(text, handler, -2);
            Builder Button(string text, EventHandler<DialogClickEventArgs> handler, int which)
            {
                buttons.RemoveAll(b => b.Item3 == which);
                buttons.Add((text, handler, which));
                return this;
            }

            public AlertDialog Create()
            {
                var d = new AlertDialog(context) { Title = title, Message = message, View = view };
                foreach (var b in buttons.OrderBy(b => b.Item3 == -1 ? 2 : b.Item3 == -2 ? 1 : 0))
                    d.Buttons.Add(new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(b.Item1, b.Item2));
                return d;
            }

            public AlertDialog Show() { var d = Create(); d.Show(); return d; }
        }
    }

    public enum ProgressDialogStyle { Spinner = 0 }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
        public bool Indeterminate { get; set; }
        public void SetProgressStyle(ProgressDialogStyle style) { }

        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate = false, bool cancelable = false)
        {
            var d = new ProgressDialog(context) { Title = title, Message = message, Indeterminate = indeterminate, Cancelable = cancelable };
            d.Show();
            return d;
        }
    }
}

namespace Android.Content
{
    public abstract class Context : Java.Lang.Object
    {
        public const string TelephonyService = "phone", PrintService = "print";

        /// <summary>
        /// Each call builds a new manager, and any name other than these two gives null in this
        /// stub. Android instead returns its one shared manager for every service name it knows.
        /// </summary>
        public virtual Java.Lang.Object GetSystemService(string name) => name switch
        {
            TelephonyService => new Android.Telephony.TelephonyManager(),
            PrintService => new Android.Print.PrintManager(),
            _ => null,
        };

        public virtual void StartActivity(Intent intent) => Ui.StartActivity(intent);
        /// <summary>
        /// Every permission reports Granted in this stub. Android returns Denied for a dangerous
        /// permission until the user has granted it.
        /// </summary>
        public virtual Permission CheckSelfPermission(string permission) => Permission.Granted;
    }

    public class Intent : Java.Lang.Object
    {
        internal readonly Type Type;
        public Intent(Context packageContext, Type type) { Type = type; }
    }

    public class DialogClickEventArgs : EventArgs { }

    public interface ISharedPreferences
    {
        string GetString(string key, string defValue);
        ISharedPreferencesEditor Edit();
    }

    public interface ISharedPreferencesEditor
    {
        ISharedPreferencesEditor PutString(string key, string value);
        bool Commit();
    }

    /// <summary>Preferences kept as Android keeps them: DATA/shared_prefs/NAME.xml, read and written through the file.</summary>
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly object gate = new object();
        readonly string file;
        internal SharedPreferences(string name) { file = Path.Combine(Ui.DataDir, "shared_prefs", name + ".xml"); }

        /// <summary>
        /// Each read reloads the XML file, where Android keeps the map in memory after the first
        /// load.
        /// </summary>
        Dictionary<string, (string Type, string Value)> Load()
        {
            lock (gate)
                return File.Exists(file)
                    ? XDocument.Load(file).Root.Elements().ToDictionary(e => (string)e.Attribute("name"), e => (e.Name.LocalName, (string)e.Attribute("value") ?? e.Value))
                    : new Dictionary<string, (string, string)>();
        }

        string Get(string key) => Load().TryGetValue(key, out var v) ? v.Value : null;
        public string GetString(string key, string defValue) => Get(key) ?? defValue;
        public ISharedPreferencesEditor Edit() => new Editor(this);

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences prefs;
            readonly List<Action<Dictionary<string, (string, string)>>> edits = new List<Action<Dictionary<string, (string, string)>>>();
            internal Editor(SharedPreferences prefs) { this.prefs = prefs; }
            ISharedPreferencesEditor Edit(Action<Dictionary<string, (string, string)>> edit) { edits.Add(edit); return this; }
            public ISharedPreferencesEditor PutString(string key, string value) => Edit(m => { if (value == null) m.Remove(key); else m[key] = ("string", value); });

            public bool Commit()
            {
                lock (gate)
                {
                    var map = prefs.Load();
                    foreach (var edit in edits) edit(map);
                    edits.Clear();
                    Directory.CreateDirectory(Path.GetDirectoryName(prefs.file));
                    new XDocument(new XElement("map", map.Select(p => p.Value.Item1 == "string"
                        ? new XElement("string", new XAttribute("name", p.Key), p.Value.Item2)
                        : new XElement(p.Value.Item1, new XAttribute("name", p.Key), new XAttribute("value", p.Value.Item2))))).Save(prefs.file);
                    return true;
                }
            }
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Granted = 0, Denied = -1 }
}

namespace Android.Preferences
{
    public static class PreferenceManager
    {
        /// <summary>
        /// The file name comes from the app's assembly name here, where Android builds it from the
        /// package name. Both add _preferences.
        /// </summary>
        public static ISharedPreferences GetDefaultSharedPreferences(Context context) =>
            new SharedPreferences((Ui.App?.GetName().Name ?? "app") + "_preferences");
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }

    public enum BuildVersionCodes { Kitkat = 19, Lollipop = 21, LollipopMr1 = 22, P = 28 }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// Always reports API 28 in this stub, where Android reports the running device's
            /// level.
            /// </summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.P;
        }
    }

    public class CancellationSignal : Java.Lang.Object { }

    public class ParcelFileDescriptor : Java.Lang.Object
    {
        internal ParcelFileDescriptor(string path) { FileDescriptor = new Java.IO.FileDescriptor(path); }
        public Java.IO.FileDescriptor FileDescriptor { get; }
    }
}
