// Stand-in for the RFMS library (Rfms.Model.GridDataSources): the rows of the customer queries, computed from the
// stored customers (the legacy API's Customer table), and of the quote cost comparison, computed from the stored quotes
// and orders (the Order table).
using Rfms.JsonModel.Legacy;
using Rfms.Model.Find;
using Rfms.Model.Flags;
using Rfms.Model.Types;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Rfms.Model.GridDataSources
{
    public partial class CustomerDataRow
    {
        public int SeqNum { get; set; }
        public string Name { get; set; }
        public string Phone { get; set; }
        public string Address { get; set; }
        public string CustomerType { get; set; }
        public bool Prospect { get; set; }
        public bool OnHold { get; set; }
        public int MainCustSeqNum { get; set; }

        public static List<CustomerDataRow> Query(CustomerFind find)
        {
            return find.Matching().Select(c => new CustomerDataRow { SeqNum = c.SeqNum, Name = LegacyOrder.CustomerName(c.SeqNum), Phone = c.Phone, Address = c.Address, CustomerType = c.CustomerType, Prospect = c.Prospect, OnHold = c.OnHold, MainCustSeqNum = c.MainCustSeqNum }).ToList();
        }
    }

    public partial class CustomerLightWeightDataRow
    {
        public int SeqNum { get; set; }
        public string Name { get; set; }

        public static List<CustomerLightWeightDataRow> Query(CustomerFind find)
        {
            return find.Matching().Select(c => new CustomerLightWeightDataRow { SeqNum = c.SeqNum, Name = LegacyOrder.CustomerName(c.SeqNum) }).ToList();
        }
    }

    /// <summary>
    /// A main account: a customer that is not a branch of another.
    /// </summary>
    public partial class CustomerMainDataRow
    {
        public int SeqNum { get; set; }
        public string Name { get; set; }

        public static List<CustomerMainDataRow> Query()
        {
            return LegacyCustomer.List().Where(c => c.MainCustSeqNum == 0 && !c.Prospect).Select(c => new CustomerMainDataRow { SeqNum = c.SeqNum, Name = LegacyOrder.CustomerName(c.SeqNum) }).OrderBy(r => r.Name).ToList();
        }
    }

    /// <summary>
    /// A quote against the orders of its bid: the quoted amount (its lines' cost, or their price with sales estimates)
    /// and the same amount ordered.
    /// </summary>
    public partial class QuoteCostComparisonReportDataRow
    {
        public string QuoteNumber { get; set; }
        public string CustomerName { get; set; }
        public int StageNum { get; set; }
        public string EconomicSeason { get; set; }
        public string CabinetStyle { get; set; }
        public double Quoted { get; set; }
        public double Ordered { get; set; }

        public double Difference
        {
            get
            {
                return System.Math.Round(Ordered - Quoted, 2);
            }
        }

        /// <summary>
        /// The quotes dated up to testDate of the stages and economic seasons given (none given: all) and of the cabinet
        /// style (empty: all).
        /// </summary>
        public static List<QuoteCostComparisonReportDataRow> List(List<int> stageNums, List<string> economicSeasons, string cabinetStyle, Date testDate, bool useSalesEstimates)
        {
            List<QuoteView> all = QuoteView.List();
            return all.Where(q => q.OrderType == OrderTypeFlag.QUOTE && (testDate == null || q.OrderDate <= testDate)
                    && (stageNums == null || stageNums.Count == 0 || stageNums.Contains(q.StageNum))
                    && (economicSeasons == null || economicSeasons.Count == 0 || economicSeasons.Contains(q.EconomicSeason))
                    && (string.IsNullOrWhiteSpace(cabinetStyle) || q.CabinetStyle == cabinetStyle))
                .Select(q => new QuoteCostComparisonReportDataRow
                {
                    QuoteNumber = q.OrderNumber,
                    CustomerName = LegacyOrder.CustomerName(q.CustSeqNum),
                    StageNum = q.StageNum,
                    EconomicSeason = q.EconomicSeason,
                    CabinetStyle = q.CabinetStyle,
                    Quoted = q.Amount(useSalesEstimates),
                    Ordered = all.Where(o => o.OrderType == OrderTypeFlag.ORDER && o.BidNumber == q.BidNumber).Sum(o => o.Amount(useSalesEstimates))
                }).OrderBy(r => r.QuoteNumber).ToList();
        }
    }

    /// <summary>
    /// An order or quote of the Order table as the report reads it.
    /// </summary>
    [Table("Order")]
    public class QuoteView : Record<QuoteView>
    {
        [Key]
        public string OrderNumber { get; set; }
        public OrderTypeFlag OrderType { get; set; }
        public int CustSeqNum { get; set; }
        public Date OrderDate { get; set; }
        public int BidNumber { get; set; }
        public int StageNum { get; set; }
        public string EconomicSeason { get; set; }
        public string CabinetStyle { get; set; }
        public List<LegacyOrderLine> Lines { get; set; } = new List<LegacyOrderLine>();

        public double Amount(bool price)
        {
            return System.Math.Round(Lines.Sum(l => l.Quantity * (price ? l.UnitPrice : l.UnitCost)), 2);
        }
    }
}
