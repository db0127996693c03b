/*
 * Keeps session-wide state as public static fields that any code can read or overwrite. A value
 * set on one screen stays visible to later ones until it is reassigned or the process ends.
 * Nothing in this class resets the fields, so stale table, user or instruction values remain until
 * other code clears them.
 */
using Android.App;
using Android.OS;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Preferences;

namespace KOT
{
	public class variables
	{
        public static int mkotVchTypeID;
        public static int mSaleVchTypeID;
        public static string mVoucherCategoryIDS;
        public static int mCategoryID;
        public static string mCategoryName;
        public static int mChairID;
        public static int mTableID;
        public static int mTableIDToShift;
        public static int mUserID;
        public static string mTableName;
        public static string mTableNameToShift;
        public static int mAutoNum;
        public static int mPricelistID;
        public static int mCCID;
        public static double mTotal;
        public static string mPrefix;
        public static bool mchangeClient;
        public static bool mboolInstruction;
        public static bool mRateInclusive;
        public static string mServerName;
        public static string mClientID;
        public static string mCompanyCode;
        public static string mCompanyName;
        public static string mIMEI;
        public static string mUserName;
        public static string mPrivilage;
        public static string mHeading;
        public static string mKOTIDs;
        public static string mPrimaryCCIDs;
        public static bool mSearchItemName;
        public static string mSearchtext;
        public static string mmergetableids;
        public static string mPrintType;
        public static int mInvId;
        public static Dialog dialog;
        /// <summary>
        /// Starts as "0" rather than null, so a read before any assignment gets that text.
        /// </summary>
        public static string mErrorMessage = "0";
        public static string mWaiter = "W";
        public static bool mblnhalfsave;
        /// <summary>
        /// Both instruction collections start empty rather than null, so calls such as Length or
        /// Split on them don't throw before the first assignment.
        /// </summary>
        public static string mInstructionIdCollection = "";
        public static string mInstructionCollection = "";
        /// <summary>
        /// The constructor does nothing, and every member is static, so creating an instance
        /// changes no state.
        /// </summary>
        public variables()
		{
		}
        /// <summary>
        /// The static initializer builds this on the class's first use from the application
        /// context, so Application.Context must already be available. The one preferences object is
        /// then shared by all callers.
        /// </summary>
        public static ISharedPreferences prefs = PreferenceManager.GetDefaultSharedPreferences(Android.App.Application.Context);
	}
}
