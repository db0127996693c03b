/*
 * Each test walks through one task a user does on the device and then checks the screens as well
 * as the rows left in the company database and in the phone's SQLite file. Some tests first change
 * server rows through Rows to set up their case, such as moving the sample KOT to InvID 40000 or
 * adding a second unprocessed KOT. The expected counts, names and amounts come from the sample
 * data that AppTest loads.
 */
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using Xunit;

namespace RestaurantBiz.Tests
{
    // One test for each job of the app, on the device against the SQL Server stand-in.
    public class JobTests : AppTest
    {
        /// <summary>
        /// The search must list only the companies of client C100: Demo Restaurant and Demo Cafe,
        /// but neither another client's restaurant nor Demo Accounts.
        /// </summary>
        [Fact]
        public void Configure_syncs_the_chosen_company_and_shows_login()
        {
            var screen = Do("type txtServerName " + ServerName, "type txtClientID C100", "tap imgSearch");
            Assert.Contains("idCaption Demo Restaurant", screen);
            Assert.Contains("idCaption Demo Cafe", screen);
            Assert.DoesNotContain("Other Client Restaurant", screen);
            Assert.DoesNotContain("Demo Accounts", screen);
            // Choosing the first row and closing the picker fills the company name field.
            Assert.Contains("txtCompanyName [Demo Restaurant]", Do("row recyclelist 0 idRadio", "tap btnCancel"));
            screen = Do("tap btnconfigure");
            Assert.Contains("btnLogin Login", screen);
            Assert.DoesNotContain("txtServerName", screen);
            // The company row stored on the phone must carry the exact server address that was
            // typed, port included.
            Assert.Equal(1, Local("select count(*) from TABLECOMPANY where companycode = 'DEMO1' and servername = '" + ServerName + "'"));
            // These are the row counts that the configure step must copy from the company database
            // into the phone's tables.
            foreach (var (table, count) in new[] { ("TABLEITEM", 5), ("TABLETABLE", 4), ("TABLECATEGORY", 3), ("TABLEVOUCHER", 2), ("TABLEUSER", 2),
                ("TABLEWAITER", 2), ("TABLESPLINSTRUCTION", 3), ("TABLEPRICELIST", 2), ("TABLEROOM", 2) })
                Assert.Equal(count, Local("select count(*) from " + table));
            // The sync's readers are closed: their connections go back to the pools (startup and company), not one each.
            Assert.InRange(IPGlobalProperties.GetIPGlobalProperties().GetActiveTcpConnections()
                .Count(c => c.LocalEndPoint.Port == server.Port && c.State == TcpState.Established), 1, 2);
        }

        [Fact]
        public void Login_opens_the_menu_and_remember_me_fills_the_next_start()
        {
            Configure();
            // Remember me is ticked before this first login, so the next start should find the
            // fields filled.
            Assert.StartsWith("MainActivity", Do("type txtUserName admin", "type txtPassword admin", "tap chkremember", "tap btnLogin"));
            Restart();
            var screen = Do("screen");
            Assert.Contains("txtUserName [admin]", screen);
            Assert.Contains("txtPassword [admin]", screen);
            Assert.Contains("chkremember [x]", screen);
            // Unticking remember me on the second login must leave an empty password in the
            // preferences, not a missing one; the assertion expects "" rather than null.
            Assert.StartsWith("MainActivity", Do("tap chkremember", "tap btnLogin"));
            Assert.Equal("", KOT.variables.prefs.GetString("password", null));
        }

        [Fact]
        public void Kot_is_saved_on_the_server_and_the_cart_emptied()
        {
            Start();
            SetPrintType(2);
            // Table row 2 is T3, whose price list gives Paneer Tikka 140 and Veg Soup 80, as
            // RuleTests also shows.
            Do("tap btnKot", "row recyclelist 2");
            // With the name filter "li", tapping the first item opens the special instruction
            // list.
            Assert.Contains("type Special Instruction", Do("type txtitemname li", "row recyclelist 0"));
            Assert.Contains("txtItemname Chicken Biryani", Do("tap btnCancel", "type txtitemname"));
            // Emptying the quantity, then tapping Add and plus, must still show a quantity of 1.
            Assert.Contains("edtQty [1]", Do("type edtQty", "row recyclelist 0 btnAdd", "row recyclelist 0 btnplus"));
            // The quantity goes to 2, and the first instruction is ticked for that item before
            // Add.
            Do("row recyclelist 0 btnplus", "row recyclelist 0", "row recyclelist 0 idCheck", "tap btnCancel");
            Assert.Contains("toast: 1 Items has been added to cart", Do("row recyclelist 0 btnAdd"));
            Assert.Contains("toast: 2 Items has been added to cart", Do("row recyclelist 1 btnAdd"));
            var cart = Do("tap btnviewcart");
            // The cart must show order number 2, since the sample KOT already uses number 1.
            Assert.Contains("txtOrder Order No      : 2", cart);
            // The total is 2 × 140 + 80 = 360; deleting the second row (the 80 item) leaves 280.
            Assert.Contains("txtTotal Total Amt : 360.00", cart);
            Assert.Contains("txtTotal Total Amt : 280.00", Do("row recyclelist 1 btnDelete"));
            Assert.Contains("toast: Kot has been confirmed", Do("tap imgCartSave"));
            // The saved KOT is K2 for table 3, with the gross amount 280 and Processed still 0.
            Assert.Equal(new[] { "K2|2|3|280|0" }, Rows("select InvNo, AutoNum, TableID, GrossAmt, Processed from tblOrder where InvID = 2"));
            // The instruction's text and its id are stored with a leading comma: ",Extra cheese"
            // and ",3".
            Assert.Equal(new[] { "1|2|140|,Extra cheese|,3" }, Rows("select ItemID, Qty, Rate, SplInstruction, SplInstructionID from tblOrderItem where InvID = 2"));
            // After saving, the local cart table TABLETEMP must be empty.
            Assert.Equal(0, Local("select count(*) from TABLETEMP"));
            // The next KOT must take number 3.
            Assert.Contains("txtOrder Order No      : 3", Do("back", "tap btnKot", "row recyclelist 0", "row recyclelist 0 btnAdd", "tap btnviewcart"));
        }

        [Fact]
        public void Print_follows_the_print_type_of_the_settings()
        {
            Start();
            // This first save runs with the print type the app starts with, and the print comes up
            // as an on-screen preview.
            Do("tap btnKot", "row recyclelist 0", "row recyclelist 0 btnAdd", "tap btnviewcart", "tap imgCartSave");
            var printout = Do("tap btnPrint");
            Assert.Contains("printed: Paneer Tikka", printout);
            Assert.Contains("printed: Total Amt : 120.00", printout);
            Do("back");
            // Print type 1 must write the KOT to a bluetooth* file in the device's PrintsDir
            // instead of showing a preview.
            SetPrintType(1);
            Do("tap btnKot", "row recyclelist 1", "row recyclelist 4 btnAdd", "tap btnviewcart", "tap imgCartSave", "back");
            // Type 1 has printed only once at this point, so the first bluetooth* file is that
            // KOT: Lime Soda, 1 × 50.
            var printer = File.ReadAllText(Directory.GetFiles(device.PrintsDir, "bluetooth*")[0]);
            Assert.Contains("Lime Soda  1 x 50", printer);
            Assert.Contains("Total Amt : 50.00", printer);
            // With type 2, saving only shows the AutoSync toast and prints nothing itself.
            SetPrintType(2);
            Assert.Contains("toast: Kot has been confirmed.Make sure that AutoSync is open in the server to take the print",
                Do("tap btnKot", "row recyclelist 2", "row recyclelist 4 btnAdd", "tap btnviewcart", "tap imgCartSave"));
        }

        [Fact]
        public void Closing_the_print_preview_brings_back_the_tables()
        {
            Start();
            Do("tap btnKot", "row recyclelist 0", "row recyclelist 0 btnAdd", "tap btnviewcart", "tap imgCartSave");
            // Closing the preview must go back to the table list, showing T3 and no items.
            var screen = Do("tap btnClose");
            Assert.Contains("txttableNames T3", screen);
            Assert.DoesNotContain("Paneer Tikka", screen);
            // A second KOT started from the table list right after the close must carry table T3,
            // with no null-reference toast.
            screen = Do("row recyclelist 2", "row recyclelist 0 btnAdd", "tap btnviewcart");
            Assert.Contains("Table Name : T3", screen);
            Assert.DoesNotContain("toast: Object reference", screen);
        }

        [Fact]
        public void Bill_is_saved_on_the_server_and_its_kots_leave_the_pending_list()
        {
            Start();
            // The sample KOT and its items are moved to InvID 40000, so the bill's KOTID below
            // must show the KOT's own id and not 1.
            Rows("update tblOrder set InvID = 40000 where InvID = 1");
            Rows("update tblOrderItem set InvID = 40000 where InvID = 1");
            Assert.Contains("txttableNames T2", Do("tap btnBill"));
            // Opening the first table's KOT list shows its one KOT already ticked.
            Assert.Contains("idCheck [x]", Do("row recyclelist 0"));
            var bill = Do("tap btnCancel");
            Assert.Contains("txtOrder Order No      : 2", bill);
            // 520 is item 3 at 2 × 200 = 400 plus item 4 at 4 × 30 = 120.
            Assert.Contains("txtTotal Total Amt : 520.00", bill);
            Assert.Contains("txtItemname Chicken Biryani", bill);
            // A 10 % discount on 520 is 52, which leaves 468; the cash discount and other expense
            // fields are typed empty, and the last tap saves with CASH as the payment mode.
            Do("tap imgCartSave", "type txtDiscPer 10", "type txtCashDiscount", "type txtOtherExpense", "tap btnCancel");
            Assert.Equal(new[] { "2|CASH|468|52|468|40000" }, Rows("select AutoNum, MOP, GrossAmt, Discount, BillAmt, KOTID from tblSales where InvID = 2"));
            Assert.Equal(new[] { "3|2|200|400", "4|4|30|120" }, Rows("select ItemID, Qty, Rate, Amount from tblSalesItem where InvID = 2 order by ItemID"));
            // Billing must mark the KOT at InvID 40000 as processed.
            Assert.Equal(new[] { "1" }, Rows("select Processed from tblOrder where InvID = 40000"));
            var screen = Do("tap btnPrint");
            Assert.Contains("printed: Net Amount : 468", screen);
            // With no KOT left pending, printing must say so and go back to MainActivity.
            Assert.Contains("toast: All the KOT has been processed", screen);
            Assert.StartsWith("MainActivity", screen);
        }

        [Fact]
        public void Table_shift_moves_the_kot_to_the_chosen_table()
        {
            Start();
            // The sample KOT moves to InvID 40000 and a second unprocessed KOT is added on table
            // 2, so both must be shifted.
            Rows("update tblOrder set InvID = 40000 where InvID = 1");
            Rows("insert into tblOrder(InvNo, AutoNum, VchTypeID, TableID, Processed, Cancelled) values('K9', 9, 1, 2, 0, 0)");
            Do("tap btnTableShift", "row recyclelist 0", "row recyclelist 0 idRadio");
            // The toast text, with its double spaces and stray quote, is checked exactly as the
            // app shows it.
            Assert.Contains("toast: All the KOTs from  T2' were transferred to  T1", Do("tap btnCancel"));
            // Both KOTs must end on table 1.
            Assert.Equal(new[] { "1", "1" }, Rows("select TableID from tblOrder"));
            Assert.Contains("type Select the table to shift", Do("row recyclelist 0"));
        }

        [Fact]
        public void Table_merge_moves_the_kots_of_the_chosen_tables()
        {
            Start();
            // The extra KOT sits on table 1, while the sample KOT is on table 2; both tables are
            // ticked next.
            Rows("insert into tblOrder(InvNo, AutoNum, VchTypeID, TableID, Processed, Cancelled) values('K9', 9, 1, 1, 0, 0)");
            Do("tap btnTableMerge", "row recyclelist 0 chkTable", "row recyclelist 1 chkTable");
            var targets = Do("tap btnMergeTable");
            // The merge targets must leave out a table that was ticked (T1) and offer T3.
            Assert.Contains("idCaption T3", targets);
            Assert.DoesNotContain("idCaption T1", targets);
            Do("row recyclelist 0 idRadio", "tap btnCancel");
            // Choosing the first target must move both KOTs to table 3.
            Assert.Equal(new[] { "1|3", "2|3" }, Rows("select InvID, TableID from tblOrder order by InvID"));
        }

        [Fact]
        public void Settings_are_kept_on_the_phone_and_sent_to_the_server()
        {
            Start();
            Do("tap btnSettings", "type txtPrintCopies 2", "type txtKOTPrintScheme K1", "type txtBillPrintScheme B1", "type txtSettingsCompanyName Demo Hotel",
                "type txtAddress Main Road", "type txtPhone 555", "type txtFooter Thanks", "type txtSalesMan Ravi", "tap chkTax", "pick spinnerPrintType 2", "button Save");
            // The row is looked up by the device's IMEI; the ticked tax box is stored as 1 and the
            // unticked room box as 0.
            Assert.Equal(new[] { "2|K1|B1|Demo Hotel|Main Road|555|Thanks|Ravi|1|0" },
                Rows("select PrintCopies, KOTPrintScheme, BillPrintScheme, CompanyName, Address, Phone, Footer, SalesMan, tax, room from tblAndroidSettings where IMEI = '" + KOT.variables.mIMEI + "'"));
            var settings = Do("tap btnSettings");
            Assert.Contains("txtSettingsCompanyName [Demo Hotel]", settings);
            Assert.Contains("chkTax [x]", settings);
            // Print type 2 is shown as "desktop" when the settings are opened again.
            Assert.Contains("spinnerPrintType desktop", settings);
        }

        [Fact]
        public void Change_company_goes_back_to_the_filled_configuration()
        {
            Start();
            // Changing company must go back to the configuration screen with the server and client
            // ID still filled, and without the login button.
            var screen = Do("tap btnChangeCompany");
            Assert.Contains("txtServerName [" + ServerName + "]", screen);
            Assert.Contains("txtClientID [C100]", screen);
            Assert.DoesNotContain("btnLogin", screen);
        }
    }
}
