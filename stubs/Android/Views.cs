// Stand-in for Mono.Android (part of the RestaurantBiz device stand-in): views, view groups and the layout
// inflater that builds them from the app's Resources/layout/*.axml, plus Android.Text and Android.Graphics.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Runtime;

namespace Android.Views
{
    public enum ViewStates { Visible = 0, Gone = 8 }

    [Flags]
    public enum SoftInput { StateHidden = 2 }

    public class Window : Java.Lang.Object
    {
        public void SetSoftInputMode(SoftInput mode) { }
    }

    public class View : Java.Lang.Object
    {
        public interface IOnClickListener { }

        public View(Context context) { Context = context; }
        public Context Context { get; }
        public int Id { get; set; } = -1;
        public ViewStates Visibility { get; set; }
        public bool Focusable { get; set; } = true;
        public ViewGroup Parent { get; internal set; }
        public event EventHandler Click;
        /// <summary>
        /// Handlers added to LongClick are dropped in this stub, so they never run.
        /// </summary>
        public event EventHandler LongClick { add { } remove { } }

        public bool IsShown => Visibility == ViewStates.Visible && (Parent == null || Parent.IsShown);
        public void SetBackgroundColor(Color color) { }
        public virtual bool PerformClick() { Click?.Invoke(this, EventArgs.Empty); return Click != null; }
        public View FindViewById(int id) => Descendants().FirstOrDefault(v => v.Id == id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

        /// <summary>Draws the visible text of this view tree, one line per text.</summary>
        public void Draw(Canvas canvas) { if (Visibility == ViewStates.Visible) DrawText(canvas.Lines); }
        internal virtual void DrawText(List<string> lines) { foreach (var c in Children) c.Draw(lines); }
        void Draw(List<string> lines) { if (Visibility == ViewStates.Visible) DrawText(lines); }

        internal virtual IEnumerable<View> Children => Enumerable.Empty<View>();
        internal IEnumerable<View> Descendants() => new[] { this }.Concat(Children.SelectMany(c => c.Descendants()));

        /// <summary>Takes the attributes of its layout element.</summary>
        internal virtual void Apply(Func<string, string> attr)
        {
            var id = attr("id");
            if (id != null) Id = Ui.IdOf(id.Substring(id.IndexOf('/') + 1));
            Visibility = attr("visibility") == "gone" ? ViewStates.Gone : ViewStates.Visible;
        }
    }

    public abstract class ViewGroup : View
    {
        internal readonly List<View> children = new List<View>();
        protected ViewGroup(Context context) : base(context) { }
        public void AddView(View child) { children.Add(child); child.Parent = this; }
        public void RemoveAllViews() { foreach (var c in children) c.Parent = null; children.Clear(); }
        internal override IEnumerable<View> Children => children;
    }

    public class LayoutInflater : Java.Lang.Object
    {
        static readonly XNamespace android = "http://schemas.android.com/apk/res/android";
        static readonly Dictionary<string, Type> views = typeof(View).Assembly.GetTypes()
            .Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract && t.IsPublic).ToDictionary(t => t.Name);
        readonly Context context;
        LayoutInflater(Context context) { this.context = context; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);
        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var view = Build(XDocument.Load(Ui.LayoutFile(resource)).Root);
            if (root == null || !attachToRoot) return view;
            root.AddView(view);
            return root;
        }

        internal View Build(XElement e)
        {
            string tag = e.Name.LocalName;
            string attr(string name) => (string)e.Attribute(android + name);
            // A tag that names no view type here becomes a plain View. Android's inflater throws
            // an InflateException for an unknown class.
            var type = views.TryGetValue(tag.Substring(tag.LastIndexOf('.') + 1), out var t) ? t : typeof(View);
            var view = (View)Activator.CreateInstance(type, context);
            view.Apply(attr);
            if (view is ViewGroup group)
                foreach (var child in e.Elements()) group.AddView(Build(child));
            return view;
        }
    }
}

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs { }
}

namespace Android.Graphics
{
    public struct Color
    {
        public static Color Red => new Color();
    }

    public class Rect : Java.Lang.Object
    {
        public Rect(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public int Left, Top, Right, Bottom;
        public int Width() => Right - Left;
        public int Height() => Bottom - Top;
    }

    /// <summary>A page's canvas: it keeps the lines of text drawn on it.</summary>
    public class Canvas : Java.Lang.Object
    {
        internal readonly List<string> Lines = new List<string>();
        public void Scale(float sx, float sy) { }
    }
}
