/*
 * Exercises the order-entry message methods end to end. Each test passes the DATA fixture to
 * Api.Database, calls methods by name and checks the JSON they reply with. Calls that must succeed
 * go through Api.Ok. Calls that must fail go through the Error helper, which asserts the error
 * flag and returns the reply text so its message can be searched. Methods that change an order or
 * quote take a lock_info token, which the Lock helper gets by locking the number first. Several
 * tests depend on a lock taken earlier in the same test still being held when a later call runs.
 */
using Newtonsoft.Json.Linq;
using Rfms.Core.Api;
using Rfms.Locking;
using System.Linq;
using Xunit;

namespace MeasureOrderEntryService.Tests
{
    public class OrdersTests
    {
        /// <summary>
        /// Fixture: customer 1 is retail with tax code ST, which has a 10 percent row. Customer 2,
        /// Acme, has tax code XX, which has no TaxCode row, so taxing its orders fails. Order
        /// O000001 holds one line of 1 x 100, and quote Q000001 holds one line of 2 x 30. Product 7
        /// sells at 20.
        /// </summary>
        private const string DATA = "{\"Customer\": [{\"SeqNum\": 1, \"LastName\": \"Smith\", \"TaxCode\": \"ST\", \"CustomerType\": \"RETAIL\"}, {\"SeqNum\": 2, \"CompanyName\": \"Acme\", \"TaxCode\": \"XX\"}],"
            + " \"TaxCode\": [{\"Code\": \"ST\", \"Rate\": 10, \"Method\": \"SALES\"}], \"Product\": [{\"SeqNum\": 7, \"ItemNumber\": \"CP-1\", \"UnitPrice\": 20}],"
            + " \"Order\": [{\"OrderNumber\": \"O000001\", \"CustSeqNum\": 1, \"BidNumber\": 1, \"Salesperson\": \"tester\", \"OrderDate\": \"2024-01-10\", \"Lines\": [{\"LineNumber\": 1, \"Quantity\": 1, \"UnitPrice\": 100}]},"
            + " {\"OrderNumber\": \"Q000001\", \"CustSeqNum\": 1, \"BidNumber\": 2, \"OrderDate\": \"2024-02-10\", \"Lines\": [{\"LineNumber\": 1, \"Quantity\": 2, \"UnitPrice\": 30}]}]}";

        /// <summary>
        /// Locks an order, quote or estimate number as the given user, tester by default through
        /// Api.USER, and returns the lock token that later calls pass as lock_info. Because it goes
        /// through Api.Ok, a refused lock fails the test right here.
        /// </summary>
        private static JToken Lock(string number, string user = Api.USER)
        {
            return Api.Ok("LockOrderQuoteEstimate", new { order_number = number, username = user });
        }

        /// <summary>
        /// Asserts that the call fails, putting the method name and reply in the assertion message,
        /// and returns the reply JSON as text so callers can check for a phrase such as "locked by
        /// bob".
        /// </summary>
        private static string Error(string method, object parameters)
        {
            AbstractMessageHandlerResponse response = Api.Call(method, parameters);
            Assert.True(response.IsError, method + ": " + Api.Json(response));
            return Api.Json(response).ToString();
        }

        [Fact]
        public void OrdersAndQuotesAreSavedTotalledAndExported()
        {
            Api.Database(DATA);
            // Saving without an OrderNumber creates a new order. It is numbered O000002 because
            // O000001 already exists, and the quote Q000001 does not take part in order numbering.
            JToken saved = Api.Ok("SaveOrder", new { order = new { CustSeqNum = 1, Lines = new object[] { new { ProductSeqNum = 7, Quantity = 10 }, new { Description = "Labor", Quantity = 2, UnitPrice = 50, Taxable = false } } } });
            Assert.Equal("O000002", (string)saved["OrderNumber"]);
            // The short number "2" finds O000002. The line's ItemNumber CP-1 is filled in from
            // product 7, although the saved line gave only ProductSeqNum.
            Assert.Equal("CP-1", (string)Api.Ok("GetOrder", new { order_number = "2" })["Lines"][0]["ItemNumber"]);

            JToken total = Api.Ok("TotalOrder", new { order_number = "O000002" });
            // Subtotal is 10 x 20 from product 7 plus 2 x 50 for labor, which is 300. Only the 200
            // product line is taxable, and 10 percent of 200 is 20. Total is 300 + 20 = 320.
            Assert.Equal(new double[] { 300, 20, 320 }, new[] { "SubTotal", "TaxAmount", "Total" }.Select(n => (double)total[n]));

            // Exporting needs the quote's own lock. The exported line keeps the quote's quantity
            // of 2.
            Assert.Equal(2.0, (double)Api.Ok("ExportQuote", new { quote_number = "Q000001", lock_info = Lock("Q000001") })["Lines"][0]["Quantity"]);
            Assert.Equal("Q000001", (string)Api.Ok("GetExportedOrderHistory", new { seqnum = 3 })[0]["QuoteNumber"]);
            // History for seqnum 1 lists the quote and O000003, the order its export created after
            // SaveOrder had already used O000002.
            Assert.Equal(new[] { "Q000001", "O000003" }, Api.Ok("GetOrderQuoteBidHistory", new { seqnum = 1, is_order = false }).Select(o => (string)o["OrderNumber"]));
            // No open quotes remain once the fixture's only quote has been exported.
            Assert.Empty(Api.Ok("QueryOpenQuotes"));
        }

        [Fact]
        public void BidProEstimatesAreSavedQueriedAndMadeIntoOrders()
        {
            Api.Database(DATA);
            // The estimate's only line is 3 x 10, so its total is 30. It becomes BpNumber 1
            // because the fixture has no estimates.
            JToken estimate = Api.Ok("SaveBidProEstimate", new { estimate = new { CustomerName = "Jones", Lines = new object[] { new { Quantity = 3, UnitPrice = 10 } } } });
            Assert.Equal("1", (string)estimate["BpNumber"]);
            // "jon" finds the customer "Jones", so the name filter matches part of the name.
            Assert.Equal(30.0, (double)Api.Ok("QueryLightweightBidProEstimates", new { cust_name = "jon" })[0]["Total"]);

            // With export_order true the estimate becomes an order carrying its single line, and
            // the estimate records that order as O000002.
            Assert.Single(Api.Ok("CreateOrderFromBidProEstimate", new { bp_number = "1", clone_quote = false, export_order = true })["Lines"]);
            Assert.Equal("O000002", (string)Api.Ok("GetBidProEstimate", new { bp_number = "1" })["OrderNumber"]);
            // Once exported, the estimate drops out of the default query and is listed only when
            // the filter asks for EXPORTED.
            Assert.Empty(Api.Ok("QueryBidProEstimates"));
            Assert.Single(Api.Ok("QueryBidProEstimates", new { exported = "EXPORTED" }));
        }

        [Fact]
        public void ALockIsHeldByOneUserAtATime()
        {
            Api.Database(DATA);
            // Locking "1" resolves to O000001. Locking the full number again as the same user
            // returns the same SessionId rather than failing.
            JToken held = Lock("1");
            Assert.Equal("O000001", (string)held["OrderNumber"]);
            Assert.Equal((string)held["SessionId"], (string)Lock("O000001")["SessionId"]);
            Assert.Equal("tester", (string)Api.Ok("IsLocked", new { order_number = "1" })["LockedBy"]);
            // OwnLock matches the session id, so any other id reads as not owning the lock even
            // for the same order.
            Assert.True((bool)Api.Ok("OwnLock", new { order_number = "1", session_id = (string)held["SessionId"] }));
            Assert.False((bool)Api.Ok("OwnLock", new { order_number = "1", session_id = "other" }));

            // A second user cannot take a lock that tester holds.
            Assert.Contains("locked by tester", Error("LockOrderQuoteEstimate", new { order_number = "1", username = "bob" }));
            // A copy of the real token with a changed SessionId must not let another user release
            // tester's lock.
            JObject forged = (JObject)held.DeepClone();
            forged["SessionId"] = "other";
            Assert.Contains("locked by tester", Error("UnlockOrderQuoteEstimate", new { lock_info = forged, username = "bob" }));

            Api.Ok("UnlockOrder", new { lock_info = held });
            Assert.False((bool)Api.Ok("IsLocked", new { order_number = "1" })["IsLocked"]);
            // Once released, unlocking the same token again is an error, not a silent no-op.
            Assert.Contains("is not locked", Error("UnlockOrderQuoteEstimate", new { lock_info = held }));
        }

        [Fact]
        public void PaymentsAndPayablesArePosted()
        {
            Api.Database(DATA);
            // This payment gives no OrderNumber, so the order is taken from the lock token: the
            // reply shows O000001.
            JToken payment = Api.Ok("PostPayment", new { payment = new { Amount = 40, Type = "CASH" }, lock_info = Lock("1") });
            Assert.Equal("O000001", (string)payment["OrderNumber"]);
            // Each post takes the lock again. Because tester is relocking, the call succeeds
            // instead of being refused.
            Api.Ok("PostPayment", new { payment = new { OrderNumber = "O000001", Amount = 60, Type = "VISA" }, lock_info = Lock("1") });
            // Receipts come back in posting order, 40 then 60.
            Assert.Equal(new double[] { 40, 60 }, Api.Ok("ListReceipts", new { order_number = "O000001" }).Select(p => (double)p["Amount"]));

            JToken payables = Api.Ok("PostPayable", new { payable_list = new { Payables = new object[] { new { SupplierNumber = 3, InvoiceNumber = "INV-1", Amount = 50 } } } });
            Assert.Equal(1, (int)payables[0]["SeqNum"]);
        }

        [Fact]
        public void ChangesRefuseWithoutTheLock()
        {
            Api.Database(DATA);
            object payment = new { Amount = 10, OrderNumber = "O000001" };
            // Changes made with no lock_info at all are refused with a message naming the record
            // in full.
            Assert.Contains("Order O000001 is not locked", Error("PostPayment", new { payment }));
            Assert.Contains("Quote Q000001 is not locked", Error("ExportQuote", new { quote_number = "Q000001" }));

            // From here on bob holds O000001, so every change tester tries on it must be refused.
            JToken bobs = Lock("1", "bob");
            Assert.Contains("locked by bob", Error("PostPayment", new { payment, lock_info = bobs }));
            // SaveNotesOnOrder and SaveOrder carry no lock token and are still refused while
            // another user holds the lock.
            Assert.Contains("locked by bob", Error("SaveNotesOnOrder", new { order = new { OrderNumber = "O000001", Notes = "x" } }));
            Assert.Contains("locked by bob", Error("SaveOrder", new { order = new { OrderNumber = "O000001", CustSeqNum = 1 } }));
            // A token for the quote does not authorise a change to the order. Taking that quote
            // lock here is what makes the next check report tester's lock.
            Assert.Contains("locked by bob", Error("TotalOrder", new { order_number = "O000001", lock_info = Lock("Q000001") }));
            // "Q1" resolves to Q000001, which tester locked on the line above, so bob's token is
            // refused for it.
            Assert.Contains("Quote Q000001 is locked by tester in another session", Error("PostPayment", new { payment = new { Amount = 5, OrderNumber = "Q1" }, lock_info = bobs }));
            // Reading a total without a token still works while bob holds the lock: 1 x 100 gives
            // a subtotal of 100.
            Assert.Equal(100.0, (double)Api.Ok("TotalOrder", new { order_number = "1" })["SubTotal"]);
            // The refused payments left no receipts behind.
            Assert.Empty(Api.Ok("ListReceipts", new { order_number = "1" }));
        }

        [Fact]
        public void MissingRecordsAndBadInputGiveErrors()
        {
            Api.Database(DATA);
            Assert.Contains("Order was not found", Error("GetOrder", new { order_number = "9" }));
            Assert.Contains("Order was not given", Error("SaveOrder", new { }));
            Assert.Contains("Order was not found", Error("SaveOrder", new { order = new { OrderNumber = "O000009", CustSeqNum = 1 } }));
            Assert.Contains("Customer was not found", Error("SaveOrder", new { order = new { CustSeqNum = 5 } }));
            // Customer 2's tax code XX has no TaxCode row, so the tax lookup fails and names the
            // code.
            Assert.Contains("Tax code XX was not found", Error("CalculateTaxes", new { order = new { CustSeqNum = 2 } }));
            Assert.Contains("Estimate was not found", Error("CreateOrderFromBidProEstimate", new { bp_number = "4" }));
            Assert.Contains("Order was not found", Error("LockOrderQuoteEstimate", new { order_number = "9" }));

            // "inv-1" differs from "INV-1" only in letter case and repeats supplier 3, so it
            // counts as a duplicate of the first payable in the same batch.
            object duplicate = new { SupplierNumber = 3, InvoiceNumber = "inv-1" };
            Assert.Contains("already posted", Error("PostPayable", new { payable_list = new { Payables = new[] { new { SupplierNumber = 3, InvoiceNumber = "INV-1" }, duplicate } } }));
            Assert.Contains("No payables", Error("PostPayable", new { }));
            // Posting the lower-case invoice alone succeeds, so the rejected batch stored no
            // INV-1.
            Assert.Single(Api.Ok("PostPayable", new { payable_list = new { Payables = new[] { duplicate } } }));
        }

        [Fact]
        public void TaxesAndQueriesFilterWhatTheyShould()
        {
            Api.Database(DATA);
            // The taxable line is 2 x 5 = 10, taxed at customer 1's 10 percent rate to give 1. The
            // line marked Taxable false gets 0.
            JToken taxed = Api.Ok("CalculateTaxes", new { order = new { CustSeqNum = 1, Lines = new object[] { new { Quantity = 2, UnitPrice = 5 }, new { Quantity = 1, UnitPrice = 9, Taxable = false } } } });
            Assert.Equal(new double[] { 1, 0 }, taxed["Lines"].Select(l => (double)l["TaxAmount"]));
            JToken method = Api.Ok("GetTaxMethod", new { supplier = 1, tax_code2 = "ST" });
            Assert.Equal(20.0, (double)method["Rate"]);
            Assert.Equal("SALES", (string)method["Method"]);

            // These two saves create O000002, unbilled for Acme with notes "stairs" and a 500
            // line, then O000003, billed with no lines.
            Api.Ok("SaveOrder", new { order = new { CustSeqNum = 2, Salesperson = "bob", OrderDate = "2024-03-01", Notes = "stairs", Lines = new object[] { new { Quantity = 1, UnitPrice = 500 } } } });
            Api.Ok("SaveOrder", new { order = new { CustSeqNum = 2, Billed = true, Salesperson = "tester", OrderDate = "2024-03-02" } });
            // From 1 February and unbilled: O000001 is dated in January, O000003 is billed and the
            // quote is not an order, which leaves O000002.
            Assert.Equal(new[] { "O000002" }, Api.Ok("QueryLightweightOrders", new { start_date = "2024-02-01", billed = "UNBILLED" }).Select(o => (string)o["OrderNumber"]));
            // O000001 at 100 is under 200 and belongs to the retail customer. O000002 is 500, and
            // Acme has no customer type. The match on "retail" ignores letter case.
            Assert.Equal(new[] { "O000001" }, Api.Ok("QueryLightweightOrders", new { max_order_amt = "200", cust_type = "retail" }).Select(o => (string)o["OrderNumber"]));
            // Passing is_order false switches the query to quotes, and the only unexported quote
            // for customer 1 is Q000001.
            Assert.Equal(new[] { "Q000001" }, Api.Ok("QueryLightweightOrders", new { is_order = false, exported = "UNEXPORTED", cust_seqnum = "1" }).Select(o => (string)o["OrderNumber"]));
            // Only O000001 is listed. Bob's O000002 is not, and O000003, though its salesperson is
            // tester, is billed.
            Assert.Equal(new[] { "O000001" }, Api.Ok("GetOpenLightweightOrdersBySalesman").Select(o => (string)o["OrderNumber"]));
            // Each word is matched on its own, ignoring case: "acme" in the company name and
            // "STAIRS" in the notes.
            Assert.Equal(new[] { "O000002" }, Api.Ok("QueryOrders", new { query = "acme STAIRS" }).Select(o => (string)o["OrderNumber"]));
            Assert.Equal(new[] { "O000001" }, Api.Ok("GetOpenLightweightOrdersByCustomerType", new { cust_type = "RETAIL" }).Select(o => (string)o["OrderNumber"]));
        }

        [Fact]
        public void QuotesAreRelatedMovedAndBatched()
        {
            Api.Database(DATA);
            // OrderType QUOTE makes this save a new quote, Q000002, with one 1 x 7 line.
            Api.Ok("SaveOrder", new { order = new { OrderType = "QUOTE", CustSeqNum = 1, Lines = new object[] { new { Quantity = 1, UnitPrice = 7 } } } });
            JToken parent = Lock("Q000001");
            // Relating two quotes needs a lock on the child as well as on the parent.
            Assert.Contains("Quote Q000002 is not locked", Error("RelateQuotes", new { child_quote = "Q000002", quote_number = "Q000001", quote_lock = parent }));
            Api.Ok("RelateQuotes", new { child_quote = "Q000002", quote_number = "Q000001", child_quote_lock = Lock("Q000002"), quote_lock = parent });
            // After relating, the child quote reports bid number 2, the BidNumber that Q000001 has
            // in the fixture.
            Assert.Equal(2, (int)Api.Ok("GetOrderQuoteBidNumber", new { seqnum = 2, is_order = false }));

            // The quote is exported into the existing order O000001 with clone_quote false. Its
            // line is added after the order's own line, so the order's lines are numbered 1 and 2.
            JToken order = Api.Ok("ExportQuote", new { quote_number = "Q000001", order_number = "O000001", clone_quote = false, lock_info = parent });
            Assert.Equal(new[] { 1, 2 }, order["Lines"].Select(l => (int)l["LineNumber"]));
            // Without a clone the quote no longer exists after export, and its lock entry is gone
            // too.
            Assert.Contains("Quote was not found", Error("GetOrder", new { quote_number = "Q000001", is_order = false }));
            Assert.DoesNotContain(LockEntry.List(), l => l.Number == "Q000001");

            // Three queries in one batch: the second has no parameters and fails, and the other
            // two still return results. In the quote list, "9" matches nothing and is left out.
            JToken batch = Api.Ok("BatchQuery", new { batch_parameters = new { Queries = new object[] { new { Method = "GetOrder", Parameters = new { order_number = "1" } }, new { Method = "SaveOrder" }, new { Method = "GetLightweightQuotes", Parameters = new { quote_number_list = new[] { "2", "9" } } } } } });
            Assert.Equal(2, batch[0]["Results"]["Lines"].Count());
            Assert.True((bool)batch[1]["IsError"]);
            // Q000002's 7 plus customer 1's 10 percent tax of 0.7 gives a total of 7.7.
            Assert.Equal(7.7, (double)batch[2]["Results"].Single()["Total"]);
        }
    }
}
