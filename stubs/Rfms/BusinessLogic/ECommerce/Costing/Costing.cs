// Stand-in for the RFMS library (Rfms.BusinessLogic.ECommerce.Costing): costing received stock from the suppliers'
// invoices: the totals of a costing, the payable it posts, the stock it costs (locked for it first), and the
// auto-match of a payable to the uncosted stock received on its purchase order.
using Rfms.BusinessLogic.Inventory;
using Rfms.Database;
using Rfms.Locking;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Flags;
using Rfms.Model.Inventory;
using Rfms.Model.Lookups;
using Rfms.Model.Types;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.BusinessLogic.ECommerce.Costing
{
    public partial class CostingCalculateTotals
    {
        private readonly InventoryCostingParameters _parameters;

        protected CostingCalculateTotals()
        {
        }

        public CostingCalculateTotals(InventoryCostingParameters parameters, CostingCallingLocation callingLocation)
        {
            _parameters = parameters;
            CallingLocation = callingLocation;
        }

        public CostingCallingLocation CallingLocation { get; set; }
        public int LineCount { get; set; }
        public double Quantity { get; set; }

        /// <summary>
        /// The stock at its new (invoiced) costs; CurrentCostTotal at the costs it has now.
        /// </summary>
        public double CostTotal { get; set; }
        public double CurrentCostTotal { get; set; }
        public double InvoiceAmount { get; set; }

        /// <summary>
        /// The invoice amount less the stock's new cost total.
        /// </summary>
        public double Variance { get; set; }

        public void Calculate()
        {
            List<Tuple<InventoryItem, double, double>> lines = InventoryCosting.Lines(_parameters);
            LineCount = lines.Count;
            Quantity = lines.Sum(l => l.Item2);
            CostTotal = Math.Round(lines.Sum(l => l.Item2 * l.Item3), 2);
            CurrentCostTotal = Math.Round(lines.Sum(l => l.Item2 * ((l.Item1 == null) ? 0 : l.Item1.UnitCost)), 2);
            InvoiceAmount = _parameters.InvoiceAmount;
            Variance = Math.Round(InvoiceAmount - CostTotal, 2);
        }
    }

    public static class CostingGeneratePayable
    {
        /// <summary>
        /// The payable (not yet posted) of the invoice: its amount, else the costing's cost total; refused without the
        /// supplier and invoice number, or when the supplier's invoice is posted already.
        /// </summary>
        public static Tuple<Payable, OperationResponseList> GenerateAP(InventoryCostingParameters parameters)
        {
            OperationResponseList result = InventoryCosting.CheckPayable(parameters.SupplierNumber, parameters.InvoiceNumber, 0);
            Payable payable = null;
            if (!result.IsError)
            {
                CostingCalculateTotals totals = new CostingCalculateTotals(parameters, CostingCallingLocation.Costing);
                totals.Calculate();
                Supplier supplier = Supplier.Get(parameters.SupplierNumber);
                Date invoiceDate = parameters.InvoiceDate ?? Date.Now;
                payable = new Payable { SupplierNumber = parameters.SupplierNumber, SupplierName = (supplier == null) ? "" : supplier.Name, InvoiceNumber = parameters.InvoiceNumber.Trim(), InvoiceDate = invoiceDate, DueDate = invoiceDate, Amount = (parameters.InvoiceAmount != 0) ? parameters.InvoiceAmount : totals.CostTotal, PONumber = parameters.PONumber };
            }
            return new Tuple<Payable, OperationResponseList>(payable, result);
        }
    }

    public static class InventoryCosting
    {
        /// <summary>
        /// Each line's stock (null when not found), billed quantity and new unit cost.
        /// </summary>
        internal static List<Tuple<InventoryItem, double, double>> Lines(InventoryCostingParameters parameters)
        {
            return (parameters.Lines ?? new List<InventoryCostingLine>()).Select(l =>
            {
                InventoryItem item = InventoryItem.Get(l.InventorySeqNum);
                return new Tuple<InventoryItem, double, double>(item, (l.Quantity != 0 || item == null) ? l.Quantity : item.Quantity, l.UnitCost);
            }).ToList();
        }

        /// <summary>
        /// Refused unless the caller holds every line's stock locked for costing.
        /// </summary>
        public static OperationResponseList CheckLocks(InventoryCostingParameters parameters)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.View, true, "Costing");
            foreach (InventoryCostingLine line in parameters.Lines ?? new List<InventoryCostingLine>())
            {
                InventoryItem item = InventoryItem.Get(line.InventorySeqNum);
                LockOwner owner = (item == null) ? null : RecordLocking.IsLocked(LockType.None, item);
                if (owner == null || !string.Equals(owner.Username, DbLogon.Username, StringComparison.OrdinalIgnoreCase))
                {
                    result.Add(true, "Inventory " + line.InventorySeqNum + ((owner == null) ? " is not locked for costing" : " is locked by " + owner.Username));
                }
            }
            return result;
        }

        /// <summary>
        /// Sets each line's stock to its new unit cost (costed) and marks the costing's payable costed (posting it when it
        /// is not posted yet); gives what it did, a line each. Nothing changes when a line's stock is not found or a cost is negative.
        /// </summary>
        public static Tuple<List<string>, OperationResponseList> ProcessCosting(InventoryCostingParameters parameters)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Update, true, "Costing");
            List<string> done = new List<string>();
            List<Tuple<InventoryItem, double, double>> lines = Lines(parameters);
            foreach (Tuple<InventoryItem, double, double> line in lines.Where(l => l.Item1 == null || l.Item3 < 0))
            {
                result.Add(true, (line.Item1 == null) ? "Inventory to cost was not found" : "Inventory " + line.Item1.SeqNum + " cannot cost less than nothing");
            }
            if (lines.Count == 0)
            {
                result.Add(true, "No inventory to cost was given");
            }
            Payable payable = (parameters.Payable == null) ? null : Payable.Get(parameters.Payable.SeqNum) ?? parameters.Payable;
            if (!result.IsError && payable != null)
            {
                payable.Costed = true;
                result.AddResults(PostPayable(payable, done));
            }
            foreach (Tuple<InventoryItem, double, double> line in result.IsError ? new List<Tuple<InventoryItem, double, double>>() : lines)
            {
                line.Item1.UnitCost = line.Item3;
                line.Item1.Costed = true;
                line.Item1.HistoryType = "Costing " + parameters.InvoiceNumber;
                line.Item1.Save();
                done.Add("Inventory " + line.Item1.SeqNum + " costed at " + line.Item3);
            }
            return new Tuple<List<string>, OperationResponseList>(done, result);
        }

        /// <summary>
        /// Frees the caller's costing locks on the lines' stock.
        /// </summary>
        public static void UnLockCosting(InventoryCostingParameters parameters)
        {
            foreach (InventoryItem item in Lines(parameters).Select(l => l.Item1).Where(i => i != null))
            {
                RecordLocking.UnLock(LockType.None, item);
            }
        }

        /// <summary>
        /// Posts the payable of a direct post (no stock is costed).
        /// </summary>
        public static OperationResponseList DirectPostPostPayable(InventoryCostingParameters parameters)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Save, true, "Payable");
            if (parameters.Payable == null || parameters.Payable.ExistsInDatabase)
            {
                result.Add(true, (parameters.Payable == null) ? "No payable to post was given" : "Payable " + parameters.Payable.SeqNum + " is already posted");
                return result;
            }
            return PostPayable(parameters.Payable, new List<string>());
        }

        internal static OperationResponseList CheckPayable(int supplierNumber, string invoiceNumber, int seqNum)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Save, true, "Payable");
            if (supplierNumber == 0 || string.IsNullOrWhiteSpace(invoiceNumber))
            {
                result.Add(true, "A payable needs its supplier and invoice number");
            }
            else if (Payable.List().Any(p => p.SeqNum != seqNum && p.SupplierNumber == supplierNumber && string.Equals((p.InvoiceNumber ?? "").Trim(), invoiceNumber.Trim(), StringComparison.OrdinalIgnoreCase)))
            {
                result.Add(true, "Invoice " + invoiceNumber.Trim() + " of supplier " + supplierNumber + " was already posted");
            }
            return result;
        }

        private static OperationResponseList PostPayable(Payable payable, List<string> done)
        {
            OperationResponseList result = CheckPayable(payable.SupplierNumber, payable.InvoiceNumber, payable.SeqNum);
            if (!result.IsError)
            {
                bool posted = payable.ExistsInDatabase;
                payable.Save();
                done.Add((posted ? "Costed with payable " : "Posted payable ") + payable.SeqNum + " of " + payable.Amount);
            }
            return result;
        }
    }

    /// <summary>
    /// A payable that can be auto-matched: the uncosted stock received on its purchase order and what it costs now.
    /// </summary>
    public partial class CostingAutoMatchEligible
    {
        public int APSeqNum { get; set; }
        public int SupplierNumber { get; set; }
        public string InvoiceNumber { get; set; }
        public string PONumber { get; set; }
        public double Amount { get; set; }
        public int InventoryCount { get; set; }
        public double InventoryCost { get; set; }
    }

    public static class CostingProcess
    {
        /// <summary>
        /// The payables of the list that name a purchase order with uncosted stock received on it.
        /// </summary>
        public static List<CostingAutoMatchEligible> FindValidAutoMatch(List<int> apSeqNums)
        {
            return apSeqNums.Select(s => Payable.Get(s)).Where(p => p != null && !p.Costed && Uncosted(p).Count > 0).Select(p => new CostingAutoMatchEligible
            {
                APSeqNum = p.SeqNum,
                SupplierNumber = p.SupplierNumber,
                InvoiceNumber = p.InvoiceNumber,
                PONumber = p.PONumber,
                Amount = p.Amount,
                InventoryCount = Uncosted(p).Count,
                InventoryCost = Math.Round(Uncosted(p).Sum(i => i.Quantity * i.UnitCost), 2)
            }).ToList();
        }

        /// <summary>
        /// The costing of the payable's amount over the uncosted stock received on its purchase order: each takes its
        /// share by its present cost (by quantity when nothing has a cost).
        /// </summary>
        public static Tuple<InventoryCostingParameters, OperationResponseList> BuildAutoMatchOjbect(int apSeqNum)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.View, true, "Costing");
            Payable payable = Payable.Get(apSeqNum);
            List<InventoryItem> items = (payable == null || payable.Costed) ? new List<InventoryItem>() : Uncosted(payable);
            if (items.Count == 0)
            {
                result.Add(true, (payable == null) ? "Payable " + apSeqNum + " was not found" : payable.Costed ? "Payable " + apSeqNum + " has costed its stock already" : "No uncosted inventory was received on purchase order " + payable.PONumber);
                return new Tuple<InventoryCostingParameters, OperationResponseList>(null, result);
            }
            double cost = items.Sum(i => i.Quantity * i.UnitCost);
            double quantity = items.Sum(i => i.Quantity);
            InventoryCostingParameters parameters = new InventoryCostingParameters { SupplierNumber = payable.SupplierNumber, InvoiceNumber = payable.InvoiceNumber, InvoiceDate = payable.InvoiceDate, InvoiceAmount = payable.Amount, PONumber = payable.PONumber, Payable = payable };
            parameters.Lines = items.Select(i => new InventoryCostingLine { InventorySeqNum = i.SeqNum, Quantity = i.Quantity, UnitCost = Math.Round((cost > 0) ? i.UnitCost * payable.Amount / cost : payable.Amount / quantity, 4) }).ToList();
            return new Tuple<InventoryCostingParameters, OperationResponseList>(parameters, result);
        }

        private static List<InventoryItem> Uncosted(Payable payable)
        {
            return InventoryItem.List().Where(i => !i.Costed && i.Quantity > 0 && !string.IsNullOrWhiteSpace(payable.PONumber) && InventoryItem.Same(i.PONumber, payable.PONumber)).ToList();
        }
    }
}
