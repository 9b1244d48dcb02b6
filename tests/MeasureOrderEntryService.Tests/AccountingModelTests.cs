/*
 * Runs the Accounting model methods through Api against one fixed fixture. Each Fact gets a fresh
 * copy, because xUnit builds a new instance per test and the constructor reopens the database. Ok
 * expects success and returns the JSON body. Fails expects an error and returns that body as text,
 * so tests can search it for message words. Several tests make a call fail and then check that
 * nothing changed. Others trace report numbers straight back to the fixture rows, so editing a row
 * in DB changes expected values in more than one test.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using Xunit;

namespace MeasureOrderEntryService.Tests
{
    public class AccountingModelTests
    {
        /// <summary>
        /// Newtonsoft's parser accepts these single-quoted strings. Payables 1 and 3 are open,
        /// while payable 2 is fully paid with a discount and tied to PO P1. GstCode X is inactive.
        /// Customer 2 is a branch of customer 1, and customer 3 is on hold. Quote Q000001 and
        /// unbilled order O000004 sit beside the billed orders, so the receivables and month-end
        /// expectations below depend on which of them each report counts.
        /// </summary>
        private const string DB = @"{ 'Account': [ { 'Code': '1000' }, { 'Code': '4000', 'AccountType': 'Income' }, { 'Code': '5000', 'AccountType': 'Expense' } ],
            'Payable': [ { 'SeqNum': 1, 'SupplierNumber': 7, 'SupplierName': 'Mohawk', 'InvoiceNumber': 'A1', 'InvoiceDate': '2026-01-05', 'DueDate': '2026-02-05', 'Amount': 100, 'AccountCode': '5000', 'DiscountPercent': 2, 'PayableDetails': [ { 'Act': '5000', 'Sub': '01', 'Amount': 100 } ] },
                { 'SeqNum': 2, 'SupplierNumber': 9, 'InvoiceNumber': 'B1', 'InvoiceDate': '2026-01-10', 'Amount': 50, 'AmountPaid': 50, 'DiscountTaken': 1, 'PaidDate': '2026-01-15', 'PONumber': 'P1' },
                { 'SeqNum': 3, 'SupplierNumber': 9, 'InvoiceNumber': 'B2', 'InvoiceDate': '2026-01-20', 'DueDate': '2026-02-20', 'Amount': 80, 'AccountCode': '5000' } ],
            'Inventory': [ { 'PONumber': 'P1', 'Quantity': 10, 'UnitCost': 4 } ],
            'GstCode': [ { 'Code': 'G' }, { 'Code': 'X', 'Inactive': true } ],
            'CheckingAccount': [ { 'SeqNum': 1, 'AccountNumber': 'CHK1', 'NextCheckNumber': 100 } ],
            'Check': [ { 'CheckingAccount': 'CHK1', 'CheckNumber': 100 } ],
            'Customer': [ { 'SeqNum': 1, 'ARAccountCode': 'AR1' }, { 'SeqNum': 2, 'MainCustSeqNum': 1 }, { 'SeqNum': 3, 'OnHold': true } ],
            'Order': [ { 'OrderNumber': 'O000001', 'OrderType': 'ORDER', 'CustSeqNum': 1, 'OrderDate': '2025-02-14', 'Billed': true, 'Lines': [ { 'Quantity': 1, 'UnitPrice': 100 } ] },
                { 'OrderNumber': 'O000002', 'OrderType': 'ORDER', 'CustSeqNum': 2, 'OrderDate': '2025-03-21', 'Billed': true, 'Lines': [ { 'Quantity': 1, 'UnitPrice': 50 } ] },
                { 'OrderNumber': 'O000003', 'OrderType': 'ORDER', 'CustSeqNum': 3, 'OrderDate': '2024-12-21', 'Billed': true, 'Lines': [ { 'Quantity': 1, 'UnitPrice': 20 } ] },
                { 'OrderNumber': 'O000004', 'OrderType': 'ORDER', 'CustSeqNum': 1, 'OrderDate': '2025-03-26', 'Lines': [ { 'Quantity': 1, 'UnitPrice': 50, 'UnitCost': 30 }, { 'Quantity': 1, 'UnitPrice': -10 } ] },
                { 'OrderNumber': 'Q000001', 'OrderType': 'QUOTE', 'CustSeqNum': 1, 'OrderDate': '2025-03-01', 'Lines': [ { 'Quantity': 1, 'UnitPrice': 999 } ] } ],
            'Payment': [ { 'OrderNumber': 'O000001', 'Amount': 30, 'Date': '2025-02-20' }, { 'OrderNumber': 'O000004', 'Amount': 10, 'Date': '2025-03-27', 'Type': 'Cash' } ] }";

        /// <summary>
        /// The as-of date for the finance-charge, receivables, receipt and month-end tests. The
        /// February and December orders are more than 30 days old on it; O000004, dated 2025-03-26,
        /// is not.
        /// </summary>
        private const string D = "2025-03-31";

        /// <summary>
        /// Names fixture checking account 1 (CHK1), whose next check number, 100, is already in the
        /// Check table.
        /// </summary>
        private static readonly object RUN = new { CheckingAccount = new { SeqNum = 1, AccountNumber = "CHK1" } };

        /// <summary>
        /// Runs before every Fact, so no test sees another's saves, flags, locks or postings.
        /// </summary>
        public AccountingModelTests()
        {
            Api.Database(DB);
        }

        /// <summary>
        /// Passing legacy false makes Api.Call use ModelMessageHandler rather than MessageHandler.
        /// Every method name here gets the "Accounting." prefix.
        /// </summary>
        private static JToken Ok(string method, object parameters = null)
        {
            return Api.Ok("Accounting." + method, parameters, false);
        }

        /// <summary>
        /// The method name becomes the assertion message. The whole error reply is returned as text
        /// for Assert.Contains.
        /// </summary>
        private static string Fails(string method, object parameters)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = Api.Call("Accounting." + method, parameters, false);
            Assert.True(response.IsError, method);
            return Api.Json(response).ToString();
        }

        /// <summary>
        /// With no entries (as at the end of the journal test) this still sends a batch for the
        /// day, with an empty entry list.
        /// </summary>
        private static object Batch(string day, params object[] entries)
        {
            return new { JournalBatchEntries = entries, PostDate = day, OperatorId = "AB" };
        }

        /// <summary>
        /// For an array, only fields[0] is read from each row; for a single object, every named
        /// field is read in order. For example, Values(checks, "Amount") gives 98 and 80, and
        /// Values(payable, "AmountPaid", "DiscountTaken") gives 100 and 2.
        /// </summary>
        private static double[] Values(JToken rows, params string[] fields)
        {
            return (rows is JArray) ? rows.Select(r => (double)r[fields[0]]).ToArray() : fields.Select(f => (double)rows[f]).ToArray();
        }

        [Fact]
        public void PayableSavesOnceAndIsFoundByNumberSupplierInvoiceAndQuery()
        {
            // Supplier 9 already has invoices B1 and B2, so B3 is new and the save returns its
            // SeqNum.
            int seqNum = (int)Ok("PayableSaveRecord", new { ModelData = new { SupplierNumber = 9, InvoiceNumber = "B3", DueDate = "2026-02-10", Amount = 20 } })["SeqNum"];
            // The test expects a second save for supplier 9 with invoice "b3" to fail.
            Fails("PayableSaveRecord", new { ModelData = new { SupplierNumber = 9, InvoiceNumber = "b3" } });

            // 98 is payable 1's Amount of 100 less its DiscountPercent of 2.
            Assert.Equal(98, (double)Ok("PayableGetRecord", new { SeqNum = 1 })["Value"]["ProjectedCheckAmount"]);
            // The supplier is passed as the string "9", not the number.
            Assert.Equal(seqNum, (int)Ok("PayableGetRecordBySupplierInvoiceNumber", new { Payable_Supplier = "9", InvoiceNumber = "B3" })["Value"]["SeqNum"]);
            // Both are due by 2026-02-28, and B3 (due 02-10) is expected before B2 (due 02-20).
            // Paid B1 has no DueDate and is not expected.
            Assert.Equal(new[] { "B3", "B2" }, Ok("PayableQuery", new { Find = new { Supplier = "9", DueDate = new { To = "2026-02-28" } } }).Select(r => (string)r["InvoiceNumber"]));
        }

        [Fact]
        public void PayableChangesNeedTheLockItWasLoadedWith()
        {
            // Loading for display hands back lockInfo, which the changes below must pass back.
            JToken lockInfo = Ok("PayableGetRecord", new { SeqNum = 1, LoadForDisplay = true })["lockInfo"];
            // The same apply without LockInfo is expected to fail.
            Fails("PayableApplyToOrder", new { PayableSeqNum = 1, OrderSeqNum = 1 });
            Assert.Equal(1, (int)Ok("PayableApplyToOrder", new { PayableSeqNum = 1, OrderSeqNum = 1, LockInfo = lockInfo })["OrderAppliedTo"]);
            Ok("PayableRemoveFromOrder", new { PayableSeqNum = 1, LockInfo = lockInfo });

            // Splitting a fee of 30 off 100 leaves 70 on payable 1. The new payable takes the
            // invoice number A1 with a "-1" suffix.
            JToken split = Ok("PayableSplitRecord", new { PayableSeqNum = 1, SplitFee = 30, NewInvoiceDate = "2026-02-01", LockInfo = lockInfo });
            Assert.Equal("70 A1-1", split["Payable"]["Amount"] + " " + split["Split"]["InvoiceNumber"]);
            // A fee of 70 on what is now a 70 payable is expected to fail.
            Fails("PayableSplitRecord", new { PayableSeqNum = 1, SplitFee = 70, LockInfo = lockInfo });

            // Void takes the lock under the key LockEntry, not LockInfo. Afterwards record 1 can
            // no longer be fetched.
            Ok("PayableVoidRecord", new { SeqNum = 1, LockEntry = lockInfo });
            Fails("PayableGetRecord", new { SeqNum = 1 });
        }

        [Fact]
        public void PayingOnlineAndFlaggingLeaveNothingChangedWhenOnePayableFails()
        {
            // Payable 99 does not exist. The next line checks that payable 1, which was listed
            // first, was not marked paid either.
            Fails("PayableMarkPaidOnline", new { Parameters = RUN, PayableSeqNums = new[] { 1, 99 } });
            Assert.Equal(0, (double)Ok("PayableGetRecord", new { SeqNum = 1 })["Value"]["AmountPaid"]);
            // Paying payable 1 alone records AmountPaid 100 and DiscountTaken 2, the 2 percent of
            // 100.
            Assert.Equal(new[] { 100.0, 2 }, Values(Ok("PayableMarkPaidOnline", new { Parameters = RUN, PayableSeqNums = new[] { 1 } }).Single(), "AmountPaid", "DiscountTaken"));
            // The request has no Parameters, and the expected error names the missing
            // check-writing parameters. An empty Parameters object fails as well.
            Assert.Contains("Check writing parameters not provided", Fails("PayableMarkPaidOnline", new { PayableSeqNums = new[] { 3 } }));
            Fails("PayableMarkPaidOnline", new { Parameters = new { }, PayableSeqNums = new[] { 3 } });

            // Flags payable 3.
            Ok("PayableFlag", new { ModelData = new[] { new { SeqNum = 3, Tagged = true } } });
            // This call fails because of payable 99. The query then finds payable 3 still flagged,
            // so its unflag in the same call was not kept.
            Fails("PayableFlag", new { ModelData = new[] { new { SeqNum = 3, Tagged = false }, new { SeqNum = 99, Tagged = true } } });
            Assert.Equal(3, (int)Ok("PayableQuery", new { Find = new { PayableFindType = "Flag", FlagType = "Flagged" } }).Single()["SeqNum"]);
        }

        [Fact]
        public void PayableStockLinesDiscountsAndGstCodes()
        {
            // B1 carries PONumber P1, whose inventory row is 10 at 4 each, giving 40.
            Assert.Equal(40, (double)Ok("PayableGetInventory", new { Payable_Supplier = "9", InvoiceNumber = "B1" })["TotalCost"]);
            // Vendor is matched by supplier 7's name. Its only detail row has Sub "01".
            Assert.Equal("01", (string)Ok("PayableGetLastAPDetailForSupplier", new { Vendor = "Mohawk" }).Single()["Sub"]);
            // Supplier 9 has no name and no PayableDetails in the fixture, and this lookup is
            // expected to fail.
            Fails("PayableGetLastAPDetailForSupplier", new { Vendor = "9" });
            // Only payable 2 was paid in January 2026, with DiscountTaken 1.
            Assert.Equal(1, (double)Ok("PayableDiscountTakenList", new { DateRange = new { From = "2026-01-01", To = "2026-01-31" } }).Single()["DiscountTaken"]);
            // A range whose From is after its To is expected to fail.
            Fails("PayableDiscountTakenList", new { DateRange = new { From = "2026-02-01", To = "2026-01-01" } });
            // Only the active code G is listed. X is marked Inactive.
            Assert.Equal("G", (string)Ok("GstCodeList").Single()["Code"]);
        }

        [Fact]
        public void RecurringPayableMakesPayablesUntilItsCountIsUsed()
        {
            // MaximumRecurrence is sent as a string, and NumberRemaining comes back as the string
            // "1".
            int seqNum = (int)Ok("RecurringPayableSaveRecord", new { Payable = new { SupplierNumber = 7, InvoiceNumber = "RENT", InvoiceDate = "2026-01-01", DueDate = "2026-01-11", MaximumRecurrence = "1" } })["SeqNum"];
            Assert.Equal("1", (string)Ok("RecurringPayableGetRecord", new { SeqNum = seqNum })["NumberRemaining"]);
            // The lower-case filter "rent" is expected to match invoice RENT.
            Assert.Single(Ok("RecurringPayableQueryRecords", new { Filter = "rent" }));

            // For 2026-02-01 the new invoice number gets the suffix -20260201. The due date keeps
            // the 10-day gap from 01-01 to 01-11, giving 02-11.
            JToken made = Ok("RecurringPayableCreatePayable", new { DbKeyList = new[] { seqNum }, DateRange = "2026-02-01" }).Single();
            Assert.Equal(new[] { "RENT-20260201", "2026-02-11" }, new[] { (string)made["InvoiceNumber"], (string)made["DueDate"] });
            // With its one recurrence used, another create for the same record is expected to
            // fail.
            Fails("RecurringPayableCreatePayable", new { DbKeyList = new[] { seqNum } });

            Ok("RecurringPayableDeleteRecord", new { SeqNum = seqNum });
            Assert.Empty(Ok("RecurringPayableListRecords"));
        }

        [Fact]
        public void CheckRunWritesOneCheckPerSupplierAndNumbersThemOnce()
        {
            // The saved record comes back whole and is passed unchanged as the parameters of the
            // get.
            JToken account = Ok("CheckingAccountSaveRecord", new { CheckingAccount = new { AccountNumber = "CHK2", NextCheckNumber = 500 } });
            Assert.Equal("CHK2", (string)Ok("CheckingAccountGetRecord", account)["AccountNumber"]);
            // To is today plus Int days, so this expectation follows the run date.
            Assert.Equal(DateTime.Today.AddDays(7).ToString("yyyy-MM-dd"), (string)Ok("CheckingGetCheckDateRangeForCheckRun", new { CheckingAccount = account, Int = 7 })["To"]);

            Ok("PayableFlag", new { ModelData = new[] { new { SeqNum = 1, Tagged = true }, new { SeqNum = 3, Tagged = true } } });
            // One check per supplier. Supplier 7 gets payable 1 at 98 after its discount, and
            // supplier 9 gets payable 3 at 80.
            JToken checks = Ok("CheckingCreateChecksFromPayableFlagList", new { CheckWritingParameters = RUN });
            Assert.Equal(new[] { 98.0, 80 }, Values(checks, "Amount"));
            // CHK1 would start at 100, which the fixture's Check table already holds.
            Assert.Contains("already used", Fails("CheckingPopulateCheckNumbers", new { CheckWritingParameters = RUN, CheckList = checks }));
            // Another user holds the CheckTable lock on CheckCHK2, so numbering CHK2 fails until
            // the same user releases it.
            JToken registerLock = Api.Ok("Utilities.Lock", new { lock_type = "CheckTable", lock_param1 = "CheckCHK2", usr = "other" }, false)["LockEntry"];
            Assert.Contains("already locked", Fails("CheckingPopulateCheckNumbers", new { CheckWritingParameters = new { CheckingAccount = account }, CheckList = checks }));
            Api.Ok("Utilities.UnLock", new { lock_entry = registerLock, usr = "other" }, false);

            // Numbers run up from CHK2's NextCheckNumber 500, one per check.
            Assert.Equal(new[] { 500, 501 }, Ok("CheckingPopulateCheckNumbers", new { CheckWritingParameters = new { CheckingAccount = account }, CheckList = checks })["Checks"].Select(c => (int)c["CheckNumber"]));
        }

        [Fact]
        public void JournalBatchesPostWhenBalancedAndCloseWithTheirReports()
        {
            // Three days before the first of the current month always falls in the previous month,
            // for example the 28th when that month has 31 days.
            string day = new DateTime(DateTime.Today.Year, DateTime.Today.Month, 1).AddDays(-3).ToString("yyyy-MM-dd");
            // A lone debit of 10 has no matching credit.
            Assert.Contains("out of balance", Fails("GeneralLedgerJournalBatchEntries", Batch(day, new { AccountCode = "1000", Debit = 10 })));
            // Cash 1000 is debited 300 against income 4000. The next batch debits expense 5000 100
            // against 1000, so 1000 nets 200.
            Ok("GeneralLedgerJournalBatchEntries", Batch(day, new { AccountCode = "1000", Debit = 300 }, new { AccountCode = "4000", Credit = 300 }));
            Ok("GeneralLedgerJournalBatchEntries", Batch(day, new { AccountCode = "5000", Debit = 100 }, new { AccountCode = "1000", Credit = 100 }));

            JToken session = Ok("GeneralLedgerJournalClose")["JournalSession"];
            // A second close is expected to fail while the first session is open. Force-abort is
            // keyed by the session's CloseDate.
            Fails("GeneralLedgerJournalClose", null);
            Ok("GeneralLedgerJournalForceAbortClose", new { Date = session["CloseDate"] });
            // The aborted session can no longer be saved.
            Fails("GeneralLedgerJournalCloseSave", new { Session = session });
            // The assignment inside the initializer also replaces session, so the CSV and
            // close-report calls below use the new session too.
            object close = new { Session = session = Ok("GeneralLedgerJournalClose")["JournalSession"] };

            // Both sides are 200. Account 1000 holds 300 - 100, and income 300 less expense 100 is
            // also 200.
            Assert.Equal(new[] { 200.0, 200 }, Values(Ok("GeneralLedgerJournalClosePrintPreliminaryBalanceSheet", close), "Balance"));
            // Credits are negative: 1000 ends at 200, 4000 at -300 and 5000 at 100.
            Assert.Equal(new[] { 200.0, -300, 100 }, Values(Ok("GeneralLedgerJournalClosePrintPreliminaryTrialBalance", close), "EndingBalance"));
            // Income 300, expense 100, net 200.
            Assert.Equal(new[] { 300.0, 100, 200 }, Values(Ok("GeneralLedgerJournalClosePrintPreliminaryStatementofIncome", close), "Period"));
            // With FormatCSV only the reply's MethodName is checked.
            Assert.Equal("Accounting_GeneralLedgerJournalClosePrintPreliminaryStatementofIncome", Api.Call("Accounting.GeneralLedgerJournalClosePrintPreliminaryStatementofIncome", new { Session = session, FormatCSV = true }, false).MethodName);
            // Account 1000 has two rows in the session, the 300 debit and the 100 credit.
            Assert.Equal(2, Ok("GeneralLedgerJournalPreliminaryCloseReport", new { Session = session, JournalFind = new { AccountCodes = new[] { "1000" } } }).Count());

            Ok("GeneralLedgerJournalCloseSave", close);
            // Once saved, the close is expected to refuse an abort.
            Fails("GeneralLedgerJournalCloseAbort", close);
            // The closed report lists 1000's rows for the day: a debit of 300, then the credit row
            // with a debit of 0.
            Assert.Equal(new[] { 300.0, 0 }, Values(Ok("GeneralLedgerPrintClosedJournalReport", new { JournalFind = new { AccountCodes = new[] { "1000" }, TransactionDate = new { From = day, To = day } } }), "Debit"));
            // Any batch dated in the now-closed period is refused.
            Assert.Contains("closed G/L period", Fails("GeneralLedgerJournalBatchEntries", Batch(day)));
        }

        [Fact]
        public void FinanceChargesPostOnceOnPastDueBalancesAndUnpost()
        {
            // AR1 is customer 1's receivable account. O000001's 100 less its 30 payment leaves 70
            // past due on D, and 1.5 percent of 70 is 1.05.
            Assert.Equal(1.05, (double)Ok("FinanceChargesPost", new { FinanceChargeDate = D, RateInPercent = 1.5, AccountCodes = new[] { "AR1" } }).Single()["Amount"]);
            // A second post for the same date is expected to fail.
            Fails("FinanceChargesPost", new { FinanceChargeDate = D, RateInPercent = 1.5 });
            // The charge appears as a receipt of -1.05, and the Over30 balance grows from 70 to
            // 71.05.
            Assert.Equal(-1.05, (double)Ok("FinanceChargesQuery", new { FinanceChargeFind = new { CustSeqNum = 1 } }).Single()["Receipt"]["Amount"]);
            Assert.Equal(71.05, (double)Ok("ReceivablesView", new { Data = new { AsOfDate = D, Button = "Over30" } }).Single()["Balance"]);

            Ok("FinanceChargesUnPost", new { Date = D });
            // Once unposted, the same date cannot be unposted again.
            Fails("FinanceChargesUnPost", new { Date = D });
        }

        [Fact]
        public void ReceivablesStatementsAgingDetailAndManagementCompanies()
        {
            // Customers 1 and 2 get statements. Customer 3, on hold, is not expected.
            Assert.Equal(new[] { 1, 2 }, Ok("AccountsReceivableStatementsQuery", new { Filter = new { AsOfDate = D } }).Select(s => (int)s["CustSeqNum"]));
            JToken aging = Ok("AccountsReceivableAging", new { Filter = new { AsOfDate = D, IncludeInvoicesOnHold = true, IncludeNotJobCosted = true }, AsCSV = true });
            Assert.Equal(4, aging["Lines"].Count());
            // 100, 30 and 70 match O000001's total, payment and remaining balance.
            Assert.EndsWith(",100,30,70,0,0", (string)aging["Lines"][1]);

            // Customer 1's running balance: O000001 gives 100, the 30 payment brings it to 70,
            // O000004 adds 50 - 10 for 110, and its 10 payment leaves 100. The quote does not
            // appear.
            Assert.Equal(new[] { 100.0, 70, 110, 100 }, Values(Ok("AccountsReceivableDetailReport", new { Filter = new { CustSeqNum = 1 } }), "Balance"));
            // Customer 1 has one branch, customer 2. Its balance of 100 plus the branch's 50 is
            // 150.
            Assert.Equal(new[] { 1.0, 1, 150 }, Values(Ok("ManagementCompanyCreditStatusReport", new { JsonModel = new { } }).Single(), "MainCustSeqNum", "BranchCount", "Balance"));
        }

        [Fact]
        public void ReceiptsQueryRecapAndReceiptTypes()
        {
            // Customer 1's two payments, 30 and 10.
            Assert.Equal(new[] { 30.0, 10 }, Values(Ok("ReceivablesReceiptQuery", new { ReceiptFilter = new { CustSeqNum = 1 } }), "Amount"));
            // From 2025-03-01 only O000004's 10 payment remains, and its Type is Cash.
            Assert.Equal("Cash", (string)Ok("ReceiptRecapReport", new { ReceiptFilter = new { DateRange = new { From = "2025-03-01" } }, ShowPaymentDetails = true })["Totals"].Single()["Type"]);

            int id = (int)Ok("ReceiptConfigSaveRecord", new { JsonModel = new { Description = "Visa", StoreCode = 1 } })["SeqNum"];
            Assert.Equal("Visa", (string)Ok("ReceiptConfigGetRecord", new { ID = id })["Description"]);
            // The receipt type was saved for store 1, so store 2 lists none.
            Assert.Empty(Ok("ReceiptConfigListRecords", new { StoreCode = 2 }));
            Ok("ReceiptConfigDeleteRecord", new { ID = id });
            Fails("ReceiptConfigGetRecord", new { ID = id });
        }

        [Fact]
        public void MonthEndReportsOnTheDay()
        {
            object day = new { JobDateRange = D };
            // The 10 paid on unbilled O000004 counts as a deposit.
            Assert.Equal(10, (double)Ok("MonthEndCustomerDeposits", day).Single()["Deposits"]);
            // O000004's total is 50 - 10 = 40, its cost is 30 and its deposit is 10.
            Assert.Equal(new[] { 40.0, 30, 10 }, Values(Ok("MonthEndBookedNotJobCosted", new { JsonFilter = new { AsOfDate = D } }).Single(), "Total", "Cost", "Deposits"));
            // 40 less the 10 deposit leaves 30 open. The -10 line shows as a discount of 10.
            Assert.Equal(30, (double)Ok("MonthEndOpenOrders", day).Single()["Balance"]);
            Assert.Equal(10, (double)Ok("MonthEndCustomerDiscount", day).Single()["Discount"]);

            day = new { JobDateRange = "2026-02-28" };
            // On 2026-02-28 payables 1 (100) and 3 (80) are unpaid. Both use code 5000, giving
            // 180; by supplier they are 100 and 80.
            Assert.Equal(180, (double)Ok("MonthEndAccountsPayableByAccountCode", day).Single()["Balance"]);
            Assert.Equal(new[] { 100.0, 80 }, Values(Ok("MonthEndAccountsPayableBySupplier", day), "Balance"));
        }
    }
}
