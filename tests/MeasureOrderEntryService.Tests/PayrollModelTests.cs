/*
 * Tests the payroll model methods against a small set of workers, departments, pay history,
 * deductions and tax rates that the constructor passes to Api.Database before each test. Calls go
 * through the ModelCalls helpers, brought in by the static using: Ok for calls that must succeed,
 * Fails for calls that must fail, and Reply for the reply text so a message can be checked. The
 * tests cover saving, listing and deleting records, refusals while another user holds a lock,
 * computing a pay run from the worker's rates, and generating yearly tax forms from paid pay and
 * payables.
 */
using Newtonsoft.Json.Linq;
using Rfms.Database;
using Rfms.Model.Types;
using System.Linq;
using Xunit;
using static MeasureOrderEntryService.Tests.ModelCalls;

namespace MeasureOrderEntryService.Tests
{
    public class PayrollModelTests
    {
        /// <summary>
        /// Ann (1) is active in department 2, with a 1000 pay rate, a 50 deduction, a 2 percent
        /// Akron rate and a 3 percent Ohio rate. Bo (2) is inactive in department 3. Ann has two
        /// paychecks in 2025, and Bo has one in 2024.
        /// </summary>
        private const string WORKERS = @"{ Personnel: [ { SeqNum: 1, FirstName: 'Ann', LastName: 'Lee', DeptSeqNum: 2, PayRate: 1000 },
            { SeqNum: 2, FirstName: 'Bo', LastName: 'Ray', DeptSeqNum: 3, Inactive: true } ], PersonnelDept: [ { SeqNum: 2 }, { SeqNum: 3 } ],
            PayHistory: [ { PersonnelSeqNum: 1, CheckNumber: '5001', PayDate: '2025-01-15', Gross: 1000, StateTax: 30 },
                { PersonnelSeqNum: 1, PayDate: '2025-02-15', Gross: 1000, StateTax: 30 }, { PersonnelSeqNum: 2, PayDate: '2024-12-15', Gross: 9 } ],
            Deductions: [ { PersonnelSeqNum: 1, Amount: 50 } ], PersonnelLocal: [ { PersonnelSeqNum: 1, Locality: 'Akron', Rate: 2 } ],
            PersonnelState: [ { PersonnelSeqNum: 1, State: 'OH', Rate: 3 }, { PersonnelSeqNum: 2, State: 'PA' } ] }";

        /// <summary>
        /// xUnit builds a new instance for each test, so this constructor runs before every test.
        /// </summary>
        public PayrollModelTests()
        {
            Api.Database(WORKERS);
        }

        [Fact]
        public void DepartmentsSaveGetListReassignAndDeleteUnlessInUse()
        {
            int seqNum = (int)Ok("Payroll.DepartmentSave", new { model = new { Description = "Office" } })["SeqNum"];
            Assert.Equal("Office", (string)Ok("Payroll.DepartmentGet", new { seqnum = seqNum })["Description"]);
            // Three departments: the two from the fixture plus the one just saved.
            Assert.Equal(3, Ok("Payroll.DepartmentList").Count());
            // Worker 1 is moved into the new department. That is why deleting it below fails,
            // while department 2, now empty, can be deleted.
            Ok("Payroll.DepartmentReassign", new { seqnum = 1, deptSeqNum = seqNum });
            Assert.Contains("Invalid department", Reply("Payroll.DepartmentReassign", new { seqnum = 1, deptSeqNum = 9 }));
            Assert.Contains("Invalid personnel", Reply("Payroll.DepartmentReassign", new { seqnum = 9, deptSeqNum = seqNum }));
            Fails("Payroll.DepartmentDelete", new { seqnum = seqNum });
            Ok("Payroll.DepartmentDelete", new { seqnum = 2 });
        }

        [Fact]
        public void DepartmentLockIsRefusedToAnotherUserUntilUnlocked()
        {
            Ok("Payroll.DepartmentLock", new { seqnum = 2 });
            Assert.Contains("Could not lock", Reply("Payroll.DepartmentLock", new { seqnum = 2, usr = "other" }));
            // A user who does not hold the lock cannot release it. The owner then can.
            Fails("Payroll.DepartmentUnlock", new { seqnum = 2, usr = "other" });
            Ok("Payroll.DepartmentUnlock", new { seqnum = 2 });
            Fails("Payroll.DepartmentLock", new { seqnum = 9 });
        }

        [Fact]
        public void DeductionsSaveGetListAndDelete()
        {
            int seqNum = (int)Ok("Payroll.DeductionSave", new { model = new { PersonnelSeqNum = 1, Amount = 25 } })["SeqNum"];
            Assert.Equal(25, (double)Ok("Payroll.DeductionGet", new { seqnum = seqNum })["Amount"]);
            // Both the fixture deduction and the new one belong to worker 1, so a filter on worker
            // 2 returns nothing.
            Assert.Empty(Ok("Payroll.DeductionList", new { find = new { PersonnelSeqNum = 2 } }));
            Ok("Payroll.DeductionDelete", new { seqnum = seqNum });
            Assert.Contains("could not retrieve Deduction", Reply("Payroll.DeductionGet", new { seqnum = seqNum }));
        }

        [Fact]
        public void WorkersSaveGetListAndDeleteUnlessTheyHavePay()
        {
            int seqNum = (int)Ok("Payroll.WorkerSave", new { ModelJson = new { FirstName = "Cy", LastName = "Ng", Badge = "C7" } })["SeqNum"];
            Assert.Equal("C7", (string)Ok("Payroll.WorkerGet", new { seqnum = seqNum })["Badge"]);
            // Bo Ray is inactive and missing from the list, which holds the remaining workers
            // sorted by last name.
            Assert.Equal(new[] { "Lee", "Ng" }, Ok("Payroll.WorkerList").Select(w => (string)w["LastName"]));
            // Worker 1 has pay history, so deleting that worker is refused and the message says
            // why.
            Assert.Contains("pay history", Reply("Payroll.WorkerDelete", new { seqnum = 1 }));
            Ok("Payroll.WorkerDelete", new { seqnum = seqNum });

            JToken worker = Ok("Payroll.WorkerGet", new { seqnum = 1 });
            // Another user locks "Personnel 1" through the general lock method, and then a save of
            // worker 1 by the default user is refused.
            Ok("Utilities.Lock", new { lock_type = "None", lock_param1 = "Personnel 1", usr = "other" });
            Fails("Payroll.WorkerSave", new { ModelJson = worker });
        }

        [Fact]
        public void PreparePayrollComputesPayFromTheWorkersRatesOnceUnlessReset()
        {
            Assert.Equal("Akron", (string)Ok("Payroll.LocalTaxRateGet", new { seqnum = 1 })["Locality"]);
            // Worker 2 has no local tax row.
            Fails("Payroll.LocalTaxRateGet", new { seqnum = 2 });
            Assert.Equal("OH", (string)Ok("Payroll.StateTaxRateGet", new { seqnum = 1 }).Single()["State"]);
            // The state filter "pa" matches "PA", so the match ignores case.
            Assert.Equal(2, (int)Ok("Payroll.StateTaxRateList", new { find = new { State = "pa" } }).Single()["PersonnelSeqNum"]);

            JToken pay = Ok("Payroll.PreparePayroll", new { model = new { PaidEndDate = "2026-01-15" } }).Single();
            // For Ann's 1000 gross: deductions 50, state tax 3 percent = 30 and local tax 2
            // percent = 20, so net is 1000 - 50 - 30 - 20 = 900.
            Assert.Equal("Ann Lee 1000 50 30 20 900", string.Join(" ", new[] { "Name", "Gross", "Deductions", "StateTax", "LocalTax", "Net" }.Select(f => pay[f])));
            Assert.True((bool)Ok("DoRecordsWithPayDateExist", new { PayDate = "2026-01-15", UserName = Api.USER }));

            JToken worker = Ok("Payroll.WorkerGet", new { seqnum = 1 });
            worker["PayRate"] = 1200;
            Ok("Payroll.WorkerSave", new { ModelJson = worker });
            // The rate is raised to 1200, but preparing the same pay date again returns the
            // existing 1000 result.
            Assert.Equal(1000, (double)Ok("Payroll.PreparePayroll", new { model = new { PaidEndDate = "2026-01-15" } }).Single()["Gross"]);
            // A reset without a PeriodEndDate is refused. With one, the pay is computed again at
            // the new rate of 1200.
            Fails("Payroll.PreparePayroll", new { model = new { PaidEndDate = "2026-01-15", IsOkToResetExistingPayDate = true } });
            Assert.Equal(1200, (double)Ok("Payroll.PreparePayroll", new { model = new { PeriodEndDate = "2026-01-01", PaidEndDate = "2026-01-15", IsOkToResetExistingPayDate = true } }).Single()["Gross"]);
            Fails("Payroll.PreparePayroll", new { model = new { } });

            // Setting the settings flag directly makes PreparePayroll refuse with a "locked"
            // message.
            DbLogon.SystemConfiguration.PayrollSettings.IsPreparePayLocked = true;
            Assert.Contains("locked", Reply("Payroll.PreparePayroll", new { model = new { PaidEndDate = "2026-01-15" } }));
        }

        [Fact]
        public void PayrollCheckIsAWorkersCheckToThePayee()
        {
            // "ann lee" matches Ann Lee ignoring case, and check 5001 is in her pay history.
            Assert.True((bool)Ok("PayRollService.IsPayrollCheck", new { Payee = "ann lee", BankingDataRow = new { CheckNumber = "5001" } }));
            // Without the banking row the call fails instead of returning false.
            Fails("PayRollService.IsPayrollCheck", new { Payee = "Ann Lee" });
        }

        [Fact]
        public void APTaxFormsAreGeneratedFromPaidPayablesAndTransferred()
        {
            // Supplier 7, Mohawk, was paid 400 + 300 = 700 in 2025 and supplier 9 only 100, so a
            // 600 minimum gives one form.
            Api.Database(@"{ Payable: [ { SupplierNumber: 7, SupplierName: 'Mohawk', AmountPaid: 400, PaidDate: '2025-02-01' },
                { SupplierNumber: 7, AmountPaid: 300, PaidDate: '2025-06-01' }, { SupplierNumber: 9, AmountPaid: 100, PaidDate: '2025-06-01' } ] }");
            // The default tax year is the year before the current one.
            Assert.Equal(Date.Now.Value.Year - 1, (int)Ok("Payroll.TaxFormAPGenerateParametersGet")["TaxYear"]);
            Assert.Contains("1 AP tax forms were generated for 2025", Ok("Payroll.APTaxFormGeneration", new { ModelJson = new { TaxYear = 2025, MinimumAmount = 600 } }).ToString());
            JToken form = Ok("Payroll.APTaxFormList", new { ModelJson = new { TaxYear = 2025 } }).Single();
            Assert.Equal(700, (double)form["Amount"]);
            form["Amount"] = 750;
            int seqNum = (int)Ok("Payroll.APTaxFormSave", new { ModelJson = form })["SeqNum"];
            Assert.Equal(750, (double)Ok("Payroll.APTaxFormGet", new { seqnum = seqNum })["Amount"]);

            // Transferring the AP form creates a tax form whose Name is the supplier name from the
            // payable, Mohawk.
            Assert.Equal("Mohawk", (string)Ok("Payroll.TaxFormGet", new { seqnum = (int)Ok("Payroll.APTaxFormTransfer", new { seqnum = seqNum })["SeqNum"] })["Name"]);
            Ok("Payroll.APTaxFormDelete", new { seqnum = seqNum });
            Assert.Contains("could not retrieve APTaxForm", Reply("Payroll.APTaxFormGet", new { seqnum = seqNum }));
        }

        [Fact]
        public void TaxFormsAreGeneratedFromTheYearsPay()
        {
            Assert.Equal(0, (int)Ok("Payroll.TaxFormGenerateParametersGet")["FormsGenerated"]);
            Ok("Payroll.TaxFormGeneration", new { ModelJson = new { TaxYear = 2025 } });
            JToken form = Ok("Payroll.TaxFormList", new { ModelJson = new { TaxYear = 2025 } }).Single();
            // Ann's two 2025 paychecks give gross 1000 + 1000 = 2000 and state tax 30 + 30 = 60.
            // Bo's pay is from 2024 and produces no form.
            Assert.Equal("W-2 Ann Lee 2000 60", string.Join(" ", new[] { "FormType", "Name", "Amount", "StateTax" }.Select(f => form[f])));
            int seqNum = (int)Ok("Payroll.TaxFormSave", new { ModelJson = form })["SeqNum"];
            Ok("Payroll.TaxFormDelete", new { seqnum = seqNum });
            // A form that has been deleted cannot be deleted again.
            Fails("Payroll.TaxFormDelete", new { seqnum = seqNum });

            // Saves of new forms by two different users both succeed.
            Ok("Payroll.TaxFormSave", new { ModelJson = new { TaxYear = 2025, Name = "Cy Ng" } });
            Ok("Payroll.TaxFormSave", new { ModelJson = new { TaxYear = 2025, Name = "Di Fox" }, usr = "other" });
        }
    }

    /// <summary>
    /// Call helpers that each pass false as the third argument to Api.Ok or Api.Call, unlike
    /// OrdersTests, which calls without it.
    /// </summary>
    internal static class ModelCalls
    {
        public static JToken Ok(string method, object parameters = null)
        {
            return Api.Ok(method, parameters, false);
        }

        public static void Fails(string method, object parameters = null)
        {
            // Only the error flag is checked, and the method name is the assertion message.
            Assert.True(Api.Call(method, parameters, false).IsError, method);
        }

        public static string Reply(string method, object parameters = null)
        {
            // Returns the reply text whether the call succeeded or failed. Callers search it for a
            // message.
            return Api.Json(Api.Call(method, parameters, false)).ToString();
        }
    }
}
