/*
 * Holds one selectable item's identifiers, instruction text and pricing values as settable
 * properties, with no logic beyond showing its name as its text.
 */
namespace KOT
{
    public class spinnerdata
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string PriceListID { get; set; }
        public string ccid { get; set; }
        public string InstructionID { get; set; }
        public string Instruction { get; set; }
        public double MRP { get; set; }
        public double PRate { get; set; }
        public double OriginalRate { get; set; }
        public bool blncessOnTax { get; set; }
        public int RateInclusive { get; set; }
        public double ITaxableAmt { get; set; }
        public double InetAmt { get; set; }
        /// <summary>
        /// Any list or adapter that renders items through ToString shows Name; it shows nothing
        /// useful when Name is unset.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
