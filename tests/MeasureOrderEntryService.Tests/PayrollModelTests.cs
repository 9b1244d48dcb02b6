using Newtonsoft.Json.Linq;
using Rfms.Database;
using Rfms.Model.Types;
using System.Linq;
using Xunit;

namespace MeasureOrderEntryService.Tests
{
    public class PayrollModelTests
    {
        private const string WORKERS = @"""Personnel"": [ { ""SeqNum"": 1, ""FirstName"": ""Ann"", ""LastName"": ""Lee"", ""DeptSeqNum"": 2, ""PayRate"": 1000 },
            { ""SeqNum"": 2, ""FirstName"": ""Bo"", ""LastName"": ""Ray"", ""DeptSeqNum"": 3, ""PayRate"": 500, ""Inactive"": true } ],
            ""PersonnelDept"": [ { ""SeqNum"": 2, ""Description"": ""Install"" }, { ""SeqNum"": 3, ""Description"": ""Sales"" } ]";

        [Fact]
        public void DepartmentsSaveGetListAndDeleteAndWorkersAreReassigned()
        {
            Api.Database("{" + WORKERS + "}");
            int seqNum = (int)Api.Ok("Payroll.DepartmentSave", new { model = new { Description = "Office" } }, false)["SeqNum"];
            Assert.Equal("Office", (string)Api.Ok("Payroll.DepartmentGet", new { seqnum = seqNum }, false)["Description"]);
            Assert.Equal(3, Api.Ok("Payroll.DepartmentList", null, false).Count());

            Api.Ok("Payroll.DepartmentReassign", new { seqnum = 1, deptSeqNum = seqNum }, false);
            Assert.Equal(seqNum, (int)Api.Ok("Payroll.WorkerGet", new { seqnum = 1 }, false)["DeptSeqNum"]);
            Assert.Contains("Invalid department", Api.Json(Api.Call("Payroll.DepartmentReassign", new { seqnum = 1, deptSeqNum = 9 }, false)).ToString());

            Assert.True(Api.Call("Payroll.DepartmentDelete", new { seqnum = seqNum }, false).IsError);
            Api.Ok("Payroll.DepartmentDelete", new { seqnum = 2 }, false);
            Assert.True(Api.Call("Payroll.DepartmentGet", new { seqnum = 2 }, false).IsError);
        }

        [Fact]
        public void DepartmentLockIsRefusedToAnotherUserUntilUnlocked()
        {
            Api.Database("{" + WORKERS + "}");
            Api.Ok("Payroll.DepartmentLock", new { seqnum = 2 }, false);
            Assert.Contains("Could not lock", Api.Json(Api.Call("Payroll.DepartmentLock", new { seqnum = 2, usr = "other" }, false)).ToString());
            Assert.True(Api.Call("Payroll.DepartmentUnlock", new { seqnum = 2, usr = "other" }, false).IsError);
            Api.Ok("Payroll.DepartmentUnlock", new { seqnum = 2 }, false);
            Api.Ok("Payroll.DepartmentLock", new { seqnum = 2, usr = "other" }, false);
        }

        [Fact]
        public void DeductionsSaveGetListAndDelete()
        {
            Api.Database("{" + WORKERS + "}");
            int seqNum = (int)Api.Ok("Payroll.DeductionSave", new { model = new { PersonnelSeqNum = 1, Description = "Union", Amount = 25 } }, false)["SeqNum"];
            Assert.Equal(25, (double)Api.Ok("Payroll.DeductionGet", new { seqnum = seqNum }, false)["Amount"]);
            Assert.Single(Api.Ok("Payroll.DeductionList", new { find = new { PersonnelSeqNum = 1 } }, false));
            Assert.Empty(Api.Ok("Payroll.DeductionList", new { find = new { PersonnelSeqNum = 2 } }, false));
            Api.Ok("Payroll.DeductionDelete", new { seqnum = seqNum }, false);
            Assert.Contains("could not retrieve Deduction", Api.Json(Api.Call("Payroll.DeductionGet", new { seqnum = seqNum }, false)).ToString());
        }

        [Fact]
        public void WorkersSaveGetListAndDeleteUnlessTheyHavePay()
        {
            Api.Database("{" + WORKERS + @", ""PayHistory"": [ { ""SeqNum"": 1, ""PersonnelSeqNum"": 1, ""PayDate"": ""2025-03-01"", ""Gross"": 1000 } ] }");
            JToken saved = Api.Ok("Payroll.WorkerSave", new { ModelJson = new { FirstName = "Cy", LastName = "Ng", PayRate = 700, Badge = "C7" } }, false);
            int seqNum = (int)saved["SeqNum"];
            Assert.Equal("C7", (string)Api.Ok("Payroll.WorkerGet", new { seqnum = seqNum }, false)["Badge"]);
            Assert.Equal(new[] { "Lee", "Ng" }, Api.Ok("Payroll.WorkerList", null, false).Select(w => (string)w["LastName"]));
            Assert.Single(Api.Ok("Payroll.WorkerList", new { FindJson = new { Name = "bo", IncludeInactive = true } }, false));

            Assert.Contains("pay history", Api.Json(Api.Call("Payroll.WorkerDelete", new { seqnum = 1 }, false)).ToString());
            Api.Ok("Payroll.WorkerDelete", new { seqnum = seqNum }, false);
            Assert.True(Api.Call("Payroll.WorkerGet", new { seqnum = seqNum }, false).IsError);
        }

        [Fact]
        public void WorkersTaxRatesAreRead()
        {
            Api.Database("{" + WORKERS + @", ""PersonnelLocal"": [ { ""SeqNum"": 1, ""PersonnelSeqNum"": 1, ""Locality"": ""Akron"", ""Rate"": 2 } ],
                ""PersonnelState"": [ { ""SeqNum"": 1, ""PersonnelSeqNum"": 1, ""State"": ""OH"", ""Rate"": 3 }, { ""SeqNum"": 2, ""PersonnelSeqNum"": 2, ""State"": ""PA"", ""Rate"": 4 } ] }");
            Assert.Equal("Akron", (string)Api.Ok("Payroll.LocalTaxRateGet", new { seqnum = 1 }, false)["Locality"]);
            Assert.True(Api.Call("Payroll.LocalTaxRateGet", new { seqnum = 2 }, false).IsError);
            Assert.Equal("OH", (string)Api.Ok("Payroll.StateTaxRateGet", new { seqnum = 1 }, false).Single()["State"]);
            Assert.Equal(2, (int)Api.Ok("Payroll.StateTaxRateList", new { find = new { State = "pa" } }, false).Single()["PersonnelSeqNum"]);
        }

        [Fact]
        public void PreparePayrollComputesPayOnceUnlessReset()
        {
            Api.Database("{" + WORKERS + @", ""Deductions"": [ { ""SeqNum"": 1, ""PersonnelSeqNum"": 1, ""Amount"": 50 } ],
                ""PersonnelLocal"": [ { ""SeqNum"": 1, ""PersonnelSeqNum"": 1, ""Rate"": 2 } ], ""PersonnelState"": [ { ""SeqNum"": 1, ""PersonnelSeqNum"": 1, ""Rate"": 3 } ] }");
            JToken pay = Api.Ok("Payroll.PreparePayroll", new { model = new { PaidEndDate = "2026-01-15", AdjustYTD = true } }, false).Single();
            Assert.Equal("Ann Lee", (string)pay["Name"]);
            Assert.Equal(new[] { 1000.0, 50, 30, 20, 900 }, new[] { "Gross", "Deductions", "StateTax", "LocalTax", "Net" }.Select(f => (double)pay[f]));
            Assert.True((bool)Api.Ok("DoRecordsWithPayDateExist", new { PayDate = "2026-01-15", UserName = Api.USER }, false));
            Assert.False((bool)Api.Ok("DoRecordsWithPayDateExist", new { PayDate = "2026-01-16", UserName = Api.USER }, false));

            JToken worker = Api.Ok("Payroll.WorkerGet", new { seqnum = 1 }, false);
            worker["PayRate"] = 1200;
            Api.Ok("Payroll.WorkerSave", new { ModelJson = worker }, false);
            Assert.Equal(1000, (double)Api.Ok("Payroll.PreparePayroll", new { model = new { PaidEndDate = "2026-01-15" } }, false).Single()["Gross"]);
            Assert.True(Api.Call("Payroll.PreparePayroll", new { model = new { PaidEndDate = "2026-01-15", IsOkToResetExistingPayDate = true } }, false).IsError);
            Assert.Equal(1200, (double)Api.Ok("Payroll.PreparePayroll", new { model = new { PeriodEndDate = "2026-01-01", PaidEndDate = "2026-01-15", IsOkToResetExistingPayDate = true } }, false).Single()["Gross"]);
            Assert.Equal(0.0, Rfms.Model.Common.PersonnelManagement.Personnel.Get(1).YtdGross);
            Assert.False(DbLogon.SystemConfiguration.PayrollSettings.IsPreparePayLocked);
        }

        [Fact]
        public void PayrollCheckIsAWorkersCheckToThePayee()
        {
            Api.Database("{" + WORKERS + @", ""PayHistory"": [ { ""SeqNum"": 1, ""PersonnelSeqNum"": 1, ""CheckNumber"": ""5001"" } ] }");
            Assert.True((bool)Api.Ok("PayRollService.IsPayrollCheck", new { Payee = "ann lee", BankingDataRow = new { CheckNumber = "5001" } }, false));
            Assert.False((bool)Api.Ok("PayRollService.IsPayrollCheck", new { Payee = "Bo Ray", BankingDataRow = new { CheckNumber = "5001" } }, false));
            Assert.True(Api.Call("PayRollService.IsPayrollCheck", new { Payee = "Ann Lee" }, false).IsError);
        }

        [Fact]
        public void APTaxFormsAreGeneratedFromPaidPayablesAndTransferred()
        {
            Api.Database(@"{ ""Payable"": [ { ""SeqNum"": 1, ""SupplierNumber"": 7, ""SupplierName"": ""Mohawk"", ""AmountPaid"": 400, ""PaidDate"": ""2025-02-01"" },
                { ""SeqNum"": 2, ""SupplierNumber"": 7, ""SupplierName"": ""Mohawk"", ""AmountPaid"": 300, ""PaidDate"": ""2025-06-01"" },
                { ""SeqNum"": 3, ""SupplierNumber"": 9, ""SupplierName"": ""Shaw"", ""AmountPaid"": 100, ""PaidDate"": ""2025-06-01"" } ] }");
            JToken defaults = Api.Ok("Payroll.TaxFormAPGenerateParametersGet", null, false);
            Assert.Equal(Date.Now.Value.Year - 1, (int)defaults["TaxYear"]);
            Assert.Equal(600, (double)defaults["MinimumAmount"]);

            Assert.Contains("1 AP tax forms were generated for 2025", Api.Json(Api.Call("Payroll.APTaxFormGeneration", new { ModelJson = new { TaxYear = 2025, MinimumAmount = 600 } }, false)).ToString());
            JToken form = Api.Ok("Payroll.APTaxFormList", new { ModelJson = new { TaxYear = 2025 } }, false).Single();
            Assert.Equal(700, (double)form["Amount"]);
            int seqNum = (int)form["SeqNum"];
            Assert.Equal(750, (double)Api.Ok("Payroll.APTaxFormSave", new { ModelJson = new { SeqNum = seqNum, TaxYear = 2025, SupplierNumber = 7, SupplierName = "Mohawk", Amount = 750 } }, false)["Amount"]);
            Assert.Equal(750, (double)Api.Ok("Payroll.APTaxFormGet", new { seqnum = seqNum }, false)["Amount"]);

            JToken transferred = Api.Ok("Payroll.APTaxFormTransfer", new { seqnum = seqNum }, false);
            Assert.Equal("1099", (string)transferred["FormType"]);
            Assert.Equal(750, (double)Api.Ok("Payroll.TaxFormGet", new { seqnum = (int)transferred["SeqNum"] }, false)["Amount"]);

            Api.Ok("Payroll.APTaxFormDelete", new { seqnum = seqNum }, false);
            Assert.Contains("could not retrieve APTaxForm", Api.Json(Api.Call("Payroll.APTaxFormGet", new { seqnum = seqNum }, false)).ToString());
        }

        [Fact]
        public void TaxFormsAreGeneratedFromTheYearsPay()
        {
            Api.Database("{" + WORKERS + @", ""PayHistory"": [ { ""SeqNum"": 1, ""PersonnelSeqNum"": 1, ""PayDate"": ""2025-01-15"", ""Gross"": 1000, ""StateTax"": 30 },
                { ""SeqNum"": 2, ""PersonnelSeqNum"": 1, ""PayDate"": ""2025-02-15"", ""Gross"": 1000, ""StateTax"": 30 }, { ""SeqNum"": 3, ""PersonnelSeqNum"": 2, ""PayDate"": ""2024-12-15"", ""Gross"": 9 } ] }");
            Assert.Equal(0, (int)Api.Ok("Payroll.TaxFormGenerateParametersGet", null, false)["FormsGenerated"]);
            Api.Call("Payroll.TaxFormGeneration", new { ModelJson = new { TaxYear = 2025 } }, false);
            JToken form = Api.Ok("Payroll.TaxFormList", new { ModelJson = new { TaxYear = 2025 } }, false).Single();
            Assert.Equal(new object[] { "W-2", "Ann Lee", 2000.0, 60.0 }, new object[] { (string)form["FormType"], (string)form["Name"], (double)form["Amount"], (double)form["StateTax"] });

            int seqNum = (int)form["SeqNum"];
            Assert.Equal("Ann B Lee", (string)Api.Ok("Payroll.TaxFormSave", new { ModelJson = new { SeqNum = seqNum, TaxYear = 2025, FormType = "W-2", Name = "Ann B Lee" } }, false)["Name"]);
            Api.Ok("Payroll.TaxFormDelete", new { seqnum = seqNum }, false);
            Assert.Empty(Api.Ok("Payroll.TaxFormList", null, false));
            Assert.True(Api.Call("Payroll.TaxFormDelete", new { seqnum = seqNum }, false).IsError);
        }
    }
}
