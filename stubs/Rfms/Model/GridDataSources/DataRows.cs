// Stand-in for the RFMS library (Rfms.Model.GridDataSources): the rows of the accounting reports, computed from the
// stored payables (Rfms.Model.Common.Payable) and orders.
using Rfms.BusinessLogic.Accounting.AR;
using Rfms.BusinessLogic.Accounting.Payables;
using Rfms.Model.Common;
using Rfms.Model.Find;
using Rfms.Model.Types;
using Rfms.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.GridDataSources
{
    internal static class Rows
    {
        /// <summary>
        /// True when the date is set and within the range (a missing end leaves it open).
        /// </summary>
        public static bool InRange(Date date, Date start, Date end)
        {
            return date != null && !date.IsBlank && Date.InRange(date, start, end);
        }

        public static double Balance(Payable payable)
        {
            return Math.Round(payable.Amount - payable.AmountPaid, 2);
        }

        public static List<Payable> Paid(Date start, Date end)
        {
            return Payable.List().Where(p => p.AmountPaid > 0 && InRange(p.PaidDate, start, end)).ToList();
        }
    }

    /// <summary>
    /// A supplier's open balance over the payables dated in the range.
    /// </summary>
    public partial class PayablesBySupplierDataRow
    {
        public int SupplierNumber { get; set; }
        public string SupplierName { get; set; }
        public int InvoiceCount { get; set; }
        public double Amount { get; set; }
        public double Balance { get; set; }

        public static List<PayablesBySupplierDataRow> List(PayableReportsFind find)
        {
            return Payable.List()
                .Where(p => (find.SupplierNumber == 0 || p.SupplierNumber == find.SupplierNumber) && Rows.InRange(p.InvoiceDate, find.StartDate, find.EndDate) && Rows.Balance(p) != 0)
                .GroupBy(p => p.SupplierNumber)
                .Select(g => new PayablesBySupplierDataRow { SupplierNumber = g.Key, SupplierName = g.First().SupplierName, InvoiceCount = g.Count(), Amount = g.Sum(p => p.Amount), Balance = g.Sum(p => Rows.Balance(p)) })
                .OrderBy(r => r.SupplierNumber).ToList();
        }
    }

    /// <summary>
    /// An unpaid payable due in the range, earliest first.
    /// </summary>
    public partial class PayablesDueDataRow
    {
        public int SeqNum { get; set; }
        public int SupplierNumber { get; set; }
        public string SupplierName { get; set; }
        public string InvoiceNumber { get; set; }
        public Date DueDate { get; set; }
        public double Balance { get; set; }

        public static List<PayablesDueDataRow> List(PayableReportsFind find)
        {
            return Payable.List()
                .Where(p => (find.SupplierNumber == 0 || p.SupplierNumber == find.SupplierNumber) && Rows.InRange(p.DueDate, find.StartDate, find.EndDate) && Rows.Balance(p) > 0)
                .OrderBy(p => p.DueDate.Value)
                .Select(p => new PayablesDueDataRow { SeqNum = p.SeqNum, SupplierNumber = p.SupplierNumber, SupplierName = p.SupplierName, InvoiceNumber = p.InvoiceNumber, DueDate = p.DueDate, Balance = Rows.Balance(p) })
                .ToList();
        }
    }

    /// <summary>
    /// A payable flagged (held back) with a balance still open.
    /// </summary>
    public partial class PayablesFlaggedDataRow
    {
        public int SeqNum { get; set; }
        public int SupplierNumber { get; set; }
        public string InvoiceNumber { get; set; }
        public double Balance { get; set; }

        public static List<PayablesFlaggedDataRow> List()
        {
            return Payable.List().Where(p => p.Flagged && Rows.Balance(p) > 0)
                .Select(p => new PayablesFlaggedDataRow { SeqNum = p.SeqNum, SupplierNumber = p.SupplierNumber, InvoiceNumber = p.InvoiceNumber, Balance = Rows.Balance(p) })
                .ToList();
        }
    }

    /// <summary>
    /// What was paid in the range on one account code.
    /// </summary>
    public partial class PayablesPaidByAccountCodeDataRow
    {
        public string AccountCode { get; set; }
        public int PaymentCount { get; set; }
        public double AmountPaid { get; set; }

        public static List<PayablesPaidByAccountCodeDataRow> List(PayablesPaidByAccountCodeFind find)
        {
            return Rows.Paid(find.StartDate, find.EndDate)
                .Where(p => string.IsNullOrEmpty(find.AccountCode) || string.Equals(p.AccountCode, find.AccountCode, StringComparison.OrdinalIgnoreCase))
                .GroupBy(p => p.AccountCode ?? "")
                .Select(g => new PayablesPaidByAccountCodeDataRow { AccountCode = g.Key, PaymentCount = g.Count(), AmountPaid = g.Sum(p => p.AmountPaid) })
                .OrderBy(r => r.AccountCode).ToList();
        }

        public void WriteRecord(CSVOutputClass csv, PayablesPaidByAccountCodeDataRow row)
        {
            csv.Write(new string[] { "AccountCode", "PaymentCount", "AmountPaid" }, row.AccountCode, row.PaymentCount, row.AmountPaid);
        }
    }

    /// <summary>
    /// A payable paid in the range, by check or online.
    /// </summary>
    public partial class PayablesPaidByCheckNumberOrOnlineDataRow
    {
        public string CheckNumber { get; set; }
        public Date PaidDate { get; set; }
        public int SupplierNumber { get; set; }
        public string SupplierName { get; set; }
        public string InvoiceNumber { get; set; }
        public double AmountPaid { get; set; }

        public static List<PayablesPaidByCheckNumberOrOnlineDataRow> List(PayablesPaidByCheckNumberOrOnlineFind find, bool online)
        {
            return Rows.Paid(find.StartDate, find.EndDate)
                .Where(p => p.PaidOnline == online && (string.IsNullOrEmpty(find.CheckNumber) || p.CheckNumber == find.CheckNumber) && (find.SupplierNumber == 0 || p.SupplierNumber == find.SupplierNumber))
                .OrderBy(p => p.PaidDate.Value).ThenBy(p => p.CheckNumber)
                .Select(p => new PayablesPaidByCheckNumberOrOnlineDataRow { CheckNumber = p.CheckNumber, PaidDate = p.PaidDate, SupplierNumber = p.SupplierNumber, SupplierName = p.SupplierName, InvoiceNumber = p.InvoiceNumber, AmountPaid = p.AmountPaid })
                .ToList();
        }

        public void WriteRecord(CSVOutputClass csv, PayablesPaidByCheckNumberOrOnlineDataRow row)
        {
            csv.Write(new string[] { "CheckNumber", "PaidDate", "SupplierNumber", "SupplierName", "InvoiceNumber", "AmountPaid" }, row.CheckNumber, row.PaidDate, row.SupplierNumber, row.SupplierName, row.InvoiceNumber, row.AmountPaid);
        }
    }

    /// <summary>
    /// A customer's receivables (Receivables.Items): the totals (with tax) of its orders dated up to the day, less their
    /// payments.
    /// </summary>
    public partial class AccountsReceivableARTotalsQueryDataRow
    {
        public int CustSeqNum { get; set; }
        public string CustomerName { get; set; }
        public int OrderCount { get; set; }
        public double Invoiced { get; set; }
        public double Paid { get; set; }
        public double Balance { get; set; }

        public static List<AccountsReceivableARTotalsQueryDataRow> List(AccountsReceivableARTotalsQueryFind find)
        {
            return Receivables.Items(find.AsOfDate)
                .Where(i => find.CustSeqNum == 0 || i.CustSeqNum == find.CustSeqNum)
                .GroupBy(i => i.CustSeqNum)
                .Select(g => new AccountsReceivableARTotalsQueryDataRow
                {
                    CustSeqNum = g.Key,
                    CustomerName = g.First().CustomerName,
                    OrderCount = g.Count(),
                    Invoiced = g.Sum(i => i.Total),
                    Paid = g.Sum(i => i.Paid)
                })
                .Select(r => { r.Balance = Math.Round(r.Invoiced - r.Paid, 2); return r; })
                .OrderBy(r => r.CustSeqNum).ToList();
        }
    }
}
