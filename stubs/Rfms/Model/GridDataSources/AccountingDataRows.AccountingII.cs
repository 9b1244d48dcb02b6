// Stand-in for the RFMS library (Rfms.Model.GridDataSources): the journal query's rows (every journal entry the find
// chooses) and the month-end accounts receivable, aged from the stored orders and receipts (see Receivables).
using Rfms.BusinessLogic.Accounting.AR;
using Rfms.Model.Common;
using Rfms.Model.Find;
using Rfms.Model.Types;
using Rfms.Resolvers;
using Rfms.Utility;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.GridDataSources
{
    public partial class JournalDataRow
    {
        public int SeqNum { get; set; }
        public Date TransactionDate { get; set; }
        public string AccountCode { get; set; }
        public string AccountDescription { get; set; }
        public string SubAccount { get; set; }
        public int Store { get; set; }
        public double Debit { get; set; }
        public double Credit { get; set; }
        public string Description { get; set; }
        public int BatchNumber { get; set; }
        public bool Imported { get; set; }
        public string OperatorId { get; set; }

        /// <summary>
        /// The entries (open and closed) of the find's stores, account codes, dates and import, by date.
        /// </summary>
        public static List<JournalDataRow> List(JournalFind find)
        {
            Dictionary<string, string> descriptions = AccountCodeResolver.GetAccountCodesDct(null);
            return JournalInformationFind.Filter(JournalEntry.List(), find.Stores, find.AccountCodes, find.TransactionDate, find.Imported)
                .OrderBy(e => e.TransactionDate).ThenBy(e => e.SeqNum)
                .Select(e =>
                {
                    string description;
                    descriptions.TryGetValue(e.AccountCode ?? "", out description);
                    return new JournalDataRow { SeqNum = e.SeqNum, TransactionDate = e.TransactionDate, AccountCode = e.AccountCode, AccountDescription = description, SubAccount = e.SubAccount, Store = e.Store, Debit = e.Debit, Credit = e.Credit, Description = e.Description, BatchNumber = e.BatchNumber, Imported = e.Imported, OperatorId = e.OperatorId };
                }).ToList();
        }
    }

    /// <summary>
    /// An order's balance on the ending date, aged in periods of IntoDays.
    /// </summary>
    public partial class MonthEndAccountsReceivableDataRow : StatementDataRow
    {
        public int Store { get; set; }

        /// <summary>
        /// The orders owing on the ending date (today when not given) of the customers (accounts; none: all), aged from
        /// the order date (agingDateOptions 1: from the end of its month) in periods of intoDays (30), at least
        /// fromDays (0) and at most maxDays old; only the billed orders when validInvoicesOnly; with the customers'
        /// names when addCustomer.
        /// </summary>
        public static List<MonthEndAccountsReceivableDataRow> List(Date endingDate, List<int> accounts, int? agingDateOptions, int? intoDays, int? fromDays, int? maxDays, bool validInvoicesOnly, bool addCustomer)
        {
            int period = Math.Max(intoDays ?? 30, 1);
            Date day = (endingDate == null || endingDate.IsBlank) ? Date.Now : endingDate;
            List<MonthEndAccountsReceivableDataRow> rows = new List<MonthEndAccountsReceivableDataRow>();
            foreach (ArItem item in Receivables.Items(day).Where(i => i.Balance != 0 && (!validInvoicesOnly || i.Order.Billed) && (accounts.Count == 0 || accounts.Contains(i.CustSeqNum))))
            {
                Date from = (agingDateOptions == 1) ? Date.LastDayOfMonth(item.OrderDate) : item.OrderDate;
                int days = (int)(day.Value - from.Value).TotalDays;
                if (days < (fromDays ?? 0) || (maxDays != null && days > maxDays.Value))
                {
                    continue;
                }
                MonthEndAccountsReceivableDataRow row = new MonthEndAccountsReceivableDataRow();
                Utilities.Populate(item, row);
                row.CustomerName = addCustomer ? item.CustomerName : null;
                row.Age(days, period);
                rows.Add(row);
            }
            return rows;
        }
    }
}
