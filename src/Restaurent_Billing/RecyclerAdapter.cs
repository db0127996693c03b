/*
 * Shows one RecyclerView list whose row layout, bound fields and button behaviour all depend on
 * the global mode string variables.mHeading, which must be set before the adapter is built.
 * OnCreateViewHolder inflates a layout for the mode, RecyclerAdapterViewHolder looks up its
 * widgets and wires mode-specific handlers once, and OnBindViewHolder fills text from
 * sqliteData.sdataItem or sqliteData.sdataKOTItem by position. Row clicks pass through the
 * holder's callbacks to the adapter's ItemClick and ItemLongClick events. In item-list mode the
 * holder's buttons write to the temp cart table through sqliteData. Deleting from the cart
 * rebuilds ItemActivity's list in "cartview" mode.
 */
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using System;
using System.Collections.Generic;
using Android.OS;
using KOT;
using static Android.Widget.AdapterView;
using Android.Media;
using Android.Content;
using Android.Support.V4.Content;
using Android.Graphics;
using static Android.Widget.TextView;
using Android.Util;


namespace Restaurent_Billing
{
    class RecyclerAdapter : Android.Support.V7.Widget.RecyclerView.Adapter
    {
        /// <summary>
        /// Static, so every adapter instance shares it and each new adapter replaces it; ItemCount
        /// reads its Count, while binding reads row text from the sqliteData lists by the same
        /// position, so the list passed in must be in step with the one the current mode reads.
        /// </summary>
        public static List<spinnerdata> sdataItem = new List<spinnerdata>();
        
        /// <summary>
        /// Keeps the most recently inflated row view; OnCreateViewHolder hands it to the new
        /// holder.
        /// </summary>
        View itemView;

        public event EventHandler<RecyclerAdapterClickEventArgs> ItemClick;
        public event EventHandler<RecyclerAdapterClickEventArgs> ItemLongClick;

        private Dictionary<int, bool> map = new Dictionary<int, bool>();


        /// <summary>
        /// A mode of the literal text "null" stores null instead of the given list.
        /// </summary>
        public RecyclerAdapter(List<spinnerdata> itemlistS)
        {
            if (variables.mHeading != "null")
            {
                sdataItem = itemlistS;
            }
            else
            {
                sdataItem = null;
            }
        }
        /// <summary>
        /// print and printbill share the item-details layout; kot, sales, tableshift and tablemerge
        /// share the KOT row layout; any other mode, cartview and bill included, gets the cart row
        /// layout.
        /// </summary>
        public override Android.Support.V7.Widget.RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            if (variables.mHeading != "null")
            {
                if (variables.mHeading == "kot" || variables.mHeading =="sales"
                    || variables.mHeading == "tableshift" || variables.mHeading == "tablemerge")
                {
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.activity_layout_kot_row, parent, false);

                }else if(variables.mHeading== "print")
                {
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.activity_layout_itemdetails, parent, false);
                }
                else if(variables.mHeading== "printbill")
                {
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.activity_layout_itemdetails, parent, false);

                }
                else if (variables.mHeading == "pendingkot")
                {
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.activity_layout_listkot, parent, false);

                }
                else
                {
                    itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.activity_layout_itemCart, parent, false);
                }
            }
            return new RecyclerAdapterViewHolder(itemView, OnClick, OnLongClick);
        }
        public override void OnBindViewHolder(Android.Support.V7.Widget.RecyclerView.ViewHolder viewHolder, int position)
        {
            // Binding reads each field from the sqliteData lists at the same position rather than
            // from this local.
            var item = sdataItem[position];
            var holder = viewHolder as RecyclerAdapterViewHolder;
            if (variables.mHeading != "null")
            {
                if (variables.mHeading == "cartview")
                {
                    holder.txtItemName.Text = sqliteData.sdataItem[position].Name;
                    // ccid holds the rate and PriceListID the quantity as text; for example
                    // "12.50" and "3" give 12.50 * 3 = 37.50, shown as "Total:37.50".
                    decimal rate = Convert.ToDecimal(sqliteData.sdataItem[position].ccid);
                    Int16 qty = Convert.ToInt16(sqliteData.sdataItem[position].PriceListID);
                    decimal TotalPrice = rate * qty;
                    holder.txtItemRate.Text = "Qty  : " + qty;
                    holder.txtqty.Text = "Rate : " + rate;
                    holder.txttotalRate.Text = "Total:" + TotalPrice;

                }else if (variables.mHeading== "print")
                {
                    holder.txtItemName.Text = sqliteData.sdataItem[position].Name;
                    decimal rate = Convert.ToDecimal(sqliteData.sdataItem[position].ccid);
                    Int16 qty = Convert.ToInt16(sqliteData.sdataItem[position].PriceListID);
                    decimal TotalPrice = rate * qty;
                    holder.txtItemRate.Text = "Qty  : " + qty;
                    holder.txtqty.Text = "Rate : " + rate;
                    holder.txttotalRate.Text = "Total:" + TotalPrice;
                }
                else if(variables.mHeading== "printbill")
                {
                    // printbill and bill read the KOT item list instead of the item list.
                    holder.txtItemName.Text = sqliteData.sdataKOTItem[position].Name;
                    decimal rate = Convert.ToDecimal(sqliteData.sdataKOTItem[position].ccid);
                    Int16 qty = Convert.ToInt16(sqliteData.sdataKOTItem[position].PriceListID);
                    decimal TotalPrice = rate * qty;
                    holder.txtItemRate.Text = "Qty  : " + qty;
                    holder.txtqty.Text = "Rate : " + rate;
                    holder.txttotalRate.Text = "Total:" + TotalPrice;

                }
                else if (variables.mHeading == "sales" || variables.mHeading=="tableshift" || variables.mHeading=="tablemerge")
                {
                    holder.txtTableName.Text = sqliteData.sdataItem[position].Name;

                }
                else if (variables.mHeading=="bill")
                {
                    holder.txtItemName.Text = sqliteData.sdataKOTItem[position].Name;
                    decimal rate = Convert.ToDecimal(sqliteData.sdataKOTItem[position].ccid);
                    Int16 qty = Convert.ToInt16(sqliteData.sdataKOTItem[position].PriceListID);
                    decimal TotalPrice = rate * qty;
                    holder.txtItemRate.Text = "Qty  : " + qty;
                    holder.txtqty.Text = "Rate : " + rate;
                    holder.txttotalRate.Text = "Total:" + TotalPrice;
                }
                else if(variables.mHeading == "pendingkot")
                {
                    holder.txtKOTNo.Text = sqliteData.sdataItem[position].Name;
                }
                else if (variables.mHeading == "kot")
                {
                    holder.txtTableName.Text = sqliteData.sdataItem[position].Name;
                    // An InstructionID of "0" marks the table row with a red background.
                    string isPrinted = sqliteData.sdataItem[position].InstructionID;
                    if (isPrinted == "0")
                    {
                        holder.txtTableName.SetBackgroundColor(Android.Graphics.Color.Red);
                    }
                }
                else
                {
                    // Any other mode shows the name and the raw ccid text as the rate.
                    holder.txtItemName.Text = sqliteData.sdataItem[position].Name;
                    holder.txtItemRate.Text = sqliteData.sdataItem[position].ccid;

                }
            }
        }
        /// <summary>
        /// Forwards a row tap from the holder to ItemClick subscribers; with none subscribed
        /// nothing happens.
        /// </summary>
        private void OnClick(RecyclerAdapterClickEventArgs args)
        {
            
            ItemClick?.Invoke(this, args);
        }

        private void OnLongClick(RecyclerAdapterClickEventArgs args)
        {
            ItemLongClick?.Invoke(this, args);
        }

        /// <summary>
        /// The row count comes from the static list set in the constructor.
        /// </summary>
        public override int ItemCount
        {
            get
            {
                return sdataItem.Count;
            }
        }
    }






    /// <summary>
    /// Looks up every widget this adapter might need, sets visibility for the current mode and
    /// attaches click handlers once per holder; since holders are recycled, handlers read the row
    /// position when the event fires, not when the holder is made.
    /// </summary>
    public class RecyclerAdapterViewHolder : Android.Support.V7.Widget.RecyclerView.ViewHolder
    {
        public ImageButton ImgPlus { get; set; }
        public ImageButton ImgMinus { get; set; }
        public EditText txtQty { get; set; }
        public TextView txtItemName { get; set; }
        public TextView txtItemRate { get; set; }
        public TextView txtqty { get; set; }
        public TextView txttotalRate { get; set; }
        public Button btnAdd { get; set; }
        public ImageButton btnDelete { get; set; }
        public LinearLayout linDelte { get; set; }


        public TextView txtTableName { get; set; }




        //KOT
        public CheckBox chkKOT { get; set; }
        public TextView txtKOTNo { get; set; }
        public ListView listKOT { get; set; }
        public CheckBox checkTableselect { get; set; }

        public RecyclerAdapterViewHolder(View itemView, Action<RecyclerAdapterClickEventArgs> clickListener,
                           Action<RecyclerAdapterClickEventArgs> longClickListener) : base(itemView)
        {



            // FindViewById returns null for ids absent from the inflated layout, so the visibility
            // branches below must stay matched to the layout OnCreateViewHolder picked for the
            // same mode.
            if (variables.mHeading != "null")
            {
                ImgPlus = itemView.FindViewById<ImageButton>(Resource.Id.btnplus);
                ImgMinus = itemView.FindViewById<ImageButton>(Resource.Id.btnminus);
                txtQty = itemView.FindViewById<EditText>(Resource.Id.edtQty);
                txtItemName = itemView.FindViewById<TextView>(Resource.Id.txtItemname);
                txtItemRate = itemView.FindViewById<TextView>(Resource.Id.txtItemRate);
                txtqty = itemView.FindViewById<TextView>(Resource.Id.txtQty);

                txtTableName = itemView.FindViewById<TextView>(Resource.Id.txttableNames);

                txttotalRate = itemView.FindViewById<TextView>(Resource.Id.txttotalRate);
                btnAdd = itemView.FindViewById<Button>(Resource.Id.btnAdd);
                btnDelete = itemView.FindViewById<ImageButton>(Resource.Id.btnDelete);
                linDelte = itemView.FindViewById<LinearLayout>(Resource.Id.linDelete);



                //KOT
                chkKOT = itemView.FindViewById<CheckBox>(Resource.Id.chkKOTView);
                txtKOTNo = itemView.FindViewById<TextView>(Resource.Id.kotno);
                checkTableselect = itemView.FindViewById<CheckBox>(Resource.Id.chkTable);


                // Cart view hides the quantity editor and add button and shows the delete area,
                // quantity and total.
                if (variables.mHeading == "cartview")
                {
                    btnAdd.Visibility = ViewStates.Gone;

                    txtQty.Visibility = ViewStates.Gone;
                    ImgPlus.Visibility = ViewStates.Gone;
                    ImgMinus.Visibility = ViewStates.Gone;
                    linDelte.Visibility = ViewStates.Visible;

                    txttotalRate.Visibility = ViewStates.Visible;
                    txtqty.Visibility = ViewStates.Visible;

                }
                else if (variables.mHeading == "bill")
                {
                    btnAdd.Visibility = ViewStates.Gone;

                    txtQty.Visibility = ViewStates.Gone;
                    ImgPlus.Visibility = ViewStates.Gone;
                    ImgMinus.Visibility = ViewStates.Gone;
                    linDelte.Visibility = ViewStates.Gone;

                    txttotalRate.Visibility = ViewStates.Visible;
                    txtqty.Visibility = ViewStates.Visible;

                }
                else if (variables.mHeading == "sales" || variables.mHeading == "print" || variables.mHeading == "printbill" || variables.mHeading == "kot"
                    || variables.mHeading == "tableshift")
                {

                }
                else if(variables.mHeading== "tablemerge")
                {
                    // In table merge the checkbox reuses the row's ccid as a selection flag:
                    // checked stores "1", unchecked "0".
                    checkTableselect.Visibility = ViewStates.Visible;
                    checkTableselect.Click += (sender, e) => sqliteData.sdataItem[Position].ccid = checkTableselect.Checked ? "1" : "0";
                }
                else
                {
                    

                    btnAdd.Visibility = ViewStates.Visible;

                    txtQty.Visibility = ViewStates.Visible;
                    ImgPlus.Visibility = ViewStates.Visible;
                    ImgMinus.Visibility = ViewStates.Visible;
                    linDelte.Visibility = ViewStates.Gone; ;

                    txttotalRate.Visibility = ViewStates.Gone;

                   

                }
                // AdapterPosition is read at click time, so a recycled holder reports the row it
                // currently shows.
                itemView.Click += (sender, e) => clickListener(new RecyclerAdapterClickEventArgs { View = itemView, Position = AdapterPosition });
                itemView.LongClick += (sender, e) => longClickListener(new RecyclerAdapterClickEventArgs { View = itemView, Position = AdapterPosition });
                // Quantity, add and delete handlers are attached only in modes outside this list,
                // such as the item list and cartview, since only those layouts are set up for
                // them.
                if (variables.mHeading != "sales" && variables.mHeading != "pendingkot" && variables.mHeading != "kot"
                    && variables.mHeading != "print" && variables.mHeading != "printbill"
                    && variables.mHeading != "tableshift" && variables.mHeading !="tablemerge")
                {
                    ImgPlus.Click += (sender, e) => {
                        // An empty box counts as 0, so the first tap on an empty box shows 1.
                        int qty = Convert.ToInt16(txtQty.Text == "" ? "0" : txtQty.Text) + 1;

                        if (qty > 0)
                        {
                            txtQty.Text = qty.ToString();
                        }
                    };

                    ImgMinus.Click += (sender, e) => {
                        // Decrementing "1" gives 0, which fails the check, so the buttons never
                        // take the quantity below 1.
                        int qty = Convert.ToInt16(txtQty.Text == "" ? "0" : txtQty.Text) - 1;

                        if (qty > 0)
                        {
                            txtQty.Text = qty.ToString();
                        }
                    };
                    btnAdd.Click += (sender, e) => {
                        // Nothing is added while the quantity box is empty.
                        if (txtQty.Text == "")
                            return;
                        // Inserts the row's Id, the current table, the typed quantity, ccid as
                        // rate and the name into the temp table, then resets the box to 1 and
                        // shows the count returned by the insert in a toast.
                        string sqliteResult = sqliteData.inserttotemptable(Convert.ToInt16(sqliteData.sdataItem[Position].Id), variables.mTableID, Convert.ToInt16(txtQty.Text), Convert.ToDecimal(sqliteData.sdataItem[Position].ccid), sqliteData.sdataItem[Position].Name);
                        txtQty.Text = "1";
                        Android.Widget.Toast.MakeText(itemView.Context, sqliteResult + " Items has been added to cart", ToastLength.Short).Show();
                    };
                    // A named handler, so the delete logic can rebuild the list outside a lambda.
                    btnDelete.Click += BtnDelete_Click;



                }
            }
        }

        private void BtnDelete_Click(object sender, EventArgs e)
        {

            
            // Deletes by item Id and current table; the zero, decimal.Zero and empty-string
            // arguments fill the remaining parameters.
            sqliteData.deletefromtemptable(Convert.ToInt16(sqliteData.sdataItem[Position].Id), variables.mTableID, 0,decimal.Zero,"");
            // The mode is set to cartview before reloading and building the adapter, because
            // layout, binding and handlers all branch on it when the new adapter creates rows.
            variables.mHeading = "cartview";
            // Reloads the cart rows into sqliteData.sdataItem, which the new adapter below
            // receives.
            sqliteData.readItemData("cart", variables.mPrimaryCCIDs);
            ItemActivity.mLayoutManager = new LinearLayoutManager(ItemView.Context);
            ItemActivity.recyclelist.SetLayoutManager(ItemActivity.mLayoutManager);
            RecyclerAdapter adapter = new RecyclerAdapter(sqliteData.sdataItem);
            ItemActivity.recyclelist.SetAdapter(adapter);

            // A very large cache keeps nearly all row views alive instead of recycling them.
            ItemActivity.recyclelist.SetItemViewCacheSize(10000);
            // Refreshes ItemActivity's visibility state after the list is replaced.
            ItemActivity.visibility();
        }
    }

    /// <summary>
    /// Carries the tapped row view and its adapter position at the moment of the click.
    /// </summary>
    public class RecyclerAdapterClickEventArgs : EventArgs
    {
        public View View { get; set; }
        public int Position { get; set; }
    }



}
