using Newtonsoft.Json.Linq;
using System.Linq;
using Xunit;

namespace MeasureOrderEntryService.Tests
{
    public class OrderEntryModelTests
    {
        private const string DATA = @"{ ""Customer"": [ { ""SeqNum"": 1, ""LastName"": ""Lee"", ""CustomerType"": ""RES"" } ],
            ""Order"": [ { ""OrderNumber"": ""O000001"", ""OrderType"": ""ORDER"", ""CustSeqNum"": 1, ""OrderDate"": ""2026-01-02"", ""Lines"": [
                    { ""LineNumber"": 1, ""ItemNumber"": ""BER"", ""Quantity"": 10, ""UnitPrice"": 5, ""Length"": 20 }, { ""LineNumber"": 2, ""ItemNumber"": ""BER"", ""Quantity"": 4, ""UnitPrice"": 5 } ] },
                { ""OrderNumber"": ""O000002"", ""OrderType"": ""ORDER"", ""CustSeqNum"": 1, ""OrderDate"": ""2026-02-01"", ""Lines"": [ { ""LineNumber"": 1, ""Quantity"": 1, ""UnitPrice"": 30 } ] },
                { ""OrderNumber"": ""Q000001"", ""OrderType"": ""QUOTE"", ""CustSeqNum"": 1, ""OrderDate"": ""2026-01-05"", ""Lines"": [ { ""LineNumber"": 1, ""ItemNumber"": ""TIL"", ""Quantity"": 3, ""UnitPrice"": 7 } ] } ] }";

        private static object Lock(string number)
        {
            JToken info = Api.Ok("LockOrderQuoteEstimate", new { order_number = number });
            return new { LockType = number.StartsWith("Q") ? "Quote" : "Order", Number = number, SessionId = (string)info["SessionId"] };
        }

        private static string Error(string method, object parameters)
        {
            Rfms.Core.Api.AbstractMessageHandlerResponse response = Api.Call(method, parameters, false);
            Assert.True(response.IsError, method);
            return Api.Json(response).ToString();
        }

        [Fact]
        public void OrdersAndQuotesAreTheLegacyOnesAndSaveUnderTheirLock()
        {
            Api.Database(DATA);
            JToken order = Api.Ok("OrderEntry.GetWebOrder", new { OrderNumber = "1" }, false);
            Assert.Equal(70, (double)order["Total"]);
            Assert.Equal(21, (double)Api.Ok("OrderEntry.GetQuote", new { OrderNumber = "1" }, false)["Total"]);
            Assert.Contains("not found", Error("OrderEntry.GetClaim", new { OrderNumber = "7" }));
            Assert.Contains("No quote number", Error("OrderEntry.GetQuote", new { }));

            order["Header"]["Notes"] = "Call first";
            Assert.Contains("No lock was given", Error("OrderEntry.Save", new { Order = order }));
            Api.Ok("OrderEntry.Save", new { Order = order, LockEntry = Lock("O000001") }, false);
            Assert.Equal("Call first", (string)Api.Ok("GetOrder", new { order_number = "1" })["Notes"]);

            JToken rows = Api.Ok("OrderEntry.OrderQuery", new { OrderFind = new { OrderType = "ORDER", StartDate = "2026-01-15" } }, false);
            Assert.Equal("O000002", (string)rows.Single()["OrderNumber"]);
        }

        [Fact]
        public void VoidingRefusesAVoidOrAPaidOrder()
        {
            Api.Database(DATA.Replace(@"""Order"":", @"""Payment"": [ { ""SeqNum"": 1, ""OrderNumber"": ""O000002"", ""Amount"": 5 } ], ""Order"":"));
            Assert.True((bool)Api.Ok("OrderEntry.VoidOrder", new { InvoiceNumber = "O000001" }, false)["Header"]["Voided"]);
            Assert.Contains("already void", Error("OrderEntry.VoidOrder", new { InvoiceNumber = "O000001" }));
            Assert.Contains("has payments", Error("OrderEntry.VoidOrder", new { InvoiceNumber = "O000002" }));
        }

        [Fact]
        public void DeliveringStagesTheCutsOfAnErrmOrderUnlessExpress()
        {
            Api.Database(DATA.Replace(@"""CustSeqNum"": 1, ""OrderDate"": ""2026-01-02""", @"""CustSeqNum"": 1, ""ERRM"": true, ""OrderDate"": ""2026-01-02"""));
            object lockEntry = Lock("O000001");
            JToken staged = Api.Ok("OrderEntry.DeliverLines", new { DeliverParameters = new { OrderNumber = "1", SelectedLineNumbers = new[] { 1 } }, LockInfo = lockEntry }, false);
            Assert.Equal("Staged Lines Processed", (string)staged["Messages"][0]);
            Assert.Contains("already staged", Error("OrderEntry.DeliverLines", new { DeliverParameters = new { OrderNumber = "1", SelectedLineNumbers = new[] { 1 } }, LockInfo = lockEntry }));
            Api.Ok("OrderEntry.DeliverLines", new { DeliverParameters = new { OrderNumber = "1", SelectedLineNumbers = new[] { 1, 2 }, DoingExpress = true }, LockInfo = lockEntry }, false);
            Assert.True((bool)Api.Ok("GetOrder", new { order_number = "1" })["Lines"][1]["Delivered"]);
            Assert.Contains("No lock info", Error("OrderEntry.DeliverLines", new { DeliverParameters = new { OrderNumber = "1" } }));

            Api.Ok("OrderEntry.OkToJobCost", new { JobCostParameters = new { OrderNumber = "1", JobCostDate = "2026-01-31" } }, false);
            Assert.Contains("not delivered", Error("OrderEntry.OkToJobCost", new { JobCostParameters = new { OrderNumber = "2", JobCostDate = "2026-01-31" } }));
        }

        [Fact]
        public void CitiesAndCustomerTypesKeepTheirRecords()
        {
            Api.Database(DATA);
            int city = (int)Api.Ok("OrderEntry.CitySaveRecord", new { City = new { Name = "Dalton", ZipCode = "30720" } }, false)["SeqNum"];
            Assert.Equal("Dalton", (string)Api.Ok("ListCities", new { })[0]["Name"]);
            Assert.Single(Api.Ok("OrderEntry.CityQuery", new { CityFind = new { Name = "dal" } }, false));
            Api.Ok("OrderEntry.CityDeleteRecord", new { Seqnum = city }, false);
            Assert.Contains("not found", Error("OrderEntry.CityGetRecord", new { Seqnum = city }));

            int type = (int)Api.Ok("OrderEntry.CustomerTypeSaveRecord", new { JobType = new { Code = "RES" } }, false)["SeqNum"];
            Assert.Equal("RES", (string)Api.Ok("OrderEntry.CustomerTypeList", null, false).Single()["Code"]);
            Assert.Contains("used by customers", Error("OrderEntry.CustomerTypeDeleteRecord", new { JobTypeNumber = type }));
            Assert.Contains("needs its code", Error("OrderEntry.CustomerTypeSaveRecord", new { JobType = new { Code = "" } }));
        }

        [Fact]
        public void AddonsAndCreditMemosChangeTheirOrdersTotal()
        {
            Api.Database(DATA);
            object lockEntry = Lock("O000001");
            JToken order = Api.Ok("OrderEntry.AddonCreditMemoSaveRecord", new { Addon_CreditMemo = new { OrderNumber = "O000001", Type = "A", Lines = new[] { new { Quantity = 2, UnitPrice = 10 } } }, LockEntry = lockEntry }, false);
            Assert.Equal(90, (double)order["Total"]);
            Api.Ok("OrderEntry.AddonCreditMemoSaveRecord", new { Addon_CreditMemo = new { OrderNumber = "O000001", Type = "C", Lines = new[] { new { Quantity = 1, UnitPrice = 15 } } }, LockEntry = lockEntry }, false);
            JToken changes = Api.Ok("OrderEntry.AddonCreditMemoListRecords", new { InvoiceNumber = "1" }, false);
            Assert.Equal(new[] { 3, 4 }, changes.Select(c => (int)c["SeqNum"]));
            Assert.Equal("C", (string)Api.Ok("OrderEntry.AddonCreditMemoGetRecord", new { Seqnum = 4 }, false)["Type"]);

            Assert.Equal(70, (double)Api.Ok("OrderEntry.AddonCreditMemoDeleteRecord", new { Seqnum = 3, LockEntry = lockEntry }, false)["Total"] + 15);
            Assert.Contains("Could not delete", Error("OrderEntry.AddonCreditMemoDeleteRecord", new { Seqnum = 2, LockEntry = Lock("O000002") }));
            Assert.Contains("type of an addon", Error("OrderEntry.AddonCreditMemoSaveRecord", new { Addon_CreditMemo = new { OrderNumber = "O000001", Type = "X" }, LockEntry = lockEntry }));
        }

        [Fact]
        public void OveragesAreOrdersOfTheirOwnThatUpdateTheOriginalLines()
        {
            Api.Database(DATA);
            JToken overage = Api.Ok("OrderEntry.OverageSaveRecord", new { Overage = new { InvoiceNumber = "1" }, ModelList = new[] { new { ItemNumber = "BER", Quantity = 3 } },
                OrderLines = new[] { new { LineNumber = 2, ItemNumber = "BER", Quantity = 6, UnitPrice = 5 } } }, false);
            Assert.Equal("V", (string)overage["Header"]["Inv_Type"]);
            Assert.Equal(6, (double)Api.Ok("GetOrder", new { order_number = "1" })["Lines"][1]["Quantity"]);
            Assert.Equal(3, (double)Api.Ok("OrderEntry.OverageListRecords", new { InvoiceNumber = "O000001" }, false).Single()["Lines"][0]["Quantity"]);
            Assert.Equal("O000001", (string)Api.Ok("OrderEntry.OverageGetRecord", new { Seqnum = 3 }, false)["InvoiceNumber"]);
            Assert.Contains("No lock provided", Error("OrderEntry.OverageSaveRecord", new { Overage = new { SeqNum = 3, InvoiceNumber = "1" } }));
            Assert.Contains("has no line 9", Error("OrderEntry.OverageSaveRecord", new { Overage = new { InvoiceNumber = "1" }, OrderLines = new[] { new { LineNumber = 9 } } }));
        }

        [Fact]
        public void QuotesExportAndCopyAndLinesSplitAndCombine()
        {
            Api.Database(DATA);
            JToken order = Api.Ok("OrderEntry.ExportQuote", new { QuoteNumber = "1" }, false);
            Assert.Equal("O000003", (string)order["Header"]["OrderNumber"]);
            Assert.Single(Api.Ok("GetExportedOrderHistory", new { seqnum = 3 }));
            Assert.Contains("Failed to find quote", Error("OrderEntry.ExportQuote", new { QuoteNumber = "9" }));

            JToken quote = Api.Ok("OrderEntry.CopyQuote", new { Invoice_Type = "Order", Seqnum = 1, CopyLinesToNewQuote = true, Seqnum_List = new[] { 1002 } }, false);
            Assert.Equal(20, (double)quote["Total"]);

            JToken split = Api.Ok("OrderEntry.LineSplitRecord", new { Seqnum = 1001, Oe_Length = 5 }, false);
            Assert.Equal(1003, (int)split["SeqNum"]);
            Assert.Equal(2.5, (double)split["Quantity"]);
            Assert.Contains("at the same time", Error("OrderEntry.LineSplitRecord", new { Seqnum = 1001, Oe_Length = 5, Oe_Qty = 1 }));
            JToken combined = Api.Ok("OrderEntry.LineCombineRecord", new { Oe_Seqnum_List = new[] { 1001, 1002, 1003 } }, false);
            Assert.Equal(14, (double)combined["Quantity"]);
            Assert.Single(Api.Ok("GetOrder", new { order_number = "1" })["Lines"]);
        }

        [Fact]
        public void BaselinesCompareTheOrdersWithTheirSnapshot()
        {
            Api.Database(DATA);
            object parameters = new { BaselineParameters = new { ReportType = "Sold", ReportID = 1 } };
            Assert.Equal(70, (double)Api.Ok("OrderEntry.CreateBaseline", parameters, false)["Total"]);
            Assert.True((bool)Api.Ok("OrderEntry.BaseLineExists", new { Seqnum = 1, ReportType = "Sold" }, false));
            Assert.Contains("already exists", Error("OrderEntry.CreateBaseline", parameters));
            Assert.Contains("no discrepancies", Api.Ok("OrderEntry.BaselineDiscrepancies", new { HeaderSeqnum = 1 }, false).ToString());

            Api.Ok("OrderEntry.LineSplitRecord", new { Seqnum = 1001, Oe_Qty = 4 }, false);
            JToken rows = Api.Ok("OrderEntry.BaselineDiscrepancies", new { HeaderSeqnum = 1 }, false)["BaselineDiscrepanciesDataRows"];
            Assert.Equal(new[] { -20.0, 20.0 }, rows.Select(r => (double)r["Difference"]));
            Assert.Equal(0, (double)Api.Ok("OrderEntry.BaselineProgress", parameters, false)["Variance"]);

            int group = (int)Api.Ok("OrderEntry.BillingGroupCreate", new { new_value = new { Name = "Tower", OrderSeqNums = new[] { 1, 2 } } }, false)["SeqNum"];
            Assert.Equal(100, (double)Api.Ok("OrderEntry.CreateBaseline", new { BaselineParameters = new { ReportType = "Cascade", ReportID = group } }, false)["Total"]);
            Assert.Contains("Billing group 9 was not found", Error("OrderEntry.CreateBaseline", new { BaselineParameters = new { ReportType = "Cascade", ReportID = 9 } }));
        }

        [Fact]
        public void BillingGroupsHoldEachOrderOnce()
        {
            Api.Database(DATA);
            JToken group = Api.Ok("OrderEntry.BillingGroupCreate", new { new_value = new { Name = "Tower", OrderSeqNums = new[] { 1 } } }, false);
            int id = (int)group["SeqNum"];
            Assert.Equal(100, (double)Api.Ok("OrderEntry.BillingGroupAddOrder", new { bill_group_id = id, OrderJoinId = 2 }, false)["Total"]);
            Assert.Contains("already in a billing group", Error("OrderEntry.BillingGroupAddOrder", new { bill_group_id = id, OrderJoinId = 2 }));
            Assert.Contains("is in billing group", Error("OrderEntry.BillingGroupCreate", new { new_value = new { Name = "Other", OrderSeqNums = new[] { 2 } } }));
            Assert.Equal(2, (int)Api.Ok("OrderEntry.BillingGroupQuery", new { filter = new { OrderNumber = "2" } }, false).Single()["OrderCount"]);
            Api.Ok("OrderEntry.BillingGroupRemoveOrder", new { OrderNumber = "2" }, false);
            Assert.Single(Api.Ok("OrderEntry.BillingGroupGet", new { OrderNumber = "1" }, false)["Orders"]);
            Assert.Contains("not found", Error("OrderEntry.BillingGroupGet", new { OrderNumber = "2" }));
        }

        [Fact]
        public void AdditionalCommissionsComeFromSetupsAndOrderSales()
        {
            Api.Database(DATA);
            int setup = (int)Api.Ok("OrderEntry.AdditionalCommissionSetupSaveRecord", new { Model = new { Description = "Spiff", Salesperson = "ann", Percent = 10, CustSeqNum = 1 } }, false)["SeqNum"];
            Assert.Single(Api.Ok("OrderEntry.AdditionalCommissionSetupListRecords", null, false));
            JToken imported = Api.Ok("OrderEntry.AdditionalCommissionImportCustomerDefaults", new { Seqnum = 1 }, false);
            Assert.Equal(7, (double)imported.Single()["Amount"]);
            Assert.Empty(Api.Ok("OrderEntry.AdditionalCommissionImportCustomerDefaults", new { Seqnum = 1 }, false));
            Api.Ok("OrderEntry.AdditionalCommissionSaveRecord", new { Model = new { OrderNumber = "2", Salesperson = "bob", Amount = 4 } }, false);
            Assert.Equal(2, Api.Ok("OrderEntry.AdditionalCommissionListRecords", new { List = new[] { 1, 2 }, OrderType = "Order" }, false).Count());
            JToken commission = Api.Ok("OrderEntry.AdditionalCommissionGetRecord", new { Seqnum = 1, OrderNumber = "O000001" }, false).Single();
            Assert.Contains("used by orders", Error("OrderEntry.AdditionalCommissionSetupDeleteRecord", new { Seqnum = setup }));
            Api.Ok("OrderEntry.AdditionalCommissionDeleteRecord", new { Seqnum = (int)commission["SeqNum"] }, false);
            Api.Ok("OrderEntry.AdditionalCommissionSetupDeleteRecord", new { Seqnum = setup }, false);
            Assert.Contains("Order 9 was not found", Error("OrderEntry.AdditionalCommissionSaveRecord", new { Model = new { OrderNumber = "9" } }));
        }

        [Fact]
        public void ProviderRatesNeedTheirProvider()
        {
            Api.Database(@"{ ""Installer"": [ { ""SeqNum"": 3, ""Name"": ""Kim"" } ] }");
            int rate = (int)Api.Ok("OrderEntry.ProviderRatesSaveRecord", new { data = new { ProviderSeqNum = 3, ItemNumber = "LAB", Rate = 1.5 } }, false)["SeqNum"];
            Assert.Equal("Kim", (string)Api.Ok("OrderEntry.ProviderRatesQuery", new { FindFilter = new { ItemNumber = "lab" } }, false).Single()["ProviderName"]);
            Assert.Equal(1.5, (double)Api.Ok("OrderEntry.ProviderRatesGetRecord", new { RowIndex = rate }, false)["Rate"]);
            Api.Ok("OrderEntry.ProviderRatesDeleteRecord", new { RowIndex = rate }, false);
            Assert.Contains("Provider 4 was not found", Error("OrderEntry.ProviderRatesSaveRecord", new { data = new { ProviderSeqNum = 4 } }));
        }

        [Fact]
        public void WarehousePicksTheTicketedLinesFromAvailableRolls()
        {
            Api.Database(DATA.Replace(@"""Order"":", @"""Inventory"": [ { ""SeqNum"": 1, ""ItemNumber"": ""BER"", ""Location"": ""A1"", ""Quantity"": 50, ""Reserved"": 45 }, { ""SeqNum"": 2, ""ItemNumber"": ""BER"", ""Quantity"": 8, ""Reserved"": 8 } ], ""Order"":"));
            Assert.Equal(5, (double)Api.Ok("OrderEntry.AvailableInventoryForOrderLine", new { item_code = "BER", inv_num = "1", inv_line = 1 }, false)["Available"]);
            Assert.Contains("No records", Error("OrderEntry.AvailableInventoryForOrderLine", new { item_code = "TIL" }));

            JToken ready = Api.Ok("OrderEntry.SetWarehouseReadyToPick", new { inv_num = "1", SkippedOrderLines = new[] { 2 }, lockEntry = Lock("O000001") }, false);
            Assert.Equal(new[] { 1 }, ready["LineNumbers"].Select(l => (int)l));
            Assert.Equal("O000001", (string)Api.Ok("OrderEntry.GetOrdersReadyToPick", null, false).Single()["OrderNumber"]);
            Assert.Contains("No Orders", Error("OrderEntry.GetOrdersReadyToPick", new { FilterOutStates = new[] { 1 } }));
            Assert.Single(Api.Ok("OrderEntry.GetLinesReadyToPickForOrder", new { inv_num = "O000001" }, false));
            Assert.Equal("O000001", (string)Api.Ok("OrderEntry.GetPickingTicketForOrder", new { inv_num = "O000001" }, false)["Value"]["PickingTicketNumber"]);
            Assert.Contains("No lines ready", Error("OrderEntry.GetLinesReadyToPickForOrder", new { inv_num = "O000002" }));
        }

        [Fact]
        public void CardTokensAreIssuedForCustomersAndOfferedForTheBalance()
        {
            Api.Database(DATA.Replace(@"""Order"":", @"""Payment"": [ { ""SeqNum"": 1, ""OrderNumber"": ""O000001"", ""Amount"": 20, ""Date"": ""2026-01-03"" } ], ""Order"":"));
            JToken token = Api.Ok("Payment.AddCreditCardToken", new { inv_seqnum = new { ArCustSeqNum = 1, CardType = "Visa", CardNumber = "4111 1111 1111 1111" } }, false);
            Assert.Equal("1111", (string)token["LastFour"]);
            Assert.StartsWith("tok_", (string)token["Token"]);
            Assert.Null((string)token["CardNumber"]);
            Assert.Equal(80, (double)Api.Ok("Payment.ListCreditCardTokens", new { ar_cust_seqnum = 1 }, false).Single()["ArBalance"]);
            JToken options = Api.Ok("Payment.GetPaymentOptions", new { OrderNumber = "1" }, false);
            Assert.Equal(new[] { "Cash", "Check", "Visa ending 1111" }, options.Select(o => (string)o["Description"]));
            Assert.Equal(50, (double)options[2]["AmountDue"]);
            Api.Ok("Payment.DeleteCreditCardToken", new { RowIndex = (int)token["SeqNum"] }, false);
            Assert.Contains("was not found", Error("Payment.DeleteCreditCardToken", new { RowIndex = (int)token["SeqNum"] }));
            Assert.Contains("Customer 2 was not found", Error("Payment.AddCreditCardToken", new { inv_seqnum = new { ArCustSeqNum = 2, Token = "t" } }));
        }
    }
}
