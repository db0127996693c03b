/*
 * Runs one Android screen in several modes, chosen by the shared string variables.mHeading:
 * picking a table, browsing and searching items by category tab, viewing and saving the cart,
 * listing pending KOTs per table, building a bill with discounts and tax, and shifting or merging
 * tables. A mode change typically reloads a static list in sqliteData or sqldata, builds a new
 * RecyclerAdapter over it, re-attaches MAdapter_ItemClick and calls visibility() to show the
 * matching header and controls. One dialog reference in variables.dialog serves the selection,
 * cash-desk and print pop-ups. The pop-up button handlers read mHeading to decide whether to save
 * a bill, move tables or load KOT items. Network printing renders the print pop-up's content view
 * into a one-page PDF through the nested GenericPrintAdapter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Pdf;
using Android.OS;
using Android.Print;
using Android.Print.Pdf;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using Android.Text;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using KOT;
using Java.IO;

namespace Restaurent_Billing
{
    /// <summary>
    /// View references are kept in static fields so the static bind() and visibility() helpers can
    /// update the same widgets; those fields point at the views of whichever instance last ran
    /// OnCreate.
    /// </summary>
    [Activity(Label = "ItemActivity")]
    public class ItemActivity : Activity
    {
        /// <summary>
        /// The one main list on the screen, reused for tables, items, cart lines, pending KOTs and
        /// bill items depending on the mode.
        /// </summary>
        public static RecyclerView recyclelist;
        /// <summary>
        /// mLayoutManager is the vertical linear layout shared by the item, cart and bill lists;
        /// the table and KOT views create a fresh three-column grid instead.
        /// </summary>
        public static RecyclerView.LayoutManager mLayoutManager, mLayoutManager1, mLayoutManager3;
        /// <summary>
        /// Replaced on each reload; every new instance needs its own ItemClick subscription, or
        /// taps on the new list do nothing.
        /// </summary>
        RecyclerAdapter mAdapter;
        /// <summary>
        /// Feeds only the list inside the print pop-up, so the main list's adapter is left
        /// untouched while printing.
        /// </summary>
        RecyclerAdapter mAdapter1;
        /// <summary>
        /// Backs the list inside popup(); rebuilt for each pop-up kind over the matching sqliteData
        /// list.
        /// </summary>
        RadioAdapter1 popupadapter;
        public static TextView txtRoom, txtTable, txtChair, txtActionbarheading, txtOrderNo, txtTableName, txtTotal;
        public static TabLayout idtab;
        public static ImageButton btnviewcart;
        public static LinearLayout linbottom, lincarthead;
        public static bool blnspinner;
        ImageButton imgCartClear, imgCartSave;
        public static ImageButton imgAddItem;
        ImageButton arrowRoom, arrowChair, arrowTable;
        /// <summary>
        /// Row count shown in the header as "My Orders(n)", taken from the cart or from the bill
        /// items.
        /// </summary>
        public static int totalorders;
        /// <summary>
        /// Cash-desk fields rebound to the new dialog's views by each popup() call; calc() and
        /// savebillAsync() read them.
        /// </summary>
        EditText txtDiscPer, txtDiscAmt, txtOtherExpense, txtComplimentary, txtCashDiscount, txtBillAmt;
        public static EditText txtitemName;
        LinearLayout lincashsesk;
        Spinner spinner;
        Button btnhalfsave;
        public static Button btnMergeTable;
        /// <summary>
        /// itemClicks gates MAdapter_ItemClick: a tap acts only while it is 0 and then raises it,
        /// so a second tap before the next reload or pop-up is ignored. checkedkot counts the KOTs
        /// ticked in the sales pop-up.
        /// </summary>
        int itemClicks = 0, checkedkot;
        LinearLayout content;
        AlertDialog.Builder builder;
        ListView ls;
        /// <summary>
        /// True while a pop-up from popup() is open; popup() cancels the old dialog first when it
        /// is set, and Btncancel_Click clears it.
        /// </summary>
        public static bool isShown;
        List<string> itemList = new List<string>();
        /// <summary>
        /// Name passed to the most recent popup() call.
        /// </summary>
        string popupcaption;
        /// <summary>
        /// Bill figures written by calc() and read later by print() and savebillAsync(); tax is
        /// treated as a percentage, as in gross * (tax / 100).
        /// </summary>
        double discper, discount, gross, taxable, tax, taxAmt, NetAmt, complimentary, otherexpenses, cashdiscount;
        /// <summary>
        /// Finds the views, fills the category tabs, then loads the list for the mode already set
        /// in variables.mHeading before wiring the handlers.
        /// </summary>
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.ItemLayout);
            recyclelist = FindViewById<RecyclerView>(Resource.Id.recyclelist);
            txtRoom = FindViewById<TextView>(Resource.Id.txtRoom);
            txtActionbarheading = FindViewById<TextView>(Resource.Id.txtActionbarheading);
            txtTable = FindViewById<TextView>(Resource.Id.txtTable);
            txtChair = FindViewById<TextView>(Resource.Id.txtChair);
            idtab = FindViewById<TabLayout>(Resource.Id.tabs);
            txtOrderNo = FindViewById<TextView>(Resource.Id.txtOrder);
            txtTableName = FindViewById<TextView>(Resource.Id.txtTableName);
            txtTotal = FindViewById<TextView>(Resource.Id.txtTotal);
            txtitemName = FindViewById<EditText>(Resource.Id.txtitemname);
            btnviewcart = FindViewById<ImageButton>(Resource.Id.btnviewcart);
            imgCartClear = FindViewById<ImageButton>(Resource.Id.imgCartClear);
            imgCartSave = FindViewById<ImageButton>(Resource.Id.imgCartSave);
            imgAddItem = FindViewById<ImageButton>(Resource.Id.imgAddItem);
            lincarthead = FindViewById<LinearLayout>(Resource.Id.lincarthead);
            linbottom = FindViewById<LinearLayout>(Resource.Id.linbottom);
            arrowChair = FindViewById<ImageButton>(Resource.Id.arrowChair);
            arrowTable = FindViewById<ImageButton>(Resource.Id.arrowTable);
            arrowRoom = FindViewById<ImageButton>(Resource.Id.arrowRoom);
            btnMergeTable = FindViewById<Button>(Resource.Id.btnMergeTable);
            // Must run after idtab is found, because it appends one tab per category to it.
            bind();
            mLayoutManager = new LinearLayoutManager(this);
            // Cart mode shows the saved cart lines in a single vertical list.
            if (variables.mHeading == "cartview")
            {
                sqliteData.readItemData("cart", variables.mPrimaryCCIDs);
                recyclelist.SetLayoutManager(mLayoutManager);
            }
            else if (variables.mHeading == "sales" || variables.mHeading == "tableshift" || variables.mHeading == "tablemerge")
            {
                // Pending-KOT, table-shift and table-merge modes show tables in a three-column
                // grid; the sqldata result is copied into sqliteData.sdataItem so later handlers
                // index the same list that is on screen.
                recyclelist.SetLayoutManager(new GridLayoutManager(this, 3));
                sqldata.readItemData("0", "", "", "", variables.mPrimaryCCIDs);
                sqliteData.sdataItem = sqldata.sdataItem;
                // With nothing pending the screen shows a toast and hands over to MainActivity.
                if (sqldata.sdataItem.Count < 1)
                {
                    Toast.MakeText(this, "All the KOT has been processed", ToastLength.Long).Show();
                    Finish();
                    Intent activity = new Intent(this, typeof(MainActivity));
                    StartActivity(activity);
                }
            }
            else if (variables.mHeading == "kot")
            {
                // Table selection mode: the "kot" read fills sqliteData.sdataTable, which then
                // becomes the list shown and indexed by MAdapter_ItemClick.
                recyclelist.SetLayoutManager(new GridLayoutManager(this, 3));
                sqliteData.readItemData("kot", variables.mPrimaryCCIDs);
                sqliteData.sdataItem = sqliteData.sdataTable;
            }
            else
            {
                // Any other mode starts on the full item list for the primary cost centres.
                sqliteData.readItemData("ALL", variables.mPrimaryCCIDs);
                recyclelist.SetLayoutManager(mLayoutManager);
            }
            // Runs after the data load because it reads the loaded counts and totals into the
            // header.
            visibility();
            mAdapter = new RecyclerAdapter(sqliteData.sdataItem);
            recyclelist.SetAdapter(mAdapter);
            // Keeps up to 10000 off-screen row views instead of recycling them, so rows are not
            // rebound while scrolling; the same size is set after every adapter swap below.
            recyclelist.SetItemViewCacheSize(10000);
            idtab.TabSelected += Idtab_TabSelected;
            mAdapter.ItemClick += MAdapter_ItemClick;
            btnviewcart.Click += Btnviewcart_Click;
            txtTable.Click += TxtTable_Click;
            txtChair.Click += TxtChair_Click;
            txtRoom.Click += TxtRoom_Click;
            imgCartSave.Click += ImgCartSave_Click;
            imgCartClear.Click += ImgCartClear_Click;
            imgAddItem.Click += ImgAddItem_Click;
            // The arrow buttons share the handlers of their text labels, so either opens the same
            // pop-up.
            arrowRoom.Click += TxtRoom_Click;
            arrowChair.Click += TxtChair_Click;
            arrowTable.Click += TxtTable_Click;
            btnMergeTable.Click += BtnMergeTable_Click;
            // Keeps the soft keyboard closed when the screen opens, even though the search box may
            // be visible.
            this.Window.SetSoftInputMode(SoftInput.StateHidden);
            txtitemName.TextChanged += TxtitemName_TextChanged;
        }

        /// <summary>
        /// Each text change reloads the full item list filtered by the typed text: the search flag
        /// and text are placed in shared variables only for the readItemData call and cleared right
        /// after, so later loads are unfiltered. Clearing the box falls back to binditem(), which
        /// reloads everything and switches to item browsing.
        /// </summary>
        private void TxtitemName_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (txtitemName.Text != "")
            {
                variables.mSearchItemName = true;
                variables.mSearchtext = txtitemName.Text;
                sqliteData.readItemData("ALL", variables.mPrimaryCCIDs);
                recyclelist.SetLayoutManager(mLayoutManager);
                mAdapter = new RecyclerAdapter(sqliteData.sdataItem);
                recyclelist.SetAdapter(mAdapter);
                recyclelist.SetItemViewCacheSize(10000);
                mAdapter.ItemClick += MAdapter_ItemClick;
                variables.mSearchItemName = false;
                variables.mSearchtext = "";
            }
            else
                binditem();
        }

        /// <summary>
        /// Collects the tables ticked in the merge view and opens the merge-target pop-up for them.
        /// </summary>
        private void BtnMergeTable_Click(object sender, EventArgs e)
        {
            variables.mmergetableids = "";
            for (int z = 0; z <= sqliteData.sdataItem.Count - 1; z++)
            {
                // A row counts as ticked when its ccid is "1"; its InstructionID is appended with
                // a leading comma, so rows 12 and 15 give ",12,15", and Btncancel_Click later
                // splits this, dropping the empty first entry.
                if (sqliteData.sdataItem.ElementAt(z).ccid == "1")
                variables.mmergetableids = variables.mmergetableids + "," + sqliteData.sdataItem.ElementAt(z).InstructionID;
            }
            // popup("tablemerge") passes this list to readItemData to build the list of target
            // tables.
            popup("tablemerge");
        }
        /// <summary>
        /// Builds the network-print pop-up from the POSprint layout in one of two forms: "kot"
        /// shows the cart lines from sdataItem, and any other name shows the bill summary with KOT
        /// items from sdataKOTItem and the figures from the last calc(). It sets mHeading to
        /// "print" or "printbill" so BtnClose_Click and BtnPrint_Click know which screen to
        /// restore. Any exception is swallowed, leaving whatever was already shown on screen.
        /// </summary>
        public void print(String printname)
        {
            try
            {
                var view = LayoutInflater.Inflate(Resource.Layout.POSprint, null);
                builder = new AlertDialog.Builder(this);
                builder.SetView(view);
                // variables.dialog ends up holding the dialog returned by Show(), the one on
                // screen, which the close and print handlers cancel.
                variables.dialog = builder.Create();
                variables.dialog = builder.Show();
                if (printname == "kot")
                {
                    variables.mHeading = "print";
                }
                else
                {
                    variables.mHeading = "printbill";
                }
                // This local list belongs to the pop-up and hides the static field of the same
                // name, so the main screen's list is not changed here.
                var recyclelist = (RecyclerView)view.FindViewById(Resource.Id.recyclelist);
                // Stored in a field because BtnPrint_Click hands this container to
                // GenericPrintAdapter as the view to draw.
                content = (LinearLayout)view.FindViewById(Resource.Id.content);
                var txtOrder = (TextView)view.FindViewById(Resource.Id.txtOrder);
                var txttablename = (TextView)view.FindViewById(Resource.Id.txtTableName);
                var companyname = (TextView)view.FindViewById(Resource.Id.txtCompany);
                var totalamt = (TextView)view.FindViewById(Resource.Id.txtTotal);
                var btnprint = (ImageButton)view.FindViewById(Resource.Id.btnPrint);
                var btnclose = (ImageButton)view.FindViewById(Resource.Id.btnClose);
                var linkot = (LinearLayout)view.FindViewById(Resource.Id.linkot);
                var linlblinfo = (LinearLayout)view.FindViewById(Resource.Id.linlblinfo);
                var txtCompany = (TextView)view.FindViewById(Resource.Id.txtBillCompany);
                var txtBillOrderNo = (TextView)view.FindViewById(Resource.Id.txtBillOrder);
                var txtBillTableName = (TextView)view.FindViewById(Resource.Id.txtBillTableName);
                var txtTotal = (TextView)view.FindViewById(Resource.Id.txtBillTotal);
                var recbill = (RecyclerView)view.FindViewById(Resource.Id.recBill);
                var txtgross = (TextView)view.FindViewById(Resource.Id.txtgross);
                var txtdiscount = (TextView)view.FindViewById(Resource.Id.txtdiscount);
                var txtcomplimentary = (TextView)view.FindViewById(Resource.Id.txtcomplimentary);
                var txtotherexpense = (TextView)view.FindViewById(Resource.Id.txtotherexpense);
                var txtcashdiscount = (TextView)view.FindViewById(Resource.Id.txtcashdiscount);
                var txtnetamt = (TextView)view.FindViewById(Resource.Id.txtnetamt);
                // The KOT form shows the current order header and lines; the bill form hides it
                // and shows the labelled totals section.
                if (printname == "kot")
                {
                    linkot.Visibility = ViewStates.Visible;
                    linlblinfo.Visibility = ViewStates.Gone;
                    txtOrder.Text = txtOrderNo.Text;
                    txttablename.Text = "Table Name : " + variables.mTableName;
                    totalamt.Text = "Total Amt : " + sqliteData.totalamt.ToString("#0.00");
                    companyname.Text = variables.mCompanyName;
                    mAdapter1 = new RecyclerAdapter(sqliteData.sdataItem);
                    recyclelist.SetLayoutManager(new LinearLayoutManager(this));
                    recyclelist.SetAdapter(mAdapter1);
                    recyclelist.SetItemViewCacheSize(10000);
                }
                else
                {
                    linkot.Visibility = ViewStates.Gone;
                    linlblinfo.Visibility = ViewStates.Visible;
                    txtCompany.Text = variables.mCompanyName;
                    txtBillOrderNo.Text = txtOrderNo.Text;
                    txtBillTableName.Text = "Table Name : " + variables.mTableName;
                    txtTotal.Text = "Total Amt : " + sqliteData.totalamt.ToString("#0.00");
                    // Each value is appended to the label text already set in the layout; only the
                    // two total lines are formatted to two decimals, the others use default number
                    // formatting.
                    txtgross.Text = txtgross.Text + gross.ToString();
                    txtdiscount.Text = txtdiscount.Text + discount.ToString();
                    txtcomplimentary.Text = txtcomplimentary.Text + complimentary.ToString();
                    txtotherexpense.Text = txtotherexpense.Text + otherexpenses.ToString();
                    txtcashdiscount.Text = txtcashdiscount.Text + cashdiscount;
                    txtnetamt.Text = txtnetamt.Text + NetAmt;
                    // The bill lists the items of the KOTs ticked in the sales pop-up, loaded by
                    // Btncancel_Click.
                    mAdapter1 = new RecyclerAdapter(sqliteData.sdataKOTItem);
                    recbill.SetLayoutManager(new LinearLayoutManager(this));
                    recbill.SetAdapter(mAdapter1);
                    recbill.SetItemViewCacheSize(10000);
                }
                // The handlers are attached to this pop-up's fresh buttons, so each print pop-up
                // has exactly one subscription per button.
                btnprint.Click += BtnPrint_Click;
                btnclose.Click += BtnClose_Click;
            }
            catch (Exception ex)
            {
                // ignored
            }
        }

        /// <summary>
        /// Closes the print pop-up and restores the screen that led to it, going by mHeading as set
        /// in print().
        /// </summary>
        private void BtnClose_Click(object sender, EventArgs e)
        {
            // After a KOT print the screen returns to table selection; bindtable() does the final
            // reload and re-attaches the click handler.
            if (variables.mHeading == "print")
            {
                sqliteData.readItemData("ALL", variables.mPrimaryCCIDs);
                variables.mHeading = "kot";
                visibility();
                recyclelist.SetLayoutManager(new GridLayoutManager(this, 3));
                sqliteData.readItemData("kot", variables.mPrimaryCCIDs);
                recyclelist.SetAdapter(mAdapter);
                recyclelist.SetItemViewCacheSize(10000);
                itemClicks = 0;
                mAdapter.ItemClick += MAdapter_ItemClick;
                variables.dialog.Cancel();
                bindtable();
            }
            else
            {
                // After a bill print the pending-KOT grid is reloaded in sales mode; when nothing
                // is left the activity hands over to MainActivity.
                sqldata.readItemData("0", "", "", "", variables.mPrimaryCCIDs);
                sqliteData.sdataItem = sqldata.sdataItem;
                variables.mHeading = "sales";
                if (sqldata.sdataItem.Count < 1)
                {
                    variables.dialog.Cancel();
                    Toast.MakeText(this, "All the KOT has been processed", ToastLength.Long).Show();
                    Finish();
                    Intent activity = new Intent(this, typeof(MainActivity));
                    StartActivity(activity);
                }
                visibility();
                recyclelist.SetLayoutManager(new GridLayoutManager(this,3));
                mAdapter = new RecyclerAdapter(sqliteData.sdataItem);
                recyclelist.SetAdapter(mAdapter);
                recyclelist.SetItemViewCacheSize(10000);
                mAdapter.ItemClick += MAdapter_ItemClick;
                variables.dialog.Cancel();
            }
        }

        /// <summary>
        /// Sends the pop-up's content view to the system print service, then restores the screen in
        /// the same way as BtnClose_Click.
        /// </summary>
        private void BtnPrint_Click(object sender, EventArgs e)
        {
            // The job name "MyPrintJob" and the adapter are passed to PrintManager.Print; no print
            // attributes are supplied, so the defaults are used.
            PrintManager printManager = (PrintManager)GetSystemService(Context.PrintService);
            var printAdapter = new GenericPrintAdapter(this, content);
            printManager.Print("MyPrintJob", printAdapter, null);

            // Same KOT-print restore path as BtnClose_Click: back to table selection through
            // bindtable().
            if (variables.mHeading == "print")
            {
                sqliteData.readItemData("ALL", variables.mPrimaryCCIDs);
                variables.mHeading = "kot";
                visibility();
                recyclelist.SetLayoutManager(new GridLayoutManager(this,3));
                sqliteData.readItemData("kot", variables.mPrimaryCCIDs);
                recyclelist.SetAdapter(mAdapter);
                recyclelist.SetItemViewCacheSize(10000);
                itemClicks = 0;
                mAdapter.ItemClick += MAdapter_ItemClick;
                variables.dialog.Cancel();
                bindtable();
            }
            else
            {
                // Same bill-print restore path as BtnClose_Click: pending KOTs again, or
                // MainActivity when none remain.
                sqldata.readItemData("0", "", "", "", variables.mPrimaryCCIDs);
                sqliteData.sdataItem = sqldata.sdataItem;
                variables.mHeading = "sales";
                if (sqldata.sdataItem.Count < 1)
                {
                    variables.dialog.Cancel();
                    Toast.MakeText(this, "All the KOT has been processed", ToastLength.Long).Show();
                    Finish();
                    Intent activity = new Intent(this, typeof(MainActivity));
                    StartActivity(activity);
                }
                visibility();
                recyclelist.SetLayoutManager(new GridLayoutManager(this, 3));
                mAdapter = new RecyclerAdapter(sqliteData.sdataItem);
                recyclelist.SetAdapter(mAdapter);
                recyclelist.SetItemViewCacheSize(10000);
                mAdapter.ItemClick += MAdapter_ItemClick;
                variables.dialog.Cancel();
            }
        }
        /// <summary>
        /// Switches to table selection: the "kot" read fills sqliteData.sdataTable, which becomes
        /// sdataItem and is shown as a three-column grid with the click gate reset.
        /// </summary>
        public void bindtable()
        {
            recyclelist.SetLayoutManager(new GridLayoutManager(this, 3));
            variables.mHeading = "kot";
            sqliteData.readItemData("kot", variables.mPrimaryCCIDs);
            sqliteData.sdataItem = sqliteData.sdataTable;
            visibility();
            mAdapter = new RecyclerAdapter(sqliteData.sdataItem);
            recyclelist.SetAdapter(mAdapter);
            recyclelist.SetItemViewCacheSize(10000);
            itemClicks = 0;
            mAdapter.ItemClick += MAdapter_ItemClick;
        }

        /// <summary>
        /// Back steps one level by mode: item browsing returns to table selection, a bill returns
        /// to the pending-KOT grid, and table selection, pending KOTs or any other mode leave for
        /// MainActivity.
        /// </summary>
        public override void OnBackPressed()
        {           
            if (variables.mHeading == "kotprocess")
            {
                bindtable();
            }
            else if(variables.mHeading == "kot")
            {
                Finish();
                StartActivity(new Intent(this, typeof(MainActivity)));
            }
            else if (variables.mHeading == "sales")
            {
                Finish();
                StartActivity(new Intent(this, typeof(MainActivity)));
            }
            else if (variables.mHeading == "bill")
            {
                // Leaving a bill reloads pending KOTs; when none remain, mHeading becomes "null"
                // and the screen hands over to MainActivity.
                variables.mHeading = "sales";
                recyclelist.SetLayoutManager(new GridLayoutManager(this,3));
                sqldata.readItemData("0", "", "", "", variables.mPrimaryCCIDs);
                if (sqldata.sdataItem.Count > 0)
                {
                    visibility();
                    mAdapter = new RecyclerAdapter(sqldata.sdataItem);
                    recyclelist.SetAdapter(mAdapter);
                    recyclelist.SetItemViewCacheSize(10000);
                    itemClicks = 0;
                    mAdapter.ItemClick += MAdapter_ItemClick;
                }
                else
                {
                    variables.mHeading = "null";
                    Toast.MakeText(this, "All the KOT has been processed", ToastLength.Long).Show();
                    Finish();
                    Intent activity = new Intent(this, typeof(MainActivity));
                    StartActivity(activity);
                }
            }
            else
            {
                Finish();
                StartActivity(new Intent(this, typeof(MainActivity)));               
            }            
        }
        /// <summary>
        /// Returns from the cart to item browsing so more items can be added.
        /// </summary>
        private void ImgAddItem_Click(object sender, EventArgs e)
        {
            binditem();
        }
        /// <summary>
        /// Outside bill mode it asks for confirmation, then deletes the current table's order lines
        /// and returns to table selection; in bill mode it drops the bill view and returns to
        /// pending KOTs, like the back key.
        /// </summary>
        private void ImgCartClear_Click(object sender, EventArgs e)
        {
            if (variables.mHeading != "bill")
            {
                Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
                alert.SetTitle("KOT CONNECT");
                alert.SetMessage("Are you sure you want to delete this order ? ");
                alert.SetPositiveButton("Yes", (senderAlert, args) =>
                {                    
                    // Deletes through deletefromtemptable for variables.mTableID with the "All"
                    // option; bindtable() then shows the table grid again.
                    sqliteData.deletefromtemptable(0, variables.mTableID, 0, 0, "All");
                    bindtable();
                });
                alert.SetNegativeButton("Cancel", (senderAlert, args) =>
                {

                });
                Dialog dialog = alert.Create();
                dialog.Show();
            }
            else
            {
                // Bill mode: the same path as OnBackPressed for "bill", including the hand-over to
                // MainActivity when nothing is pending.
                variables.mHeading = "sales";
                recyclelist.SetLayoutManager(new GridLayoutManager(this,3));
                sqldata.readItemData("0", "", "", "", variables.mPrimaryCCIDs);
                if (sqldata.sdataItem.Count > 0)
                {
                    visibility();
                    mAdapter = new RecyclerAdapter(sqldata.sdataItem);
                    recyclelist.SetAdapter(mAdapter);
                    recyclelist.SetItemViewCacheSize(10000);
                    itemClicks = 0;
                    mAdapter.ItemClick += MAdapter_ItemClick;
                }
                else
                {
                    variables.mHeading = "null";
                    Toast.MakeText(this, "All the KOT has been processed", ToastLength.Long).Show();
                    Finish();
                    Intent activity = new Intent(this, typeof(MainActivity));
                    StartActivity(activity);
                }
            }
        }
        /// <summary>
        /// In cart mode it saves the order and prints the KOT according to variables.mPrintType; in
        /// any other mode it opens the cash-desk pop-up for the bill.
        /// </summary>
        async private void ImgCartSave_Click(object sender, EventArgs e)
        {
            // The mode comparison is upper-cased, so "cartview" in any letter case matches.
            if (variables.mHeading.ToUpper() == "CARTVIEW")
            {
                // An empty cart is not saved; the user gets a toast instead.
                if (sqliteData.sdataItem.Count > 0)
                {                    
                    Android.App.ProgressDialog progressDialog = ProgressDialog.Show(this, "", "Saving..", true);
                    progressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                    progressDialog.Indeterminate = true;                    
                        // The order is saved before any printing, so a failing print does not undo
                        // the save.
                        await sqliteData.addorder();
                        
                    // Network printing opens the print pop-up; bluetooth awaits printAsync with
                    // the order-number label text, which visibility() sets with an "Order No"
                    // prefix; desktop only shows a message.
                    if (variables.mPrintType == "network")
                    {
                        print("kot");
                    }
                    else if (variables.mPrintType == "bluetooth")
                    {
                        await sqliteData.printAsync(txtOrderNo.Text, "kot");
                    }
                    else if(variables.mPrintType == "desktop")
                    {
                        Toast.MakeText(this, "Kot has been confirmed.Make sure that AutoSync is open in the server to take the print", ToastLength.Long).Show();
                    }
                    progressDialog.Dismiss();                    
                }
                else
                {
                    Toast.MakeText(this, "Please add items to save", ToastLength.Long).Show();
                }
            }
            else
            {
                // "Bill" matches the case-insensitive BILL branch in popup(), which shows the cash
                // desk.
                popup("Bill");
                this.Window.SetSoftInputMode(SoftInput.StateHidden);
            }
        }
        private void TxtRoom_Click(object sender, EventArgs e)
        {
            popup("Room");
        }

        private void TxtChair_Click(object sender, EventArgs e)
        {
            popup("Chair");
        }

        private void TxtTable_Click(object sender, EventArgs e)
        {
            popup("Table");
        }
        /// <summary>
        /// Opens the shared pop-up from the popup layout, replacing any one still shown, and
        /// configures it by name: Table, Room, Chair and Instruction show radio lists; sales loads
        /// pending KOTs of the chosen table; tableshift and tablemerge list target tables; Bill
        /// shows the cash desk. The main button's text changes per kind, but its handler
        /// Btncancel_Click decides what to do from mHeading, not from this name.
        /// </summary>
        public void popup(string name)
        {
            popupcaption = name;
            blnspinner = true;
            var view = LayoutInflater.Inflate(Resource.Layout.popup, null);
            builder = new AlertDialog.Builder(this);
            builder.SetView(view);
            // Only one pop-up is kept open: a previous one still flagged as shown is cancelled
            // before the new one replaces variables.dialog.
            if (isShown)
            {
                variables.dialog.Cancel();
            }
            variables.dialog = builder.Create();
            variables.dialog = builder.Show();
            // Resets the tap gate so the main list responds again after this pop-up.
            itemClicks = 0;
            isShown = true;
            var btncancel = (Button)view.FindViewById(Resource.Id.btnCancel);
            btnhalfsave = (Button)view.FindViewById(Resource.Id.btnSave);
            var txtcaption = (TextView)view.FindViewById(Resource.Id.type);
            // These fields are rebound to the new dialog on every call, so calc() always works on
            // the pop-up currently shown.
            txtDiscPer = (EditText)view.FindViewById(Resource.Id.txtDiscPer);
            txtDiscAmt = (EditText)view.FindViewById(Resource.Id.txtDiscAmt);
            txtOtherExpense = (EditText)view.FindViewById(Resource.Id.txtOtherExpense);
            txtComplimentary = (EditText)view.FindViewById(Resource.Id.txtComplimentary);
            txtCashDiscount = (EditText)view.FindViewById(Resource.Id.txtCashDiscount);
            txtBillAmt = (EditText)view.FindViewById(Resource.Id.txtBillAmt);
            lincashsesk = (LinearLayout)view.FindViewById(Resource.Id.lincashsesk);
            spinner = (Spinner)view.FindViewById(Resource.Id.spinner);

            // This local list is the pop-up's own and hides the static main list.
            RecyclerView recyclelist = (RecyclerView)view.FindViewById(Resource.Id.recyclelist);
            if (name == "Table")
            {
                txtcaption.Text = "Select Table";
                popupadapter = new RadioAdapter1(sqliteData.sdataTable, "TABLE");
            }
            else if (name == "Room")
            {
                txtcaption.Text = "Select Room";
                popupadapter = new RadioAdapter1(sqliteData.sdataRoom, "ROOM");
            }
            else if (name == "Chair")
            {
                txtcaption.Text = "Select Chair";
                popupadapter = new RadioAdapter1(sqliteData.sdataChair, "CHAIR");
            }
            else if (name == "Instruction")
            {
                txtcaption.Text = "Special Instruction";
                btncancel.Text = "OK";
                popupadapter = new RadioAdapter1(sqliteData.getInstruction(), "INSTRUCTION");                    
            }
            else if (name == "sales")
            {
                txtcaption.Text = "Pending KOT";
                btncancel.Text = "Bill";
                // Loads the pending KOTs for variables.mTableID and lists sqliteData.sdataTable;
                // Btncancel_Click later treats rows whose ccid is not "0" as ticked.
                sqldata.readItemData(variables.mTableID.ToString(), "", "", "", variables.mPrimaryCCIDs);
                popupadapter = new RadioAdapter1(sqliteData.sdataTable, "SALES");
            }
            else if (name == "tableshift")
            {
                txtcaption.Text = "Select the table to shift";
                btncancel.Text = "Shift Table";
                // Lists the tables from the "kot" read as shift targets.
                sqliteData.readItemData("kot", variables.mPrimaryCCIDs);
                popupadapter = new RadioAdapter1(sqliteData.sdataTable, "tableshift");
            }
            else if (name == "tablemerge")
            {
                txtcaption.Text = "Select the table to merge";
                btncancel.Text = "Merge Table";                
                // Passes the comma list built by BtnMergeTable_Click so the merge targets are
                // listed.
                sqliteData.readItemData("mergetable", variables.mmergetableids);
                popupadapter = new RadioAdapter1(sqliteData.sdataTable, "tablemerge");
            }

            // Checked separately and case-insensitively, so "Bill" from ImgCartSave_Click turns
            // the pop-up into the cash desk instead of a list.
            if (name.ToUpper() == "BILL")
            {
                txtcaption.Text = "Cash Desk";
                btncancel.Text = "Save";
                lincashsesk.Visibility = ViewStates.Visible;
                recyclelist.Visibility = ViewStates.Gone;
                btnhalfsave.Visibility = ViewStates.Visible;
                // The selected payment mode is read back by savebillAsync() through
                // spinner.SelectedItem.
                string[] paymentModes = { "CASH", "CREDIT", "CARD", "MIXED" };
                spinner.Adapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleDropDownItem1Line, paymentModes);
                // Fills the discount amount and bill amount before the user types anything,
                // starting from sqliteData.totalamt.
                calc();
            }
            else
            {
                recyclelist.SetLayoutManager(new LinearLayoutManager(this));
                recyclelist.SetAdapter(popupadapter);
                recyclelist.SetItemViewCacheSize(10000);                
            }

            // The text-change handlers are attached for every pop-up kind; outside the cash desk
            // those fields stay hidden.
            btncancel.Click += Btncancel_Click;
            btnhalfsave.Click += Btnhalfsave_Click;
            txtDiscPer.TextChanged += TxtDiscPer_TextChanged;
            txtOtherExpense.TextChanged += TxtOtherExpense_TextChanged;
            txtComplimentary.TextChanged += TxtComplimentary_TextChanged;
            txtDiscAmt.TextChanged += TxtDiscAmt_TextChanged;
            txtCashDiscount.TextChanged += TxtCashDiscount_TextChanged;
            this.Window.SetSoftInputMode(SoftInput.StateHidden);
        }

        /// <summary>
        /// Marks the save as a half save in variables.mblnhalfsave and then runs the main button's
        /// path.
        /// </summary>
        private void Btnhalfsave_Click(object sender, EventArgs e)
        {
            variables.mblnhalfsave = true;
            Btncancel_Click(sender, e);
        }

        /// <summary>
        /// Each edit to a cash-desk field recalculates the bill amount at once.
        /// </summary>
        private void TxtCashDiscount_TextChanged(object sender, TextChangedEventArgs e)
        {
            calc();
        }

        private void TxtDiscAmt_TextChanged(object sender, TextChangedEventArgs e)
        {
            
        }

        private void TxtComplimentary_TextChanged(object sender, TextChangedEventArgs e)
        {
            calc();
        }

        private void TxtOtherExpense_TextChanged(object sender, TextChangedEventArgs e)
        {
            calc();
        }

        /// <summary>
        /// Editing the discount percent also rewrites the discount amount field through calc().
        /// </summary>
        private void TxtDiscPer_TextChanged(object sender, TextChangedEventArgs e)
        {
            calc();
        }
        public void calc()
        {
            try
            {
                // An empty field counts as zero, so partly filled forms still produce a total.
                if (txtDiscPer.Text == "")
                {
                    discper = 0d;
                }
                else
                {
                    discper = Convert.ToDouble(txtDiscPer.Text);
                }
                // Percent of the total: 1000 / 100 * 10 = 100. The result overwrites txtDiscAmt,
                // so a value typed there directly is replaced on the next recalculation.
                discount = sqliteData.totalamt / 100d * (discper);
                txtDiscAmt.Text = discount.ToString("#0.00"); //discount + % conversion
                // gross here is the amount after discount, complimentary and other expenses, and
                // is the value later sent to syncsale as gross.
                gross = sqliteData.totalamt;
                gross = gross - discount;
                if (txtComplimentary.Text == "")
                {
                    complimentary = 0d;
                }
                else
                {
                    complimentary = Convert.ToDouble(txtComplimentary.Text);
                }
                gross = gross - complimentary;
                if (txtOtherExpense.Text == "")
                {
                    otherexpenses = 0d;
                }
                else
                {
                    otherexpenses = Convert.ToDouble(txtOtherExpense.Text);
                }
                gross = gross + otherexpenses;
                // With rate-inclusive prices the tax is extracted from gross: with tax 5, 870 /
                // 105 * 100 gives taxable 828.57.
                if (variables.mRateInclusive == true)
                {
                    taxable = gross / (100 + tax) * 100;
                }
                else
                {
                    taxable = gross;
                }
                if (variables.mRateInclusive == true)
                {
                    // Inclusive tax amount is the remainder, 870 - 828.57 = 41.43, and the net
                    // stays equal to gross.
                    taxAmt = gross - (gross / (100 + tax) * 100);
                }
                else
                {
                    // Exclusive tax is added on top: 870 * 5 / 100 = 43.5, so the net becomes
                    // 913.5.
                    taxAmt = gross * (tax / 100);
                }
                if (variables.mRateInclusive == true)
                {
                    NetAmt = gross;
                }
                else
                {
                    NetAmt = taxable + taxAmt;
                }
                // The cash discount is taken off last, after tax, so it does not reduce the
                // taxable amount.
                if (txtCashDiscount.Text == "")
                {
                    cashdiscount = 0d;
                }
                else
                {
                    cashdiscount = Convert.ToDouble(txtCashDiscount.Text);
                }
                NetAmt = NetAmt - cashdiscount;
                txtBillAmt.Text = NetAmt.ToString("#0.00");
            }
            catch (Exception ex)
            {
                // Conversion errors are reported as a toast; the fields keep what the user typed.
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }
        /// <summary>
        /// Handles the pop-up's main button for every pop-up kind, dispatching on
        /// variables.mHeading: a bill saves the sale, tableshift moves the KOTs of mInvId,
        /// tablemerge moves each listed table, and sales gathers the ticked KOTs into a bill view.
        /// Any other mode treats the pop-up as a selection and copies the chosen table and
        /// instructions back into shared state. The dialog is closed first in all cases.
        /// </summary>
        private void Btncancel_Click(object sender, EventArgs e)
        {            
            variables.mblnhalfsave = false;
            variables.dialog.Cancel();                        
            isShown = false;
            variables.mboolInstruction = false;
            // These four modes perform an action; the remaining modes only read back the
            // selection.
            if (variables.mHeading == "sales" || variables.mHeading == "bill" || variables.mHeading == "tableshift" || variables.mHeading == "tablemerge")
            {
                if (variables.mHeading == "bill")
                {
                    savebillAsync();
                }
                else if (variables.mHeading == "tableshift")
                {
                    updatetable();
                }
                else if (variables.mHeading == "tablemerge")
                {
                    // ",12,15" splits into "12" and "15"; each becomes mInvId in turn and
                    // updatetable() moves it to variables.mTableIDToShift.
                    foreach (var id in variables.mmergetableids.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                    {
                        variables.mInvId = Convert.ToInt32(id);
                        updatetable();
                    }
                }
                else
                {
                    // Clears the previous bill items, total and KOT id list first, so the bill
                    // holds only the KOTs ticked now.
                    sqliteData.sdataKOTItem.Clear();
                    sqliteData.totalamt = 0;
                    variables.mKOTIDs = "";
                    checkedkot = 0;
                    // Each ticked row (ccid not "0") adds ",id" to variables.mKOTIDs and its items
                    // are read through sqldata.readKOTItems.
                    for (int z = 0; z < sqliteData.sdataTable.Count; z++)
                    {
                        if (sqliteData.sdataTable[z].ccid != "0")
                        {
                            var id = sqliteData.sdataTable[z].Id.ToString();
                            variables.mKOTIDs = variables.mKOTIDs + "," + id;
                            sqldata.readKOTItems(id);
                            checkedkot++;
                        }
                    }
                    // With nothing ticked the dialog is already closed and the screen stays on
                    // pending KOTs.
                    if(checkedkot == 0)
                    {
                        Toast.MakeText(this, "Please select KOT", ToastLength.Long).Show();
                        return;
                    }
                    // Only when the ticked KOTs yield items does the screen switch to bill mode,
                    // showing them in the vertical list.
                    if (sqliteData.sdataKOTItem.Count > 0)
                    {
                        variables.mHeading = "bill";
                        mAdapter = new RecyclerAdapter(sqliteData.sdataKOTItem);
                        recyclelist.SetLayoutManager(mLayoutManager);
                        recyclelist.SetAdapter(mAdapter);
                        recyclelist.SetItemViewCacheSize(10000);
                        visibility();
                    }                    
                }      
            }
            else
            {
                // When a radio row was tapped, the table whose name equals MainActivity.tablename
                // is written into the table label; the loop stops at the first match.
                if (RadioAdapter1ViewHolder.clicked)
                {
                    for (int z = 0; z < sqliteData.sdataTable.Count; z++)
                    {
                        string name = sqliteData.sdataTable.ElementAt(z).Name;
                        if (MainActivity.tablename == name)
                        {
                            txtTable.Text = name;
                            break;
                        }
                    }
                }
                // Appends each ticked instruction's name and id with a leading comma;
                // MAdapter_ItemClick empties both collections before opening the Instruction
                // pop-up.
                for (int z = 0; z < sqliteData.sdataInstruction.Count; z++)
                {
                    if (sqliteData.sdataInstruction.ElementAt(z).ccid=="1")
                    {
                        variables.mInstructionCollection = variables.mInstructionCollection + "," + sqliteData.sdataInstruction.ElementAt(z).Name;
                        variables.mInstructionIdCollection = variables.mInstructionIdCollection + "," + sqliteData.sdataInstruction.ElementAt(z).Id;
                    }                    
                }                
            }
            this.Window.SetSoftInputMode(SoftInput.StateHidden);
        } 
        /// <summary>
        /// Switches to sales mode and reloads pending KOTs; with none left it hands over to
        /// MainActivity, otherwise it lists sqliteData.sdataKOTItem.
        /// </summary>
        public void pendingkot()
        {
            variables.mHeading = "sales";
            recyclelist.SetLayoutManager(new GridLayoutManager(this,3));
            sqldata.readItemData("0", "", "","", variables.mPrimaryCCIDs);
            if (sqldata.sdataItem.Count > 0)
            {
                visibility();
                recyclelist.SetLayoutManager(mLayoutManager3);
                mAdapter = new RecyclerAdapter(sqliteData.sdataKOTItem);
                recyclelist.SetAdapter(mAdapter);
                recyclelist.SetItemViewCacheSize(10000);
                itemClicks = 0;
                mAdapter.ItemClick += MAdapter_ItemClick;
            }
            else
            {
                variables.mHeading = "null";
                Toast.MakeText(this, "All the KOT has been processed", ToastLength.Long).Show();
                Finish();
                Intent activity = new Intent(this, typeof(MainActivity));
                StartActivity(activity);
            }
        }
        /// <summary>
        /// Sends the sale from the cash-desk values, then prints the bill by variables.mPrintType.
        /// It is async void, so Btncancel_Click continues without waiting for it.
        /// </summary>
        public async void savebillAsync()
        {            
            try
            {
                // Amounts are converted to decimal for syncsale; the discount and bill amount come
                // from the fields calc() formatted with two decimals, and a conversion failure
                // ends here with a toast before any print.
                sqliteData.syncsale(variables.mServerName, variables.mCompanyCode, variables.mSaleVchTypeID, variables.mUserName, spinner.SelectedItem.ToString(), Convert.ToDecimal(txtDiscAmt.Text), Convert.ToDecimal(discper), Convert.ToDecimal(gross), Convert.ToDecimal(txtBillAmt.Text), Convert.ToDecimal(cashdiscount), Convert.ToDecimal(otherexpenses));
                if (variables.mPrintType == "network")
                {
                    print("printbill");
                }
                else if (variables.mPrintType == "bluetooth")
                {
                    await sqliteData.printAsync(txtOrderNo.Text, "bill");
                }
                else if(variables.mPrintType =="desktop")
                {
                    Toast.MakeText(this, "Make sure that AutoSync is open in the server to take the print", ToastLength.Long).Show();
                }
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }
        /// <summary>
        /// Moves the KOTs of variables.mInvId to variables.mTableIDToShift and, when the update
        /// reports at least one row changed, refreshes the pending-KOT grid.
        /// </summary>
        public void updatetable()
        {
            try
            {
                // A result of 0 changes nothing on screen and shows no message; exceptions are
                // shown as a toast.
                if (sqldata.update(variables.mInvId.ToString(), variables.mTableIDToShift.ToString()) > 0)
                {
                    Toast.MakeText(this, "All the KOTs from  " + variables.mTableName + "' were transferred to  " + variables.mTableNameToShift, ToastLength.Long).Show();
                    recyclelist.SetLayoutManager(new GridLayoutManager(this, 3));
                    sqldata.readItemData("0", "", "", "", variables.mPrimaryCCIDs);
                    sqliteData.sdataItem = sqldata.sdataItem;
                    mAdapter = new RecyclerAdapter(sqliteData.sdataItem);
                    recyclelist.SetAdapter(mAdapter);
                    recyclelist.SetItemViewCacheSize(10000);
                    mAdapter.ItemClick += MAdapter_ItemClick;
                }
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }
        /// <summary>
        /// Shows the saved cart in cart mode; an empty cart returns to item browsing and shows a
        /// snackbar anchored to the tapped button.
        /// </summary>
        private void Btnviewcart_Click(object sender, EventArgs e)
        {
            variables.mHeading = "cartview";
            // The list is cleared before the read so lines from the previous mode do not remain
            // when the cart read adds nothing.
            sqliteData.sdataItem.Clear();
            sqliteData.readItemData("cart", variables.mPrimaryCCIDs);
            if (sqliteData.sdataItem.Count > 0)
            {
                mAdapter = new RecyclerAdapter(sqliteData.sdataItem);
                recyclelist.SetAdapter(mAdapter);
                recyclelist.SetItemViewCacheSize(10000);
                visibility();
            }
            else
            {
                // Item browsing is restored through binditem(), which also reloads the full item
                // list.
                variables.mHeading = "kotprocess";
                binditem();
                View view = (View)sender;
                Snackbar.Make(view, "Empty cart", Snackbar.LengthLong)
                    .SetAction("Action", (View.IOnClickListener)null).Show();
            }
        }
        /// <summary>
        /// Loads the items of the selected category tab; tab positions match
        /// sqliteData.sdataCategory indexes because bind() added one tab per entry in list order.
        /// </summary>
        private void Idtab_TabSelected(object sender, TabLayout.TabSelectedEventArgs e)
        {
            var position = idtab.SelectedTabPosition;
            // The category's ccid string is converted to a short id; a non-numeric or out-of-range
            // value throws here.
            variables.mCategoryID = Convert.ToInt16(sqliteData.sdataCategory[position].ccid);
            variables.mCategoryName =sqliteData.sdataCategory[position].Name;            
            // The first tab loads every item; other tabs load by category id, for example a ccid
            // of "7" calls readItemData("7").
            if (position == 0)
            {
                sqliteData.readItemData("ALL", variables.mPrimaryCCIDs);
            }
            else
            {
                sqliteData.readItemData(variables.mCategoryID.ToString(), variables.mPrimaryCCIDs);
            }
            mAdapter = new RecyclerAdapter(sqliteData.sdataItem);
            recyclelist.SetAdapter(mAdapter);
            recyclelist.SetItemViewCacheSize(10000);
            itemClicks = 0;
            mAdapter.ItemClick += MAdapter_ItemClick;
        }
        /// <summary>
        /// Loads the categories for the voucher type of the current mode and appends one tab per
        /// category.
        /// </summary>
        public static void bind()
        {
            int vchtypeid=0;
            // Table selection uses the KOT voucher type; every other mode uses the sale voucher
            // type.
            if (variables.mHeading == "kot")
            {
                vchtypeid = variables.mkotVchTypeID;
            }
            else
            {
                vchtypeid = variables.mSaleVchTypeID;
            }
            // Tabs are appended, not replaced, so a repeated call adds the categories again.
            sqliteData.getCategory(vchtypeid);
            for (int z = 0; z < sqliteData.sdataCategory.Count; z++)
                idtab.AddTab(idtab.NewTab().SetText(sqliteData.sdataCategory.ElementAt(z).Name));
        }
        /// <summary>
        /// Sets the header text and shows or hides the tabs, cart button, search box and bottom bar
        /// to match variables.mHeading.
        /// </summary>
        public static void visibility()
        {
            if (variables.mHeading == "cartview" || variables.mHeading == "bill")
            {
                // Cart and bill views show the order header; the count comes from sdataItem, or
                // from sdataKOTItem for a bill.
                totalorders = sqliteData.sdataItem.Count;
                linbottom.Visibility = ViewStates.Visible;
                idtab.Visibility = ViewStates.Gone;
                btnviewcart.Visibility = ViewStates.Gone;
                lincarthead.Visibility = ViewStates.Visible;
                txtitemName.Visibility = ViewStates.Gone;
                // In a bill the add-item button is hidden, since items come from saved KOTs.
                if (variables.mHeading == "bill")
                {
                    totalorders = sqliteData.sdataKOTItem.Count;
                    imgAddItem.Visibility = ViewStates.Gone;
                }
                txtActionbarheading.Text = "My Orders(" + totalorders + ")";
                // ordernofn() refreshes variables.mAutoNum before it is shown, and the total is
                // copied into variables.mTotal for other screens.
                sqliteData.ordernofn();
                txtOrderNo.Text = "Order No      : " + variables.mAutoNum.ToString();
                txtTableName.Text = "Table Name : " + variables.mTableName;
                txtTotal.Text = "Total Amt : " + sqliteData.totalamt.ToString("#0.00");
                variables.mTotal = sqliteData.totalamt;
            }
            else if (variables.mHeading == "sales" || variables.mHeading == "tableshift" || variables.mHeading == "tablemerge")
            {
                linbottom.Visibility = ViewStates.Gone;
                idtab.Visibility = ViewStates.Gone;
                btnviewcart.Visibility = ViewStates.Gone;
                txtActionbarheading.Text = "Pending KOT";
                lincarthead.Visibility = ViewStates.Gone;
                txtitemName.Visibility = ViewStates.Gone;
                // The merge button is shown only in table-merge mode.
                if (variables.mHeading == "tablemerge")
                {
                    btnMergeTable.Visibility = ViewStates.Visible;
                }
            }
            else if (variables.mHeading == "kot")
            {
                linbottom.Visibility = ViewStates.Gone;
                idtab.Visibility = ViewStates.Gone;
                btnviewcart.Visibility = ViewStates.Gone;
                txtActionbarheading.Text = "Select Table";
                lincarthead.Visibility = ViewStates.Gone;
                txtitemName.Visibility = ViewStates.Gone;
            }
            else
            {
                linbottom.Visibility = ViewStates.Gone;
                idtab.Visibility = ViewStates.Visible;
                btnviewcart.Visibility = ViewStates.Visible;
                txtActionbarheading.Text = "KOT";
                lincarthead.Visibility = ViewStates.Gone;
                txtitemName.Visibility = ViewStates.Visible;

            }        
        }
        /// <summary>
        /// Switches to item browsing: the full item list in the vertical layout, with tabs, search
        /// box and cart button visible.
        /// </summary>
        public void binditem()
        {
            variables.mHeading = "kotprocess";
            sqliteData.readItemData("ALL", variables.mPrimaryCCIDs);
            recyclelist.SetLayoutManager(mLayoutManager);
            visibility();
            mAdapter = new RecyclerAdapter(sqliteData.sdataItem);
            recyclelist.SetAdapter(mAdapter);
            recyclelist.SetItemViewCacheSize(10000);
            itemClicks = 0;
            mAdapter.ItemClick += MAdapter_ItemClick;
        }
        /// <summary>
        /// Acts on a tap in the main list according to mode: pending KOTs or table shift record the
        /// tapped table and open the matching pop-up; table selection records the table and
        /// switches to item browsing; item browsing opens the instruction pop-up. Conversion errors
        /// are shown as a toast.
        /// </summary>
        private void MAdapter_ItemClick(object sender, RecyclerAdapterClickEventArgs e)
        {
            try
            {
                // Only the first tap after a reload or pop-up is handled; later taps wait until
                // itemClicks is reset.
                if (itemClicks == 0)
                {
                    itemClicks++;
                    if (variables.mHeading == "sales" || variables.mHeading == "tableshift")
                    {
                        // For a shift, the tapped row's InstructionID is stored as mInvId; the
                        // shift pop-up then picks the target table.
                        if (variables.mHeading == "tableshift")
                        {
                            variables.mTableID = Convert.ToInt16(sqliteData.sdataItem.ElementAt(e.Position).Id);
                            variables.mTableName = sqliteData.sdataItem.ElementAt(e.Position).Name;
                            // Convert.ToInt32 throws when the InstructionID is not a number, which
                            // the catch reports.
                            variables.mInvId =Convert.ToInt32(sqliteData.sdataItem.ElementAt(e.Position).InstructionID);
                            popup("tableshift");
                        }
                        else {
                            variables.mboolInstruction = true;
                            variables.mTableID = Convert.ToInt16(sqliteData.sdataItem.ElementAt(e.Position).Id);
                            variables.mTableName = sqliteData.sdataItem.ElementAt(e.Position).Name;
                            popup("sales");
                        }                        
                    }
                    else if (variables.mHeading == "kot")
                    {
                        // Stores the tapped table's id, name, price list and ccid as shared state
                        // for the items ordered next.
                        variables.mTableID = Convert.ToInt16(sqliteData.sdataItem.ElementAt(e.Position).Id);
                        variables.mTableName = sqliteData.sdataItem.ElementAt(e.Position).Name;
                        variables.mPricelistID = Convert.ToInt16(sqliteData.sdataItem.ElementAt(e.Position).PriceListID);
                        variables.mCCID = Convert.ToInt16(sqliteData.sdataItem.ElementAt(e.Position).ccid);
                        variables.mHeading = "kotprocess";
                        sqliteData.readItemData("ALL", variables.mPrimaryCCIDs);
                        recyclelist.SetLayoutManager(mLayoutManager);
                        visibility();
                        mAdapter = new RecyclerAdapter(sqliteData.sdataItem);
                        recyclelist.SetAdapter(mAdapter);
                        recyclelist.SetItemViewCacheSize(10000);
                        itemClicks = 0;
                        mAdapter.ItemClick += MAdapter_ItemClick;
                    }
                    else
                    {
                        // Instruction collections are reset so Btncancel_Click collects only the
                        // instructions ticked in this pop-up.
                        variables.mInstructionCollection = "";
                        variables.mInstructionIdCollection = "";
                        variables.mboolInstruction = true;
                        popup("Instruction");
                    }
                }
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
            }
        }

        /// <summary>
        /// Prints one Android view as a single-page PDF, scaled to fit the page; OnLayout must run
        /// before OnWrite because it creates the document and the scale.
        /// </summary>
        public class GenericPrintAdapter : PrintDocumentAdapter
        {
            Android.Views.View view;
            Android.Content.Context context;
            PrintedPdfDocument document;
            /// <summary>
            /// Factor applied to the page canvas so the view fits the printable area.
            /// </summary>
            float scale;
            public GenericPrintAdapter(Android.Content.Context context, Android.Views.View view)
            {
                this.view = view;
                this.context = context;
            }

            /// <summary>
            /// Creates a new PDF document for the new attributes on each layout pass and reports a
            /// one-page document.
            /// </summary>
            public override void OnLayout(PrintAttributes oldAttributes, PrintAttributes newAttributes, Android.OS.CancellationSignal cancellationSignal, LayoutResultCallback callback, Bundle extras)
            {
                document = new PrintedPdfDocument(context, newAttributes);

                CalculateScale(newAttributes);

                
                PrintDocumentInfo info = new PrintDocumentInfo.Builder("MyPrint.pdf")
                                         .SetContentType(PrintContentType.Document)
                                         .SetPageCount(1)
                                         .Build();

                // Passing true reports that the layout changed, so the framework asks for the
                // pages again.
                callback.OnLayoutFinished(info, true);
            }

            /// <summary>
            /// Converts the minimum margins and media size from thousandths of an inch to pixels at
            /// the higher of the two resolutions, then scales the PDF page's content area against
            /// that pixel area.
            /// </summary>
            void CalculateScale(PrintAttributes newAttributes)
            {
                int dpi = Math.Max(newAttributes.GetResolution().HorizontalDpi, newAttributes.GetResolution().VerticalDpi);

                int leftMargin = (int)((float)dpi * newAttributes.MinMargins.LeftMils / 1000f);
                int rightMargin = (int)((float)dpi * newAttributes.MinMargins.RightMils / 1000f);
                int topMargin = (int)((float)dpi * newAttributes.MinMargins.TopMils / 1000f);
                int bottomMargin = (int)((float)dpi * newAttributes.MinMargins.BottomMils / 1000f);


                // Example: a 4000-mil-wide sheet at 200 dpi is 800 pixels; with 250-mil margins on
                // each side (50 pixels each) the content width is 700.
                int contentWidth = (int)((float)dpi * newAttributes.GetMediaSize().WidthMils / 1000f) - leftMargin - rightMargin;
                int contentHeight = (int)((float)dpi * newAttributes.GetMediaSize().HeightMils / 1000f) - topMargin - bottomMargin;

                // The smaller ratio keeps both dimensions inside the page: a content rectangle 252
                // wide over 700 pixels gives 0.36 unless the height ratio is smaller.
                scale = Math.Min((float)document.PageContentRect.Width() / contentWidth, (float)document.PageContentRect.Height() / contentHeight);

            }

            /// <summary>
            /// Draws the view onto page 0 at the computed scale, writes the PDF to the destination
            /// and releases the document, then reports the requested pages as written.
            /// </summary>
            public override void OnWrite(PageRange[] pages, ParcelFileDescriptor destination, Android.OS.CancellationSignal cancellationSignal, WriteResultCallback callback)
            {

                PdfDocument.Page page = document.StartPage(0);
                page.Canvas.Scale(scale, scale);
                view.Draw(page.Canvas);
                document.FinishPage(page);
                WritePrintedPdfDoc(destination);
                // The document is closed and disposed here, so another write needs a new OnLayout
                // to create it again.
                document.Close();
                document.Dispose();

                callback.OnWriteFinished(pages);
            }

            /// <summary>
            /// Buffers the whole PDF in memory first, then writes the bytes to the descriptor
            /// through the Java output stream wrapper.
            /// </summary>
            void WritePrintedPdfDoc(ParcelFileDescriptor destination)
            {
                FileOutputStream fileOutputStream = new FileOutputStream(destination.FileDescriptor);
                var outputStreamInvoker = new Android.Runtime.OutputStreamInvoker(fileOutputStream);

                using (var memoryStream = new System.IO.MemoryStream())
                {
                    document.WriteTo(memoryStream);
                    var data = memoryStream.ToArray();
                    outputStreamInvoker.Write(data, 0, data.Length);
                }
            }
        }
    }
}
