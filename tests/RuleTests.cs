/*
 * Narrower checks on the rules that the jobs rely on: required fields, password comparison, price
 * lists and filters, cart arithmetic, header pickers, bill amounts and the choice of pending KOTs.
 * Each test starts from the same fresh server and device that AppTest gives.
 */
using Xunit;

namespace RestaurantBiz.Tests
{
    // The rules and branches that the jobs rest on.
    public class RuleTests : AppTest
    {
        [Fact]
        public void Configuration_asks_for_server_and_client_and_back_twice_exits()
        {
            // The server name is checked before the client ID, so the second snackbar needs a
            // server name typed first.
            Assert.Contains("snackbar: Please enter servername", Do("tap imgSearch"));
            Assert.Contains("snackbar: Please enter clientID", Do("type txtServerName " + ServerName, "tap imgSearch"));
            Assert.Contains("toast: Press again to exit the application", Do("back"));
            // The first back only warns; the second ends the app and sets device.Ended.
            Assert.Contains("app ended", Do("back"));
            Assert.True(device.Ended);
        }

        [Fact]
        public void Login_compares_the_encoded_password()
        {
            Configure();
            // A wrong password must keep the login screen (CommonActivity); of the two tries, only
            // "abc" opens MainActivity.
            var screen = Login("waiter", "abd");
            Assert.StartsWith("CommonActivity", screen);
            Assert.Contains("btnLogin Login", screen);
            Assert.StartsWith("MainActivity", Login("waiter", "abc"));
        }

        [Fact]
        public void Items_take_the_price_list_rate_and_narrow_by_category_and_name()
        {
            Start();
            var tables = Do("tap btnKot");
            Assert.Contains("txttableNames T3", tables);
            // The table list shows T3 but not P1.
            Assert.DoesNotContain("P1", tables);
            var items = Do("row recyclelist 2");
            Assert.Contains("txtItemname Paneer Tikka\n      txtItemRate 140\n", items);
            Assert.Contains("txtItemname Veg Soup\n      txtItemRate 80\n", items);
            Assert.Contains("tabs *ALL | Starters | Main Course\n", items);
            items = Do("tab tabs 2");
            Assert.Contains("Chicken Biryani", items);
            Assert.DoesNotContain("Paneer Tikka", items);
            items = Do("type txtitemname li");
            Assert.Contains("Lime Soda", items);
            Assert.DoesNotContain("Chicken Biryani", items);
            // Table row 0 prices Paneer Tikka at 120, against 140 on table row 2, so the rate
            // depends on the table's price list.
            Assert.Contains("txtItemname Paneer Tikka\n      txtItemRate 120\n", Do("back", "row recyclelist 0"));
        }

        [Fact]
        public void Cart_quantity_and_clear()
        {
            Start();
            Do("tap btnKot", "row recyclelist 0");
            Assert.Contains("snackbar: Empty cart", Do("tap btnviewcart"));
            // Minus at a quantity of 1 leaves it at 1.
            Assert.Contains("edtQty [1]", Do("row recyclelist 0 btnminus"));
            // 1 + 1 + 1 − 1 = 2, and 2 × 120 gives the 240 total below.
            Assert.Contains("edtQty [2]", Do("row recyclelist 0 btnplus", "row recyclelist 0 btnplus", "row recyclelist 0 btnminus"));
            Assert.Contains("txtTotal Total Amt : 240.00", Do("row recyclelist 0 btnAdd", "tap btnviewcart"));
            Assert.Contains("message: Are you sure you want to delete this order ? ", Do("tap imgCartClear"));
            Assert.Contains("txtActionbarheading Select Table", Do("button Yes"));
            Assert.Equal(0, Local("select count(*) from TABLETEMP"));
            // Clearing the cart must empty TABLETEMP and add nothing to the server, where only the
            // sample KOT remains.
            Assert.Equal(new[] { "1" }, Rows("select count(*) from tblOrder"));
        }

        [Fact]
        public void Cart_header_pickers_show_the_choice_and_the_chair_goes_with_the_kot()
        {
            Start();
            SetPrintType(2);
            Do("tap btnKot", "row recyclelist 1", "row recyclelist 0 btnAdd", "tap btnviewcart");
            Assert.Contains("txtTable T1\n", Do("tap txtTable", "row recyclelist 0 idRadio", "tap btnCancel"));
            // Chair row 3 is the fourth entry, and the header shows 4.
            Assert.Contains("txtChair 4\n", Do("tap arrowChair", "row recyclelist 3 idRadio", "tap btnCancel"));
            Assert.Contains("txtRoom 102\n", Do("tap txtRoom", "row recyclelist 1 idRadio", "tap btnCancel"));
            Do("tap imgCartSave");
            // The saved KOT at InvID 2 must hold TableID 2 and ChairID 4.
            Assert.Equal(new[] { "2|4" }, Rows("select TableID, ChairID from tblOrder where InvID = 2"));
        }

        [Fact]
        public void Cash_desk_computes_the_bill_amount()
        {
            Start();
            Do("tap btnBill", "row recyclelist 0", "tap btnCancel", "tap imgCartSave");
            var desk = Do("type txtDiscPer 10");
            // 10 % of 520 is 52, so the bill is 468.
            Assert.Contains("txtDiscAmt [52.00]", desk);
            Assert.Contains("txtBillAmt [468.00]", desk);
            Assert.Contains("txtBillAmt [448.00]", Do("type txtComplimentary 20"));
            // Each step works on the amount before it: 468 − 20 complimentary = 448, then + 30
            // other expense = 478, then − 8 cash discount = 470.
            Assert.Contains("txtBillAmt [478.00]", Do("type txtOtherExpense 30"));
            Assert.Contains("txtBillAmt [470.00]", Do("type txtCashDiscount 8"));
            // Spinner entry 2 sets the payment mode to CARD.
            Do("pick spinner 2", "tap btnCancel");
            Assert.Equal(new[] { "CARD|52|30|8|470" }, Rows("select MOP, Discount, OtherExpense, CashDiscount, BillAmt from tblSales where InvID = 2"));
        }

        [Fact]
        public void Pending_kots_are_chosen_numbered_and_cleared()
        {
            Start();
            Rows("insert into tblOrder(InvNo, AutoNum, VchTypeID, TableID, Processed, Cancelled) values('K9', 9, 1, 1, 0, 0)");
            // The added item uses InvID 2, the id the new K9 row is expected to get, since the
            // sample KOT holds 1.
            Rows("insert into tblOrderItem(InvID, ItemID, Qty, Rate, OriginalRate, blnCessOnTax, RateInclusive, ITaxableAmount) values(2, 5, 1, 50, 50, 0, 0, 50)");
            Do("tap btnBill", "row recyclelist 0", "row recyclelist 0 idCheck");
            // Unticking the only ticked KOT and going on must give "Please select KOT".
            Assert.Contains("toast: Please select KOT", Do("tap btnCancel"));
            Do("row recyclelist 0", "tap btnCancel", "tap imgCartSave", "tap btnCancel", "tap btnClose");
            // After the first bill, the remaining KOT opens as order number 3.
            Assert.Contains("txtOrder Order No      : 3", Do("row recyclelist 0", "tap btnCancel"));
            Do("tap imgCartSave", "tap btnCancel");
            var screen = Do("tap btnClose");
            Assert.Contains("toast: All the KOT has been processed", screen);
            Assert.StartsWith("MainActivity", screen);
            // Once both KOTs are billed, the bill button must report that none are pending.
            Assert.Contains("toast: All the KOT has been processed", Do("tap btnBill"));
        }
    }
}
