/*
 * Home screen of the billing app. The KOT, bill, table shift and table merge buttons store a
 * heading in variables.mHeading and replace this activity with ItemActivity, and change company
 * sets variables.mchangeClient and opens CommonActivity. The settings button shows a dialog that
 * loads text and checkbox values from variables.prefs through parallel key and view-id arrays, and
 * writes them all back only on Save.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using KOT;

namespace Restaurent_Billing
{
    [Activity(Label = "MainActivity")]
    public class MainActivity : Activity
    {
        /// <summary>
        /// Set by RadioAdapter1ViewHolder when a row of kind TABLE is picked.
        /// </summary>
        public static string tablename;
        /// <summary>
        /// Parallel to textIds: the key at each index is saved from the EditText at the same index,
        /// so both arrays must keep the same order and length.
        /// </summary>
        static readonly string[] textSettings = { "PrintCopies", "KOTPrintScheme", "BillPrintScheme", "CompanyName", "Address", "Phone", "Footer", "SalesMan" };
        static readonly int[] textIds = { Resource.Id.txtPrintCopies, Resource.Id.txtKOTPrintScheme, Resource.Id.txtBillPrintScheme, Resource.Id.txtSettingsCompanyName,
            Resource.Id.txtAddress, Resource.Id.txtPhone, Resource.Id.txtFooter, Resource.Id.txtSalesMan };
        /// <summary>
        /// Parallel to checkIds; each checkbox is kept as the string "1" or "0".
        /// </summary>
        static readonly string[] checkSettings = { "ZeroStock", "tax", "chair", "room", "discPer", "discAmt" };
        static readonly int[] checkIds = { Resource.Id.chkZeroStock, Resource.Id.chkTax, Resource.Id.chkChair, Resource.Id.chkRoom, Resource.Id.chkDiscPer, Resource.Id.chkDiscAmt };
        /// <summary>
        /// Spinner positions equal the indexes here, so the stored print type maps back to a
        /// position through Array.IndexOf.
        /// </summary>
        static readonly string[] printTypes = { "network", "bluetooth", "desktop" };

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_main);
            // "network" is used when no print type has been saved.
            variables.mPrintType = variables.prefs.GetString("PrintType", "network");
            FindViewById<Button>(Resource.Id.btnKot).Click += (sender, e) => open("kot");
            FindViewById<Button>(Resource.Id.btnBill).Click += (sender, e) => open("sales");
            FindViewById<Button>(Resource.Id.btnTableShift).Click += (sender, e) => open("tableshift");
            FindViewById<Button>(Resource.Id.btnTableMerge).Click += (sender, e) => open("tablemerge");
            FindViewById<Button>(Resource.Id.btnSettings).Click += BtnSettings_Click;
            FindViewById<Button>(Resource.Id.btnChangeCompany).Click += BtnChangeCompany_Click;
        }

        /// <summary>
        /// Finish drops this screen from the back stack before ItemActivity starts.
        /// </summary>
        private void open(string heading)
        {
            variables.mHeading = heading;
            Finish();
            StartActivity(new Intent(this, typeof(ItemActivity)));
        }

        private void BtnChangeCompany_Click(object sender, EventArgs e)
        {
            variables.mchangeClient = true;
            Finish();
            StartActivity(new Intent(this, typeof(CommonActivity)));
        }

        private void BtnSettings_Click(object sender, EventArgs e)
        {
            // Inflated anew on each click, so the dialog shows the values stored at that moment.
            View view = LayoutInflater.Inflate(Resource.Layout.settingsLayout, null);
            for (int z = 0; z < textIds.Length; z++)
                view.FindViewById<EditText>(textIds[z]).Text = variables.prefs.GetString(textSettings[z], "");
            for (int z = 0; z < checkIds.Length; z++)
                view.FindViewById<CheckBox>(checkIds[z]).Checked = variables.prefs.GetString(checkSettings[z], "0") == "1";
            Spinner spinner = view.FindViewById<Spinner>(Resource.Id.spinnerPrintType);
            spinner.Adapter = new ArrayAdapter(this, Android.Resource.Layout.SimpleDropDownItem1Line, printTypes);
            spinner.SetSelection(Array.IndexOf(printTypes, variables.mPrintType));
            AlertDialog.Builder builder = new AlertDialog.Builder(this);
            builder.SetTitle("Settings");
            builder.SetView(view);
            // All values go into one editor and are committed together, and savesettings runs
            // after the commit.
            builder.SetPositiveButton("Save", (senderAlert, args) =>
            {
                var editor = variables.prefs.Edit();
                for (int z = 0; z < textIds.Length; z++)
                    editor.PutString(textSettings[z], view.FindViewById<EditText>(textIds[z]).Text);
                for (int z = 0; z < checkIds.Length; z++)
                    editor.PutString(checkSettings[z], view.FindViewById<CheckBox>(checkIds[z]).Checked ? "1" : "0");
                variables.mPrintType = printTypes[spinner.SelectedItemPosition];
                editor.PutString("PrintType", variables.mPrintType).Commit();
                sqldata.savesettings();
            });
            // Cancel writes nothing, since values are saved only by Save.
            builder.SetNegativeButton("Cancel", (senderAlert, args) => { });
            builder.Show();
        }
    }
}
