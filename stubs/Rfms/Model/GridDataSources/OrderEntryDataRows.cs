// Stand-in for the RFMS library (Rfms.Model.GridDataSources): the rows of the order-entry queries, computed from the
// stored orders, billing groups and providers' rates by the find's criteria.
using Rfms.JsonModel.Legacy;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Find;
using Rfms.Model.Flags;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.GridDataSources
{
    public partial class OrderDataRow
    {
        public string OrderNumber { get; set; }
        public int CustSeqNum { get; set; }
        public string CustomerName { get; set; }
        public string Salesperson { get; set; }
        public Date OrderDate { get; set; }
        public string Inv_Type { get; set; }
        public bool Voided { get; set; }
        public double Total { get; set; }

        public static List<OrderDataRow> Query(Find.Order.OrderFind find)
        {
            return Header.List().Select(h => new Composite.Order(h)).Select(o => new { Order = o, Record = o.ToLegacyOrder() })
                .Where(o => (find.OrderType == OrderTypeFlag.NONE || (find.OrderType == OrderTypeFlag.QUOTE) != Composite.Order.IsInvoice(o.Record.OrderNumber)) && find.Matches(o.Record))
                .OrderBy(o => o.Record.OrderNumber)
                .Select(o => new OrderDataRow { OrderNumber = o.Record.OrderNumber, CustSeqNum = o.Record.CustSeqNum, CustomerName = LegacyOrder.CustomerName(o.Record.CustSeqNum), Salesperson = o.Record.Salesperson, OrderDate = o.Record.OrderDate, Inv_Type = o.Order.Header.Inv_Type, Voided = o.Order.Header.Voided, Total = o.Order.Total }).ToList();
        }
    }

    public partial class BillingGroupDataRow
    {
        public int SeqNum { get; set; }
        public string Name { get; set; }
        public int OrderCount { get; set; }
        public double Total { get; set; }

        public static List<BillingGroupDataRow> Query(BillingGroupFind find)
        {
            string number = string.IsNullOrWhiteSpace(find.OrderNumber) ? null : Composite.Order.GetNumber(OrderTypeFlag.ORDER, find.OrderNumber);
            return BillingGroup.List().Where(g => (g.Name ?? "").IndexOf(find.Name ?? "", StringComparison.OrdinalIgnoreCase) >= 0 && (number == null || g.Orders.Any(o => o.OrderNumber == number)))
                .OrderBy(g => g.SeqNum).Select(g => new BillingGroupDataRow { SeqNum = g.SeqNum, Name = g.Name, OrderCount = g.Orders.Count, Total = g.Total }).ToList();
        }
    }

    public partial class ProviderRatesDataRow
    {
        public int SeqNum { get; set; }
        public int ProviderSeqNum { get; set; }
        public string ProviderName { get; set; }
        public string ItemNumber { get; set; }
        public double Rate { get; set; }
        public string Unit { get; set; }

        public static List<ProviderRatesDataRow> Query(ProviderRateFind find)
        {
            return ProvRates.List().Where(r => (find.ProviderSeqNum == 0 || r.ProviderSeqNum == find.ProviderSeqNum) && (string.IsNullOrWhiteSpace(find.ItemNumber) || string.Equals(r.ItemNumber, find.ItemNumber, StringComparison.OrdinalIgnoreCase)))
                .OrderBy(r => r.SeqNum).Select(r => new ProviderRatesDataRow { SeqNum = r.SeqNum, ProviderSeqNum = r.ProviderSeqNum, ProviderName = Installer.Get(r.ProviderSeqNum)?.Name, ItemNumber = r.ItemNumber, Rate = r.Rate, Unit = r.Unit }).ToList();
        }
    }

    /// <summary>
    /// An order with lines to pick: State 1 while some wait to be picked, 2 when all are staged.
    /// </summary>
    public partial class OrdersReadyToPickDataRow
    {
        public string OrderNumber { get; set; }
        public string CustomerName { get; set; }
        public string PickingTicketNumber { get; set; }
        public int LineCount { get; set; }
        public int State { get; set; }
    }

    public partial class LinesReadyToPickDataRow
    {
        public int LineNumber { get; set; }
        public string ItemNumber { get; set; }
        public string Description { get; set; }
        public double Quantity { get; set; }
        public string PickingTicketNumber { get; set; }
        public string Location { get; set; }
    }

    /// <summary>
    /// A line as the baseline has it and as it is now (a missing side: the line was added or removed since).
    /// </summary>
    public partial class BaselineDiscrepanciesDataRow
    {
        public BaselineDiscrepanciesDataRow(BaseLineLine baseline, BaseLineLine actual)
        {
            BaseLineLine line = actual ?? baseline;
            OrderNumber = line.OrderNumber;
            LineNumber = line.LineNumber;
            ItemNumber = line.ItemNumber;
            Description = line.Description;
            BaselineQuantity = (baseline == null) ? 0 : baseline.Quantity;
            ActualQuantity = (actual == null) ? 0 : actual.Quantity;
            BaselineAmount = (baseline == null) ? 0 : baseline.Amount;
            ActualAmount = (actual == null) ? 0 : actual.Amount;
            Difference = Math.Round(ActualAmount - BaselineAmount, 2);
        }

        public string OrderNumber { get; set; }
        public int LineNumber { get; set; }
        public string ItemNumber { get; set; }
        public string Description { get; set; }
        public double BaselineQuantity { get; set; }
        public double ActualQuantity { get; set; }
        public double BaselineAmount { get; set; }
        public double ActualAmount { get; set; }
        public double Difference { get; set; }
    }
}
