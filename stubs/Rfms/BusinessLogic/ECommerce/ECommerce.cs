// Stand-in for the RFMS library (Rfms.BusinessLogic.ECommerce): the product codes of the EDI 832 products, the
// suppliers' sender IDs, the list of E-Commerce vendors, and the vendors' sites: this machine reaches none, so what
// would be sent to a vendor's web service is kept in the stand-in database's ECommerceSent table instead.
using Newtonsoft.Json;
using Rfms.Database;
using Rfms.JsonModel.Legacy;
using Rfms.Model;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Rfms.BusinessLogic.ECommerce
{
    public static class EC832ProdCode
    {
        public static OperationResponseList EC832ClearProdCodes()
        {
            return Assign("Cleared", p => !string.IsNullOrWhiteSpace(p.ProductCode), p => null);
        }

        /// <summary>
        /// A product without a code takes the code of the product of the price list it is matched to.
        /// </summary>
        public static OperationResponseList EC832AssignFromProducts()
        {
            Dictionary<int, string> codes = Product.List().ToDictionary(p => p.SeqNum, p => p.ProductCode);
            return Assign("Assigned", p => string.IsNullOrWhiteSpace(p.ProductCode) && codes.ContainsKey(p.ProductSeqNum), p => codes[p.ProductSeqNum]);
        }

        /// <summary>
        /// A product without a code takes the product code that names its material classification.
        /// </summary>
        public static OperationResponseList EC832AssignFromMaterialClassification()
        {
            List<LegacyProductCode> codes = LegacyProductCode.List().Where(c => !string.IsNullOrWhiteSpace(c.MaterialClassification)).ToList();
            Func<EC832Product, LegacyProductCode> code = p => codes.FirstOrDefault(c => string.Equals(c.MaterialClassification.Trim(), (p.MaterialClassification ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
            return Assign("Assigned", p => string.IsNullOrWhiteSpace(p.ProductCode) && code(p) != null, p => code(p).Code);
        }

        private static OperationResponseList Assign(string done, Func<EC832Product, bool> which, Func<EC832Product, string> newCode)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Update, true, "EC832Product");
            List<EC832Product> products = EC832Product.List().Where(which).ToList();
            foreach (EC832Product product in products)
            {
                product.ProductCode = newCode(product);
                product.Save();
            }
            result.Add(false, done + " " + products.Count + " EC832 product codes");
            return result;
        }
    }

    public static class EcommerceSuppliers
    {
        /// <summary>
        /// The supplier of each sender ID of the communication setups (activeOnly: of the active ones).
        /// </summary>
        public static Dictionary<string, int> GetSupplierAndSenderIDs(bool activeOnly)
        {
            Dictionary<string, int> senders = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            foreach (ECCommunicationSetup setup in ECCommunicationSetup.List().Where(s => (s.Active || !activeOnly) && !string.IsNullOrWhiteSpace(s.SenderId)))
            {
                senders[setup.SenderId.Trim()] = setup.SupplierNumber;
            }
            return senders;
        }
    }

    /// <summary>
    /// A document as it would have been sent to a vendor's web service.
    /// </summary>
    public partial class ECommerceSent : Record<ECommerceSent>
    {
        [Key]
        public int SeqNum { get; set; }
        public int SupplierNumber { get; set; }
        public string Url { get; set; }
        public string Document { get; set; }
        public string Body { get; set; }
        public DateTime SentAt { get; set; }
        public string Username { get; set; }

        /// <summary>
        /// Sends the document to the supplier's web service (keeps it as sent); false when the supplier has no active
        /// web service setup.
        /// </summary>
        public static bool Send(int supplierNumber, string document, object body)
        {
            ECWebServiceSetup setup = ECWebServiceSetup.OfSupplier(supplierNumber);
            if (setup != null)
            {
                new ECommerceSent { SupplierNumber = supplierNumber, Url = setup.Url, Document = document, Body = JsonConvert.SerializeObject(body), SentAt = DateTime.Now, Username = DbLogon.Username }.Save();
            }
            return setup != null;
        }
    }
}

namespace Rfms.BusinessLogic.ECommerce.Setup
{
    /// <summary>
    /// A vendor the business trades with by EDI: a communication setup's supplier.
    /// </summary>
    public partial class VendorList
    {
        public int SupplierNumber { get; set; }
        public string SupplierName { get; set; }
        public string SenderId { get; set; }
        public bool Active { get; set; }

        public static List<VendorList> GetVendors(bool activeOnly)
        {
            return ECCommunicationSetup.List().Where(s => s.Active || !activeOnly).Select(s => new VendorList
            {
                SupplierNumber = s.SupplierNumber,
                SupplierName = (Supplier.Get(s.SupplierNumber) == null) ? "" : Supplier.Get(s.SupplierNumber).Name,
                SenderId = s.SenderId,
                Active = s.Active
            }).OrderBy(v => v.SupplierNumber).ToList();
        }
    }
}
