// Stand-in for the RFMS library (Rfms.BusinessLogic.Accounting.AR): accounts receivable, computed from the stored
// orders (Order table) less the receipts on them (Payment table; a finance charge is a negative receipt). An order's
// store is the number its Branch gives; an order is job costed once it is billed.
using Rfms.Core.Api;
using Rfms.JsonModel.Legacy;
using Rfms.Model.Common;
using Rfms.Model.Flags;
using Rfms.Model.GridDataSources;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.BusinessLogic.Accounting.AR
{
    /// <summary>
    /// An order as receivable on a day: its total (with tax), the receipts on it by then and what is left.
    /// </summary>
    public class ArItem
    {
        public LegacyOrder Order { get; set; }
        public LegacyCustomer Customer { get; set; }
        public int CustSeqNum { get; set; }
        public string CustomerName { get; set; }
        public string OrderNumber { get; set; }
        public Date OrderDate { get; set; }
        public int Store { get; set; }
        public double Total { get; set; }
        public double Paid { get; set; }
        public double Balance { get; set; }
        public int DaysOld { get; set; }
        public List<Payment> Receipts { get; set; }
    }

    public static class Receivables
    {
        /// <summary>
        /// The orders dated up to the day (today when not given), with their receipts dated up to it; a voided order
        /// is not receivable.
        /// </summary>
        public static List<ArItem> Items(Date asOf)
        {
            Date day = (asOf == null || asOf.IsBlank) ? Date.Now : asOf;
            List<Payment> receipts = Payment.List().Where(p => p.Date != null && p.Date <= day).ToList();
            HashSet<string> voided = new HashSet<string>(Header.List().Where(h => h.Voided).Select(h => h.OrderNumber));
            Dictionary<int, LegacyCustomer> customers = LegacyCustomer.List().ToDictionary(c => c.SeqNum);
            List<ArItem> items = new List<ArItem>();
            foreach (LegacyOrder order in LegacyOrder.List().Where(o => o.OrderType == OrderTypeFlag.ORDER && o.OrderDate != null && o.OrderDate <= day && !voided.Contains(o.OrderNumber)))
            {
                int store;
                LegacyCustomer customer;
                order.ApplyTaxes();
                int.TryParse(order.Branch, out store);
                customers.TryGetValue(order.CustSeqNum, out customer);
                ArItem item = new ArItem { Order = order, Customer = customer, CustSeqNum = order.CustSeqNum, CustomerName = LegacyOrder.CustomerName(order.CustSeqNum), OrderNumber = order.OrderNumber, OrderDate = order.OrderDate, Store = store, Total = new LegacyOrderTotal(order).Total };
                item.Receipts = receipts.Where(p => p.OrderNumber == order.OrderNumber).ToList();
                item.Paid = Math.Round(item.Receipts.Sum(p => p.Amount), 2);
                item.Balance = Math.Round(item.Total - item.Paid, 2);
                item.DaysOld = (int)(day.Value - order.OrderDate.Value).TotalDays;
                items.Add(item);
            }
            return items.OrderBy(i => i.CustSeqNum).ThenBy(i => i.OrderDate).ThenBy(i => i.OrderNumber).ToList();
        }

        /// <summary>
        /// True when the store is one of the stores (none given: any).
        /// </summary>
        public static bool InStores(int store, List<int> stores)
        {
            return stores == null || stores.Count == 0 || stores.Contains(store);
        }
    }

    public enum ArDueButtonType
    {
        All,
        Current,
        Over30,
        Over60,
        Over90
    }

    /// <summary>
    /// The receivables view's filter: one customer (0: all) on a day (today when not given), by the age button pressed.
    /// </summary>
    public partial class ArDueButton
    {
        public int CustSeqNum { get; set; }
        public Date AsOfDate { get; set; }
        public ArDueButtonType Button { get; set; }

        public static List<StatementDataRow> Query(ArDueButton filter)
        {
            return Receivables.Items(filter.AsOfDate).Where(i => i.Balance != 0 && (filter.CustSeqNum == 0 || i.CustSeqNum == filter.CustSeqNum))
                .Select(i => new StatementDataRow(i))
                .Where(r => filter.Button == ArDueButtonType.All || (filter.Button == ArDueButtonType.Current ? r.Current : filter.Button == ArDueButtonType.Over30 ? r.Over30 : filter.Button == ArDueButtonType.Over60 ? r.Over60 : r.Over90) != 0)
                .ToList();
        }
    }

    public partial class StatementReportData
    {
        public int CustSeqNum { get; set; }
        public string CustomerName { get; set; }
        public Date StatementDate { get; set; }
        public List<StatementDataRow> Lines { get; set; }
        public double Current { get; set; }
        public double Over30 { get; set; }
        public double Over60 { get; set; }
        public double Over90 { get; set; }
        public double Balance { get; set; }
    }
}
