/*
 * Declares the record classes that sqlite-net maps to local SQLite tables. Each class becomes a
 * table named after the class, and each public property becomes a column named after the property
 * unless a Column attribute renames it. Every table class has an integer key stored as _Id that
 * the database fills on insert, so new rows start with id at zero and are read back with their
 * assigned value. No foreign keys are declared, so values shared between tables, such as item,
 * table, voucher and price-list identifiers, are matched only by whatever code reads them. The
 * earlier tables keep almost everything as text, while the order and sales tables use integer and
 * decimal columns.
 */
using Android;
using SQLite;

namespace KOT
{
    /// <summary>
    /// Has no properties and so carries no columns; its constructor does nothing.
    /// </summary>
    public class SQLiteTables
    {
        public SQLiteTables()
        {

        }
    }
    /// <summary>
    /// Item row in which every column, including the rate in Srate, is text, so code that totals or
    /// compares rates must parse them first, and an unparseable value fails there rather than on
    /// insert.
    /// </summary>
    public class TABLEITEM
    {

        /// <summary>
        /// sqlite-net assigns this key on Insert and writes it back to the object; SQLite compares
        /// column names without regard to case, so queries may call it _id.
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        /// <summary>
        /// MaxLength only shapes the declared type of a string column; SQLite does not enforce the
        /// length, so a longer name is stored whole.
        /// </summary>
        [MaxLength(15)]
        public string ItemName { get; set; }
        [MaxLength(30)]
        public string ItemID { get; set; }
        [MaxLength(30)]
        public string ItemCode { get; set; }
        [MaxLength(30)]
        public string cid { get; set; }

        [MaxLength(30)]
        public string Srate { get; set; }
    }

    /// <summary>
    /// Dining-table row; if rows are matched to TABLEPRICELIST on PriceListID, the match is plain
    /// string equality, so "01" and "1" do not match.
    /// </summary>
    public class TABLETABLE
    {

        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        [MaxLength(15)]
        public string TableId { get; set; }
        [MaxLength(30)]
        public string TableName { get; set; }
        [MaxLength(15)]
        public string PriceListID { get; set; }
        [MaxLength(15)]
        public string ccid { get; set; }
    }

    /// <summary>
    /// Category row; cid is text, so ordering by it is alphabetical and "10" sorts before "9".
    /// </summary>
    public class TABLECATEGORY
    {
        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        [MaxLength(15)]
        public string categoryname { get; set; }
        [MaxLength(30)]
        public string cid { get; set; }
    }

    /// <summary>
    /// Voucher row whose eight columns besides the key are all text, including OrderNo and BillNo,
    /// so any numbering that increments them has to parse and re-format the stored string.
    /// </summary>
    public class TABLEVOUCHER
    {
        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        [MaxLength(15)]
        public string VoucherType { get; set; }
        [MaxLength(30)]
        public string VchID { get; set; }
        [MaxLength(30)]
        public string numberingcode { get; set; }
        [MaxLength(30)]
        public string SubWindowCategoryIDs { get; set; }
        [MaxLength(30)]
        public string OrderNo { get; set; }
        [MaxLength(30)]
        public string BillNo { get; set; }
        [MaxLength(30)]
        public string Prefix { get; set; }
        [MaxLength(30)]
        public string ccid { get; set; }
    }
    /// <summary>
    /// Order-line row keyed by table, chair, voucher and waiter identifiers held as text; Rate and
    /// qty are text too, so a line total such as "120" times "2" = 240 needs both parsed, and an
    /// empty string will not parse.
    /// </summary>
    public class TABLETEMP
    {

        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        [MaxLength(15)]
        public string ItemName { get; set; }
        [MaxLength(30)]
        public string Rate { get; set; }
        [MaxLength(30)]
        public string qty { get; set; }
        [MaxLength(15)]
        public string ItemId { get; set; }
        [MaxLength(15)]
        public string TableID { get; set; }
        [MaxLength(15)]
        public string ChairID { get; set; }
        [MaxLength(15)]
        public string VchID { get; set; }
        [MaxLength(15)]
        public string WaiterID { get; set; }
        [MaxLength(15)]
        public string InstructionID { get; set; }
        [MaxLength(15)]
        public string Instruction { get; set; }
    }

    /// <summary>
    /// This and the classes below are internal; mapping reads the class's public properties, so
    /// being internal only limits which code can name the type.
    /// </summary>
    class TABLECOMPANY
    {

        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        [MaxLength(15)]
        public string imei { get; set; }
        [MaxLength(30)]
        public string servername { get; set; }
        [MaxLength(30)]
        public string clientid { get; set; }
        [MaxLength(15)]
        public string companycode { get; set; }
        [MaxLength(15)]
        public string companyname { get; set; }
    }
    /// <summary>
    /// KOTVchTypeID and SaleVchTypeID are text here while TABLESALES.VchTypeID is an integer, so
    /// comparing them needs a conversion.
    /// </summary>
    class TABLEUSER
    {

        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        [MaxLength(15)]
        public string UserName { get; set; }
        [MaxLength(30)]
        public string pwd { get; set; }
        [MaxLength(30)]
        public string GroupID { get; set; }
        [MaxLength(30)]
        public string EmpID { get; set; }
        [MaxLength(30)]
        public string KOTVchTypeID { get; set; }
        [MaxLength(30)]
        public string SaleVchTypeID { get; set; }
        [MaxLength(30)]
        public string KOTPrefix { get; set; }
    }
    class TABLEWAITER
    {
        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        [MaxLength(15)]
        public string WaiterName { get; set; }
        /// <summary>
        /// MaxLength has no effect on integer or decimal properties, which sqlite-net declares as
        /// integer and float columns; this holds for every numeric property in this file.
        /// </summary>
        [MaxLength(15)]
        public int WaiterId { get; set; }
    }
    /// <summary>
    /// Columns take property names, so the numeric id is stored under the spelling Instrictionid
    /// and queries must use that spelling.
    /// </summary>
    class TABLESPLINSTRUCTION
    {
        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        [MaxLength(15)]
        public int Instrictionid { get; set; }
        [MaxLength(30)]
        public string SplInstruction { get; set; }
    }

    /// <summary>
    /// Price-list row pairing one ItemID with a text rate in PLSrate under a PriceListID.
    /// </summary>
    class TABLEPRICELIST
    {
        /// <summary>
        /// The key is long here but is stored in the same integer column type as the int keys
        /// elsewhere.
        /// </summary>
        [PrimaryKey, AutoIncrement, Column("_Id")]
        public long id { get; set; }
        [MaxLength(30)]
        public string PriceListID { get; set; }
        [MaxLength(30)]
        public string PriceList { get; set; }
        [MaxLength(30)]
        public string PLSrate { get; set; }
        [MaxLength(30)]
        public string ItemID { get; set; }
    }

    /// <summary>
    /// Room row holding RoomID and RoomNO, both as text.
    /// </summary>
    class TABLEROOM
    {
        [PrimaryKey, AutoIncrement, Column("_Id")]
        public long id { get; set; }
        [MaxLength(30)]
        public string RoomID { get; set; }
        [MaxLength(30)]
        public string RoomNO { get; set; }
    }
    /// <summary>
    /// Order header; unlike the earlier tables, identifiers and amounts here are numbers, so a text
    /// TableId read from TABLETABLE must be converted before it is stored in TableID.
    /// </summary>
    class TABLEORDER
    {
        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        [MaxLength(15)]
        public string InvNo { get; set; }
        [MaxLength(15)]
        public int AutoNum { get; set; }
        [MaxLength(30)]
        public string InvDate { get; set; }
        [MaxLength(15)]
        public int VchType { get; set; }
        [MaxLength(30)]
        public int TableID { get; set; }
        /// <summary>
        /// Decimal properties are stored as floating point, so a value such as 0.1 may read back
        /// with a tiny difference; round before comparing amounts for equality.
        /// </summary>
        [MaxLength(30)]
        public decimal GrossAmt { get; set; }
        [MaxLength(30)]
        public decimal BillAmt { get; set; }
        [MaxLength(15)]
        public int ccid { get; set; }
        [MaxLength(15)]
        public int PLid { get; set; }
        /// <summary>
        /// ROWCOUNT is an ordinary stored column; SQLite fills it from no query, so it holds only
        /// what is assigned.
        /// </summary>
        [MaxLength(15)]
        public int ROWCOUNT { get; set; }

    }
    /// <summary>
    /// Order-line row; Qty is an int, so a quantity such as 1.5 cannot be stored, while the money
    /// columns are decimal and stored as floating point.
    /// </summary>
    class TABLEORDERITEM
    {

        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }
        [MaxLength(15)]
        public int InvID { get; set; }
        [MaxLength(15)]
        public string InvNo { get; set; }
        [MaxLength(15)]
        public int ItemId { get; set; }
        [MaxLength(15)]
        public string ItemName { get; set; }
        [MaxLength(15)]
        public int Qty { get; set; }
        [MaxLength(15)]
        public decimal Rate { get; set; }
        [MaxLength(30)]
        public string InstructionID { get; set; }
        [MaxLength(15)]
        public string Instruction { get; set; }
        [MaxLength(30)]
        public decimal TaxAmount { get; set; }
        [MaxLength(30)]
        public decimal Amount { get; set; }
        [MaxLength(30)]
        public string BatchCode { get; set; }
        [MaxLength(30)]
        public decimal OriginalRate { get; set; }
        /// <summary>
        /// An int, so a whole value such as 12 fits, but 12.5 has to be rounded before assignment.
        /// </summary>
        [MaxLength(15)]
        public int ItemDiscountPer { get; set; }
        [MaxLength(15)]
        public decimal ItemDiscountAmt { get; set; }
        [MaxLength(15)]
        public int RateInclusive { get; set; }
        [MaxLength(15)]
        public decimal SRate { get; set; }
        [MaxLength(15)]
        public decimal ITaxableAmount { get; set; }
        [MaxLength(15)]
        public decimal INetAmount { get; set; }
        [MaxLength(15)]
        public int TaxClassID { get; set; }
        [MaxLength(15)]
        public int LID { get; set; }

    }

    /// <summary>
    /// Sales header mixing text amounts (Discount, TaxAmt, Astamt, GrossAmt, BillAmt, OtherExpense)
    /// with decimal ones such as Taxable and NetAmount, so adding across the two groups needs the
    /// text values parsed first.
    /// </summary>
    class TABLESALES
    {
        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }

        [MaxLength(15)]
        public string InvNo { get; set; }
        [MaxLength(15)]
        public int AutoNum { get; set; }
        /// <summary>
        /// InvDate and BillTime are text, so sorting by them is alphabetical and matches time order
        /// only when every value uses one fixed-width format that starts with the largest unit.
        /// </summary>
        [MaxLength(30)]
        public string InvDate { get; set; }
        [MaxLength(15)]
        public string VchType { get; set; }
        [MaxLength(15)]
        public string MOP { get; set; }
        [MaxLength(15)]
        public int LedgerId { get; set; }
        [MaxLength(15)]
        public string Party { get; set; }
        [MaxLength(15)]
        public string Discount { get; set; }
        [MaxLength(15)]
        public string TaxAmt { get; set; }
        [MaxLength(15)]
        public string Astamt { get; set; }
        [MaxLength(15)]
        public string GrossAmt { get; set; }
        [MaxLength(15)]
        public string BillAmt { get; set; }
        /// <summary>
        /// Cancelled and Processed are int columns rather than bool, and blnWaitforAuthorisation is
        /// text despite its prefix, so each holds whatever values the writer stores.
        /// </summary>
        [MaxLength(15)]
        public int Cancelled { get; set; }
        [MaxLength(15)]
        public string OtherExpense { get; set; }
        [MaxLength(15)]
        public string SalesMan { get; set; }
        [MaxLength(30)]
        public int SalesManID { get; set; }
        [MaxLength(30)]
        public decimal Taxable { get; set; }
        [MaxLength(30)]
        public decimal NonTaxable { get; set; }
        [MaxLength(30)]
        public decimal ItemDiscountTotal { get; set; }
        [MaxLength(30)]
        public decimal CreditCardAmt { get; set; }
        [MaxLength(30)]
        public string CreditCardNo { get; set; }
        [MaxLength(30)]
        public decimal RoundOff { get; set; }
        [MaxLength(30)]
        public decimal ServiceTax { get; set; }
        [MaxLength(30)]
        public decimal Cess { get; set; }
        [MaxLength(30)]
        public decimal ServiceAmt { get; set; }
        [MaxLength(15)]
        public int PLID { get; set; }
        [MaxLength(15)]
        public int SortNumber { get; set; }
        [MaxLength(15)]
        public int DiscPer { get; set; }
        [MaxLength(30)]
        public decimal CessOnTax { get; set; }
        [MaxLength(30)]
        public int Processed { get; set; }
        [MaxLength(30)]
        public int VchTypeID { get; set; }
        [MaxLength(30)]
        public int CCID { get; set; }
        [MaxLength(30)]
        public decimal CashDiscount { get; set; }
        [MaxLength(30)]
        public decimal SaleAmount { get; set; }
        [MaxLength(30)]
        public decimal Amount { get; set; }
        [MaxLength(30)]
        public decimal NetAmount { get; set; }
        [MaxLength(30)]
        public string BillTime { get; set; }
        [MaxLength(30)]
        public string blnWaitforAuthorisation { get; set; }
        [MaxLength(30)]
        public int TableID { get; set; }
        [MaxLength(30)]
        public int ChairID { get; set; }
        [MaxLength(30)]
        public string KOTID { get; set; }
        [MaxLength(30)]
        public int DineType { get; set; }
        [MaxLength(30)]
        public int TableSplit { get; set; }

    }

    /// <summary>
    /// Sales-line row; the special instruction is kept both as text in splInstruction and as an
    /// integer in splInstructionID, while TABLEORDERITEM keeps the same pair as two text columns.
    /// </summary>
    class TABLESALESITEM
    {
        [PrimaryKey, AutoIncrement, Column("_Id")]
        public int id { get; set; }

        [MaxLength(30)]
        public int InvID { get; set; }
        [MaxLength(30)]
        public int ItemID { get; set; }
        [MaxLength(30)]
        public int Qty { get; set; }
        [MaxLength(30)]
        public decimal Rate { get; set; }
        [MaxLength(30)]
        public string Batch { get; set; }
        [MaxLength(30)]
        public int TaxPer { get; set; }
        [MaxLength(30)]
        public decimal TaxAmount { get; set; }
        [MaxLength(30)]
        public decimal Amount { get; set; }
        [MaxLength(30)]
        public decimal AstAmount { get; set; }
        [MaxLength(30)]
        public decimal Discount { get; set; }
        [MaxLength(30)]
        public decimal MRP { get; set; }
        [MaxLength(30)]
        public int SINO { get; set; }
        [MaxLength(30)]
        public decimal PRate { get; set; }
        [MaxLength(30)]
        public string BatchCode { get; set; }
        [MaxLength(30)]
        public decimal ItemDiscount { get; set; }
        [MaxLength(30)]
        public decimal OriginalRate { get; set; }
        [MaxLength(30)]
        public int blnCessOnTax { get; set; }
        [MaxLength(30)]
        public int ItemDiscountPer { get; set; }
        [MaxLength(30)]
        public int RateInclusive { get; set; }
        [MaxLength(30)]
        public decimal ITaxableAmount { get; set; }
        [MaxLength(30)]
        public decimal INetAmount { get; set; }
        [MaxLength(30)]
        public string BatchUnique { get; set; }
        [MaxLength(30)]
        public string splInstruction { get; set; }
        [MaxLength(30)]
        public int splInstructionID { get; set; }

    }
}
