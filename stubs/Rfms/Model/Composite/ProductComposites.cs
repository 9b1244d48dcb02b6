// Stand-in for the RFMS library (Rfms.Model.Composite): the manufacturer, supplier and showroom display as the model
// API edits them.
using Rfms.BusinessLogic.Products;
using Rfms.Core.Api.PO;
using Rfms.Model.Common;
using Rfms.Model.Find;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.Composite
{
    public partial class ManufacturerComposite
    {
        public ManufacturerComposite()
        {
        }

        public ManufacturerComposite(Manufacturer manufacturer)
        {
            Manufacturer = manufacturer;
        }

        public Manufacturer Manufacturer { get; set; }

        public OperationResponseList Save(bool ignoreWarnings)
        {
            OperationResponseList result = null;
            if (Manufacturer == null)
            {
                result = new OperationResponseList(ModelOperation.Save, false, this);
                result.AddResult("Manufacturer", "No manufacturer was given");
            }
            else
            {
                result = Manufacturer.Save();
            }
            return result;
        }

        /// <summary>
        /// The manufacturers whose names hold the find's name (no find: all), by name.
        /// </summary>
        public static List<ManufacturerComposite> Query(ManufacturerFind find)
        {
            string name = (find == null) ? null : find.Name;
            return Manufacturer.List().Where(m => string.IsNullOrEmpty(name) || (m.Name ?? "").IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
                .OrderBy(m => m.Name).Select(m => new ManufacturerComposite(m)).ToList();
        }

        public static List<ManufacturerComposite> List()
        {
            return Query(null);
        }
    }

    public partial class SupplierComposite
    {
        public SupplierComposite()
        {
        }

        /// <summary>
        /// The supplier; the second argument (false in every caller) asks for nothing more here.
        /// </summary>
        public SupplierComposite(Supplier supplier, bool loadDetails)
        {
            Supplier = supplier;
        }

        public Supplier Supplier { get; set; }

        public OperationResponseList Save()
        {
            OperationResponseList result = null;
            if (Supplier == null)
            {
                result = new OperationResponseList(ModelOperation.Save, false, this);
                result.AddResult("Supplier", "No supplier was given");
            }
            else
            {
                result = Supplier.Save();
            }
            return result;
        }

        /// <summary>
        /// Refused while a product, purchase order or payable names the supplier, unless ignoreUsage.
        /// </summary>
        public OperationResponseList Delete(bool ignoreUsage)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Delete, false, this);
            int seqNum = Supplier.SeqNum;
            int uses = Product.List().Count(p => p.SupplierNumber == seqNum) + PurchaseOrder.List().Count(o => o.SupplierNumber == seqNum) + Payable.List().Count(p => p.SupplierNumber == seqNum);
            if (uses > 0 && !ignoreUsage)
            {
                result.AddResult("Supplier", "Supplier " + seqNum + " is used by " + uses + " product(s), purchase order(s) or payable(s)");
            }
            else
            {
                OperationResponseList deleted = Supplier.Delete();
                result.AddResults(deleted);
                if (!deleted.IsError)
                {
                    result.Add(false, "Deleted supplier " + seqNum);
                }
            }
            return result;
        }
    }

    /// <summary>
    /// A showroom display with its slots.
    /// </summary>
    public partial class Displays
    {
        private readonly int _seqNum;

        public Displays()
        {
        }

        /// <summary>
        /// The display of that number, for its slots.
        /// </summary>
        public Displays(int seqNum)
        {
            _seqNum = seqNum;
        }

        public Displays(RXE_Displays display)
        {
            if (display == null)
            {
                throw new KeyNotFoundException("Display record was not found");
            }
            Display = display;
        }

        public RXE_Displays Display { get; set; }
        public List<RXE_DisplaySlots> Slots { get; set; } = new List<RXE_DisplaySlots>();

        public void LoadSlots()
        {
            Slots = GetSlotData();
        }

        /// <summary>
        /// The stored slots of the display, by slot number.
        /// </summary>
        public List<RXE_DisplaySlots> GetSlotData()
        {
            int seqNum = (Display == null) ? _seqNum : Display.SeqNum;
            return RXE_DisplaySlots.List().Where(s => s.DisplaySeqNum == seqNum).OrderBy(s => s.SlotNumber).ToList();
        }

        /// <summary>
        /// Stores the display and its slots as given: a stored slot left out is deleted.
        /// </summary>
        public OperationResponseList Save(bool ignoreWarnings)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Save, false, this);
            if (Display == null)
            {
                result.AddResult("Display", "No display was given");
            }
            else
            {
                result.AddResults(Display.Save());
                List<RXE_DisplaySlots> slots = Slots ?? new List<RXE_DisplaySlots>();
                GetSlotData().Where(s => !slots.Any(k => k.SeqNum == s.SeqNum)).ToList().ForEach(s => s.Delete());
                foreach (RXE_DisplaySlots slot in slots)
                {
                    slot.DisplaySeqNum = Display.SeqNum;
                    result.AddResults(slot.Save());
                }
            }
            return result;
        }

        /// <summary>
        /// The displays meeting the find, with their slots.
        /// </summary>
        public static List<Displays> List(DisplaysFind find)
        {
            List<Displays> displays = RXE_Displays.List().Where(d => d.Matches(find)).Select(d => new Displays(d)).ToList();
            displays.ForEach(d => d.LoadSlots());
            return displays;
        }
    }
}
