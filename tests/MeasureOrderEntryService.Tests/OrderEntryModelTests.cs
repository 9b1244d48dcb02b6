/*
 * Runs the OrderEntry. model handlers end to end, from saving and voiding orders through to
 * billing groups, warehouse picking and card tokens. Each test reseeds from DATA, often through a
 * Replace that splices extra tables in front of the Order array or adds a field to the first
 * order. Methods are called as OE plus a name through the local Ok and Error helpers. Calls that
 * change an order take the object returned by Lock. The tests address O000001's two lines as
 * sequence numbers 1001 and 1002.
 */
using Newtonsoft.Json.Linq;
using Rfms.Core.Api;
using System.Linq;
using Xunit;

namespace MeasureOrderEntryService.Tests
{
    public class OrderEntryModelTests
    {
        private const string OE = "OrderEntry.";
        /// <summary>
        /// O000001 totals 10 x 5 + 4 x 5 = 70 and O000002 totals 30. Q000001 has no OrderType and
        /// totals 3 x 7 = 21. Every record belongs to customer 1, whose customer type is RES.
        /// </summary>
        private const string DATA = @"{ ""Customer"": [ { ""SeqNum"": 1, ""LastName"": ""Lee"", ""CustomerType"": ""RES"" } ],
            ""Order"": [ { ""OrderNumber"": ""O000001"", ""OrderType"": ""ORDER"", ""CustSeqNum"": 1, ""OrderDate"": ""2026-01-02"", ""Lines"": [
                    { ""LineNumber"": 1, ""ItemNumber"": ""BER"", ""Quantity"": 10, ""UnitPrice"": 5, ""Length"": 20 }, { ""LineNumber"": 2, ""ItemNumber"": ""BER"", ""Quantity"": 4, ""UnitPrice"": 5 } ] },
                { ""OrderNumber"": ""O000002"", ""OrderType"": ""ORDER"", ""CustSeqNum"": 1, ""OrderDate"": ""2026-02-01"", ""Lines"": [ { ""LineNumber"": 1, ""Quantity"": 1, ""UnitPrice"": 30 } ] },
                { ""OrderNumber"": ""Q000001"", ""CustSeqNum"": 1, ""Lines"": [ { ""LineNumber"": 1, ""Quantity"": 3, ""UnitPrice"": 7 } ] } ] }";

        /// <summary>
        /// Locks the order through LockOrderQuoteEstimate and returns the lock shape the OrderEntry
        /// calls take. It carries the session id the service handed back, so later changes are
        /// recognised as coming from the holder.
        /// </summary>
        private static object Lock(string number)
        {
            JToken info = Api.Ok("LockOrderQuoteEstimate", new { order_number = number });
            return new { LockType = "Order", Number = number, SessionId = (string)info["SessionId"] };
        }

        /// <summary>
        /// Passes false as Api.Ok's third argument on every call; Error below does the same with
        /// Api.Call.
        /// </summary>
        private static JToken Ok(string method, object parameters = null)
        {
            return Api.Ok(method, parameters, false);
        }

        private static string Error(string method, object parameters)
        {
            AbstractMessageHandlerResponse response = Api.Call(method, parameters, false);
            Assert.True(response.IsError, method);
            return Api.Json(response).ToString();
        }

        [Fact]
        public void OrdersAreTheLegacyOnesAndSaveUnderTheirLock()
        {
            Api.Database(DATA);
            // GetWebOrder and GetQuote both take the bare number 1 and resolve it to O000001 or
            // Q000001, which total 70 and 21.
            JToken order = Ok(OE + "GetWebOrder", new { OrderNumber = "1" });
            Assert.Equal(70, (double)order["Total"]);
            Assert.Equal(21, (double)Ok(OE + "GetQuote", new { OrderNumber = "1" })["Total"]);

            order["Header"]["Notes"] = "Call first";
            // Saving without a lock is refused. The locked save then shows the new notes through
            // the legacy GetOrder.
            Assert.Contains("No lock was given", Error(OE + "Save", new { Order = order }));
            Ok(OE + "Save", new { Order = order, LockEntry = Lock("O000001") });
            Assert.Equal("Call first", (string)Api.Ok("GetOrder", new { order_number = "1" })["Notes"]);

            // Only O000002 is an ORDER dated after the start date.
            JToken rows = Ok(OE + "OrderQuery", new { OrderFind = new { OrderType = "ORDER", StartDate = "2026-01-15" } });
            Assert.Equal("O000002", (string)rows.Single()["OrderNumber"]);
        }

        [Fact]
        public void VoidingRefusesAVoidOrAPaidOrder()
        {
            // The Replace splices a Payment table in front of Order, giving O000002 a payment of
            // 5.
            Api.Database(DATA.Replace(@"""Order"":", @"""Payment"": [ { ""SeqNum"": 1, ""OrderNumber"": ""O000002"", ""Amount"": 5 } ], ""Order"":"));
            // The first void succeeds. A second void of the same order is refused, and the order
            // with a payment cannot be voided.
            Assert.True((bool)Ok(OE + "VoidOrder", new { InvoiceNumber = "O000001" })["Header"]["Voided"]);
            Assert.Contains("already void", Error(OE + "VoidOrder", new { InvoiceNumber = "O000001" }));
            Assert.Contains("has payments", Error(OE + "VoidOrder", new { InvoiceNumber = "O000002" }));
        }

        [Fact]
        public void AVoidedOrderLeavesTheReceivables()
        {
            Api.Database(DATA);
            Ok(OE + "VoidOrder", new { InvoiceNumber = "O000001" });
            // With O000001 void, only O000002's 30 stays in receivables.
            Assert.Equal(30, (double)Ok("Accounting.AccountsReceivableARTotalsQuery", new { findModel = new { } }).Single()["Balance"]);
        }

        [Fact]
        public void ErrmOrdersStageCutsUnlessExpress()
        {
            // The Replace adds the ERRM flag only to O000001, the one order whose date matches the
            // search text.
            Api.Database(DATA.Replace(@"""CustSeqNum"": 1, ""OrderDate"": ""2026-01-02""", @"""CustSeqNum"": 1, ""ERRM"": true, ""OrderDate"": ""2026-01-02"""));
            object lockEntry = Lock("O000001");
            JToken staged = Ok(OE + "DeliverLines", new { DeliverParameters = new { OrderNumber = "1", SelectedLineNumbers = new[] { 1 } }, LockInfo = lockEntry });
            Assert.Equal("Staged Lines Processed", (string)staged["Messages"][0]);
            Assert.Contains("already staged", Error(OE + "DeliverLines", new { DeliverParameters = new { OrderNumber = "1", SelectedLineNumbers = new[] { 1 } }, LockInfo = lockEntry }));
            Ok(OE + "DeliverLines", new { DeliverParameters = new { OrderNumber = "1", SelectedLineNumbers = new[] { 1, 2 }, DoingExpress = true }, LockInfo = lockEntry });
            Assert.True((bool)Api.Ok("GetOrder", new { order_number = "1" })["Lines"][1]["Delivered"]);

            // O000001 is now delivered and can be job-costed; O000002 was never delivered.
            Ok(OE + "OkToJobCost", new { JobCostParameters = new { OrderNumber = "1", JobCostDate = "2026-01-31" } });
            Assert.Contains("not delivered", Error(OE + "OkToJobCost", new { JobCostParameters = new { OrderNumber = "2", JobCostDate = "2026-01-31" } }));
        }

        [Fact]
        public void CitiesAndCustomerTypesKeepTheirRecords()
        {
            Api.Database(DATA);
            // The saved city's SeqNum is kept for the later delete and lookup. The query 'dal'
            // finds the city by part of its name in any letter case.
            int city = (int)Ok(OE + "CitySaveRecord", new { City = new { Name = "Dalton", ZipCode = "30720" } })["SeqNum"];
            Assert.Equal("Dalton", (string)Api.Ok("ListCities", new { })[0]["Name"]);
            Assert.Single(Ok(OE + "CityQuery", new { CityFind = new { Name = "dal" } }));
            Ok(OE + "CityDeleteRecord", new { Seqnum = city });
            Assert.Contains("not found", Error(OE + "CityGetRecord", new { Seqnum = city }));

            // Customer 1 already has type RES, so the new RES type is in use and cannot be
            // deleted. A blank code is refused at save.
            int type = (int)Ok(OE + "CustomerTypeSaveRecord", new { JobType = new { Code = "RES" } })["SeqNum"];
            Assert.Equal("RES", (string)Ok(OE + "CustomerTypeList", null).Single()["Code"]);
            Assert.Contains("used by customers", Error(OE + "CustomerTypeDeleteRecord", new { JobTypeNumber = type }));
            Assert.Contains("needs its code", Error(OE + "CustomerTypeSaveRecord", new { JobType = new { Code = "" } }));
        }

        [Fact]
        public void AddonsAndCreditMemosChangeTheirOrdersTotal()
        {
            Api.Database(DATA);
            object lockEntry = Lock("O000001");
            // Builds a one-line addon or credit memo at the given price for O000001 under the
            // lock. The type letter decides how it moves the total.
            System.Func<string, int, object> change = (type, price) => new { Addon_CreditMemo = new { OrderNumber = "O000001", Type = type, Lines = new[] { new { Quantity = 1, UnitPrice = price } } }, LockEntry = lockEntry };
            // Addon A of 20 raises the total from 70 to 90.
            JToken order = Ok(OE + "AddonCreditMemoSaveRecord", change("A", 20));
            Assert.Equal(90, (double)order["Total"]);
            Ok(OE + "AddonCreditMemoSaveRecord", change("C", 15));
            // The two changes get SeqNum 3 and 4, and record 4 is the credit memo.
            JToken changes = Ok(OE + "AddonCreditMemoListRecords", new { InvoiceNumber = "1" });
            Assert.Equal(new[] { 3, 4 }, changes.Select(c => (int)c["SeqNum"]));
            Assert.Equal("C", (string)Ok(OE + "AddonCreditMemoGetRecord", new { Seqnum = 4 })["Type"]);

            // Deleting addon 3 leaves 70 - 15 = 55 with the credit memo still applied, so adding
            // 15 back gives the original 70.
            Assert.Equal(70, (double)Ok(OE + "AddonCreditMemoDeleteRecord", new { Seqnum = 3, LockEntry = lockEntry })["Total"] + 15);
            // Only known type letters are accepted, and X is refused.
            Assert.Contains("type of an addon", Error(OE + "AddonCreditMemoSaveRecord", change("X", 1)));
        }

        [Fact]
        public void OveragesUpdateTheOriginalLines()
        {
            Api.Database(DATA);
            JToken overage = Ok(OE + "OverageSaveRecord", new { Overage = new { InvoiceNumber = "1" }, ModelList = new[] { new { ItemNumber = "BER", Quantity = 3 } },
                OrderLines = new[] { new { LineNumber = 2, ItemNumber = "BER", Quantity = 6, UnitPrice = 5 } } });
            // The saved overage is a header of type V, read back with its line of 3 and linked to
            // O000001 as record 3.
            Assert.Equal("V", (string)overage["Header"]["Inv_Type"]);
            Assert.Equal(6, (double)Api.Ok("GetOrder", new { order_number = "1" })["Lines"][1]["Quantity"]);
            Assert.Equal(3, (double)Ok(OE + "OverageListRecords", new { InvoiceNumber = "O000001" }).Single()["Lines"][0]["Quantity"]);
            Assert.Equal("O000001", (string)Ok(OE + "OverageGetRecord", new { Seqnum = 3 })["InvoiceNumber"]);
            // A line number the original order lacks is refused by its number.
            Assert.Contains("has no line 9", Error(OE + "OverageSaveRecord", new { Overage = new { InvoiceNumber = "1" }, OrderLines = new[] { new { LineNumber = 9 } } }));
        }

        [Fact]
        public void QuotesExportAndCopyAndLinesSplitAndCombine()
        {
            Api.Database(DATA);
            // Exporting quote 1 creates O000003, the next number after the two seeded orders, and
            // records one history entry for header 3.
            JToken order = Ok(OE + "ExportQuote", new { QuoteNumber = "1" });
            Assert.Equal("O000003", (string)order["Header"]["OrderNumber"]);
            Assert.Single(Api.Ok("GetExportedOrderHistory", new { seqnum = 3 }));

            JToken quote = Ok(OE + "CopyQuote", new { Invoice_Type = "Order", Seqnum = 1, CopyLinesToNewQuote = true, Seqnum_List = new[] { 1002 } });
            Assert.Equal(20, (double)quote["Total"]);

            JToken split = Ok(OE + "LineSplitRecord", new { Seqnum = 1001, Oe_Length = 5, IsCustomer = true });
            Assert.Equal(1003, (int)split["SeqNum"]);
            Assert.Contains("at the same time", Error(OE + "LineSplitRecord", new { Seqnum = 1001, Oe_Length = 5, Oe_Qty = 1 }));
            Assert.Equal("OrderEntry_LineCombineRecord", Api.Call(OE + "LineCombineRecord", new { Oe_Seqnum_List = new[] { 1001, 1009 }, IsCustomer = true }, false).MethodName);
            // Combining 1001, 1002 and the split-off 1003 gives one line of 10 + 4 = 14 and leaves
            // O000001 with a single line.
            JToken combined = Ok(OE + "LineCombineRecord", new { Oe_Seqnum_List = new[] { 1001, 1002, 1003 }, IsCustomer = true });
            Assert.Equal(14, (double)combined["Quantity"]);
            Assert.Single(Api.Ok("GetOrder", new { order_number = "1" })["Lines"]);
        }

        [Fact]
        public void BaselinesCompareTheOrdersWithTheirSnapshot()
        {
            Api.Database(DATA);
            object parameters = new { BaselineParameters = new { ReportType = "Sold", ReportID = 1 } };
            // A Sold baseline snapshots O000001 at 70. It then exists, cannot be created twice,
            // and shows no discrepancies while nothing has changed.
            Assert.Equal(70, (double)Ok(OE + "CreateBaseline", parameters)["Total"]);
            Assert.True((bool)Ok(OE + "BaseLineExists", new { Seqnum = 1, ReportType = "Sold" }));
            Assert.Contains("already exists", Error(OE + "CreateBaseline", parameters));
            Assert.Contains("no discrepancies", Ok(OE + "BaselineDiscrepancies", new { HeaderSeqnum = 1 }).ToString());

            Ok(OE + "LineSplitRecord", new { Seqnum = 1001, Oe_Qty = 4, IsCustomer = true });
            JToken rows = Ok(OE + "BaselineDiscrepancies", new { HeaderSeqnum = 1 })["BaselineDiscrepanciesDataRows"];
            Assert.Equal(new[] { -20.0, 20.0 }, rows.Select(r => (double)r["Difference"]));
            Assert.Equal(0, (double)Ok(OE + "BaselineProgress", parameters)["Variance"]);
        }

        [Fact]
        public void BillingGroupsHoldEachOrderOnce()
        {
            Api.Database(DATA);
            // The group starts with order 1 at 70. Adding order 2 at 30 makes 100, and a Cascade
            // baseline on the group also reports 100.
            int id = (int)Ok(OE + "BillingGroupCreate", new { new_value = new { Name = "Tower", OrderSeqNums = new[] { 1 } } })["SeqNum"];
            Assert.Equal(100, (double)Ok(OE + "BillingGroupAddOrder", new { bill_group_id = id, OrderJoinId = 2 })["Total"]);
            Assert.Equal(100, (double)Ok(OE + "CreateBaseline", new { BaselineParameters = new { ReportType = "Cascade", ReportID = id } })["Total"]);
            // An order may be in only one billing group, whether it is added to the same group
            // again or put into a new one.
            Assert.Contains("already in a billing group", Error(OE + "BillingGroupAddOrder", new { bill_group_id = id, OrderJoinId = 2 }));
            Assert.Contains("is in billing group", Error(OE + "BillingGroupCreate", new { new_value = new { Name = "Other", OrderSeqNums = new[] { 2 } } }));
            // Querying by order 2 returns its group with both orders. After order 2 is removed,
            // order 1's group holds one order.
            Assert.Equal(2, (int)Ok(OE + "BillingGroupQuery", new { filter = new { OrderNumber = "2" } }).Single()["OrderCount"]);
            Ok(OE + "BillingGroupRemoveOrder", new { OrderNumber = "2" });
            Assert.Single(Ok(OE + "BillingGroupGet", new { OrderNumber = "1" })["Orders"]);
        }

        [Fact]
        public void AdditionalCommissionsComeFromSetupsAndOrderSales()
        {
            Api.Database(DATA);
            // The 10 percent setup for customer 1 imports as 10% of O000001's 70 = 7, and a second
            // import adds nothing.
            int setup = (int)Ok(OE + "AdditionalCommissionSetupSaveRecord", new { Model = new { Description = "Spiff", Salesperson = "ann", Percent = 10, CustSeqNum = 1 } })["SeqNum"];
            Assert.Single(Ok(OE + "AdditionalCommissionSetupListRecords"));
            JToken imported = Ok(OE + "AdditionalCommissionImportCustomerDefaults", new { Seqnum = 1 });
            Assert.Equal(7, (double)imported.Single()["Amount"]);
            Assert.Empty(Ok(OE + "AdditionalCommissionImportCustomerDefaults", new { Seqnum = 1 }));
            Ok(OE + "AdditionalCommissionSaveRecord", new { Model = new { OrderNumber = "2", Salesperson = "bob", Amount = 4 } });
            // Orders 1 and 2 each hold one commission: the imported one and the 4 saved on order
            // 2.
            Assert.Equal(2, Ok(OE + "AdditionalCommissionListRecords", new { List = new[] { 1, 2 }, OrderType = "Order" }).Count());
            JToken commission = Ok(OE + "AdditionalCommissionGetRecord", new { Seqnum = 1, OrderNumber = "O000001" }).Single();
            // The setup cannot be deleted while the imported commission uses it. Deleting that
            // commission first lets the setup go.
            Assert.Contains("used by orders", Error(OE + "AdditionalCommissionSetupDeleteRecord", new { Seqnum = setup }));
            Ok(OE + "AdditionalCommissionDeleteRecord", new { Seqnum = (int)commission["SeqNum"] });
            Ok(OE + "AdditionalCommissionSetupDeleteRecord", new { Seqnum = setup });
            // Saving a commission on an order number absent from the data is refused.
            Assert.Contains("Order 9 was not found", Error(OE + "AdditionalCommissionSaveRecord", new { Model = new { OrderNumber = "9" } }));
        }

        [Fact]
        public void ProviderRatesNeedTheirProvider()
        {
            Api.Database(@"{ ""Installer"": [ { ""SeqNum"": 3, ""Name"": ""Kim"" } ] }");
            // The rate's SeqNum serves as the RowIndex for the later get and delete. The query
            // 'lab' matches LAB and reports the installer's name.
            int rate = (int)Ok(OE + "ProviderRatesSaveRecord", new { data = new { ProviderSeqNum = 3, ItemNumber = "LAB", Rate = 1.5 } })["SeqNum"];
            Assert.Equal("Kim", (string)Ok(OE + "ProviderRatesQuery", new { FindFilter = new { ItemNumber = "lab" } }).Single()["ProviderName"]);
            Assert.Equal(1.5, (double)Ok(OE + "ProviderRatesGetRecord", new { RowIndex = rate })["Rate"]);
            Ok(OE + "ProviderRatesDeleteRecord", new { RowIndex = rate });
            // A rate for a provider missing from the Installer table is refused.
            Assert.Contains("Provider 4 was not found", Error(OE + "ProviderRatesSaveRecord", new { data = new { ProviderSeqNum = 4 } }));
        }

        [Fact]
        public void WarehousePicksTicketedLines()
        {
            Api.Database(DATA.Replace(@"""Order"":", @"""Inventory"": [ { ""SeqNum"": 1, ""ItemNumber"": ""BER"", ""Location"": ""A1"", ""Quantity"": 50, ""Reserved"": 45 }, { ""SeqNum"": 2, ""ItemNumber"": ""BER"", ""Quantity"": 8, ""Reserved"": 8 } ], ""Order"":"));
            Assert.Equal(5, (double)Ok(OE + "AvailableInventoryForOrderLine", new { item_code = "BER", inv_num = "1", inv_line = 1 })["Available"]);

            // Without skipped lines or a lock, the call is checked only for the name it answers
            // under.
            Assert.Equal("OrderEntry_SetWarehouseReadyToPick", Api.Call(OE + "SetWarehouseReadyToPick", new { inv_num = "1" }, false).MethodName);
            Ok(OE + "SetWarehouseReadyToPick", new { inv_num = "1", SkippedOrderLines = new[] { 2 }, lockEntry = Lock("O000001") });
            Assert.Equal("O000001", (string)Ok(OE + "GetOrdersReadyToPick", null).Single()["OrderNumber"]);
            // Filtering out state 1 removes the only ready order, and that comes back as an error
            // rather than an empty list.
            Assert.Contains("No Orders", Error(OE + "GetOrdersReadyToPick", new { FilterOutStates = new[] { 1 } }));
            Assert.Single(Ok(OE + "GetLinesReadyToPickForOrder", new { inv_num = "O000001" }));
            Assert.Equal("O000001", (string)Ok(OE + "GetPickingTicketForOrder", new { inv_num = "O000001" })["Value"]["PickingTicketNumber"]);
        }

        [Fact]
        public void CardTokensAreOfferedForTheBalance()
        {
            // The splice adds a payment of 20 against O000001.
            Api.Database(DATA.Replace(@"""Order"":", @"""Payment"": [ { ""SeqNum"": 1, ""OrderNumber"": ""O000001"", ""Amount"": 20, ""Date"": ""2026-01-03"" } ], ""Order"":"));
            // The stored token keeps only the card's last four digits and comes back without the
            // full number.
            JToken token = Ok("Payment.AddCreditCardToken", new { inv_seqnum = new { ArCustSeqNum = 1, CardType = "Visa", CardNumber = "4111 1111 1111 1111" } });
            Assert.Equal("1111", (string)token["LastFour"]);
            Assert.Null((string)token["CardNumber"]);
            // Customer 1's balance is 70 + 30 - 20 = 80. O000001 alone owes 70 - 20 = 50, the
            // amount offered against the card.
            Assert.Equal(80, (double)Ok("Payment.ListCreditCardTokens", new { ar_cust_seqnum = 1 }).Single()["ArBalance"]);
            JToken options = Ok("Payment.GetPaymentOptions", new { OrderNumber = "1" });
            // The saved card is offered after cash and check, described by its type and last four
            // digits.
            Assert.Equal(new[] { "Cash", "Check", "Visa ending 1111" }, options.Select(o => (string)o["Description"]));
            Assert.Equal(50, (double)options[2]["AmountDue"]);
            Ok("Payment.DeleteCreditCardToken", new { RowIndex = (int)token["SeqNum"] });
            // A token for a customer absent from the data is refused.
            Assert.Contains("Customer 2 was not found", Error("Payment.AddCreditCardToken", new { inv_seqnum = new { ArCustSeqNum = 2, Token = "t" } }));
        }
    }
}
