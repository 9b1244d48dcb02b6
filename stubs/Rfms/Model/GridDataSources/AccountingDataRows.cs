// Stand-in for the RFMS library (Rfms.Model.GridDataSources): the rows of the payables, receivables and receipts
// queries, computed from the stored payables, recurring payables, orders and receipts.
using Rfms.BusinessLogic.Accounting.AR;
using Rfms.Core.Api;
using Rfms.JsonModel.Legacy;
using Rfms.Model.Common;
using Rfms.Model.Find;
using Rfms.Model.Types;
using Rfms.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.GridDataSources
{
    /// <summary>
    /// An open payable; Tagged is its flag for the check run.
    /// </summary>
    public partial class PayableDataRow
    {
        public int SeqNum { get; set; }
        public int SupplierNumber { get; set; }
        public string SupplierName { get; set; }
        public string InvoiceNumber { get; set; }
        public Date InvoiceDate { get; set; }
        public Date DueDate { get; set; }
        public int Store { get; set; }
        public double Amount { get; set; }
        public double Balance { get; set; }
        public bool? Tagged { get; set; }

        public static List<PayableDataRow> List(PayableFind find)
        {
            return Payable.List().Where(p => p.Balance != 0
                    && (string.IsNullOrWhiteSpace(find.Supplier) || p.IsSupplier(find.Supplier))
                    && (find.DueDate == null || Date.InRange(p.DueDate, find.DueDate.From, find.DueDate.To))
                    && Receivables.InStores(p.Store, find.Stores)
                    && (find.FlagType == PayableFlagType.All || p.Flagged == (find.FlagType == PayableFlagType.Flagged)))
                .OrderBy(p => p.DueDate).ThenBy(p => p.SeqNum)
                .Select(p =>
                {
                    PayableDataRow row = new PayableDataRow();
                    Utilities.Populate(p, row);
                    row.Tagged = p.Flagged;
                    return row;
                })
                .ToList();
        }
    }

    public partial class RecurringPayableDataRow
    {
        public int SeqNum { get; set; }
        public int SupplierNumber { get; set; }
        public string SupplierName { get; set; }
        public string InvoiceNumber { get; set; }
        public double Amount { get; set; }
        public string MaximumRecurrence { get; set; }

        public static List<RecurringPayableDataRow> ListAll()
        {
            return Query("");
        }

        /// <summary>
        /// The recurring payables whose supplier (number or name) or invoice number holds the text.
        /// </summary>
        public static List<RecurringPayableDataRow> Query(string filter)
        {
            return RecurAP.List().Where(r => (r.SupplierNumber + " " + r.SupplierName + " " + r.InvoiceNumber).ToUpperInvariant().Contains(filter.ToUpperInvariant()))
                .OrderBy(r => r.SeqNum)
                .Select(r => Utilities.ConvertType<RecurringPayableDataRow>(r, null))
                .ToList();
        }
    }

    /// <summary>
    /// An open order (or, in the aging, a customer's open orders together) with its balance by age: under 30 days is
    /// current.
    /// </summary>
    public partial class StatementDataRow
    {
        public StatementDataRow()
        {
        }

        public StatementDataRow(ArItem item)
        {
            Utilities.Populate(item, this);
            Age(item.DaysOld, 30);
        }

        public int CustSeqNum { get; set; }
        public string CustomerName { get; set; }
        public string OrderNumber { get; set; }
        public Date OrderDate { get; set; }
        public int DaysOld { get; set; }
        public double Total { get; set; }
        public double Paid { get; set; }
        public double Balance { get; set; }
        public double Current { get; set; }
        public double Over30 { get; set; }
        public double Over60 { get; set; }
        public double Over90 { get; set; }

        /// <summary>
        /// Ages the balance in periods of the days: Current, Over30, Over60, then Over90.
        /// </summary>
        internal void Age(int days, int period)
        {
            int age = Math.Max(days, 0) / period;
            DaysOld = days;
            Current = (age == 0) ? Balance : 0;
            Over30 = (age == 1) ? Balance : 0;
            Over60 = (age == 2) ? Balance : 0;
            Over90 = (age >= 3) ? Balance : 0;
        }

        public static List<StatementReportData> GetStatementReportData(ARStatementFind find)
        {
            Date day = (find.AsOfDate == null || find.AsOfDate.IsBlank) ? Date.Now : find.AsOfDate;
            return ByCustomer(find).Select(g =>
            {
                StatementReportData data = Utilities.ConvertType<StatementReportData>(Sum(g), null);
                data.StatementDate = day;
                data.Lines = g.ToList();
                return data;
            }).ToList();
        }

        public static List<StatementDataRow> GetAgingReportData(ARStatementFind find)
        {
            return ByCustomer(find).Select(g => Sum(g)).ToList();
        }

        private static List<IGrouping<int, StatementDataRow>> ByCustomer(ARStatementFind find)
        {
            int minimumAge = 30 * (int)find.MinimumAgeToInclude;
            return Receivables.Items(find.AsOfDate)
                .Where(i => i.Balance != 0 && (find.CustSeqNum == 0 || i.CustSeqNum == find.CustSeqNum) && Receivables.InStores(i.Store, find.Stores)
                    && (find.IncludeNotJobCosted || i.Order.Billed) && (find.IncludeInvoicesOnHold || i.Customer == null || !i.Customer.OnHold))
                .Select(i => new StatementDataRow(i)).GroupBy(r => r.CustSeqNum).Where(g => g.Max(r => r.DaysOld) >= minimumAge).ToList();
        }

        private static StatementDataRow Sum(IEnumerable<StatementDataRow> rows)
        {
            return new StatementDataRow
            {
                CustSeqNum = rows.First().CustSeqNum,
                CustomerName = rows.First().CustomerName,
                DaysOld = rows.Max(r => r.DaysOld),
                Total = Math.Round(rows.Sum(r => r.Total), 2),
                Paid = Math.Round(rows.Sum(r => r.Paid), 2),
                Balance = Math.Round(rows.Sum(r => r.Balance), 2),
                Current = Math.Round(rows.Sum(r => r.Current), 2),
                Over30 = Math.Round(rows.Sum(r => r.Over30), 2),
                Over60 = Math.Round(rows.Sum(r => r.Over60), 2),
                Over90 = Math.Round(rows.Sum(r => r.Over90), 2)
            };
        }
    }

    /// <summary>
    /// An order (a charge) or a receipt (a credit) of a customer, with the customer's running balance.
    /// </summary>
    public partial class ARDataDetailRow
    {
        public int CustSeqNum { get; set; }
        public string CustomerName { get; set; }
        public string OrderNumber { get; set; }
        public Date Date { get; set; }
        public string Type { get; set; }
        public double Amount { get; set; }
        public double Balance { get; set; }

        public static List<ARDataDetailRow> Query(ARDetailFindParameters filter)
        {
            Date to = (filter.DateRange == null) ? null : filter.DateRange.To;
            Date from = (filter.DateRange == null) ? null : filter.DateRange.From;
            List<ARDataDetailRow> rows = new List<ARDataDetailRow>();
            foreach (IGrouping<int, ArItem> customer in Receivables.Items(to).Where(i => filter.CustSeqNum == 0 || i.CustSeqNum == filter.CustSeqNum).GroupBy(i => i.CustSeqNum))
            {
                double balance = 0;
                IEnumerable<ARDataDetailRow> entries = customer.Select(i => new ARDataDetailRow { CustSeqNum = i.CustSeqNum, CustomerName = i.CustomerName, OrderNumber = i.OrderNumber, Date = i.OrderDate, Type = "Invoice", Amount = i.Total })
                    .Concat(customer.SelectMany(i => i.Receipts.Select(p => new ARDataDetailRow { CustSeqNum = i.CustSeqNum, CustomerName = i.CustomerName, OrderNumber = i.OrderNumber, Date = p.Date, Type = p.Type ?? "Receipt", Amount = -p.Amount })));
                foreach (ARDataDetailRow row in entries.OrderBy(r => r.Date).ThenBy(r => r.Amount < 0).ToList())
                {
                    balance = Math.Round(balance + row.Amount, 2);
                    row.Balance = balance;
                    if (Date.InRange(row.Date, from, null))
                    {
                        rows.Add(row);
                    }
                }
            }
            return rows;
        }
    }

    /// <summary>
    /// A management company (a main account): its branches and what it and they owe.
    /// </summary>
    public partial class ManagementCompanyCreditStatusReportDataRow
    {
        public int MainCustSeqNum { get; set; }
        public string Name { get; set; }
        public bool OnHold { get; set; }
        public int BranchCount { get; set; }
        public double Balance { get; set; }

        public static List<ManagementCompanyCreditStatusReportDataRow> List(ManagementCompanyCreditStatusReportFind filter)
        {
            List<LegacyCustomer> customers = LegacyCustomer.List();
            List<ArItem> items = Receivables.Items(null);
            return customers.Where(c => (filter.MainCustSeqNum == 0) ? customers.Any(b => b.MainCustSeqNum == c.SeqNum && b.SeqNum != c.SeqNum) : c.SeqNum == filter.MainCustSeqNum)
                .Select(c =>
                {
                    List<int> branches = customers.Where(b => b.MainCustSeqNum == c.SeqNum && b.SeqNum != c.SeqNum).Select(b => b.SeqNum).ToList();
                    double balance = items.Where(i => i.CustSeqNum == c.SeqNum || branches.Contains(i.CustSeqNum)).Sum(i => i.Balance);
                    return new ManagementCompanyCreditStatusReportDataRow { MainCustSeqNum = c.SeqNum, Name = LegacyOrder.CustomerName(c.SeqNum), OnHold = c.OnHold, BranchCount = branches.Count, Balance = Math.Round(balance, 2) };
                }).ToList();
        }
    }

    public partial class ReceiptFindDataRow
    {
        public int SeqNum { get; set; }
        public Date Date { get; set; }
        public string OrderNumber { get; set; }
        public int CustSeqNum { get; set; }
        public string CustomerName { get; set; }
        public int Store { get; set; }
        public string Type { get; set; }
        public double Amount { get; set; }
        public string Username { get; set; }

        /// <summary>
        /// The receipts the find chooses, by date; finance charges only when asked.
        /// </summary>
        public static List<ReceiptFindDataRow> List(ReceiptFind filter, bool includeFinanceCharges)
        {
            Dictionary<string, LegacyOrder> orders = LegacyOrder.List().ToDictionary(o => o.OrderNumber);
            List<ReceiptFindDataRow> rows = new List<ReceiptFindDataRow>();
            foreach (Payment receipt in Payment.List().OrderBy(p => p.Date).ThenBy(p => p.SeqNum))
            {
                LegacyOrder order;
                int store;
                orders.TryGetValue(receipt.OrderNumber ?? "", out order);
                int.TryParse((order == null) ? null : order.Branch, out store);
                int custSeqNum = (order == null) ? 0 : order.CustSeqNum;
                if ((filter.DateRange == null || Date.InRange(receipt.Date, filter.DateRange.From, filter.DateRange.To))
                    && (filter.CustSeqNum == 0 || custSeqNum == filter.CustSeqNum)
                    && (string.IsNullOrWhiteSpace(filter.OrderNumber) || string.Equals(receipt.OrderNumber, filter.OrderNumber, StringComparison.OrdinalIgnoreCase))
                    && (string.IsNullOrWhiteSpace(filter.Type) || string.Equals(receipt.Type, filter.Type, StringComparison.OrdinalIgnoreCase))
                    && (includeFinanceCharges || receipt.Type != FinanceChargeHeader.RECEIPT_TYPE))
                {
                    rows.Add(new ReceiptFindDataRow { SeqNum = receipt.SeqNum, Date = receipt.Date, OrderNumber = receipt.OrderNumber, CustSeqNum = custSeqNum, CustomerName = LegacyOrder.CustomerName(custSeqNum), Store = store, Type = receipt.Type, Amount = receipt.Amount, Username = receipt.Username });
                }
            }
            return rows;
        }
    }
}
