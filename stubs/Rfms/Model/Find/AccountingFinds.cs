// Stand-in for the RFMS library (Rfms.Model.Find, .Types): the criteria of the accounting queries, the journal report
// that lists the entries they choose, and the first and last dates RFMS keeps. A missing date leaves that end of a
// range open; an empty store list is every store.
using Rfms.BusinessLogic.Accounting.Journal;
using Rfms.BusinessLogic.Accounting.Reports;
using Rfms.JsonModel.Find;
using Rfms.Model.Common;
using Rfms.Model.Types;
using Rfms.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.Find
{
    public enum PayableFindType
    {
        SupplierOrDueDate,
        Supplier,
        Flag
    }

    public enum PayableFlagType
    {
        All,
        Flagged,
        NotFlagged
    }

    /// <summary>
    /// Open payables of a supplier (number or name; blank: all), due in the range, of the stores, flagged or not.
    /// </summary>
    public partial class PayableFind
    {
        public string Supplier { get; set; }
        public ValueRange<Date> DueDate { get; set; } = new ValueRange<Date>();
        public List<int> Stores { get; set; }
        public PayableFindType PayableFindType { get; set; }
        public PayableFlagType FlagType { get; set; }
    }

    /// <summary>
    /// Finance charges of a customer (0: all) posted in the statement date range.
    /// </summary>
    public partial class FinanceChargeFind
    {
        public int CustSeqNum { get; set; }
        public ValueRange<Date> StatementDate { get; set; }
    }

    public enum MinimumAgeToIncludeType
    {
        All,
        Over30,
        Over60,
        Over90
    }

    /// <summary>
    /// Open receivables on a day (today when not given) of a customer (0: all) and stores: a customer is in when one of
    /// its orders is at least the minimum age. Orders not yet billed (job costed) and customers on hold are left out
    /// unless asked for; the stand-in keeps no retainage to show.
    /// </summary>
    public partial class ARStatementFind
    {
        public int CustSeqNum { get; set; }
        public Date AsOfDate { get; set; }
        public List<int> Stores { get; set; }
        public MinimumAgeToIncludeType MinimumAgeToInclude { get; set; }
        public bool IncludeInvoicesOnHold { get; set; }
        public bool IncludeNotJobCosted { get; set; }
        public bool ShowRetainage { get; set; }
        public bool DoingStatements { get; set; }
        public bool DoingAging { get; set; }
    }

    /// <summary>
    /// The orders and receipts of a customer (0: all) dated in the range.
    /// </summary>
    public partial class ARDetailFindParameters
    {
        public int CustSeqNum { get; set; }
        public ValueRange<Date> DateRange { get; set; }
    }

    /// <summary>
    /// One management company (a main account; 0: every main account with branches).
    /// </summary>
    public partial class ManagementCompanyCreditStatusReportFind
    {
        public int MainCustSeqNum { get; set; }
    }

    /// <summary>
    /// Receipts dated in the range, of a customer (0: all), an order and a payment type (blank: all).
    /// </summary>
    public partial class ReceiptFind
    {
        public ValueRange<Date> DateRange { get; set; }
        public int CustSeqNum { get; set; }
        public string OrderNumber { get; set; }
        public string Type { get; set; }
    }

    /// <summary>
    /// Orders of the stores dated up to the day (today when not given).
    /// </summary>
    public partial class BookedNotJobCostedFind
    {
        public BookedNotJobCostedFind()
        {
        }

        public BookedNotJobCostedFind(BookedNotJobCostedFindJsonModel json)
        {
            Utilities.Populate(json, this);
        }

        public Date AsOfDate { get; set; }
        public List<int> Stores { get; set; }
    }

    /// <summary>
    /// Entries of the stores and account codes (none: all) dated in the range, imported or not (null: both).
    /// </summary>
    public partial class JournalFind
    {
        public List<int> Stores { get; set; }
        public List<string> AccountCodes { get; set; }
        public ValueRange<Date> TransactionDate { get; set; }
        public bool? Imported { get; set; }
        public bool CombineStores { get; set; }
        public bool PrintBeginningBalances { get; set; }
    }

    public partial class JournalInformationFind
    {
        public List<JournalInformationDataRow> GeneratePreliminaryCloseReport(JournalClose journalClose, JournalFind find)
        {
            return JournalInformationDataRow.List(Filter(journalClose.PreliminaryJournals, find.Stores, find.AccountCodes, find.TransactionDate, find.Imported), find.CombineStores);
        }

        /// <summary>
        /// The closed entries chosen, after a beginning balance per account (and store) of the closed entries before the
        /// range when asked.
        /// </summary>
        public List<JournalInformationDataRow> GetJournalInformation(List<int> stores, List<string> accountCodes, ValueRange<Date> transactionDate, bool? imported, bool combineStores, bool printBeginningBalances)
        {
            List<JournalEntry> closed = JournalEntry.ListClosed();
            List<JournalInformationDataRow> rows = new List<JournalInformationDataRow>();
            if (printBeginningBalances)
            {
                Date from = (transactionDate == null) ? null : transactionDate.From;
                List<JournalEntry> before = Filter(closed, stores, accountCodes, null, imported).Where(e => from != null && e.TransactionDate < from).ToList();
                rows.AddRange(JournalInformationDataRow.BeginningBalances(before, combineStores));
            }
            rows.AddRange(JournalInformationDataRow.List(Filter(closed, stores, accountCodes, transactionDate, imported), combineStores));
            return rows;
        }

        internal static List<JournalEntry> Filter(List<JournalEntry> entries, List<int> stores, List<string> accountCodes, ValueRange<Date> range, bool? imported)
        {
            return entries.Where(e => (stores == null || stores.Count == 0 || stores.Contains(e.Store))
                && (accountCodes == null || accountCodes.Count == 0 || accountCodes.Contains(e.AccountCode))
                && (range == null || Date.InRange(e.TransactionDate, range.From, range.To))
                && (imported == null || e.Imported == imported.Value)).ToList();
        }
    }
}

namespace Rfms.Model.Types
{
    public partial class Date
    {
        /// <summary>
        /// The blank date, which leaves a range open at its start.
        /// </summary>
        public static Date MinRfmsDate
        {
            get
            {
                return new Date(BLANK);
            }
        }

        public static Date MaxRfmsDate
        {
            get
            {
                return new Date(DateTime.MaxValue);
            }
        }
    }
}
