/*
 * Keeps a local SQLite copy of master data and of each table's open cart, and turns queries over
 * it into the static spinnerdata lists that the screens bind to. sqlitesync empties the local
 * tables and has sqldata refill them. fetchConfigDetails and fetchUserDetails then copy company,
 * user and voucher settings into the shared variables class, which most later methods read for the
 * table, voucher types, price list and prefix. Cart rows are added to and removed from TABLETEMP
 * and listed by readItemData. addorder and syncsale send an order or sale through sqldata as
 * T-SQL, mirror it in local tables and advance the voucher's counter, and printAsync sends a
 * plain-text copy of the lines to a paired Bluetooth device.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Android.Bluetooth;
using Java.Util;
using SQLite;

namespace KOT
{
	public class sqliteData
	{
		/// <summary>
		/// Filled by readItemData either from the catalogue, where ccid holds the rate, or from the
		/// cart, where ccid holds the rate, PriceListID the quantity and InstructionID the
		/// instruction ids, all as strings.
		/// </summary>
		public static List<spinnerdata> sdataItem = new List<spinnerdata> { };

		/// <summary>
		/// Tables listed by readItemData in "kot" or "mergetable" mode; InstructionID is "0" for a
		/// table whose cart has rows and empty otherwise.
		/// </summary>
		public static List<spinnerdata> sdataTable = new List<spinnerdata> { };

		/// <summary>
		/// Lines to bill, read by syncsale and printAsync with PriceListID as the quantity and ccid
		/// as the rate; nothing in this class fills it.
		/// </summary>
		public static List<spinnerdata> sdataKOTItem = new List<spinnerdata> { };

		/// <summary>
		/// getCategory rebuilds it with an "ALL" entry of Id 0 first.
		/// </summary>
		public static List<spinnerdata> sdataCategory = new List<spinnerdata> { };

		public static List<spinnerdata> sdataRoom = new List<spinnerdata> { };

		/// <summary>
		/// Fixed chair choices 1 to 10, each with Id and Name both set to the number.
		/// </summary>
		public static List<spinnerdata> sdataChair = Enumerable.Range(1, 10).Select(i => new spinnerdata() { Id = i, Name = i.ToString(), ccid = "0" }).ToList();

		public static List<spinnerdata> sdataInstruction = new List<spinnerdata> { };

		/// <summary>
		/// Sum of quantity times rate over the cart, set only in readItemData's cart mode;
		/// printAsync prints it for either print type.
		/// </summary>
		public static double totalamt;

		/// <summary>
		/// Each call opens a new connection, so every caller wraps it in using.
		/// </summary>
		private static SQLiteConnection open()
		{
			return new SQLiteConnection(sqldata.dbPath);
		}

		/// <summary>
		/// Null or empty input gives no ids, and empty parts are dropped but spaces are kept:
		/// "3,,5" gives "3","5" while "3, 5" gives "3"," 5".
		/// </summary>
		private static string[] split(string ids)
		{
			return (ids ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
		}

		private static string quote(string value)
		{
			// Makes a T-SQL string literal by doubling single quotes, so O'Neil becomes 'O''Neil'
			// and null becomes ''.
			return "'" + (value ?? "").Replace("'", "''") + "'";
		}

		/// <summary>
		/// VchID is stored as text, so the id is compared as a string; when no row matches, the
		/// result is null.
		/// </summary>
		private static TABLEVOUCHER voucher(SQLiteConnection db, int vchTypeId)
		{
			string id = vchTypeId.ToString();
			return db.Table<TABLEVOUCHER>().Where(v => v.VchID == id).FirstOrDefault();
		}

		private static List<TABLETEMP> cart(SQLiteConnection db, int tableId)
		{
			string id = tableId.ToString();
			return db.Table<TABLETEMP>().Where(t => t.TableID == id).ToList();
		}

		/// <summary>
		/// SCOPE_IDENTITY is appended to the same batch so the identity of the row just inserted
		/// comes back as InvID; only the first row is read.
		/// </summary>
		private static int insertid(string insert)
		{
			using (var dr = sqldata.readquery(insert + "; select SCOPE_IDENTITY() as InvID"))
			{
				dr.Read();
				return Convert.ToInt32(dr["InvID"].ToString());
			}
		}

		public static void sqliteCommand(string sql, string type)
		{
			using (var db = open())
			{
				db.Execute(sql);
			}
		}

		public static void sqlitesync(string server, string clientId)
		{
			// The server and client id are stored in variables before any table is touched or
			// refilled.
			variables.mServerName = server;
			variables.mClientID = clientId;
			using (var db = open())
			{
				// Each of the fifteen tables is created if absent and then emptied, which also
				// drops open carts and the local order and sale copies; the delete uses the class
				// name as the table name.
				foreach (var table in new[] { typeof(TABLEITEM), typeof(TABLETABLE), typeof(TABLECATEGORY), typeof(TABLEVOUCHER), typeof(TABLETEMP),
					typeof(TABLECOMPANY), typeof(TABLEUSER), typeof(TABLEWAITER), typeof(TABLESPLINSTRUCTION), typeof(TABLEPRICELIST),
					typeof(TABLEROOM), typeof(TABLEORDER), typeof(TABLEORDERITEM), typeof(TABLESALES), typeof(TABLESALESITEM) })
				{
					db.CreateTable(table);
					db.Execute("delete from " + table.Name);
				}
			}
			// The refill starts only after every table exists and is empty.
			sqldata.CreateSP();
			sqldata.insertCompany();
			sqldata.insertItem();
			sqldata.insertTable();
			sqldata.insertRoom();
			sqldata.inserCategory();
			sqldata.insertVoucher();
			sqldata.insertUser();
			sqldata.insertWaiter();
			sqldata.insertSplInstruction();
			sqldata.insertPriceList();
		}

		public static bool fetchConfigDetails()
		{
			// The file check comes first because opening a connection would create an empty
			// database file.
			if (!File.Exists(sqldata.dbPath))
				return false;
			try
			{
				using (var db = open())
				{
					var company = db.Table<TABLECOMPANY>().FirstOrDefault();
					if (company == null)
						return false;
					variables.mServerName = company.servername;
					variables.mClientID = company.clientid;
					variables.mCompanyCode = company.companycode;
					variables.mCompanyName = company.companyname;
					variables.mIMEI = company.imei;
					return true;
				}
			}
			catch (SQLiteException)
			{
				// A missing table or other SQLite error counts as no configuration.
				return false;
			}
		}

		public static bool fetchUserDetails(string user, string pwd)
		{
			using (var db = open())
			{
				// Only the user name is upper-cased, so stored names must be upper case, while
				// passwords must match exactly.
				string name = user.ToUpper();
				var login = db.Table<TABLEUSER>().Where(u => u.UserName == name && u.pwd == pwd).FirstOrDefault();
				if (login == null)
					return false;
				variables.mUserID = Convert.ToInt32(login.EmpID);
				variables.mPrivilage = login.GroupID;
				variables.mkotVchTypeID = Convert.ToInt32(login.KOTVchTypeID);
				variables.mSaleVchTypeID = Convert.ToInt32(login.SaleVchTypeID);
				variables.mPrefix = login.KOTPrefix;
				var kot = voucher(db, variables.mkotVchTypeID);
				// A missing KOT voucher row leaves both values null instead of throwing.
				variables.mPrimaryCCIDs = kot?.ccid;
				variables.mVoucherCategoryIDS = kot?.SubWindowCategoryIDs;
				// The room list is loaded here at login; nothing else in this class refreshes it.
				sdataRoom = db.Table<TABLEROOM>().ToList().Select(r => new spinnerdata() { Id = Convert.ToInt32(r.RoomID), Name = r.RoomNO, ccid = "0" }).ToList();
				return true;
			}
		}

		public static void getCategory(int vchTypeId)
		{
			using (var db = open())
			{
				// Empty or missing SubWindowCategoryIDs lists every category; with "2,5" the list
				// is ALL, then categories 2 and 5.
				var ids = split(voucher(db, vchTypeId)?.SubWindowCategoryIDs);
				sdataCategory = new List<spinnerdata> { new spinnerdata() { Id = 0, Name = "ALL", ccid = "0" } };
				sdataCategory.AddRange(db.Table<TABLECATEGORY>().ToList().Where(c => ids.Length == 0 || ids.Contains(c.cid))
					.Select(c => new spinnerdata() { Id = Convert.ToInt32(c.cid), Name = c.categoryname, ccid = c.cid }));
			}
		}

		/// <summary>
		/// mode picks the source: "cart" lists the current table's cart, "kot" and "mergetable"
		/// list tables, "ALL" lists every item or a name search, and any other value is taken as a
		/// category id.
		/// </summary>
		public static void readItemData(string mode, string ccids)
		{
			using (var db = open())
			{
				if (mode == "cart")
				{
					sdataItem = cart(db, variables.mTableID).Select(t => new spinnerdata() { Id = Convert.ToInt32(t.ItemId), Name = t.ItemName, ccid = t.Rate, PriceListID = t.qty, InstructionID = t.InstructionID, Instruction = t.Instruction }).ToList();
					// The quantity and rate strings are parsed per line, e.g. 2 x 45.5 plus 1 x 10
					// gives 101.
					totalamt = sdataItem.Sum(i => Convert.ToDouble(i.PriceListID) * Convert.ToDouble(i.ccid));
				}
				else if (mode == "kot" || mode == "mergetable")
				{
					// In "kot" mode ccids filters tables by ccid. In "mergetable" mode the user's
					// primary ccids filter them, and ccids instead lists values matched against
					// the InstructionID of entries already in sdataItem, whose Ids are then left
					// out.
					var cc = split(mode == "kot" ? ccids : variables.mPrimaryCCIDs);
					var merged = mode == "kot" ? new string[0] : sdataItem.Where(i => split(ccids).Contains(i.InstructionID)).Select(i => i.Id.ToString()).ToArray();
					// An empty ccid list keeps every table; the cart is queried once per table to
					// mark the occupied ones.
					sdataTable = db.Table<TABLETABLE>().ToList().Where(t => (cc.Length == 0 || cc.Contains(t.ccid)) && !merged.Contains(t.TableId))
						.Select(t => new spinnerdata() { Id = Convert.ToInt32(t.TableId), Name = t.TableName, PriceListID = t.PriceListID, ccid = t.ccid, InstructionID = cart(db, Convert.ToInt32(t.TableId)).Count > 0 ? "0" : "" }).ToList();
				}
				else
				{
					string pricelist = variables.mPricelistID.ToString();
					// An item with a row in the current price list uses its PLSrate, otherwise its
					// own Srate.
					var rates = db.Table<TABLEPRICELIST>().Where(p => p.PriceListID == pricelist).ToList();
					// Items are read fully with ToList so the filter and Convert calls run in
					// memory; a name search ignores case and matches only the start of the name.
					sdataItem = db.Table<TABLEITEM>().ToList()
						.Where(i => mode == "ALL" ? !variables.mSearchItemName || i.ItemName.StartsWith(variables.mSearchtext, StringComparison.OrdinalIgnoreCase) : i.cid == mode)
						.Select(i => new spinnerdata() { Id = Convert.ToInt32(i.ItemID), Name = i.ItemName, ccid = rates.FirstOrDefault(p => p.ItemID == i.ItemID)?.PLSrate ?? i.Srate }).ToList();
				}
			}
		}

		/// <summary>
		/// Each call adds a separate row, even for an item already in the cart, and returns the
		/// table's row count as text, e.g. "3".
		/// </summary>
		public static string inserttotemptable(int itemId, int tableId, int qty, decimal rate, string name)
		{
			using (var db = open())
			{
				// Chair, voucher type, waiter and instruction come from the shared variables at
				// the moment of the call.
				db.Insert(new TABLETEMP()
				{
					ItemId = itemId.ToString(),
					TableID = tableId.ToString(),
					qty = qty.ToString(),
					Rate = rate.ToString(),
					ItemName = name,
					ChairID = variables.mChairID.ToString(),
					VchID = variables.mkotVchTypeID.ToString(),
					WaiterID = variables.mUserID.ToString(),
					InstructionID = variables.mInstructionIdCollection,
					Instruction = variables.mInstructionCollection
				});
				return cart(db, tableId).Count.ToString();
			}
		}

		public static void deletefromtemptable(int itemId, int tableId, int qty, decimal rate, string mode)
		{
			using (var db = open())
			{
				// Only the exact string "All" clears the table; otherwise every row of that item
				// on the table is removed, whatever its quantity or rate.
				if (mode == "All")
					db.Execute("delete from TABLETEMP where TableID = ?", tableId.ToString());
				else
					db.Execute("delete from TABLETEMP where TableID = ? and ItemId = ?", tableId.ToString(), itemId.ToString());
			}
		}

		/// <summary>
		/// Replaces the cached list and returns that same list object.
		/// </summary>
		public static List<spinnerdata> getInstruction()
		{
			using (var db = open())
			{
				sdataInstruction = db.Table<TABLESPLINSTRUCTION>().ToList().Select(i => new spinnerdata() { Id = i.Instrictionid, Name = i.SplInstruction, ccid = "0" }).ToList();
			}
			return sdataInstruction;
		}

		/// <summary>
		/// Sets the next number without storing it: mHeading "bill" uses the sale voucher's BillNo
		/// and any other heading the KOT voucher's OrderNo, so "41" gives 42.
		/// </summary>
		public static void ordernofn()
		{
			using (var db = open())
			{
				if (variables.mHeading == "bill")
					variables.mAutoNum = Convert.ToInt32(voucher(db, variables.mSaleVchTypeID).BillNo) + 1;
				else
					variables.mAutoNum = Convert.ToInt32(voucher(db, variables.mkotVchTypeID).OrderNo) + 1;
			}
		}

		/// <summary>
		/// Runs on a worker thread and does not throw to the caller; an exception only sets
		/// variables.mErrorMessage, so callers must check it after awaiting.
		/// </summary>
		public static async Task addorder()
		{
			await Task.Run(() =>
			{
				try
				{
					using (var db = open())
					{
						int autonum = Convert.ToInt32(voucher(db, variables.mkotVchTypeID).OrderNo) + 1;
						// Prefix plus number, e.g. "K" and 42 give "K42".
						string invNo = variables.mPrefix + autonum;
						var items = cart(db, variables.mTableID);
						decimal gross = items.Sum(i => Convert.ToDecimal(i.qty) * Convert.ToDecimal(i.Rate));
						// The header is sent first because its identity becomes InvID on every
						// remote item row; GrossAmt and BillAmt are both the cart total.
						int invId = insertid("insert into tblOrder(InvNo,AutoNum,InvDate,VchTypeID,TableID,ChairID,WaiterID,ccid,PLID,GrossAmt,BillAmt,Processed,Cancelled,SortNumber) values(" +
							quote(invNo) + "," + autonum + ",getdate()," + variables.mkotVchTypeID + "," + variables.mTableID + "," + variables.mChairID + "," +
							variables.mUserID + "," + variables.mCCID + "," + variables.mPricelistID + "," + gross + "," + gross + ",0,0," + autonum + ")");
						var order = new TABLEORDER() { InvNo = invNo, AutoNum = autonum, InvDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), VchType = variables.mkotVchTypeID, TableID = variables.mTableID, GrossAmt = gross, BillAmt = gross, ccid = variables.mCCID, PLid = variables.mPricelistID, ROWCOUNT = items.Count };
						// order.id is read after this Insert to link the local item rows.
						db.Insert(order);
						foreach (var i in items)
						{
							decimal amount = Convert.ToDecimal(i.qty) * Convert.ToDecimal(i.Rate);
							sqldata.execute("insert into tblOrderItem(InvID,ItemID,Qty,Rate,OriginalRate,blnCessOnTax,RateInclusive,ITaxableAmount,SplInstruction,SplInstructionID) values(" +
								invId + "," + i.ItemId + "," + i.qty + "," + i.Rate + "," + i.Rate + ",0,0," + amount + "," + quote(i.Instruction) + "," + quote(i.InstructionID) + ")");
							db.Insert(new TABLEORDERITEM() { InvID = order.id, InvNo = invNo, ItemId = Convert.ToInt32(i.ItemId), ItemName = i.ItemName, Qty = Convert.ToInt32(i.qty), Rate = Convert.ToDecimal(i.Rate), OriginalRate = Convert.ToDecimal(i.Rate), SRate = Convert.ToDecimal(i.Rate), InstructionID = i.InstructionID, Instruction = i.Instruction, Amount = amount, ITaxableAmount = amount, INetAmount = amount });
						}
						// Clearing the cart and storing the new OrderNo come last, so an exception
						// earlier leaves both unchanged.
						db.Execute("delete from TABLETEMP where TableID = ?", variables.mTableID.ToString());
						db.Execute("update TABLEVOUCHER set OrderNo = ? where VchID = ?", autonum.ToString(), variables.mkotVchTypeID.ToString());
					}
				}
				catch (Exception ex)
				{
					variables.mErrorMessage = ex.Message;
				}
			});
		}

		/// <summary>
		/// Unlike addorder, this runs on the calling thread and lets exceptions propagate.
		/// </summary>
		public static void syncsale(string server, string companyCode, int saleVchTypeId, string userName, string mop, decimal discAmt, decimal discPer, decimal gross, decimal billAmt, decimal cashDiscount, decimal otherExpense)
		{
			using (var db = open())
			{
				int autonum = Convert.ToInt32(voucher(db, saleVchTypeId).BillNo) + 1;
				// Outer commas are trimmed, so ",12,15," becomes "12,15" for the IN list below.
				string kotIds = variables.mKOTIDs.Trim(',');
				int invId = insertid("insert into tblSales(InvNo,AutoNum,InvDate,VchTypeID,MOP,SalesMan,GrossAmt,Discount,DiscPer,CashDiscount,OtherExpense,BillAmt,TableID,KOTID,Cancelled) values(" +
					quote(autonum.ToString()) + "," + autonum + ",getdate()," + saleVchTypeId + "," + quote(mop) + "," + quote(userName) + "," + gross + "," + discAmt + "," + discPer + "," +
					cashDiscount + "," + otherExpense + "," + billAmt + "," + variables.mTableID + "," + quote(kotIds) + ",0)");
				// DiscPer is kept as an integer, so Convert rounds it to the nearest even number,
				// e.g. 12.5 becomes 12.
				var sale = new TABLESALES() { InvNo = autonum.ToString(), AutoNum = autonum, InvDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), VchTypeID = saleVchTypeId, MOP = mop, SalesMan = userName, GrossAmt = gross.ToString(), Discount = discAmt.ToString(), DiscPer = Convert.ToInt32(discPer), CashDiscount = cashDiscount, OtherExpense = otherExpense.ToString(), BillAmt = billAmt.ToString(), TableID = variables.mTableID, KOTID = kotIds };
				db.Insert(sale);
				foreach (var i in sdataKOTItem)
				{
					decimal amount = Convert.ToDecimal(i.PriceListID) * Convert.ToDecimal(i.ccid);
					sqldata.execute("insert into tblSalesItem(InvID,ItemID,Qty,Rate,Amount,SplInstruction,SplInstructionID) values(" +
						invId + "," + i.Id + "," + i.PriceListID + "," + i.ccid + "," + amount + "," + quote(i.Instruction) + "," + quote(i.InstructionID) + ")");
					db.Insert(new TABLESALESITEM() { InvID = sale.id, ItemID = i.Id, Qty = Convert.ToInt32(i.PriceListID), Rate = Convert.ToDecimal(i.ccid), Amount = amount, MRP = (decimal)i.MRP, PRate = (decimal)i.PRate, OriginalRate = (decimal)i.OriginalRate, RateInclusive = i.RateInclusive, ITaxableAmount = (decimal)i.ITaxableAmt, INetAmount = (decimal)i.InetAmt, splInstruction = i.Instruction });
				}
				// Marks the billed KOT orders processed, and only then stores the new BillNo.
				sqldata.execute("update tblOrder set Processed=1 where InvID in (" + kotIds + ")");
				db.Execute("update TABLEVOUCHER set BillNo = ? where VchID = ?", autonum.ToString(), saleVchTypeId.ToString());
			}
		}

		public static async Task printAsync(string orderNo, string type)
		{
			// "kot" prints sdataItem as last loaded; any other type prints sdataKOTItem.
			var items = type == "kot" ? sdataItem : sdataKOTItem;
			var text = new StringBuilder();
			text.AppendLine(variables.mCompanyName);
			text.AppendLine(orderNo);
			text.AppendLine("Table Name : " + variables.mTableName);
			foreach (var i in items)
				text.AppendLine(i.Name + "  " + i.PriceListID + " x " + i.ccid + " " + i.Instruction);
			text.AppendLine("Total Amt : " + totalamt.ToString("#0.00"));
			// The first bonded device is used as the printer.
			BluetoothDevice printer = BluetoothAdapter.DefaultAdapter.BondedDevices.First();
			BluetoothSocket socket = printer.CreateRfcommSocketToServiceRecord(UUID.FromString("00001101-0000-1000-8000-00805f9b34fb"));
			try
			{
				await socket.ConnectAsync();
				// ASCII encoding turns any non-ASCII character into '?'.
				byte[] bytes = Encoding.ASCII.GetBytes(text.ToString());
				await socket.OutputStream.WriteAsync(bytes, 0, bytes.Length);
			}
			finally
			{
				// The socket is closed even when connecting or writing fails.
				socket.Close();
			}
		}
	}
}
