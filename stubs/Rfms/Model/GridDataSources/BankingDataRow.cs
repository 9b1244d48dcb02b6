// Stand-in for the RFMS library (Rfms.Model.GridDataSources): a row of a checking account's register.
namespace Rfms.Model.GridDataSources
{
    public partial class BankingDataRow
    {
        public string CheckNumber { get; set; }
    }
}
