// Stand-in for Mono.Android and the Android support libraries (part of the RestaurantBiz device stand-in):
// the widgets the app uses (Android.Widget, RecyclerView, TabLayout, Snackbar), doing what Android does.
using System;
using System.Collections;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Text;
using Android.Views;

namespace Android.Widget
{
    public class TextView : View
    {
        string text = "";
        public TextView(Context context) : base(context) { }
        public event EventHandler<TextChangedEventArgs> TextChanged;
        public string Hint { get; set; }

        public string Text
        {
            get => text;
            set
            {
                text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs());
            }
        }

        internal override void DrawText(List<string> lines) { if (text.Length > 0) lines.Add(text); }
        internal override void Apply(Func<string, string> attr) { base.Apply(attr); text = attr("text") ?? ""; Hint = attr("hint"); }
    }

    public class EditText : TextView { public EditText(Context context) : base(context) { } }
    public class Button : TextView { public Button(Context context) : base(context) { } }
    public class ImageButton : View { public ImageButton(Context context) : base(context) { } }

    public abstract class CompoundButton : Button
    {
        protected CompoundButton(Context context) : base(context) { }
        public bool Checked { get; set; }

        public virtual void Toggle() => Checked = !Checked;
        public override bool PerformClick() { Toggle(); return base.PerformClick(); }
    }

    public class CheckBox : CompoundButton { public CheckBox(Context context) : base(context) { } }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public override void Toggle() { if (!Checked) Checked = true; }
    }

    public class LinearLayout : ViewGroup { public LinearLayout(Context context) : base(context) { } }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context) : base(context) { }
    }

    public class ListView : AdapterView { public ListView(Context context) : base(context) { } }

    public abstract class BaseAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
    }

    public class ArrayAdapter : BaseAdapter
    {
        internal readonly IList Items;
        public ArrayAdapter(Context context, int resource, IList objects) { Items = objects; }
        public override int Count => Items.Count;
        public override Java.Lang.Object GetItem(int position) => new Java.Lang.Boxed(Items[position]);
    }

    public class Spinner : AdapterView
    {
        BaseAdapter adapter;
        public Spinner(Context context) : base(context) { }
        public int SelectedItemPosition { get; private set; } = -1;
        public Java.Lang.Object SelectedItem => adapter != null && SelectedItemPosition >= 0 && SelectedItemPosition < adapter.Count ? adapter.GetItem(SelectedItemPosition) : null;

        public BaseAdapter Adapter
        {
            get => adapter;
            set { adapter = value; SelectedItemPosition = value != null && value.Count > 0 ? 0 : -1; }
        }

        public void SetSelection(int position) => SelectedItemPosition = position;
    }

    public enum ToastLength { Short = 0, Long = 1 }

    public class Toast : Java.Lang.Object
    {
        readonly string text;
        Toast(string text) { this.text = text; }
        public static Toast MakeText(Context context, string text, ToastLength duration) { Ui.CheckLooper("toast"); return new Toast(text); }
        public void Show() => Ui.Message("toast: " + text);
    }
}

namespace Android.Support.V7.Widget
{
    public class RecyclerView : ViewGroup
    {
        Adapter adapter;
        readonly List<ViewHolder> holders = new List<ViewHolder>();
        public RecyclerView(Context context) : base(context) { }

        /// <summary>
        /// Ignored in this stub, unlike Android, where the layout manager measures and positions
        /// the rows.
        /// </summary>
        public void SetLayoutManager(LayoutManager layout) { }
        public void SetItemViewCacheSize(int size) { }
        public ViewHolder FindViewHolderForAdapterPosition(int position) => position >= 0 && position < holders.Count ? holders[position] : null;

        /// <summary>Keeps one holder per row, made and bound by the adapter, until the adapter changes.</summary>
        public void SetAdapter(Adapter newAdapter)
        {
            foreach (var h in holders) h.AdapterPosition = -1;
            holders.Clear();
            RemoveAllViews();
            adapter = newAdapter;
            if (adapter != null) Bind();
        }

        /// <summary>
        /// Creates and binds a holder for every row at once, always with view type 0, unlike
        /// Android, which makes holders only for rows on screen, recycles them and asks the adapter
        /// for each row's view type; so FindViewHolderForAdapterPosition finds any row here.
        /// </summary>
        internal void Bind()
        {
            int count = adapter.ItemCount;
            for (int i = 0; i < count; i++)
            {
                var holder = adapter.OnCreateViewHolder(this, 0);
                holders.Add(holder);
                AddView(holder.ItemView);
                holder.AdapterPosition = i;
                adapter.OnBindViewHolder(holder, i);
            }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView; }
            public View ItemView { get; }
            public int AdapterPosition { get; internal set; } = -1;
            public int Position => AdapterPosition;
        }

        public abstract class LayoutManager : Java.Lang.Object { }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public LinearLayoutManager(Context context) { }
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        /// <summary>
        /// The span count is ignored in this stub.
        /// </summary>
        public GridLayoutManager(Context context, int spanCount) : base(context) { }
    }
}

namespace Android.Support.Design.Widget
{
    public class TabLayout : ViewGroup
    {
        internal readonly List<Tab> Tabs = new List<Tab>();
        public TabLayout(Context context) : base(context) { }
        public event EventHandler<TabSelectedEventArgs> TabSelected;
        public int TabCount => Tabs.Count;
        public int SelectedTabPosition { get; private set; } = -1;
        public Tab NewTab() => new Tab();

        /// <summary>Adds the tab; the first tab added is selected, as Android does.</summary>
        public void AddTab(Tab tab)
        {
            Tabs.Add(tab);
            if (Tabs.Count == 1) Select(0);
        }

        internal void Select(int position)
        {
            if (position == SelectedTabPosition) return;
            SelectedTabPosition = position;
            TabSelected?.Invoke(this, new TabSelectedEventArgs());
        }

        public sealed class Tab : Java.Lang.Object
        {
            public string Text { get; private set; }
            public Tab SetText(string text) { Text = text; return this; }
        }

        public class TabSelectedEventArgs : EventArgs { }
    }

    public class Snackbar : Java.Lang.Object
    {
        public const int LengthLong = 0;
        readonly string text;
        Snackbar(string text) { this.text = text; }
        public static Snackbar Make(View view, string text, int duration) => new Snackbar(text);
        /// <summary>
        /// The action text and listener are ignored here, unlike Android, which shows an action
        /// button that calls the listener.
        /// </summary>
        public Snackbar SetAction(string text, View.IOnClickListener listener) => this;
        public void Show() => Ui.Message("snackbar: " + text);
    }
}
