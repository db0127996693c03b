/*
 * Copies orders, tables, menu and staff data between a SQL Server database and the device. Static
 * helpers open a new SqlConnection per call, built from variables.mServerName and either
 * variables.mCompanyCode or a fixed startup catalog. Each helper either runs a statement or
 * returns an open SqlDataReader whose connection closes when the reader is disposed. CreateSP must
 * run against the company catalog before the read helpers, since they call the procedures it
 * recreates. The insert methods stream one procedure's rows into INSERT statements for
 * sqliteData.sqliteCommand, while readCompany, readItemData and readKOTItems fill shared static
 * lists instead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Data.Sql;
using System.IO;
using Android.Content;
using Android.Graphics;
using Android.Net.Wifi;
using Android.Views;
using Android.Widget;
namespace KOT
{
	public class sqldata
	{
		/// <summary>
		/// Local SQLite file under the app's Personal folder, resolved once when the class is first
		/// touched.
		/// </summary>
		public static string dbPath = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "cloud.db3");

		/// <summary>
		/// Filled by readCompany with one entry per company row: ccid carries the company code and
		/// Name the company name. Nothing in this class clears it, so repeated calls append
		/// duplicates.
		/// </summary>
		public static List<spinnerdata> sdataCompany = new List<spinnerdata> { };

		public static List<spinnerdata> sdataTable = new List<spinnerdata> { };

		public static List<spinnerdata> sdataPendingKOT = new List<spinnerdata> { };

		/// <summary>
		/// Filled by readItemData when it is called with tableID "0": one entry per table that has
		/// open orders, with that order's invid kept in InstructionID.
		/// </summary>
		public static List<spinnerdata> sdataItem = new List<spinnerdata> { }; 
		sqliteData sqliteobj = new sqliteData();

		/// <summary>
		/// Doubles each single quote so the value can sit inside a quoted SQL literal, e.g. Chef's
		/// Special becomes Chef''s Special. Null passes through, and string concatenation then adds
		/// nothing, giving ''.
		/// </summary>
		private static string esc(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		/// <summary>
		/// Runs a stored procedure with at most one parameter and hands back a live reader. The
		/// caller owns the reader and must dispose it to release the connection. Any failure leaves
		/// dr null.
		/// </summary>
		public static SqlDataReader read(string s, string parametervalue, string parameter)
		{
			SqlDataReader dr = null;
			try
			{
				string constring = "Data Source=" + variables.mServerName + ";Initial Catalog=" + variables.mCompanyCode + ";User ID=sa;Password=YOUR_PASSWORD";

				SqlConnection scon = new SqlConnection(constring);
				SqlCommand scom = new SqlCommand(s);
				// An empty parameter name means the procedure takes no arguments, so nothing is
				// added.
				if (parameter != "")
				{
					scom.Parameters.AddWithValue(parameter, parametervalue);
				}
				scom.Connection = scon;
				scon.Open();
				scom.CommandType = CommandType.StoredProcedure;
				// CloseConnection ties the connection's lifetime to the reader, which is why scon
				// is not disposed here.
				dr = scom.ExecuteReader(CommandBehavior.CloseConnection);
			}
			catch (Exception ex)
			{
				// ignored
			}

			return dr;
		}

		/// <summary>
		/// Recreates the stored procedures and the settings table the rest of this class depends
		/// on, in the catalog named by variables.mCompanyCode.
		/// </summary>
		public static void CreateSP()
		{
			// The drop comes first because CREATE PROCEDURE fails when the name exists. If the
			// procedure is absent, execute discards the drop error and the create still runs.
			execute("DROP PROCEDURE [dbo].[sp_ReadWaiter]");
			execute("CREATE PROCEDURE [dbo].[sp_ReadWaiter] AS BEGIN " +
				"select EmpID,Name from tblEmployee where blnSalesStaff =1 and Active=1 END");

			execute("DROP PROCEDURE [dbo].[sp_ReadVoucher]");
			// orderno and BillNo are the highest AutoNum per voucher type in tblOrder and
			// tblSales, with isnull turning "no rows" into 0.
			execute("CREATE PROCEDURE [dbo].[sp_ReadVoucher] AS BEGIN select VchTypeID,VchType,numberingcode,SubWindowCategoryIDs" +
				",prefix" +
				",(select isnull(max(AutoNum),0) from tblOrder s where s.VchTypeID=v.VchTypeID  ) as orderno" +
				",(select isnull(max(AutoNum),0) from tblSales s where s.VchTypeID=v.VchTypeID  ) as BillNo" +
				",primaryccids as ccid from tblVchType v where ParentID in(51,53,55) END");

			execute("DROP PROCEDURE [dbo].[sp_ReadUser]");
			execute("CREATE PROCEDURE [dbo].[sp_ReadUser] AS BEGIN " +
			" select UserName,pwd,GroupID,EmpID,KOTVchTypeID,KOTPrefix,SaleVchtypeID from tblUserMaster END");

			execute("DROP PROCEDURE [dbo].[sp_ReadTable]");
			execute("CREATE PROCEDURE [dbo].[sp_ReadTable] AS BEGIN select TableID,TableName,ccID,PriceListID from tblTable END");

			execute("DROP PROCEDURE [dbo].[sp_ReadSpecialInstruction]");
			execute("CREATE PROCEDURE [dbo].[sp_ReadSpecialInstruction] " +
			" AS BEGIN " +
			"Select distinct ID,SplInstruction" +
			" From tblSplInstruction where isnull(intMode,0)=0 order by SplInstruction END");

			execute("DROP PROCEDURE [dbo].[sp_ReadRoom]");
			execute("create PROCEDURE [dbo].[sp_ReadRoom]" +
			" AS BEGIN " +
			" select RoomId,RoomNo from tblRoom END");

			execute("DROP PROCEDURE [dbo].[sp_ReadPriceList]");
			execute("CREATE PROCEDURE [dbo].[sp_ReadPriceList] " +
			" AS BEGIN" +
			" select PLID,PriceList,PLSrate,ItemID from tblPriceList END");

			execute("DROP PROCEDURE [dbo].[sp_ReadPendingKOT]");
			// One procedure, three results. @TableID '0' lists tables with open, uncancelled
			// orders. Otherwise @parameter 'KOTITEMS' lists the lines of the order whose invid
			// equals @TableID. Anything else lists open orders on that table. The 'KOTITEMS' test
			// is only reached when @TableID is not '0'.
			execute("CREATE PROCEDURE [dbo].[sp_ReadPendingKOT]  " +
			"@TableID varchar(50), " +
			"@ChairID varchar(50), " +
			"@VchTypeID varchar(50)," +
			"@WaiterID varchar(50)," +
			"@parameter varchar(50)," +
			"@ccID varchar(50) " +
			"AS " +
			"if(@TableID='0') " +
			"BEGIN " +
			"select distinct t.TableName,t.TableID,o.invid from dbo.tblTable t " +
						"INNER JOIN  dbo.tblOrder o ON o.TableID = t.TableID WHERE isnull(processed,0)<>1 and isnull(cancelled,0)<>1 and t.ccid in (@ccID) END " +
			"else if(@parameter='KOTITEMS') " +
			"begin " +
			"select i.ItemID,i.ItemName,qty,rate,i.MRP,i.pRate,originalrate,blncessontax,rateinclusive,isnull(itaxableamount,0) as itaxableamount ,qty*rate as total,splinstruction,splinstructionid from tblorderitem o inner join tblItemmaster i on o.itemid=i.itemid where invid=@TableID " +
			"end " +
			"else " +
			"BEGIN " +
			"	SELECT invid,invno FROM dbo.tblOrder WHERE tableID=@TableID and processed=0 " +
			" END");

			execute("DROP PROCEDURE [dbo].[sp_ReadMaxNO]");
			// One row per vchtypeid in tblOrder. Orders with a null vchtypeid group together and
			// are reported as 0.
			execute("CREATE PROCEDURE [dbo].[sp_ReadMaxNO] AS BEGIN " +

			"	select isnull(max(sortnumber),0) as orderno ,(select isnull(max(AutoNum),0) from tblSales s where s.VchTypeID=o.VchTypeID) as BillNo ,isnull(vchtypeid,0) as vchtypeid from tblOrder o group by vchtypeid END");

			execute("DROP PROCEDURE [dbo].[sp_ReadLogin]");
			execute("CREATE PROCEDURE [dbo].[sp_ReadLogin] @clientID varchar(100) AS BEGIN " +

	"	SELECT distinct companyid,COMPANYCODE,COMPANYNAME FROM tblcompany WHERE  CLIENTId=@clientID and applicationid=44 END");

			execute("DROP PROCEDURE [dbo].[sp_ReadItem]");
			execute("CREATE PROCEDURE [dbo].[sp_ReadItem] AS BEGIN" +

	"	select ItemID,ItemName,ItemCode,CategoryID,Srate from tblItemmaster END");

			execute("DROP PROCEDURE [dbo].[sp_ReadCategory]");
			execute("CREATE PROCEDURE [dbo].[sp_ReadCategory] AS BEGIN " +

	"	select CategoryID,Category from tblCategories END");
			// Dropping the table discards every saved settings row before the empty table is
			// recreated.
			execute("drop table tblAndroidSettings");
			execute("CREATE TABLE [dbo].[tblAndroidSettings](" +
	"		[PrintCopies] [varchar](50) NULL," +
	"		[PrintScheme] [varchar](50) NULL," +
	"		[ZeroStock] [varchar](50) NULL," +
	"		[KOTPrintScheme] [varchar](50) NULL," +
	"		[BillPrintScheme] [varchar](50) NULL," +
	"		[CompanyName] [varchar](100) NULL," +
	"		[Address] [varchar](500) NULL," +
	"		[Phone] [varchar](50) NULL," +
	"		[Footer] [varchar](50) NULL," +
	"		[SalesMan] [varchar](50) NULL," +
	"		[IMEI] [varchar](50) NULL," +
	"		[tax] [varchar](50) NULL," +
	"		[room] [varchar](50) NULL," +
	"		[chair] [varchar](50) NULL," +
	"		[DiscPer] [varchar](50) NULL," +
	"		[DiscAmt] [varchar](50) NULL" +
	"	) ON [PRIMARY]");

			execute("DROP PROCEDURE [dbo].[sp_updateTable]");
			// Finds the table holding order @invid and moves every open, uncancelled order on that
			// table to @tableid.
			execute("CREATE PROCEDURE[dbo].[sp_updateTable]" +
	"	@tableid varchar(50)," +
	"	@invid varchar(50)" +
	"	AS" +
	"	BEGIN" +
	"	update tblorder set tableid = @tableid" +
	"	where tableid = (select tableid from tblorder where invid = @invid) and isnull(processed,0)<>1 and isnull(cancelled,0)<>1 END");
		}
		public static void dcsstartup(string clientID)
		{
			executestartup("drop PROCEDURE sp_ReadLogin");
						executestartup("CREATE PROCEDURE [dbo].[sp_ReadLogin] @ClientID varchar(50)" +
			" AS BEGIN" +
			" SELECT	CompanyCode, CompanyName from tblCompany" +
			" where clientid='"+ esc(clientID) + "' and ApplicationId=44" +
			" END");
		}

		/// <summary>
		/// Calls sp_updateTable and returns ExecuteNonQuery's count of affected rows, or 0 when
		/// executeSP catches an exception.
		/// </summary>
		public static int update(string invid, string tableid)
		{
			string[] param = new string[] { "@invId", "@tableId" };
			string[] values = new string[] { invid, tableid };
			return executeSP("sp_updateTable", param, values);
		}
		/// <summary>
		/// Keeps one settings row per device: the row for variables.mIMEI is deleted, then the
		/// current preference values are inserted. Missing preferences are stored as empty strings,
		/// and every column is text.
		/// </summary>
		public static void savesettings()
		{
			sqldata.execute("delete from  tblAndroidSettings where IMEI='" + esc(Convert.ToString(variables.mIMEI)) + "'");
			sqldata.execute("insert into tblAndroidSettings(" +

				"PrintCopies," +
				"KOTPrintScheme," +
				"ZeroStock,BillPrintScheme," +
				"CompanyName," +
				"Address," +
				"Phone," +
				"Footer," +
				"SalesMan,IMEI,tax,chair,room,DiscPer,DiscAmt)" +
			"values(" +

				"'" + esc(variables.prefs.GetString("PrintCopies", "")) + "'," +
					"'" + esc(variables.prefs.GetString("KOTPrintScheme", "")) + "'," +
					"'" + esc(variables.prefs.GetString("ZeroStock", "")) + "'," +
					"'" + esc(variables.prefs.GetString("BillPrintScheme", "")) + "'," +
						"'" + esc(variables.prefs.GetString("CompanyName", "")) + "'," +
							"'" + esc(variables.prefs.GetString("Address", "")) + "'," +
						"'" + esc(variables.prefs.GetString("Phone", "")) + "'," +
					"'" + esc(variables.prefs.GetString("Footer", "")) + "'," +
				"'" + esc(variables.prefs.GetString("SalesMan", "")) + "'," +
				"'" + esc(variables.prefs.GetString("imei", "")) + "'," +
				"'" + esc(variables.prefs.GetString("tax", "")) + "'," +
				"'" + esc(variables.prefs.GetString("chair", "")) + "'," +
				"'" + esc(variables.prefs.GetString("room", "")) + "'," +
				"'" + esc(variables.prefs.GetString("discPer", "")) + "'," +
				"'" + esc(variables.prefs.GetString("discAmt", "")) + "'" +
				")");
		}
		/// <summary>
		/// Runs a non-query against the company catalog. The using declaration disposes the
		/// connection at the end of the try block, and any exception is discarded, so callers get
		/// no result or signal.
		/// </summary>
		public static void execute(string query)
		{
			try
			{
				string constring = "Data Source=" + variables.mServerName + ";Initial Catalog=" + variables.mCompanyCode + ";User ID=sa;Password=YOUR_PASSWORD";
				using SqlConnection scon = new SqlConnection(constring);

				SqlCommand scom = new SqlCommand(query);
				scom.Connection = scon;
				scon.Open();
				scom.ExecuteNonQuery();
				scon.Close();
			}
			catch (Exception ex)
			{
				// ignored
			}
		}
		/// <summary>
		/// Runs a stored procedure whose parameter names and values come as parallel arrays. It
		/// returns the affected row count, or 0 if anything throws.
		/// </summary>
		public static int executeSP(string sp, string[] param, string[] values)
		{
			int i = 0;
			try
			{

				string constring = "Data Source=" + variables.mServerName + ";Initial Catalog=" + variables.mCompanyCode + ";User ID=sa;Password=YOUR_PASSWORD";

				using SqlConnection scon = new SqlConnection(constring);

				SqlCommand scom = new SqlCommand(sp);
				// param drives the loop, so values must be at least as long. A shorter values
				// array throws, and the method returns 0.
				for (int j = 0; j < param.Length; j++)
				{
					scom.Parameters.AddWithValue(param[j], values[j]);
				}
				scom.Connection = scon;
				scon.Open();
				scom.CommandType = CommandType.StoredProcedure;
				scom.Connection = scon;
				i = scom.ExecuteNonQuery();
				scon.Close();
			}
			catch (Exception ex)
			{
				// ignored
			}
			return i;
		}
		/// <summary>
		/// Same as execute but against the fixed startup catalog, and a failure's message is kept
		/// rather than dropped.
		/// </summary>
		public static void executestartup(string query)
		{
			try
			{
				string constring = "Data Source=" + variables.mServerName + ";Initial Catalog=RALNEZOStartup;User ID=sa;Password=YOUR_PASSWORD";
				
				using SqlConnection scon = new SqlConnection(constring);

				SqlCommand scom = new SqlCommand(query);
				scom.Connection = scon;
				scon.Open();
				scom.ExecuteNonQuery();
								scon.Close();
			}
			catch (Exception ex)
			{
				// Leaves the last failure text in shared state for callers to show.
				variables.mErrorMessage = ex.Message;
			}
		}
		/// <summary>
		/// Runs s as plain command text rather than as a procedure name. The returned reader closes
		/// its connection when disposed, and dr is null on failure.
		/// </summary>
		public static SqlDataReader readquery(string s)
		{
			SqlDataReader dr = null;
			try
			{
				string constring = "Data Source=" + variables.mServerName + ";Initial Catalog=" + variables.mCompanyCode + ";User ID=sa;Password=YOUR_PASSWORD";

				SqlConnection scon = new SqlConnection(constring);
				SqlCommand scom = new SqlCommand(s);
				scom.Connection = scon;
				scon.Open();
				dr = scom.ExecuteReader(CommandBehavior.CloseConnection);
			}
			catch (Exception ex)
			{
				// ignored
			}

			return dr;
		}
		
		/// <summary>
		/// Reader form of executeSP: parameters are paired by index, and the command runs as a
		/// stored procedure. The reader closes its connection on dispose, and dr is null on
		/// failure.
		/// </summary>
		public static SqlDataReader readwithparameter(string sp, string[] param, string[] values )
		{
			SqlDataReader dr = null;
			try
			{
				string constring = "Data Source=" + variables.mServerName + ";Initial Catalog=" + variables.mCompanyCode + ";User ID=sa;Password=YOUR_PASSWORD";

				SqlConnection scon = new SqlConnection(constring);

				SqlCommand scom = new SqlCommand(sp);
				for (int i = 0; i < param.Length; i++)
				{
					scom.Parameters.AddWithValue(param[i], values[i]);
				}
				scom.Connection = scon;
				scon.Open();
				scom.CommandType = CommandType.StoredProcedure;
				dr = scom.ExecuteReader(CommandBehavior.CloseConnection);
			}
			catch(Exception ex)
			{

			}
			return dr;
		}
		public static SqlDataReader readstartup(string s, string parameter)
		{
			SqlDataReader dr = null;
			try
			{
				string constring = "Data Source="+variables.mServerName+ ";Initial Catalog=RALNEZOStartup;User ID=sa;Password=YOUR_PASSWORD";
				
				
				SqlConnection scon = new SqlConnection(constring);
				SqlCommand scom = new SqlCommand(s);
				if (parameter != "")
				{
					scom.Parameters.AddWithValue("@clientID", parameter);
				}
				scom.Connection = scon;
				scon.Open();
				scom.CommandType = CommandType.StoredProcedure;
				dr = scom.ExecuteReader(CommandBehavior.CloseConnection);
			}
			catch (Exception ex)
			{
				variables.mErrorMessage = ex.Message;
			}
			return dr;

		}
		/// <summary>
		/// Copies every item row into TABLEITEM, with CategoryID stored in the cid column.
		/// </summary>
		public static void insertItem()
		{
			SqlDataReader dr1=null;
			try
			{
				dr1 = read("sp_ReadItem","","");
				// using accepts a null reader, but the Read call then throws. The catch ends the
				// copy, and no rows are written when read failed.
				using (dr1)
				while(dr1.Read())
				{
					sqliteData.sqliteCommand(
					"insert into TABLEITEM(ItemID,ItemName,ItemCode,cid,Srate)" +
						"values" +
						"('" + esc(dr1["ItemID"].ToString()) + "'," +
						"'" + esc(dr1["ItemName"].ToString()) + "'," +
						"'" + esc(dr1["ItemCode"].ToString()) + "'," +
						"'" + esc(dr1["CategoryID"].ToString()) + "'," +
						"'" + esc(dr1["Srate"].ToString()) + "')", "insert");

				}
			}
			catch (Exception ex)
			{
				// ignored
			}
		}
		/// <summary>
		/// Copies tables with their cost centre and price list ids into TABLETABLE.
		/// </summary>
		public static void insertTable()
		{
			SqlDataReader dr1 = null;
			try
			{
				dr1 = read("sp_ReadTable", "", "");
				using (dr1)
				while (dr1.Read())
				{
					sqliteData.sqliteCommand(
					"insert into TABLETABLE(TableID,TableName,ccID,PriceListID)" +
						"values" +
						"('" + esc(dr1["TableID"].ToString()) + "'," +
						"'" + esc(dr1["TableName"].ToString()) + "'," +
						"'" + esc(dr1["ccID"].ToString()) + "'," +
						"'" + esc(dr1["PriceListID"].ToString()) + "')", "insert");

				}
			}
			catch (Exception ex)
			{
				// ignored
			}
		}
		public static void insertRoom()
		{
			SqlDataReader dr1 = null;
			try
			{
				dr1 = read("sp_ReadRoom", "", "");
				using (dr1)
				while (dr1.Read())
				{
					sqliteData.sqliteCommand(
					"insert into TABLEROOM(RoomID,RoomNo)" +
						"values" +
						"('" + esc(dr1["RoomId"].ToString()) + "'," +
						"'" + esc(dr1["RoomNo"].ToString()) + "')", "insert");

				}
			}
			catch (Exception ex)
			{
				// ignored
			}
		}
		/// <summary>
		/// Column order differs from the procedure's: the category name goes to categoryname and
		/// the id to cid.
		/// </summary>
		public static void inserCategory()
		{
			SqlDataReader dr1 = null;
			try
			{
				dr1 = read("sp_ReadCategory", "", "");
				using (dr1)
				while (dr1.Read())
				{
					sqliteData.sqliteCommand(
					"insert into TABLECATEGORY(categoryname,cid)" +
						"values" +
						"('" + esc(dr1["Category"].ToString()) + "'," +
						"'" + esc(dr1["CategoryID"].ToString()) + "')", "insert");

				}
			}
			catch (Exception ex)
			{
				// ignored
			}
		}
		/// <summary>
		/// Stores each voucher type with its current highest order and bill numbers, as computed by
		/// sp_ReadVoucher at read time.
		/// </summary>
		public static void insertVoucher()
		{
			SqlDataReader dr1 = null;
			try
			{
				dr1 = read("sp_ReadVoucher", "", "");
				using (dr1)
				while (dr1.Read())
				{
					sqliteData.sqliteCommand(
					"insert into TABLEVOUCHER(VoucherType,VchID,numberingcode,SubWindowCategoryIDs,OrderNo,BillNo,ccid)" +
						"values" +
						"('" + esc(dr1["VchType"].ToString()) + "'," +
						"'" + esc(dr1["VchTypeID"].ToString()) + "'," +
						"'" + esc(dr1["numberingcode"].ToString()) + "'," +
						"'" + esc(dr1["SubWindowCategoryIDs"].ToString()) + "'," +
						"'" + esc(dr1["orderno"].ToString()) + "'," +
						"'" + esc(dr1["BillNo"].ToString()) + "'," +
						"'" + esc(dr1["ccid"].ToString()) + "')", "insert");

				}
			}
			catch (Exception ex)
			{
				// ignored
			}
		}
		/// <summary>
		/// Writes the currently selected server, client and company from shared state as one
		/// TABLECOMPANY row. This method has no exception handling of its own.
		/// </summary>
		public static void insertCompany()
		{
			sqliteData.sqliteCommand(
								   "insert into TABLECOMPANY(imei,servername,clientid,companycode,companyname)" +
									   "values" +
									   "('" + esc(variables.mIMEI.ToString()) + "'," +
									   "'" + esc(variables.mServerName) + "'," +
									   "'" + esc(variables.mClientID) + "'," +
									   "'" + esc(variables.mCompanyCode) + "'," +
									   "'" + esc(variables.mCompanyName) + "')", "insert");
		}
		/// <summary>
		/// Lists the companies registered for a client id in the startup catalog and appends them
		/// to sdataCompany.
		/// </summary>
		public static void readCompany(string serverName, string clienId)
		{
			SqlDataReader dr1 = null;
			try
			{
				// readstartup builds its connection string from variables.mServerName, so the
				// server must be stored before the call.
				variables.mServerName = serverName;
				variables.mClientID = clienId;
				 dr1 = readstartup("sp_ReadLogin", clienId);
				using (dr1)
				while (dr1.Read())
				{
					sdataCompany.Add(new spinnerdata()
					{
						ccid = dr1["companycode"].ToString(),
						PriceListID = "",
						Name = (dr1["companyname"].ToString()),
						Id = 0
					});
				}

			}
			catch (Exception ex)
			{
				// ignored

			}
		}
		/// <summary>
		/// Copies user logins, storing UserName in upper case.
		/// </summary>
		public static void insertUser()
		{
			SqlDataReader dr1 = null;
			try
			{
				dr1 = read("sp_ReadUser", "", "");
				using (dr1)
				while (dr1.Read())
				{
					// The reader indexer falls back to a case-insensitive name match, so
					// SaleVchTypeID finds the procedure's SaleVchtypeID column.
					sqliteData.sqliteCommand(
					"insert into TABLEUSER(UserName,pwd,GroupID,EmpID,KOTPrefix,KOTVchTypeID,SaleVchtypeID)" +
						"values" +
						"('" + esc((dr1["UserName"].ToString()).ToUpper()) + "'," +
						"'" + esc(dr1["pwd"].ToString()) + "'," +
						"'" + esc(dr1["GroupID"].ToString()) + "'," +
						"'" + esc(dr1["EmpID"].ToString()) + "'," +
						"'" + esc(dr1["KOTPrefix"].ToString()) + "'," +
						"'" + esc(dr1["KOTVchTypeID"].ToString()) + "'," +
						"'" + esc(dr1["SaleVchTypeID"].ToString()) + "')", "insert");

				}
			}
			catch (Exception ex)
			{
				// ignored
			}
		}
		/// <summary>
		/// Values go in unquoted, as numbers. The first failing statement or conversion ends the
		/// copy.
		/// </summary>
		public static void insertMaxNo()
		{
			SqlDataReader dr1 = null;
			try
			{
				dr1 = read("sp_ReadMaxNO", "", "");
				using (dr1)
				while (dr1.Read())
				{
					sqliteData.sqliteCommand(
					"insert into TABLEMAXNO(MaxKOTNo,MaxBillNo,VoucherTypeID)" +
						"values" +
						"(" + (dr1["orderno"].ToString()) + "," +
						(dr1["BillNo"].ToString()) + "," +
						(dr1["vchtypeid"].ToString()) + ")", "insert");

				}
			}
			catch (Exception ex)
			{
				// ignored
			}
		}
		/// <summary>
		/// EmpID passes through Convert.ToInt16, so an id above 32767 or a non-numeric one throws.
		/// The catch then stops the loop after the rows already inserted.
		/// </summary>
		public static void insertWaiter()
		{
			SqlDataReader dr1 = null;
			try
			{
				dr1 = read("sp_ReadWaiter", "", "");
				using (dr1)
				while (dr1.Read())
				{
					sqliteData.sqliteCommand(
					"insert into TABLEWAITER(WaiterId,WaiterName)" +
						"values" +
						"(" + Convert.ToInt16(dr1["EmpID"].ToString()) + ",'" +
						esc(dr1["Name"].ToString()) + "')", "insert");

				}
			}
			catch (Exception ex)
			{
				// ignored
			}
		}
		/// <summary>
		/// dr1["id"] resolves to the procedure's ID column through the reader's case-insensitive
		/// fallback, and ids are limited to the Int16 range.
		/// </summary>
		public static void insertSplInstruction()
		{
			SqlDataReader dr1 = null;
			try
			{
				dr1 = read("sp_ReadSpecialInstruction", "", "");
				using (dr1)
				while (dr1.Read())
				{
					sqliteData.sqliteCommand(
					"insert into TABLESPLINSTRUCTION(Instrictionid,SplInstruction)" +
						"values" +
						"(" + Convert.ToInt16(dr1["id"].ToString()) + ",'" +
						esc(dr1["SplInstruction"].ToString()) + "')", "insert");

				}
			}
			catch (Exception ex)
			{
				// ignored
			}
		}
		/// <summary>
		/// One row per price list and item pair, with the list's id taken from PLID.
		/// </summary>
		public static void insertPriceList()
		{
			SqlDataReader dr1 = null;
			try
			{
				dr1 = read("sp_ReadPriceList", "", "");
				using (dr1)
				while (dr1.Read())
				{
					sqliteData.sqliteCommand(
					"insert into TABLEPRICELIST(PriceList,PLSrate,PriceListID,ItemID)" +
						"values" +
						"('" + esc(dr1["PriceList"].ToString()) + "','" +
						esc(dr1["PLSrate"].ToString()) + "','" +
						esc(dr1["PLID"].ToString()) + "','" +
						esc(dr1["ItemID"].ToString()) + "')", "insert");

				}
			}
			catch (Exception ex)
			{
				// ignored
			}
		}

		/// <summary>
		/// Reads sp_ReadPendingKOT in one of two modes. With tableID "0" it refills sdataItem with
		/// tables that have open orders. With any other value it refills sqliteData.sdataTable with
		/// that table's open orders, as invid and invno.
		/// </summary>
		public static void readItemData(string tableID,string ChairID,string VchTypeID,string WaiterID,string ccID)
		{
			SqlDataReader dr1 = null;
			try
			{
				string[] param = { "@tableID", "@ChairID", "@VchTypeID", "@WaiterID","@parameter","@ccID" };
				// The empty @parameter keeps the procedure out of its KOTITEMS branch.
				string[] values = { tableID,ChairID,VchTypeID,WaiterID,"",ccID };
				dr1 = sqldata.readwithparameter("sp_ReadPendingKOT", param, values);
				// Only the list for the chosen mode is cleared; the other keeps its contents.
				if (tableID == "0")
					sdataItem.Clear();
				else
					sqliteData.sdataTable.Clear();
				List<string> lst = new List<string> { };
				using (dr1)
				while (dr1.Read())
				{
					if (tableID == "0")
					{
						// The procedure returns one row per table and order, so a table with two
						// open orders comes back twice. lst keeps the first row per table name and
						// drops the second invid.
						if (!lst.Contains(dr1["TableName"].ToString()))
						{
							lst.Add(dr1["TableName"].ToString());
							sdataItem.Add(new spinnerdata()
							{
								Id = Convert.ToInt16(dr1["TableID"].ToString()),
								Name = (dr1["TableName"].ToString()),
								PriceListID = "",
								ccid = "",
								InstructionID = dr1["invId"].ToString(),
								Instruction = ""
							});
						}
					}
					else
					{
						// InvID and InVNo are found through the reader's case-insensitive column
						// lookup.
						sqliteData.sdataTable.Add(new spinnerdata()
						{
							Id = Convert.ToInt32(dr1["InvID"].ToString()),
							Name = (dr1["InVNo"].ToString()),
							PriceListID = "",
							ccid = "",
							InstructionID = "",
							Instruction = ""
						});
					}

				}
			}
			catch (Exception ex)
			{
				// ignored
			}
		}
		/// <summary>
		/// Appends the lines of order InvID to sqliteData.sdataKOTItem and adds each line's amount
		/// to sqliteData.totalamt. Neither the list nor the total is reset here, so both build on
		/// what is already held.
		/// </summary>
		public static void readKOTItems(string InvID)
		{
			SqlDataReader dr1 = null;
			try
			{
				string[] param = { "@tableID", "@ChairID", "@VchTypeID", "@WaiterID","@parameter","@ccid" };
				// InvID travels in @tableID, and 'KOTITEMS' selects the order-lines branch, unless
				// InvID is "0", which returns the table list instead.
				string[] values = { InvID, "", "", "","KOTITEMS", variables.mPrimaryCCIDs };
				dr1 = sqldata.readwithparameter("sp_ReadPendingKOT", param, values);
				using (dr1)
				while (dr1.Read())
				{
					// Fields are reused: PriceListID carries the quantity and ccid the rate, both
					// as text. blncessontax is read as 0 or 1 and turned into a bool.
					var p = new spinnerdata()
					{
						Id = Convert.ToInt16(dr1["ItemID"].ToString()),
						Name = (dr1["ItemName"].ToString()),
						PriceListID = (dr1["qty"].ToString()),
						ccid = (dr1["rate"].ToString()),
						InstructionID = dr1["splinstructionid"].ToString(),
						Instruction = dr1["splinstruction"].ToString(),
						MRP = Convert.ToDouble(dr1["MRP"].ToString()),
						PRate = Convert.ToDouble(dr1["PRate"].ToString()),
						OriginalRate = Convert.ToDouble(dr1["originalrate"].ToString()),
						blncessOnTax = Convert.ToBoolean(Convert.ToInt16(dr1["blncessontax"].ToString())),
						RateInclusive = Convert.ToInt16(dr1["rateinclusive"].ToString()),
						ITaxableAmt = Convert.ToDouble(dr1["itaxableamount"].ToString()),
						InetAmt = Convert.ToDouble(dr1["total"].ToString())
					};
					sqliteData.sdataKOTItem.Add(p);
					// Quantity is converted as a whole number, e.g. qty 2 and rate 45.5 give 91
					// added to the total. A fractional quantity throws here after p has already
					// been added, and the catch ends the loop.
					var itemamt = Convert.ToInt16(dr1["qty"].ToString())*Convert.ToDouble(dr1["Rate"].ToString());
					sqliteData.totalamt = sqliteData.totalamt + itemamt;
				}
			}
			catch (Exception ex)
			{
				// ignored
			}
		}

	}
}
