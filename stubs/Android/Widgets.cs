// Stand-in for Mono.Android and the Android support libraries (part of the RestaurantBiz device stand-in):
// the widgets the app uses (Android.Widget, RecyclerView, TabLayout, Snackbar), doing what Android does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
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
                var before = text;
                text = value ?? "";
                TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, before.Length, text.Length));
            }
        }

        internal override void DrawText(List<string> lines) { if (text.Length > 0) lines.Add(text); }
        internal override void Apply(Func<string, string> attr) { base.Apply(attr); text = attr("text") ?? ""; Hint = attr("hint"); }
    }

    public class EditText : TextView { public EditText(Context context) : base(context) { } }
    public class Button : TextView { public Button(Context context) : base(context) { } }
    public class ImageView : View { public ImageView(Context context) : base(context) { } }
    public class ImageButton : ImageView { public ImageButton(Context context) : base(context) { } }

    public abstract class CompoundButton : Button
    {
        bool isChecked;
        protected CompoundButton(Context context) : base(context) { }
        public event EventHandler<CheckedChangeEventArgs> CheckedChange;

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
                if (value && this is RadioButton && Parent is RadioGroup group)
                    foreach (var other in group.children.OfType<RadioButton>().Where(r => r != this)) other.Checked = false;
            }
        }

        public virtual void Toggle() => Checked = !Checked;
        public override bool PerformClick() { Toggle(); return base.PerformClick(); }
        internal override void Apply(Func<string, string> attr) { base.Apply(attr); isChecked = attr("checked") == "true"; }

        public class CheckedChangeEventArgs : EventArgs
        {
            public CheckedChangeEventArgs(bool isChecked) { IsChecked = isChecked; }
            public bool IsChecked { get; }
        }
    }

    public class CheckBox : CompoundButton { public CheckBox(Context context) : base(context) { } }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
        public override void Toggle() { if (!Checked) Checked = true; }
    }

    public class LinearLayout : ViewGroup { public LinearLayout(Context context) : base(context) { } }
    public class FrameLayout : ViewGroup { public FrameLayout(Context context) : base(context) { } }
    public class RelativeLayout : ViewGroup { public RelativeLayout(Context context) : base(context) { } }
    public class ScrollView : FrameLayout { public ScrollView(Context context) : base(context) { } }
    public class RadioGroup : LinearLayout { public RadioGroup(Context context) : base(context) { } }

    public class AdapterView : ViewGroup
    {
        public AdapterView(Context context) : base(context) { }

        public class ItemSelectedEventArgs : EventArgs
        {
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Parent = parent; View = view; Position = position; Id = id; }
            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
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

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int resource, IList<T> objects) : base(context, resource, objects.ToList()) { }
        public new T GetItem(int position) => (T)Items[position];
    }

    public class Spinner : AdapterView
    {
        BaseAdapter adapter;
        public Spinner(Context context) : base(context) { }
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        public int SelectedItemPosition { get; private set; } = -1;
        public Java.Lang.Object SelectedItem => adapter != null && SelectedItemPosition >= 0 && SelectedItemPosition < adapter.Count ? adapter.GetItem(SelectedItemPosition) : null;

        public BaseAdapter Adapter
        {
            get => adapter;
            set { adapter = value; SelectedItemPosition = value != null && value.Count > 0 ? 0 : -1; }
        }

        public void SetSelection(int position)
        {
            if (position == SelectedItemPosition) return;
            SelectedItemPosition = position;
            ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, position, position));
        }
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

        public void SetLayoutManager(LayoutManager layout) { }
        public LayoutManager GetLayoutManager() => null;
        public void SetItemViewCacheSize(int size) { }
        public Adapter GetAdapter() => adapter;
        public ViewHolder FindViewHolderForAdapterPosition(int position) => position >= 0 && position < holders.Count ? holders[position] : null;

        /// <summary>Keeps one holder per row, made and bound by the adapter, until the adapter changes.</summary>
        public void SetAdapter(Adapter newAdapter)
        {
            if (adapter != null) adapter.recycler = null;
            foreach (var h in holders) h.AdapterPosition = -1;
            holders.Clear();
            RemoveAllViews();
            adapter = newAdapter;
            if (adapter != null) { adapter.recycler = this; Bind(); }
        }

        internal void Bind()
        {
            int count = adapter.ItemCount;
            while (holders.Count > count) { RemoveView(holders[count].ItemView); holders[count].AdapterPosition = -1; holders.RemoveAt(count); }
            for (int i = 0; i < count; i++)
            {
                if (i == holders.Count)
                {
                    var holder = adapter.OnCreateViewHolder(this, adapter.GetItemViewType(i));
                    holders.Add(holder);
                    AddView(holder.ItemView);
                }
                holders[i].AdapterPosition = i;
                adapter.OnBindViewHolder(holders[i], i);
            }
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal RecyclerView recycler;
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
            public virtual int GetItemViewType(int position) => 0;
            public void NotifyDataSetChanged() => recycler?.Bind();
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView; }
            public View ItemView { get; }
            public int AdapterPosition { get; internal set; } = -1;
            public int LayoutPosition => AdapterPosition;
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
        public GridLayoutManager(Context context, int spanCount) : base(context) { SpanCount = spanCount; }
        public int SpanCount { get; }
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
        public Tab GetTabAt(int index) => index >= 0 && index < Tabs.Count ? Tabs[index] : null;
        public void RemoveAllTabs() { Tabs.Clear(); SelectedTabPosition = -1; }

        /// <summary>Adds the tab; the first tab added is selected, as Android does.</summary>
        public void AddTab(Tab tab)
        {
            tab.Position = Tabs.Count;
            Tabs.Add(tab);
            if (Tabs.Count == 1) Select(0);
        }

        internal void Select(int position)
        {
            if (position == SelectedTabPosition) return;
            SelectedTabPosition = position;
            TabSelected?.Invoke(this, new TabSelectedEventArgs(Tabs[position]));
        }

        internal override void AddChild(XElement element, LayoutInflater inflater)
        {
            if (element.Name.LocalName == "TabItem") AddTab(NewTab().SetText((string)element.Attribute(XNamespace.Get("http://schemas.android.com/apk/res/android") + "text")));
        }

        public sealed class Tab : Java.Lang.Object
        {
            public string Text { get; private set; }
            public int Position { get; internal set; } = -1;
            public Tab SetText(string text) { Text = text; return this; }
        }

        public class TabSelectedEventArgs : EventArgs
        {
            public TabSelectedEventArgs(Tab tab) { Tab = tab; }
            public Tab Tab { get; }
        }
    }

    public class Snackbar : Java.Lang.Object
    {
        public const int LengthIndefinite = -2, LengthShort = -1, LengthLong = 0;
        readonly string text;
        Snackbar(string text) { this.text = text; }
        public static Snackbar Make(View view, string text, int duration) => new Snackbar(text);
        public Snackbar SetAction(string text, View.IOnClickListener listener) => this;
        public Snackbar SetAction(string text, Action<View> clickHandler) => this;
        public void Show() => Ui.Message("snackbar: " + text);
    }
}
