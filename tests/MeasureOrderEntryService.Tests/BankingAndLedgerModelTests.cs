/*
 * Runs the banking, ledger, month-end and direct-deposit model methods through Api. The
 * constructor builds a fresh database from DB, then sets the ledger dates and visible checking
 * accounts in DbLogon's AccountingSettings. With those dates December 2025 is closed for the
 * journal and later months are open. Many methods read parameters under long prefixed keys, which
 * P builds. Ok and Fails send names containing a dot, such as Utilities.Lock and DirectDeposit
 * methods, unchanged, and prefix every other name with "Accounting.". The month-end test opens a
 * second database of its own.
 */
using Newtonsoft.Json.Linq;
using Rfms.Database;
using Rfms.Model.Types;
using System.Linq;
using Xunit;

namespace MeasureOrderEntryService.Tests
{
    public class BankingAndLedgerModelTests
    {
        /// <summary>
        /// SAV has no SeqNum, and OLD (SeqNum 3) has no AccountCode and is left out of the visible
        /// list. The two finance-charge headers share one statement date. The journal holds one
        /// balanced 500 entry in December 2025.
        /// </summary>
        private const string DB = @"{ 'Account': [ { 'Code': '1000' }, { 'Code': '1010' },
                { 'Code': '4000', 'Description': 'Sales', 'AccountType': 'Income' }, { 'Code': '5000', 'AccountType': 'Expense' } ],
            'CheckingAccount': [ { 'SeqNum': 1, 'AccountNumber': 'CHK1', 'AccountCode': '1000', 'NextCheckNumber': 100 }, { 'AccountNumber': 'SAV', 'AccountCode': '1010' }, { 'SeqNum': 3, 'AccountNumber': 'OLD' } ],
            'Supplier': [ { 'SeqNum': 7, 'Address1': '1 Mill Rd' } ],
            'Payable': [ { 'SeqNum': 1, 'SupplierNumber': 7, 'InvoiceNumber': 'A1', 'Amount': 100, 'AccountCode': '5000' } ],
            'FinanceChargeHeader': [ { 'StatementDate': '2026-01-31' }, { 'StatementDate': '2026-01-31' } ],
            'Journal': [ { 'TransactionDate': '2025-12-10', 'AccountCode': '1000', 'Debit': 500 }, { 'TransactionDate': '2025-12-10', 'AccountCode': '4000', 'Credit': 500 } ] }";

        /// <summary>
        /// Parameter keys the handlers read. CODE, ACCOUNT and ROW name an account code, a checking
        /// account and a register row. GL is used for every ledger setup save, and RUN for the
        /// check-run parameters.
        /// </summary>
        private const string CODE = "Accounting_AccountCode", ACCOUNT = "Accounting_CheckingMissingCheckNumbers_CheckingAccount", GL = "GeneralLedgerConfigurationComposite", ROW = "Accounting_CheckingDataRow", RUN = "Accounting_CheckingCheckRunPostData_CheckWritingParameters";
        /// <summary>
        /// A checking account named only by its AccountNumber.
        /// </summary>
        private static readonly object CHK1 = new { AccountNumber = "CHK1" };

        /// <summary>
        /// Takes names and values in turn, so P(CODE, "6000") gives {"Accounting_AccountCode":
        /// "6000"}. The count must be even, because a trailing name would read past the array and
        /// throw.
        /// </summary>
        private static JObject P(params object[] pairs)
        {
            JObject parameters = new JObject();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                parameters[(string)pairs[i]] = JToken.FromObject(pairs[i + 1]);
            }
            return parameters;
        }

        /// <summary>
        /// For example "Utilities.Lock" is sent as given, while "JournalImport" becomes
        /// "Accounting.JournalImport". Both go through ModelMessageHandler.
        /// </summary>
        private static JToken Ok(string method, object parameters = null)
        {
            return Api.Ok((method.Contains(".") ? "" : "Accounting.") + method, parameters, false);
        }

        private static string Fails(string method, object parameters = null)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = Api.Call((method.Contains(".") ? "" : "Accounting.") + method, parameters, false);
            Assert.True(response.IsError, method);
            return Api.Json(response).ToString();
        }

        /// <summary>
        /// The settings are changed after Api.Database has called DbLogon.Initialize, on the
        /// SystemConfiguration that DbLogon then exposes.
        /// </summary>
        public BankingAndLedgerModelTests()
        {
            Api.Database(DB);
            AccountingSettings settings = DbLogon.SystemConfiguration.AccountingSettings;
            // GL date 2025-11-30 and journal date 2025-12-31. The tests expect journal rows dated
            // in December 2025 to be refused as closed, and January 2026 to be open.
            settings.GeneralLedgerDate = new Date("2025-11-30");
            settings.JournalDate = new Date("2025-12-31");
            // Only CHK1 and SAV are visible, so the fixture's CheckingAccountList has 2 entries,
            // without OLD.
            settings.CheckingAccountsVisable = new System.Collections.Generic.List<string> { "CHK1", "SAV" };
        }

        [Fact]
        public void AccountCodesKeepTheirSubAccountsAndAreKeptWhileInUse()
        {
            // The first save has a sub-account. The second is inactive. 6200 has no description
            // and is expected to fail.
            Ok("AccountCodeSaveRecord", P(CODE, new { Code = "6000", Description = "Fees", SubAccounts = new[] { new { Sub = "01", Description = "Bank" } } }));
            Ok("AccountCodeSaveRecord", P(CODE, new { Code = "6100", Description = "Old", Inactive = true }));
            Fails("AccountCodeSaveRecord", P(CODE, new { Code = "6200" }));
            Ok("AccountCodeGetRecord", P(CODE, "6000"));
            // Six codes now exist, and 5 are expected. 6100 is the only inactive one.
            Assert.Equal(5, Ok("AccountCodeList").Count());
            // The list starts with a blank sub before "01". 4000, which has no subs, gives only
            // that blank entry.
            Assert.Equal(new[] { "", "01" }, Ok("AccountCodeGetSubAccountCodes", P(CODE, "6000")).Select(s => (string)s["Sub"]));
            Assert.Single(Ok("AccountCodeGetSubAccountCodes", P(CODE, "4000")));

            // 4000 is used by the fixture journal and is expected to stay. Unused 6000 can be
            // deleted, as can checking account 3 by its GridId.
            Fails("AccountCodeDeleteRecord", P(CODE, "4000"));
            Ok("AccountCodeDeleteRecord", P(CODE, "6000"));
            Ok("CheckingAccountDeleteRecord", new { GridId = 3 });
        }

        [Fact]
        public void SavedCheckingAccountsAreListedAndCheckedUntilDeleted()
        {
            // The checks below are posted without a date, and the wide range is meant to catch
            // them whatever the run date.
            object range = new { From = "2026-01-01", To = "2099-01-01" };
            Ok("CheckingAccountSaveRecord", new { CheckingAccount = new { AccountNumber = "CHK-1", AccountCode = "1000" } });
            int seqNum = (int)Ok("CheckingAccountSaveRecord", new { CheckingAccount = new { AccountNumber = "CHK-2" } })["SeqNum"];
            // The fixture lists 2 visible accounts, and the two new ones make 4.
            Assert.Equal(4, Ok("CheckingAccountList").Count());
            Ok("BankingPostSingleCheck", new { PostCheckParameters = new { CheckingAccount = new { AccountNumber = "CHK-1" }, CheckNumber = 1, Amount = 5, AccountCode = "5000" } });
            Ok("BankingPostSingleCheck", new { PostCheckParameters = new { CheckingAccount = new { AccountNumber = "CHK-1" }, CheckNumber = 3, Amount = 5, AccountCode = "5000" } });
            // Checks 1 and 3 on CHK-1 leave 2 missing.
            Assert.Equal(new[] { 2 }, Ok("CheckingMissingCheckNumbers", P(ACCOUNT, "CHK-1", "Accounting_CheckingMissingCheckNumbers_DateRange", range)).Select(n => (int)n));

            Ok("CheckingAccountDeleteRecord", new { GridId = seqNum });
            // Once CHK-2 is deleted, it is reported as an invalid checking account.
            Assert.Contains("Invalid checking account", Fails("CheckingMissingCheckNumbers", P(ACCOUNT, "CHK-2", "Accounting_CheckingMissingCheckNumbers_DateRange", range)));
        }

        [Fact]
        public void JournalImportsABalancedBatchIntoAnOpenPeriodAndTheJournalIsClosedAndReopened()
        {
            object debit = new { AccountCode = "1000", TransactionDate = "2026-01-15", Debit = 80 };
            // 2025-12-15 is on or before the 2025-12-31 journal date, so the row is refused as
            // closed.
            Assert.Contains("closed", Fails("JournalImport", new { JournalImportParameters = new[] { new { AccountCode = "4000", TransactionDate = "2025-12-15" } } }));
            // The lone 80 debit is out of balance. Adding the 80 credit to 4000 lets the pair
            // import, giving the 2 imported rows queried below.
            Assert.Contains("out of balance", Fails("JournalImport", new { JournalImportParameters = new[] { debit } }));
            Ok("JournalImport", new { JournalImportParameters = new[] { debit, new { AccountCode = "4000", TransactionDate = "2026-01-15", Credit = 80 } } });

            Assert.Equal(2, Ok("JournalQuery", new { Accounting_JournalQuery = new { Imported = true } }).Count());
            // The example file states the date layout it expects.
            Assert.Contains("MM/DD/YYYY", (string)Ok("ImportJournalCreateExampleFile"));

            // Reports the JournalDate set in the constructor, under which 2025-12-01 counts as
            // closed.
            Assert.Equal("2025-12-31", (string)Ok("JournalClosedDate"));
            Assert.True((bool)Ok("IsJournalClosed", new { JournalDate = "2025-12-01" }));
            // A GL date later than the journal date is refused. 2025-12-31 with 2026-01-31 is
            // accepted.
            Fails("GeneralLedgerDatesSaveRecord", new { GlDate = "2026-02-28", JournalDate = "2026-01-31" });
            Ok("GeneralLedgerDatesSaveRecord", new { GlDate = "2025-12-31", JournalDate = "2026-01-31" });
            // After two reopens the GL date is expected back at 2025-11-30, one month before the
            // 2025-12-31 just saved.
            Ok("GeneralLedgerJournalReopen");
            Ok("GeneralLedgerJournalReopen");
            Assert.Equal("2025-11-30", (string)Ok("GeneralLedgerDatesGetRecord")["GeneralLedgerDate"]);
        }

        [Fact]
        public void GeneralLedgerReportsComputeTheMonthFromTheJournal()
        {
            // From the fixture journal, 1000 ends at 500 and 4000 at -500, credits being negative.
            Assert.Equal(new[] { 500.0, -500 }, Ok("GeneralLedgerTrialBalance", new { TrialBalanceDate = "2025-12-15" }).Select(r => (double)r["EndingBalance"]));
            // January 2026 is past the closed journal date, and the error says so.
            Assert.Contains("Not Closed", Fails("GeneralLedgerTrialBalance", new { TrialBalanceDate = "2026-01-15" }));
            // Cash 500 on one side and the 500 income on the other.
            Assert.Equal(new[] { 500.0, 500 }, Ok("GeneralLedgerBalanceSheet", new { TrialBalanceDate = "2025-12-31" }).Select(r => (double)r["Balance"]));
            // The income statement for December shows 500 for the period.
            Assert.Equal(500, (double)Ok("GeneralLedgerStatementofIncomeReport", new { JournalFind = new { TransactionDate = new { From = "2025-12-01", To = "2025-12-31" } } })[0]["Period"]);
        }

        [Fact]
        public void GeneralLedgerSetupRecordsSaveGetListAndDelete()
        {
            JToken config = Ok("GeneralLedgerConfigurationsCreateNewWithDefaultHeaders");
            // The default configuration's first header comes with two accounts.
            Assert.Equal(2, config["GeneralLedgerHeaders"][0]["GeneralLedgerAccounts"].Count());
            Ok("GeneralLedgerConfigurationsSave", P(GL, config));
            // The one saved configuration is found by listing and deleted by its SeqNum.
            Ok("GeneralLedgerConfigurationsDelete", new { SeqNum = (int)Ok("GeneralLedgerConfigurationsList").Single()["SeqNum"] });

            Ok("GeneralLedgerParametersSaveRecord", P(GL, new { RetainedEarningsAccountCode = "4000" }));
            Assert.Equal("4000", (string)Ok("GeneralLedgerParametersGetRecord")["RetainedEarningsAccountCode"]);

            // A balanced pair of 10 saves. A lone debit of 1 is expected to fail.
            int seqNum = (int)Ok("JournalRecurringEntrySaveRecord", P(GL, new { Description = "Rent", Entries = new object[] { new { AccountCode = "5000", Debit = 10 }, new { AccountCode = "1000", Credit = 10 } } }))["SeqNum"];
            Fails("JournalRecurringEntrySaveRecord", P(GL, new { Entries = new[] { new { AccountCode = "5000", Debit = 1 } } }));
            Ok("JournalRecurringEntryGetRecord", new { SeqNum = seqNum });
            Assert.Single(Ok("JournalRecurringEntryListRecords"));
            Ok("JournalRecurringEntryDeleteRecord", new { SeqNum = seqNum });
        }

        [Fact]
        public void ACheckRunNeedsItsLocksPaysThePayablesAndIsVoided()
        {
            // Only CHK1 and SAV are listed, because the constructor hid OLD.
            Assert.Equal(2, Ok("CheckingAccountList").Count());
            object run = new { CheckingAccount = CHK1 };
            // One check, 100, paying payable 1 in full.
            object[] checks = { new { CheckNumber = 100, Amount = 100, Stubs = new[] { new { PayableSeqNum = 1, Amount = 100 } } } };
            // Posting without the run lock and the register lock is refused. Both are taken next
            // as the test user and passed by their LockEntry.
            Assert.Contains("locked", Fails("CheckingCheckRunPostData", P(RUN, run, "Checks", checks)));
            JToken runLock = Ok("Utilities.Lock", new { lock_type = "Accounting_CheckingCheckRunPostData", lock_param1 = "PROCESS_RUNNING" })["LockEntry"];
            JToken registerLock = Ok("Utilities.Lock", new { lock_type = "CheckRegister", lock_param1 = "CheckCHK1" })["LockEntry"];
            // CHK1 has nothing in its register before this, so paying 100 leaves -100.
            Assert.Equal(-100, (double)Ok("CheckingCheckRunPostData", P(RUN, run, "Checks", checks, "Accounting_LockChecksInRegister_LockID", runLock, "Accounting_LockCheckRegister_LockID", registerLock))["EndingBalance"]);

            // The payee address comes from supplier 7's fixture row.
            Assert.Equal("1 Mill Rd", (string)Ok("PayableGetCheckRecord", new { Accounting_CheckingAccountNumber = "CHK1", Accounting_CheckNumber = "100" })["Remittances"][0]["PayeeAddress1"]);
            JToken row = Ok("BankingQuery", new { CheckingAccount = CHK1, BankingFind = new { } })[0];
            Assert.Equal(100, (double)Ok("CheckingViewRecord", P(ACCOUNT, "CHK1", ROW, row))[0]["Amount"]);
            // CHK1 now has a check and is expected not to be deletable.
            Fails("CheckingAccountDeleteRecord", new { GridId = 1 });

            // Voiding check 100 brings the balance back to 0.
            Assert.Equal(0, (double)Ok("BankingVoidCheck", new { VoidCheckParameters = new { CheckingAccount = CHK1, CheckNumber = 100 } })["EndingBalance"]);
        }

        [Fact]
        public void BankingPostsDepositsChargesTransfersAndChecksAndReconciles()
        {
            Ok("BankingDeposit", new { Parameters = new { CheckingAccount = CHK1, Amount = 500, AccountCode = "4000" } });
            // The error names the unknown account code.
            Assert.Contains("9999", Fails("BankingDeposit", new { Parameters = new { CheckingAccount = CHK1, Amount = 5, AccountCode = "9999" } }));
            Ok("BankingBankCharge", new { BankChargeJsonModel = new { CheckingAccount = CHK1, Amount = 5, AccountCode = "5000" } });
            // The transfer reports the 100 as a payment out of CHK1.
            Assert.Equal(100, (double)Ok("BankingTransfer", new { Parameters = new { SourceCheckingAccount = CHK1, DestinationCheckingAccount = new { AccountNumber = "SAV" }, Amount = 100 } })["Source"]["Payment"]);
            // No CheckNumber is given. Since 101 and 102 are reported missing after 103, this
            // check is expected to take number 100.
            JToken single = Ok("BankingPostSingleCheck", new { PostCheckParameters = new { CheckingAccount = CHK1, Payee = "Landlord", Amount = 45, AccountCode = "5000" } });
            Ok("BankingPostSingleCheck", new { PostCheckParameters = new { CheckingAccount = CHK1, CheckNumber = 103, Amount = 5, AccountCode = "5000" } });
            Assert.Equal(new[] { 101, 102 }, Ok("CheckingMissingCheckNumbers", P(ACCOUNT, "CHK1", "Accounting_CheckingMissingCheckNumbers_DateRange", new { From = "2026-01-01", To = "2099-01-01" })).Select(n => (int)n));
            // The GridId from the posted check finds it again. GridId 99 does not exist.
            Assert.Equal("Landlord", (string)Ok("CheckingGetCheckRecord", P(ACCOUNT, "CHK1", "GridId", single["Transaction"]["GridId"]))["PayeeName"]);
            Fails("CheckingGetCheckRecord", P(ACCOUNT, "CHK1", "GridId", 99));

            // SAV's only register row is the transfer, which shows CHK1 as its source.
            JToken transfer = Ok("BankingQuery", new { CheckingAccount = new { AccountNumber = "SAV" }, BankingFind = new { } })[0];
            Assert.Equal("CHK1", (string)Ok("CheckingViewTransferRecord", P(ACCOUNT, "SAV", ROW, transfer))[0]["FromCheckingAccount"]);
            // The register shows 4000's description, Sales, for the deposit.
            Assert.Equal("Sales", (string)Ok("BankingRegisterReport", new { BankingFind = new { }, CheckingAccounts = new[] { CHK1 } })[0]["AccountDescription"]);

            // 495 is the 500 deposit less the 5 charge. With only the first row cleared, the
            // difference is -5.
            JToken reconcile = Ok("BankingReconcileStart", new { CheckRegister = "CHK1", StatementDate = "2099-01-01", StatementEndingBalance = 495 });
            reconcile["Rows"][0]["Cleared"] = true;
            Assert.Equal(-5, (double)Ok("BankingReconcileSaveState", new { Parameters = reconcile })["Difference"]);
            // Finish is refused while the difference is not zero. Clearing the second row settles
            // it at 495.
            Fails("BankingReconcileFinish", new { Parameters = reconcile });
            reconcile["Rows"][1]["Cleared"] = true;
            Assert.Equal(495, (double)Ok("BankingReconcileFinish", new { Parameters = reconcile })["ReconciledBalance"]);
        }

        [Fact]
        public void MonthEndReportsComputeFromOrdersStockPayablesAndTaxes()
        {
            // Replaces the constructor's database for this test only. Rates are 10 percent tax for
            // ST and 25 percent GST for G.
            Api.Database(@"{ 'Product': [ { 'SeqNum': 1, 'ProductType': 'SERVICE' } ], 'Customer': [ { 'SeqNum': 1, 'TaxCode': 'ST' } ], 'TaxCode': [ { 'Code': 'ST', 'Rate': 10 } ],
                'Order': [ { 'OrderNumber': 'O000001', 'OrderType': 'ORDER', 'CustSeqNum': 1, 'OrderDate': '2026-01-10', 'Billed': true, 'Lines': [ { 'ProductSeqNum': 1, 'Quantity': 1, 'UnitPrice': 100, 'UnitCost': 60, 'Taxable': false }, { 'Quantity': 2, 'UnitPrice': 50, 'UnitCost': 20 } ] },
                    { 'OrderNumber': 'O000002', 'OrderType': 'ORDER', 'CustSeqNum': 1, 'OrderDate': '2026-01-20', 'Lines': [ { 'Quantity': 1, 'UnitPrice': 200, 'UnitCost': 80, 'Delivered': true } ] } ],
                'Payment': [ { 'OrderNumber': 'O000002', 'Amount': 110, 'Date': '2026-01-20' } ], 'GstCode': [ { 'Code': 'G', 'Rate': 25 } ],
                'Payable': [ { 'InvoiceDate': '2026-01-25', 'Amount': 20, 'OrderAppliedTo': 1, 'GSTCode': 'G' }, { 'InvoiceDate': '2026-01-26', 'Amount': 40, 'PONumber': 'P1' } ],
                'Inventory': [ { 'PONumber': 'P1', 'Quantity': 10, 'UnitCost': 4, 'ReceivedDate': '2026-01-20' }, { 'PONumber': 'P2', 'Quantity': 5, 'UnitCost': 4, 'ReceivedDate': '2026-01-21' } ],
                'TaxPosting': [ { 'Date': '2026-01-31' } ] }");
            object day = new { EndDateFixAccrual = "2026-01-31" };
            // P2 was received with no payable for it, while P1 has payable 40.
            Assert.Equal("P2", (string)Ok("MonthEndAccruedInventory", day).Single()["PONumber"]);
            Assert.Equal(40, (double)Ok("MonthEndAccruedLabor", day).Single()["Accrued"]);
            Assert.Equal(new[] { 80.0, 40 }, new[] { "MonthEndWIPMaterial", "MonthEndWIPMaterialPercentBilled" }.Select(m => (double)Ok(m, day).Single()["Amount"]));
            Assert.Empty(Ok("MonthEndWIPLabor", day).Concat(Ok("MonthEndWIPLaborPercentBilled", day)));
            Assert.Equal(110, (double)Ok("MonthEndUnBookedAccountsReceivable", day).Single()["Balance"]);
            JToken taxes = Ok("MonthEndTaxReport", day).Single();
            // The two 50 lines are taxable sales of 100 and the service line marked Taxable false
            // is the other 100. The tax is 10 percent of 100, which is 10.
            Assert.Equal(new[] { 100.0, 100, 10 }, new[] { "TaxableSales", "NonTaxableSales", "Tax" }.Select(f => (double)taxes[f]));
            // P1's 10 at 4 plus P2's 5 at 4 gives 60.
            Assert.Equal(60, (double)Ok("MonthEndInventoryBalanceReport", day).Single()["Value"]);
            Assert.Equal(6, (double)Ok("MonthEndGSTReport", new { ReportDateRange = new { From = "2026-01-01", To = "2026-01-31" } })["NetGST"]);
            Assert.Equal(new[] { 210.0, 110 }, Ok("MonthEndAccountsReceivable", new { EndingDate = "2026-02-25" }).Select(r => (double)r["Over30"]));

            // The fixture TaxPosting row gives 2026-01-31. Unposting 2026-02-28, which was never
            // posted, is expected to fail.
            Assert.Equal("2026-01-31", (string)Ok("MonthEndLastDateTaxesPosted"));
            Fails("MonthEndUnPostTaxes", new { EndDateFixAccrual = "2026-02-28" });
            Ok("MonthEndUnPostTaxes", day);
        }

        [Fact]
        public void DirectDepositAccountsAndSetupAndTheFinanceChargesList()
        {
            int seqNum = (int)Ok("DirectDeposit.BusinessAccountSaveRecord", new { BusinessInformation = new { BusinessName = "Floors Inc", AccountNumber = "123" } })["SeqNum"];
            Ok("DirectDeposit.BusinessAccountGetRecord", new { BusinessSeqNum = seqNum });
            // A setup naming business 99, which does not exist, is refused.
            Fails("DirectDeposit.SystemSetupSaveRecord", new { SystemSetup = new { BusinessSeqNum = 99 } });
            Ok("DirectDeposit.SystemSetupSaveRecord", new { SystemSetup = new { BusinessSeqNum = seqNum } });
            Assert.Equal(seqNum, (int)Ok("DirectDeposit.SystemSetupGetRecord")["BusinessSeqNum"]);
            Ok("DirectDeposit.BusinessAccountDeleteRecord", new { BusinessSeqNum = seqNum });
            // After the delete no business accounts remain.
            Assert.Empty(Ok("DirectDeposit.BusinessAccountList"));

            // Both fixture headers share the 2026-01-31 statement date.
            Assert.Equal(2, Ok("ListFinanceCharges", new { StatementDate = "2026-01-31" }).Count());
        }
    }
}
