// Stand-in for the RFMS library (Rfms.BusinessLogic.Accounting.Payables, .Accounting): the rules that change payables,
// the discounts taken, and voiding a payable that nothing was paid on.
using Rfms.Database;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Model.Find;
using Rfms.Model.Types;
using Rfms.Utility;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;

namespace Rfms.BusinessLogic.Accounting.Payables
{
    public partial class SplitPayable
    {
        private readonly Payable _payable;
        private readonly double _splitFee;
        private readonly Date _newInvoiceDate;

        public SplitPayable(Payable payable, double splitFee, Date newInvoiceDate)
        {
            _payable = payable;
            _splitFee = splitFee;
            _newInvoiceDate = newInvoiceDate;
        }

        /// <summary>
        /// Moves the split amount (more than 0, less than the balance) off the payable onto a new payable of the
        /// supplier dated newInvoiceDate, numbered as the invoice with "-1" (or the next free number).
        /// </summary>
        public Tuple<OperationResponseList, Payable, Payable> Split()
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Edit, false, _payable);
            Payable split = null;
            if (_splitFee <= 0 || _splitFee >= _payable.Balance)
            {
                result.AddResult("SplitFee", "The split amount must be more than 0 and less than the balance " + _payable.Balance.ToString(CultureInfo.InvariantCulture));
            }
            else
            {
                int n = 1;
                while (Payable.List().Any(p => p.SupplierNumber == _payable.SupplierNumber && p.InvoiceNumber == _payable.InvoiceNumber + "-" + n))
                {
                    n++;
                }
                split = new Payable { SupplierNumber = _payable.SupplierNumber, SupplierName = _payable.SupplierName, InvoiceNumber = _payable.InvoiceNumber + "-" + n, InvoiceDate = _newInvoiceDate, DueDate = _payable.DueDate, Amount = _splitFee, AccountCode = _payable.AccountCode, Store = _payable.Store };
                _payable.Amount = Math.Round(_payable.Amount - _splitFee, 2);
                result.AddResults(split.Save());
                if (!result.IsError)
                {
                    result.AddResults(_payable.Save());
                }
            }
            return Tuple.Create(result, _payable, split);
        }
    }

    public partial class LinkPayableToOrder
    {
        private readonly Payable _payable;
        private readonly Order _order;

        public LinkPayableToOrder(Payable payable, Order order)
        {
            _payable = payable;
            _order = order;
        }

        public OperationResponseList LinkToOrder()
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Edit, false, _payable);
            if (_order == null)
            {
                result.AddResult("OrderSeqNum", "Order was not found");
            }
            else
            {
                _payable.OrderAppliedTo = Order.Sequence(_order.Header.OrderNumber);
                result.AddResults(_payable.Save());
            }
            return result;
        }

        public OperationResponseList RemoveLinkToOrder()
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Edit, false, _payable);
            if (_payable.OrderAppliedTo == 0)
            {
                result.AddResult("OrderAppliedTo", "Payable " + _payable.SeqNum + " is not applied to an order");
            }
            else
            {
                _payable.OrderAppliedTo = 0;
                result.AddResults(_payable.Save());
            }
            return result;
        }
    }

    public static partial class ExportPayable
    {
        /// <summary>
        /// Makes a payable of each recurring payable, dated the day (today when not given) and due as many days later as
        /// the recurring one is; its invoice number gets the date. A recurring payable with a count left uses one up.
        /// The stand-in has no warnings to ignore.
        /// </summary>
        public static List<Tuple<OperationResponseList, Payable>> RecurAPToPayables(List<int> recurAPSeqNums, Date payableDate, bool ignoreWarnings)
        {
            List<Tuple<OperationResponseList, Payable>> results = new List<Tuple<OperationResponseList, Payable>>();
            Date date = payableDate ?? Date.Now;
            foreach (int seqNum in recurAPSeqNums)
            {
                OperationResponseList result = new OperationResponseList(ModelOperation.Create, false, "Payable");
                RecurAP recurAP = RecurAP.Get(seqNum);
                int remaining = 0;
                bool counted = recurAP != null && int.TryParse(recurAP.MaximumRecurrence, out remaining);
                Payable payable = new Payable(recurAP);
                if (recurAP == null)
                {
                    result.AddResult("SeqNum", "Recurring payable " + seqNum + " was not found");
                }
                else if (counted && remaining <= 0)
                {
                    result.AddResult("MaximumRecurrence", "Recurring payable " + seqNum + " has no payables left to make");
                }
                else
                {
                    int terms = (payable.InvoiceDate == null || payable.DueDate == null) ? 0 : (int)(payable.DueDate.Value - payable.InvoiceDate.Value).TotalDays;
                    payable.IsRecurring = false;
                    payable.SeqNum = 0;
                    payable.MaximumRecurrence = null;
                    payable.InvoiceNumber = recurAP.InvoiceNumber + "-" + date.Value.ToString("yyyyMMdd", CultureInfo.InvariantCulture);
                    payable.InvoiceDate = date;
                    payable.DueDate = date.AddDays(terms);
                    result.AddResults(payable.Save());
                    if (!result.IsError && counted)
                    {
                        recurAP.MaximumRecurrence = (remaining - 1).ToString(CultureInfo.InvariantCulture);
                        result.AddResults(recurAP.Save());
                    }
                }
                results.Add(Tuple.Create(result, payable));
            }
            return results;
        }
    }

    /// <summary>
    /// A payable paid in the range with a discount taken.
    /// </summary>
    public partial class PayableDiscountTakenReport
    {
        public int SeqNum { get; set; }
        public int SupplierNumber { get; set; }
        public string SupplierName { get; set; }
        public string InvoiceNumber { get; set; }
        public Date PaidDate { get; set; }
        public double AmountPaid { get; set; }
        public double DiscountTaken { get; set; }

        public static List<PayableDiscountTakenReport> List(ValueRange<Date> dateRange)
        {
            return Payable.List().Where(p => p.DiscountTaken != 0 && p.PaidDate != null && Date.InRange(p.PaidDate, dateRange.From, dateRange.To))
                .OrderBy(p => p.PaidDate).ThenBy(p => p.SeqNum)
                .Select(p => Utilities.ConvertType<PayableDiscountTakenReport>(p, null))
                .ToList();
        }
    }
}

namespace Rfms.BusinessLogic.Accounting
{
    public static partial class VoidPayable
    {
        /// <summary>
        /// Moves the payable to the voided payables; one with payments is refused. The stand-in keeps no postings to
        /// show and has no warnings to ignore.
        /// </summary>
        public static Tuple<VoidedPayable, OperationResponseList> Void(Payable payable, bool ignoreWarnings, bool showPosting, SqlCommand command)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Delete, false, payable);
            VoidedPayable voided = null;
            if (payable.AmountPaid != 0)
            {
                result.AddResult("AmountPaid", "Payable " + payable.SeqNum + " has payments and cannot be voided");
            }
            else
            {
                voided = new VoidedPayable();
                Rfms.Utility.Utilities.Populate(payable, voided);
                voided.VoidDate = Date.Now;
                voided.VoidedBy = DbLogon.Username;
                result.AddResults(voided.Save());
                result.AddResults(payable.Delete());
            }
            return Tuple.Create(voided, result);
        }
    }
}
