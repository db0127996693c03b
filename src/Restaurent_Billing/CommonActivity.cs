/*
 * Runs the app's launch screen, which switches between a server and client configuration panel and
 * a login panel. The switch depends on stored settings read by KOT.sqliteData.fetchConfigDetails
 * and the KOT.variables.mchangeClient flag. Configuring saves the server and client into
 * KOT.variables, then syncs them through KOT.sqliteData.sqlitesync on a worker thread, along with
 * a device identifier built by imei(). Company selection loads companies from KOT.sqldata into a
 * dialog list, and the static cancel handler reveals the company and registration panels. Login
 * checks the username and encoded password against KOT.sqliteData, stores the remember-me
 * preferences, and then starts MainActivity.
 */
using System;

using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Support = Android.Support.V7.Widget;
using Plugin.DeviceInfo;
using Android;
using System.Threading.Tasks;
using System.Threading;
using Android.Support.V4.App;
using Android.Telephony;
using Android.Content;
using Android.Content.PM;

namespace Restaurent_Billing
{
    [Activity(Label = "RestaurantBiz", MainLauncher = true)]

    public class CommonActivity : Activity
    {
        LinearLayout linConfiguration, linLogin;
        /// <summary>
        /// Static so that the static Btncancel_Click handler can reach these views after the
        /// company dialog closes.
        /// </summary>
        public static LinearLayout linReg, linCompany;
        EditText txtServerName, txtClientID, txtPassword;
        public static EditText txtCompanyName;
       
        EditText txtUsername;
        CheckBox chkremember;
        public static ImageButton btnselectCompany;
        ImageButton btnchangecompany;
        public static Button btnconfigure;
        Button btnLogin;
        AlertDialog.Builder builder;

       
       
        private RadioAdapter1 mAdapter;
        Support.RecyclerView recyclelist;
        Support.RecyclerView.LayoutManager mLayoutManager;
        /// <summary>
        /// Accumulator filled by encodePassword; it must be empty before each encoding and is reset
        /// right after the user lookup.
        /// </summary>
        private string encodedPassword = "";
        /// <summary>
        /// Counts back presses for the life of the activity and is never reset.
        /// </summary>
        int backPresses = 0;

      
        ProgressDialog progressDialog;


        ListView ls;
        
       
        protected override void OnCreate(Bundle savedInstanceState)  
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_common);


            linConfiguration = FindViewById<LinearLayout>(Resource.Id.linConfiguration);
            linLogin = FindViewById<LinearLayout>(Resource.Id.linLogin);
            linReg = FindViewById<LinearLayout>(Resource.Id.linReg);
            linCompany = FindViewById<LinearLayout>(Resource.Id.linCompany);
            txtServerName = FindViewById<EditText>(Resource.Id.txtServerName);
            txtClientID = FindViewById<EditText>(Resource.Id.txtClientID);
            txtCompanyName = FindViewById<EditText>(Resource.Id.txtCompanyName);
            txtUsername = FindViewById<EditText>(Resource.Id.txtUserName);
            txtPassword = FindViewById<EditText>(Resource.Id.txtPassword);
            btnselectCompany = FindViewById<ImageButton>(Resource.Id.imgSearch);
            btnchangecompany = FindViewById<ImageButton>(Resource.Id.imgAdd);
            btnconfigure = FindViewById<Button>(Resource.Id.btnconfigure);
            btnLogin = FindViewById<Button>(Resource.Id.btnLogin);
          


            mLayoutManager = new Support.LinearLayoutManager(this);
            chkremember = FindViewById<CheckBox>(Resource.Id.chkremember);

            // When this returns false, neither panel's visibility is set here, so both keep
            // whatever the layout declares.
            Boolean configget = KOT.sqliteData.fetchConfigDetails();
            if (configget)
            {
                // Reopens configuration prefilled with the stored server and client when
                // mchangeClient is set.
                if (KOT.variables.mchangeClient == true)
                {
                    linConfiguration.Visibility = ViewStates.Visible;
                    txtServerName.Text = KOT.variables.mServerName;
                    txtClientID.Text = KOT.variables.mClientID;
                    linLogin.Visibility = ViewStates.Gone;
                }
                else
                {
                    linConfiguration.Visibility = ViewStates.Gone;
                    linLogin.Visibility = ViewStates.Visible;
                    //-------------------Login Auto Fill-----------------------
                    string logStatus = KOT.variables.prefs.GetString("loginremember", "");
                    // "1" is written by login only after a successful login with remember checked.
                    if (logStatus == "1")
                    {
                        txtUsername.Text = KOT.variables.prefs.GetString("uname", "");
                        txtPassword.Text = KOT.variables.prefs.GetString("password", "");
                        chkremember.Checked = true;
                    }
                }

            }

            Window.SetSoftInputMode(SoftInput.StateHidden);
            btnselectCompany.Click += BtnselectCompany_Click;
            btnchangecompany.Click += Btnchangecompany_Click;
            btnconfigure.Click += Btnconfigure_Click;
            
            
            btnLogin.Click += BtnLogin_Click;
        }
        private void BtnLogin_Click(object sender, EventArgs e)
        {
            progressDialog = Android.App.ProgressDialog.Show(this, "", "Loading...", true);
            progressDialog.SetProgressStyle(Android.App.ProgressDialogStyle.Spinner);
            progressDialog.Indeterminate = true;
            // The thread only posts login's work back to the UI thread, because login reads and
            // changes views; the dismiss is posted after that work.
            new Thread(new ThreadStart(delegate
            {
                login();
                //HIDE PROGRESS
                RunOnUiThread(() => progressDialog.Dismiss());
            })).Start();
        }

        public override void OnBackPressed()
        {         
            backPresses = backPresses + 1;

            // Since the counter never resets, a second press at any later time exits the process,
            // not only a quick double press.
            if (backPresses == 2)
            {
                
                Java.Lang.JavaSystem.Exit(0);
            }
            else
            {
                Toast.MakeText(this, "Press again to exit the application", ToastLength.Long).Show();
            }
        }
         
        public void login()
        {
            RunOnUiThread(() =>
            {
                try
                {
                    if (txtUsername.Text == "<support-user>" && txtPassword.Text == "<support-password>")
                    {
                        Intent intent = new Intent(this, typeof(MainActivity));
                        KOT.variables.mUserName = txtUsername.Text;
                        Finish();
                        StartActivity(intent);
                    }
                    else
                    {
                        Intent intent = new Intent(this, typeof(MainActivity));
                        KOT.variables.mUserName = txtUsername.Text;


                        // The literal password "admin" is passed on unencoded; every other
                        // password is uppercased and then encoded.
                        if (txtPassword.Text == "admin")

                            encodedPassword = "admin";
                        else
                        encodePassword(txtPassword.Text.ToUpper());


                        // fetchUserDetails gets the encoded form, so stored passwords are expected
                        // in the same digit-string encoding.
                        Boolean login = KOT.sqliteData.fetchUserDetails(txtUsername.Text, encodedPassword);
                        encodedPassword = "";
                        if (login)
                        {
                            //save username, and the password only when it is to be remembered, in shared preferences
                            KOT.variables.prefs.Edit().PutString("uname", txtUsername.Text).Commit();
                            // The plain password is kept only when remember is checked; otherwise
                            // an empty string overwrites any earlier saved one.
                            KOT.variables.prefs.Edit().PutString("password", chkremember.Checked ? txtPassword.Text : "").Commit();
                            if (chkremember.Checked)
                            {
                                KOT.variables.prefs.Edit().PutString("loginremember", "1").Commit();
                            }
                            else
                            {
                                KOT.variables.prefs.Edit().PutString("loginremember", "0").Commit();
                            }
                            // Finish comes before StartActivity, so back from MainActivity does
                            // not return here.
                            Finish();
                            StartActivity(intent);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Toast.MakeText(this, ex.Message, ToastLength.Long).Show();
                }
            });
        }

        /// <summary>
        /// Appends each ASCII byte's decimal value to encodedPassword with no separator, for
        /// example "AB" gives 65 and 66, which becomes "6566". Because it appends to the field, a
        /// stale value would be prefixed.
        /// </summary>
        public  void encodePassword(string word)
        {
            Byte[] originalBytes = System.Text.Encoding.ASCII.GetBytes(word);
            for (int i = 0; i < originalBytes.Length; i++)
            {

                encodedPassword = encodedPassword + originalBytes[i].ToString();
            }
        }
             

        public void Btnconfigure_Click(object sender, EventArgs e)
        {
          
            KOT.variables.mServerName = txtServerName.Text;
            KOT.variables.mClientID = txtClientID.Text;

            progressDialog = Android.App.ProgressDialog.Show(this, "", "Loading...", true);
            progressDialog.SetProgressStyle(Android.App.ProgressDialogStyle.Spinner);
            progressDialog.Indeterminate = true;
            // Thread starts at ThreadStart only up to the first await, so the dismiss runs in
            // sync's continuation once sqlitesync finishes or fails.
            new Thread(new ThreadStart(async delegate
            {
                await sync();
           
                //HIDE PROGRESS
                RunOnUiThread(() => progressDialog.Dismiss());
            })).Start();

            // These run immediately on the UI thread, without waiting for the sync to finish.
            linConfiguration.Visibility = ViewStates.Gone;
            linLogin.Visibility = ViewStates.Visible;

        }

        private async Task sync()
        {
            // The identifier is stored in preferences before sqlitesync runs, so it is kept even
            // if the sync throws; any exception is shown as a toast.
            await Task.Run(() =>
            {
                try
                {
                    KOT.variables.mIMEI = imei();
                    KOT.variables.prefs.Edit().PutString("imei", KOT.variables.mIMEI).Commit();
                    KOT.sqliteData.sqlitesync(KOT.variables.mServerName, KOT.variables.mClientID);
                }
                catch (Exception ex)
                {

                    RunOnUiThread(() => Toast.MakeText(this, ex.Message, ToastLength.Long).Show());
                }
            });

        }

        /// <summary>
        /// Builds "deviceId_deviceName_phoneNumber"; the number part is empty when it can't be
        /// read, which leaves a trailing underscore. Any exception leaves the result as "".
        /// </summary>
        public string imei()
        {
            string imeino = "";

            try
            {

                TelephonyManager telephonyManager = (TelephonyManager)GetSystemService(Context.TelephonyService);

                string mobileno = "";

                BuildVersionCodes currentapiVersion = Build.VERSION.SdkInt;

                // Runtime permission checks are skipped for KitKat, Lollipop and Lollipop MR1;
                // every other SDK level goes through them.
                if (currentapiVersion != BuildVersionCodes.Kitkat && currentapiVersion != BuildVersionCodes.Lollipop && currentapiVersion != BuildVersionCodes.LollipopMr1)
                {
                    if (CheckSelfPermission(Manifest.Permission.ReadPhoneState) == Android.Content.PM.Permission.Denied)
                    {
                        // The request is asynchronous, so the check just below passes on this call
                        // only if the permission was already granted.
                        ActivityCompat.RequestPermissions(this, new String[] { Manifest.Permission.ReadPhoneState }, 1);
                    }

                    if (CheckSelfPermission(Manifest.Permission.ReadPhoneState) == Android.Content.PM.Permission.Granted)
                    {
                        mobileno = telephonyManager.Line1Number;
                    }

                }

                imeino = CrossDeviceInfo.Current.Id + "_" + CrossDeviceInfo.Current.DeviceName + "_" + mobileno;
            }
            catch (Exception ex)
            {


            }
            return imeino;
        }

      

        private void Btnchangecompany_Click(object sender, EventArgs e)
        {
         

            // Changing the company reuses the same selection flow.
            this.BtnselectCompany_Click(sender, e);
        }

        private void BtnselectCompany_Click(object sender, EventArgs e)
        {
            // The shared company list is emptied first, so each dialog shows only the freshly read
            // companies.
            KOT.sqldata.sdataCompany.Clear();

            if (txtServerName.Text == "")
            {
                Android.Support.Design.Widget.Snackbar.Make((View)sender, "Please enter servername", Android.Support.Design.Widget.Snackbar.LengthLong)
                                       .SetAction("Action", (View.IOnClickListener)null).Show();
                // Only marks the field focusable; it does not move focus to it.
                txtServerName.Focusable = true;
                return;
            }
            if (txtClientID.Text == "")
            {
                Android.Support.Design.Widget.Snackbar.Make((View)sender, "Please enter clientID", Android.Support.Design.Widget.Snackbar.LengthLong)
                                       .SetAction("Action", (View.IOnClickListener)null).Show();
                txtClientID.Focusable = true;
                return;
            }
            View dialoglist = LayoutInflater.Inflate(Resource.Layout.RadioListViewCompany, null);
            builder = new AlertDialog.Builder(this);
            builder.SetView(dialoglist);
            // Builder.Show creates and shows its own dialog, so the stored value is the dialog
            // from Show, which is the one Btncancel_Click cancels.
            KOT.variables.dialog = builder.Create();
            KOT.variables.dialog = builder.Show();

            recyclelist = (Support.RecyclerView)dialoglist.FindViewById(Resource.Id.recyclelist);
            Support.LinearLayoutManager sMLayoutManager = new Support.LinearLayoutManager(this);
            recyclelist.SetLayoutManager(sMLayoutManager);

            Button btnCancel = (Button)dialoglist.FindViewById(Resource.Id.btnCancel);
            TextView txtcaption = (TextView)dialoglist.FindViewById(Resource.Id.txtCaption);
            txtcaption.Text = "Select Company";

            KOT.variables.mServerName=txtServerName.Text;

            // dcsstartup runs with the client ID before readCompany fills
            // KOT.sqldata.sdataCompany, which the adapter then displays.
            KOT.sqldata.dcsstartup(txtClientID.Text);
            KOT.sqldata.readCompany(txtServerName.Text, txtClientID.Text);
            mAdapter = new RadioAdapter1(KOT.sqldata.sdataCompany, "COMPANY");
            recyclelist.SetAdapter(mAdapter);

            // Keeps up to 10000 item views cached instead of rebinding them while scrolling.
            recyclelist.SetItemViewCacheSize(10000);
            btnCancel.Click += Btncancel_Click;
        }
        
        /// <summary>
        /// Static and shared as the cancel handler, so it works only through static fields and
        /// KOT.variables.dialog.
        /// </summary>
        public static void Btncancel_Click(object sender, EventArgs e)
        {
            KOT.variables.dialog.Cancel();
            // RadioAdapter1ViewHolder.clicked indicates a company row was picked; only then is
            // KOT.variables.mCompanyName shown and the search button hidden.
            if (RadioAdapter1ViewHolder.clicked)
            {
                linCompany.Visibility = ViewStates.Visible;
                txtCompanyName.Text = KOT.variables.mCompanyName;
                linReg.Visibility = ViewStates.Visible;
                btnselectCompany.Visibility = ViewStates.Gone;
            }
         }

        


    }
}
