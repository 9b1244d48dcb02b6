using Newtonsoft.Json.Linq;
using Rfms.Database;
using Rfms.Model.Types;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace MeasureOrderEntryService.Tests
{
    public class AccountingIIModelTests
    {
        private const string DB = @"{ 'Account': [ { 'Code': '1000', 'Description': 'Cash', 'AccountType': 'Asset' }, { 'Code': '1010', 'Description': 'Savings', 'AccountType': 'Asset' },
                { 'Code': '4000', 'Description': 'Sales', 'AccountType': 'Income' }, { 'Code': '5000', 'Description': 'Purchases', 'AccountType': 'Expense' } ],
            'CheckingAccount': [ { 'SeqNum': 1, 'AccountNumber': 'CHK1', 'AccountCode': '1000', 'NextCheckNumber': 100 }, { 'SeqNum': 2, 'AccountNumber': 'SAV', 'AccountCode': '1010' }, { 'SeqNum': 3, 'AccountNumber': 'OLD' } ],
            'Supplier': [ { 'SeqNum': 7, 'Name': 'Mohawk', 'Address1': '1 Mill Rd' } ],
            'Payable': [ { 'SeqNum': 1, 'SupplierNumber': 7, 'InvoiceNumber': 'A1', 'InvoiceDate': '2026-01-05', 'Amount': 100, 'AccountCode': '5000', 'Store': 1 } ],
            'Journal': [ { 'SeqNum': 1, 'TransactionDate': '2025-12-10', 'AccountCode': '1000', 'Store': 1, 'Debit': 500 }, { 'SeqNum': 2, 'TransactionDate': '2025-12-10', 'AccountCode': '4000', 'Store': 1, 'Credit': 500 } ] }";

        private const string CODE = "Accounting_AccountCode", ACCOUNT = "Accounting_CheckingMissingCheckNumbers_CheckingAccount", GL = "GeneralLedgerConfigurationComposite", RUN = "Accounting_CheckingCheckRunPostData_CheckWritingParameters";
        private static readonly object CHK1 = new { SeqNum = 1, AccountNumber = "CHK1" };

        private static JObject P(params object[] pairs)
        {
            JObject parameters = new JObject();
            for (int i = 0; i < pairs.Length; i += 2)
            {
                parameters[(string)pairs[i]] = JToken.FromObject(pairs[i + 1]);
            }
            return parameters;
        }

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

        private static void Open(string glDate = "2025-12-31", string journalDate = "2025-12-31")
        {
            Api.Database(DB);
            DbLogon.SystemConfiguration.AccountingSettings.GeneralLedgerDate = new Date(glDate);
            DbLogon.SystemConfiguration.AccountingSettings.JournalDate = new Date(journalDate);
            DbLogon.SystemConfiguration.AccountingSettings.CheckingAccountsVisable = new List<string> { "CHK1", "SAV" };
        }

        [Fact]
        public void AccountCodesKeepTheirSubAccountsAndAreKeptWhileInUse()
        {
            Open();
            Ok("AccountCodeSaveRecord", P(CODE, new { Code = "6000", Description = "Fees", SubAccounts = new[] { new { Sub = "01", Description = "Bank" } } }));
            Ok("AccountCodeSaveRecord", P(CODE, new { Code = "6100", Description = "Old", Inactive = true }));
            Assert.Contains("needed", Fails("AccountCodeSaveRecord", P(CODE, new { Code = "6200" })));
            Assert.Equal("Bank", (string)Ok("AccountCodeGetRecord", P(CODE, "6000"))["SubAccounts"][0]["Description"]);
            Assert.Equal(new[] { 5, 6 }, new[] { false, true }.Select(i => Ok("AccountCodeList", new { Inactive = i }).Count()));
            Assert.Equal(new[] { "", "01" }, Ok("AccountCodeGetSubAccountCodes", P(CODE, "6000")).Select(s => (string)s["Sub"]));

            Assert.Contains("in use", Fails("AccountCodeDeleteRecord", P(CODE, "4000")));
            Ok("AccountCodeDeleteRecord", P(CODE, "6000"));
            Ok("CheckingAccountDeleteRecord", new { GridId = 3 });
        }

        [Fact]
        public void JournalImportsABalancedBatchIntoAnOpenPeriodAndTheJournalIsClosedAndReopened()
        {
            Open();
            object debit = new { AccountCode = "1000", Store = 1, TransactionDate = "2026-01-15", Debit = 80, PONumber = "P9" };
            Assert.Contains("closed", Fails("JournalImport", new { JournalImportParameters = new[] { new { AccountCode = "4000", TransactionDate = "2025-12-15", Credit = 80 } } }));
            Assert.Contains("out of balance", Fails("JournalImport", new { JournalImportParameters = new[] { debit } }));
            int batch = (int)Ok("JournalImport", new { JournalImportParameters = new[] { debit, new { AccountCode = "4000", Store = 1, TransactionDate = "2026-01-15", Credit = 80 } } })["BatchNumber"];

            JToken rows = Ok("JournalQuery", new { Accounting_JournalQuery = new { Imported = true } });
            Assert.Equal(new[] { batch, batch }, rows.Select(r => (int)r["BatchNumber"]));
            Assert.Equal("Cash", (string)rows[0]["AccountDescription"]);
            Assert.Equal(5, Ok("JournalQuery", new { Accounting_JournalQuery = new { AccountCodes = new[] { "1000", "4000" } }, ReturnAsCSV = true })["Lines"].Count());
            Assert.Contains("TransactionDate MM/DD/YYYY", (string)Ok("ImportJournalCreateExampleFile"));

            Assert.Equal("2025-12-31", (string)Ok("JournalClosedDate"));
            Assert.True((bool)Ok("IsJournalClosed", new { JournalDate = "2025-12-01" }));
            Fails("GeneralLedgerDatesSaveRecord", new { GlDate = "2026-02-28", JournalDate = "2026-01-31" });
            Ok("GeneralLedgerDatesSaveRecord", new { GlDate = "2025-12-31", JournalDate = "2026-01-31" });
            Assert.Equal("2026-01-31", (string)Ok("GeneralLedgerDatesGetRecord")["JournalDate"]);
            Ok("GeneralLedgerJournalReopen");
            Ok("GeneralLedgerJournalReopen");
            Assert.Equal("2025-11-30", (string)Ok("GeneralLedgerDatesGetRecord")["GeneralLedgerDate"]);
        }

        [Fact]
        public void GeneralLedgerReportsComputeTheMonthFromTheJournal()
        {
            Open("2025-11-30");
            Assert.Equal(new[] { 500.0, -500 }, Ok("GeneralLedgerTrialBalance", new { TrialBalanceDate = "2025-12-15" }).Select(r => (double)r["EndingBalance"]));
            Assert.Contains("Not Closed", Fails("GeneralLedgerTrialBalance", new { TrialBalanceDate = "2026-01-15" }));
            Assert.Equal(new[] { 500.0, 500 }, Ok("GeneralLedgerBalanceSheet", new { TrialBalanceDate = "2025-12-31" }).Select(r => (double)r["Balance"]));
            Assert.Equal(500, (double)Ok("GeneralLedgerStatementofIncomeReport", new { JournalFind = new { TransactionDate = new { From = "2025-12-01", To = "2025-12-31" } } })[0]["Period"]);
        }

        [Fact]
        public void GeneralLedgerSetupRecordsSaveGetListAndDelete()
        {
            Open("2025-12-31", "2026-01-31");
            JToken config = Ok("GeneralLedgerConfigurationsCreateNewWithDefaultHeaders");
            Assert.Equal(new[] { "1000", "1010" }, config["GeneralLedgerHeaders"][0]["GeneralLedgerAccounts"].Select(a => (string)a["AccountCode"]));
            Ok("GeneralLedgerConfigurationsSave", P(GL, config));
            JToken saved = Ok("GeneralLedgerConfigurationsList").Single();
            Assert.Single(Ok("GeneralLedgerTrialBalance", new { TrialBalanceDate = "2026-01-31", FilterForGLHeaderSeqNums = new[] { (int)saved["GeneralLedgerHeaders"][0]["SeqNum"] } }));
            Ok("GeneralLedgerConfigurationsDelete", new { SeqNum = (int)saved["SeqNum"] });
            Assert.Empty(Ok("GeneralLedgerConfigurationsList"));

            Ok("GeneralLedgerParametersSaveRecord", P(GL, new { RetainedEarningsAccountCode = "4000" }));
            Assert.Equal("4000", (string)Ok("GeneralLedgerParametersGetRecord")["RetainedEarningsAccountCode"]);

            object rent = new { Description = "Rent", Entries = new[] { new { AccountCode = "5000", Debit = 10, Credit = 0 }, new { AccountCode = "1000", Debit = 0, Credit = 10 } } };
            int seqNum = (int)Ok("JournalRecurringEntrySaveRecord", P(GL, rent))["SeqNum"];
            Assert.Contains("out of balance", Fails("JournalRecurringEntrySaveRecord", P(GL, new { Entries = new[] { new { AccountCode = "5000", Debit = 1 } } })));
            Assert.Equal("Rent", (string)Ok("JournalRecurringEntryGetRecord", new { SeqNum = seqNum })["Description"]);
            Assert.Single(Ok("JournalRecurringEntryListRecords"));
            Ok("JournalRecurringEntryDeleteRecord", new { SeqNum = seqNum });
        }

        [Fact]
        public void ACheckRunNeedsItsLocksPaysThePayablesAndIsVoided()
        {
            Open();
            Assert.Equal(new[] { "CHK1", "SAV" }, Ok("CheckingAccountList").Select(a => (string)a["AccountNumber"]));
            object run = new { CheckingAccount = CHK1, CheckDate = "2026-02-10" };
            object[] checks = { new { CheckNumber = 100, SupplierNumber = 7, Amount = 100, Stubs = new[] { new { PayableSeqNum = 1, Amount = 100 } } } };
            Assert.Contains("Check run must be locked", Fails("CheckingCheckRunPostData", P(RUN, run, "Checks", checks)));
            JToken runLock = Ok("Utilities.Lock", new { lock_type = "Accounting_CheckingCheckRunPostData", lock_param1 = "PROCESS_RUNNING" })["LockEntry"];
            JToken registerLock = Ok("Utilities.Lock", new { lock_type = "CheckRegister", lock_param1 = "CheckCHK1" })["LockEntry"];
            Assert.Equal(-100, (double)Ok("CheckingCheckRunPostData", P(RUN, run, "Checks", checks, "Accounting_LockChecksInRegister_LockID", runLock, "Accounting_LockCheckRegister_LockID", registerLock))["EndingBalance"]);
            Assert.Empty(Ok("Utilities.LockEntryList"));

            Assert.Equal("1 Mill Rd", (string)Ok("PayableGetCheckRecord", new { Accounting_CheckingAccountNumber = "CHK1", Accounting_CheckNumber = "100" })["Remittances"][0]["PayeeAddress1"]);
            Assert.Equal(0, (double)Ok("PayableGetCheckRecord", P("Accounting_CheckingCheckRunPostData_OnlineAPSeqNum", 1))["Remittances"][0]["Amount"]);
            JToken row = Ok("BankingQuery", new { CheckingAccount = CHK1, BankingFind = new { FindType = "All" } })[0];
            Assert.Equal(100, (double)Ok("CheckingViewRecord", P(ACCOUNT, "CHK1", "Accounting_CheckingDataRow", row))[0]["Amount"]);
            Assert.Contains("register", Fails("CheckingAccountDeleteRecord", new { GridId = 1 }));

            Assert.Equal(0, (double)Ok("BankingVoidCheck", new { VoidCheckParameters = new { CheckingAccount = CHK1, CheckNumber = 100 } })["EndingBalance"]);
            Assert.Equal(100, (double)Ok("PayableGetCheckRecord", P("Accounting_CheckingCheckRunPostData_OnlineAPSeqNum", 1))["Remittances"][0]["Amount"]);
            Assert.Equal(new[] { 100.0, 100 }, Ok("JournalQuery", new { Accounting_JournalQuery = new { AccountCodes = new[] { "5000" } } }).Select(r => (double)r["Debit"] + (double)r["Credit"]));
        }

        [Fact]
        public void BankingPostsDepositsChargesTransfersAndChecksAndReconciles()
        {
            Open();
            Ok("BankingDeposit", new { Parameters = new { CheckingAccount = CHK1, Date = "2026-01-02", Amount = 500, AccountCode = "4000" } });
            Assert.Contains("9999 was not found", Fails("BankingDeposit", new { Parameters = new { CheckingAccount = CHK1, Amount = 5, AccountCode = "9999" } }));
            Ok("BankingBankCharge", new { BankChargeJsonModel = new { CheckingAccount = CHK1, Date = "2026-01-03", Amount = 5, AccountCode = "5000" } });
            Assert.Equal(100, (double)Ok("BankingTransfer", new { Parameters = new { SourceCheckingAccount = CHK1, DestinationCheckingAccount = new { SeqNum = 2, AccountNumber = "SAV" }, Date = "2026-01-04", Amount = 100 } })["Source"]["Payment"]);
            JToken single = Ok("BankingPostSingleCheck", new { PostCheckParameters = new { CheckingAccount = CHK1, CheckDate = "2026-01-05", Payee = "Landlord", Amount = 45, AccountCode = "5000" } });
            Assert.Equal(350, (double)single["EndingBalance"]);
            Ok("BankingPostSingleCheck", new { PostCheckParameters = new { CheckingAccount = CHK1, CheckNumber = 103, Amount = 5, AccountCode = "5000" } });
            Assert.Equal(new[] { 101, 102 }, Ok("CheckingMissingCheckNumbers", P(ACCOUNT, "CHK1", "Accounting_CheckingMissingCheckNumbers_DateRange", new { From = "2026-01-01", To = "2099-01-01" })).Select(n => (int)n));
            Assert.Equal("Landlord", (string)Ok("CheckingGetCheckRecord", P(ACCOUNT, "CHK1", "GridId", single["Transaction"]["GridId"]))["PayeeName"]);

            JToken transfer = Ok("BankingQuery", new { CheckingAccount = new { AccountNumber = "SAV" }, BankingFind = new { } })[0];
            Assert.Equal("CHK1", (string)Ok("CheckingViewTransferRecord", P(ACCOUNT, "SAV", "Accounting_CheckingDataRow", transfer))[0]["FromCheckingAccount"]);
            Assert.Equal("Sales", (string)Ok("BankingRegisterReport", new { BankingFind = new { }, CheckingAccounts = new[] { CHK1 } })[0]["AccountDescription"]);

            JToken reconcile = Ok("BankingReconcileStart", new { CheckRegister = "CHK1", StatementDate = "2026-01-31", StatementEndingBalance = 495 });
            reconcile["Rows"][0]["Cleared"] = true;
            Assert.Equal(-5, (double)Ok("BankingReconcileSaveState", new { Parameters = reconcile })["Difference"]);
            Assert.Contains("out of balance", Fails("BankingReconcileFinish", new { Parameters = reconcile }));
            reconcile["Rows"][1]["Cleared"] = true;
            Assert.Equal(2, Ok("BankingReconcileFinish", new { Parameters = reconcile })["Rows"].Count());
            Assert.Equal(495, (double)Ok("BankingReconcileStart", new { CheckRegister = "CHK1", StatementDate = "2026-01-31" })["ReconciledBalance"]);
        }

        [Fact]
        public void MonthEndReportsComputeFromOrdersStockPayablesAndTaxes()
        {
            Api.Database(@"{ 'Product': [ { 'SeqNum': 1, 'ProductType': 'SERVICE' } ], 'Customer': [ { 'SeqNum': 1, 'TaxCode': 'ST' } ], 'TaxCode': [ { 'Code': 'ST', 'Rate': 10 } ],
                'Order': [ { 'OrderNumber': 'O000001', 'OrderType': 'ORDER', 'CustSeqNum': 1, 'OrderDate': '2026-01-10', 'Billed': true, 'Lines': [ { 'ProductSeqNum': 1, 'Quantity': 1, 'UnitPrice': 100, 'UnitCost': 60, 'Taxable': false }, { 'Quantity': 2, 'UnitPrice': 50, 'UnitCost': 20 } ] },
                    { 'OrderNumber': 'O000002', 'OrderType': 'ORDER', 'CustSeqNum': 1, 'OrderDate': '2026-01-20', 'Lines': [ { 'Quantity': 1, 'UnitPrice': 200, 'UnitCost': 80, 'Delivered': true } ] } ],
                'Payment': [ { 'SeqNum': 1, 'OrderNumber': 'O000002', 'Amount': 110, 'Date': '2026-01-20' } ], 'GstCode': [ { 'Code': 'G', 'Rate': 25 } ],
                'Payable': [ { 'SeqNum': 1, 'InvoiceDate': '2026-01-25', 'Amount': 20, 'OrderAppliedTo': 1, 'GSTCode': 'G' }, { 'SeqNum': 2, 'InvoiceDate': '2026-01-26', 'Amount': 40, 'PONumber': 'P1' } ],
                'Inventory': [ { 'SeqNum': 1, 'ItemNumber': 'C1', 'PONumber': 'P1', 'Quantity': 10, 'UnitCost': 4, 'ReceivedDate': '2026-01-20' }, { 'SeqNum': 2, 'ItemNumber': 'C1', 'PONumber': 'P2', 'Quantity': 5, 'UnitCost': 4, 'ReceivedDate': '2026-01-21' } ],
                'TaxPosting': [ { 'SeqNum': 1, 'Date': '2026-01-31', 'Amount': 10 } ] }");
            object day = new { EndDateFixAccrual = "2026-01-31" };
            Assert.Equal("P2", (string)Ok("MonthEndAccruedInventory", day).Single()["PONumber"]);
            Assert.Equal(40, (double)Ok("MonthEndAccruedLabor", day).Single()["Accrued"]);
            Assert.Equal(new[] { 80.0, 40 }, new[] { "MonthEndWIPMaterial", "MonthEndWIPMaterialPercentBilled" }.Select(m => (double)Ok(m, day).Single()["Amount"]));
            Assert.Empty(Ok("MonthEndWIPLabor", day).Concat(Ok("MonthEndWIPLaborPercentBilled", day)));
            Assert.Equal(110, (double)Ok("MonthEndUnBookedAccountsReceivable", day).Single()["Balance"]);
            JToken taxes = Ok("MonthEndTaxReport", day).Single();
            Assert.Equal(new[] { 100.0, 100, 10 }, new[] { "TaxableSales", "NonTaxableSales", "Tax" }.Select(f => (double)taxes[f]));
            Assert.Equal(60, (double)Ok("MonthEndInventoryBalanceReport", day).Single()["Value"]);
            Assert.Equal(6, (double)Ok("MonthEndGSTReport", new { ReportDateRange = new { From = "2026-01-01", To = "2026-01-31" } })["NetGST"]);
            Assert.Equal(new[] { 210.0, 110 }, Ok("MonthEndAccountsReceivable", new { EndingDate = "2026-02-25" }).Select(r => (double)r["Over30"]));
            Assert.Single(Ok("MonthEndAccountsReceivable", new { EndingDate = "2026-02-25", ValidInvoicesOnly = true }));

            Assert.Equal("2026-01-31", (string)Ok("MonthEndLastDateTaxesPosted"));
            Fails("MonthEndUnPostTaxes", new { EndDateFixAccrual = "2026-02-28" });
            Ok("MonthEndUnPostTaxes", day);
        }

        [Fact]
        public void DirectDepositAccountsAndSetupAndTheFinanceChargesList()
        {
            Api.Database(@"{ 'FinanceChargeHeader': [ { 'SeqNum': 1, 'CustSeqNum': 4, 'StatementDate': '2026-01-31', 'Amount': 3 }, { 'SeqNum': 2, 'CustSeqNum': 5, 'StatementDate': '2026-01-31', 'Amount': 9 } ] }");
            int seqNum = (int)Ok("DirectDeposit.BusinessAccountSaveRecord", new { BusinessInformation = new { BusinessName = "Floors Inc", AccountNumber = "123" } })["SeqNum"];
            Assert.Equal("Floors Inc", (string)Ok("DirectDeposit.BusinessAccountGetRecord", new { BusinessSeqNum = seqNum })["BusinessName"]);
            Fails("DirectDeposit.SystemSetupSaveRecord", new { SystemSetup = new { BusinessSeqNum = 99 } });
            Ok("DirectDeposit.SystemSetupSaveRecord", new { SystemSetup = new { BusinessSeqNum = seqNum, FileFolder = "/tmp" } });
            Assert.Equal(seqNum, (int)Ok("DirectDeposit.SystemSetupGetRecord")["BusinessSeqNum"]);
            Ok("DirectDeposit.BusinessAccountDeleteRecord", new { BusinessSeqNum = seqNum });
            Assert.Empty(Ok("DirectDeposit.BusinessAccountList"));
            Fails("DirectDeposit.BusinessAccountGetRecord", new { BusinessSeqNum = seqNum });

            Assert.Equal(new[] { 1, 2 }, Ok("ListFinanceCharges", new { StatementDate = "2026-01-31" }).Select(f => (int)f["SeqNum"]));
            Assert.Equal(2, (int)Ok("ListFinanceCharges", new { StatementDate = "2026-01-31", ExcludeCustomersBelowAmount = true, MinimumAmount = 5 }).Single()["SeqNum"]);
        }
    }
}
