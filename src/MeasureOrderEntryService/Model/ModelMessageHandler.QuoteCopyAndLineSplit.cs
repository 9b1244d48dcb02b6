/*
 * The handlers below serve order-entry messages: each reads its inputs from the incoming JObject
 * through GetParameter with defaults, checks a key sequence number or list, calls model or
 * business-logic operations, and wraps either a JSON model or an OperationResponseListJsonModel
 * error in an AbstractMessageHandlerResponse named after the handler. They cover deleting an extra
 * commission record, importing a customer's default extra commissions for an order, copying an
 * order into a quote, combining order lines and splitting one line by quantity or length. The
 * methods share no state and can be called in any order.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using Rfms.Core.Api;
using Rfms.JsonModel;
using Rfms.JsonModel.Common;
using Rfms.JsonModel.Composite;
using Rfms.Model;
using Rfms.Model.Flags;
using Rfms.Model.Query;


namespace MeasureOrderEntryService.Model
{
    public partial class ModelMessageHandler : IMessageHandler
    {
        #region Service Message Handler Methods

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_AdditionalCommissionDeleteRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse resp = null;
            // The -1 default and the greater-than-zero test below mean a missing, zero or negative
            // seqnum all produce the "No data provided" error.
            int jcxtCommSeqNum = GetParameter(ParameterNames.Seqnum, jObject, -1);
            OperationResponseList list = new OperationResponseList(ModelOperation.Delete, true,
                "JCXTComm");
            if (jcxtCommSeqNum > 0)
            {
                Rfms.Model.Common.JCXTComm xtc = Rfms.Model.Common.JCXTComm.Get(jcxtCommSeqNum);
                if (xtc != null)
                {
                    // The response is built from the delete results whether or not they contain an
                    // error, so the caller reads the error state from the returned list.
                    list.AddResults(xtc.Delete(false));
                    resp = new AbstractMessageHandlerResponse("OrderEntry_AdditionalCommissionDeleteRecord",
                        new OperationResponseListJsonModel(list));
                }
                else
                {
                    // A seqnum that is positive but matches no record gets its own message naming
                    // that seqnum.
                    resp = new AbstractMessageHandlerResponse("OrderEntry_AdditionalCommissionDeleteRecord",
                        new OperationResponseListJsonModel(true, "JCXT commission " + jcxtCommSeqNum + " not found"));
                }
            }
            else
            {
                resp = new AbstractMessageHandlerResponse("OrderEntry_AdditionalCommissionDeleteRecord",
                new OperationResponseListJsonModel(true, "No data provided"));
            }
            return resp;
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_AdditionalCommissionImportCustomerDefaults(JObject jObject)
        {
            AbstractMessageHandlerResponse resp = null;
            int orderSeqNum = GetParameter(ParameterNames.Seqnum, jObject, 0);
            // The order type defaults to NONE and is passed to Order.Get as is, with no check
            // here.
            OrderTypeFlag oeType = GetParameter(ParameterNames.OrderType, jObject, OrderTypeFlag.NONE);
            // Only zero is rejected; a negative seqnum goes on to the order lookup.
            if (orderSeqNum != 0)
            {
                // The order is loaded by type and seqnum, and the imported commission records are
                // then turned one by one into JSON models for the reply.
                List<Rfms.Model.Common.JCXTComm> xtcList = Rfms.Model.Common.JCXTComm.ImportCustomerExtraCommissions(Rfms.Model.Composite.Order.Get(oeType, orderSeqNum, false, false));
                List<Rfms.JsonModel.Common.JCXTCommJsonModel> xtcJsonList = new List<JCXTCommJsonModel>();
                foreach (Rfms.Model.Common.JCXTComm xtc in xtcList)
                {
                    xtcJsonList.Add(new JCXTCommJsonModel(xtc));
                }
                if (xtcJsonList != null)
                {
                    resp = new AbstractMessageHandlerResponse("OrderEntry_AdditionalCommissionImportCustomerDefaults",
                        false, xtcJsonList);
                }
                else
                {
                    resp = new AbstractMessageHandlerResponse("OrderEntry_AdditionalCommissionImportCustomerDefaults",
                        new OperationResponseListJsonModel(true, "Extra commissions not found"));
                }
            }
            else
            {
                resp = new AbstractMessageHandlerResponse("OrderEntry_AdditionalCommissionImportCustomerDefaults",
                    new OperationResponseListJsonModel(true, "No data provided"));
            }
            return resp;
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_CopyQuote(JObject jObject)
        {
            AbstractMessageHandlerResponse resp = null;
            InvoiceType invType = GetParameter(ParameterNames.Invoice_Type, jObject, InvoiceType.NONE);
            int orderSeqNum = GetParameter(ParameterNames.Seqnum, jObject, 0);
            // The customer, fabric and line numbers and the seqnum list are optional; a missing
            // value reaches CopyToQuote as null (or false for the flag).
            string cn_CustNum = GetParameter(ParameterNames.Cn_CustNum, jObject, (string)null);
            string jf_FabNum = GetParameter(ParameterNames.Jf_FabNum, jObject, (string)null);
            string jf_LinNum = GetParameter(ParameterNames.Jf_LinNum, jObject, (string)null);
            bool copyLinesToNewQuote = GetParameter(ParameterNames.CopyLinesToNewQuote, jObject, false);
            List<int> seqNumList = GetParameter(ParameterNames.Seqnum_List, jObject, (List<int>)null);
            if (orderSeqNum != 0)
            {
                // CopyToQuote returns both the operation results and the resulting quote, so
                // success is decided from the results rather than from the quote.
                Tuple<OperationResponseList, Rfms.Model.Composite.Order> t = 
                    Rfms.BusinessLogic.OrderEntry.CopyOE.CopyToQuote(invType, orderSeqNum, cn_CustNum, jf_FabNum, jf_LinNum, copyLinesToNewQuote, seqNumList);
                OperationResponseList copyResponses = t.Item1;
                Rfms.Model.Composite.Order quote = t.Item2;
                if (!copyResponses.IsError)
                {
                    // On success only the quote is sent back as an OrderJsonModel; the individual
                    // results are dropped.
                    resp = new AbstractMessageHandlerResponse("OrderEntry_CopyQuote",
                        false, new OrderJsonModel(quote));
                }
                else
                {
                    resp = new AbstractMessageHandlerResponse("OrderEntry_CopyQuote",
                        new OperationResponseListJsonModel(copyResponses));
                }
            }
            else
            {
                resp = new AbstractMessageHandlerResponse("OrderEntry_CopyQuote",
                    new OperationResponseListJsonModel(true, "No Seqnum provided"));
            }
            return resp;
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_LineCombineRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse resp = null;
            List<int> oeSeqNum = GetParameter(ParameterNames.Oe_Seqnum_List, jObject, (List<int>)null);
            bool isCustomerOrder = GetParameter(ParameterNames.IsCustomer, jObject, false);
            // A null list and an empty list are both treated as no input.
            if (oeSeqNum != null && oeSeqNum.Count != 0)
            {
                // The IsCustomer flag picks the order type: true combines customer order lines,
                // false (the default) combines measure lines.
                Tuple<OperationResponseList, Rfms.Model.Composite.OrderLine> t = Rfms.Model.Composite.OrderLine.Combine(oeSeqNum, isCustomerOrder ? OrderTypeFlag.Customer : OrderTypeFlag.Measure);
                OperationResponseList list = t.Item1;
                if (!list.IsError)
                {
                    // The combined line is read only when the results hold no error.
                    Rfms.Model.Composite.OrderLine oel = t.Item2;
                    resp = new AbstractMessageHandlerResponse("OrderEntry_LineCombineRecord",
                        false, new OrderLineJsonModel(oel));
                }
                else
                {
                    resp = new AbstractMessageHandlerResponse("OrderEntry_LineCombineRecord",
                        new OperationResponseListJsonModel(list));
                }
            }
            else
            {
                resp = new AbstractMessageHandlerResponse("OrderEntry_LineCombineRecord",
                    new OperationResponseListJsonModel(true, "No Order Entry Line Seqnums provided"));
            }
            return resp;
        }

        [MessageHandlerMethod]
        private AbstractMessageHandlerResponse OrderEntry_LineSplitRecord(JObject jObject)
        {
            AbstractMessageHandlerResponse resp = null;
            int oelSeqNum = GetParameter(ParameterNames.Seqnum, jObject, 0);
            // Length and quantity default to 0, and 0 is what marks the one not being used for the
            // split.
            double length = GetParameter(ParameterNames.Oe_Length, jObject, 0d);
            double qty = GetParameter(ParameterNames.Oe_Qty, jObject, 0d);
            bool isCustOrder = GetParameter(ParameterNames.IsCustomer, jObject, false);
            if (oelSeqNum != 0)
            {
                dynamic oel = null;
                dynamic ord = null;
                // Measure lines come from EstLine with their Estimate, and customer lines from
                // CustLine with their Header, in both cases found through the line's Inv_Num;
                // dynamic lets one variable hold either record type.
                if (!isCustOrder)
                {
                    oel = Rfms.Model.Common.EstLine.Get(oelSeqNum);
                    if (oel != null)
                    {
                        ord = Rfms.Model.Common.Estimate.Get(oel.Inv_Num);
                    }
                }
                else
                {
                    oel = Rfms.Model.Common.CustLine.Get(oelSeqNum);
                    if (oel != null)
                    {
                        ord = Rfms.Model.Common.Header.Get(oel.Inv_Num);
                    }
                }
                Rfms.Model.Composite.OrderLine coel = null;
                // A line whose parent record is not found is treated the same as a missing line.
                if (oel != null && ord != null)
                {
                    // The parent record is wrapped in a composite Order so the composite line can
                    // be built with its order.
                    coel = new Rfms.Model.Composite.OrderLine(new Rfms.Model.Composite.Order(ord, false, false), oel);
                }
                // A composite line with SeqNum 0 is reported as not found.
                if (coel != null && coel.SeqNum != 0)
                {
                    Rfms.Model.Composite.OrderLine oel1 = null;
                    // Exactly one of the two values must be nonzero: qty 3 with length 0 calls
                    // SplitByQuantity(3), length 5 with qty 0 calls SplitByLength(5), and both
                    // zero or both nonzero fall to the error below.
                    if (length == 0 && qty != 0)
                    {
                        oel1 = coel.SplitByQuantity(qty);
                    }
                    else if (length != 0 && qty == 0)
                    {
                        oel1 = coel.SplitByLength(length);
                    }
                    else
                    {
                        resp = new AbstractMessageHandlerResponse("OrderEntry_LineSplitRecord",
                            new OperationResponseListJsonModel(true, "Order Entry Line cannot be split by length and qty at the same time"));
                    }
                    // A null split result with resp already set keeps the "length and qty"
                    // message; otherwise the generic split error at the end of this branch is
                    // used.
                    if (oel1 != null)
                    {
                        OperationResponseList list = 
                            new OperationResponseList(ModelOperation.Save, false, "OrderLine");
                        // The new line is saved before the original it was split from, and both
                        // results go into one list so an error in either save produces the error
                        // reply.
                        list.AddResults(oel1.Save(false));
                        list.AddResults(coel.Save(false));
                        if (!list.IsError)
                        {
                            // The reply carries the new line produced by the split, not the
                            // original line.
                            resp = new AbstractMessageHandlerResponse("OrderEntry_LineSplitRecord",
                                false, new OrderLineJsonModel(oel1));
                        }
                        else
                        {
                            resp = new AbstractMessageHandlerResponse("OrderEntry_LineSplitRecord",
                                new OperationResponseListJsonModel(list));
                        }
                    }
                    else if (resp == null)
                    {
                        resp = new AbstractMessageHandlerResponse("OrderEntry_LineSplitRecord", new OperationResponseListJsonModel(true, "error splitting Order Entry Line"));
                    }
                }
                else
                {
                    resp = new AbstractMessageHandlerResponse("OrderEntry_LineSplitRecord",
                        new OperationResponseListJsonModel(true, "error finding Order Entry Line"));
                }
            }
            else
            {
                resp = new AbstractMessageHandlerResponse("OrderEntry_LineSplitRecord",
                new OperationResponseListJsonModel(true, "No Order Entry Line Seqnum provided"));
            }
            return resp;
        }
        #endregion
    }
}
