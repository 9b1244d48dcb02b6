// Stand-in for the RFMS library (Rfms.Model.Composite): E-Commerce: the product codes and force matches of the EDI 832
// products and colors, the styles not to import, the vendors' web service and communication setups. The stand-in
// database keeps the last three in its EC832DoNotImport, ECWebServiceSetup and ECCommunicationSetup tables.
using Rfms.Core.Api.Products;
using Rfms.Model.Common;
using Rfms.Model.Find;
using Rfms.Model.Validation;
using Rfms.Utility;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Rfms.Model.Composite
{
    public partial class EC832Product
    {
        public string StyleNumber { get; set; }
        public string ProductCode { get; set; }
        public string MaterialClassification { get; set; }

        /// <summary>
        /// The product of the price list it is matched to (0: none).
        /// </summary>
        public int ProductSeqNum { get; set; }

        /// <summary>
        /// Sets the product code of the products the find selects (those that have one only when overwriteExisting);
        /// gives how many changed.
        /// </summary>
        public static int ProdCodeRangeEdit(EC832Find find, string newProdCode, bool overwriteExisting)
        {
            List<EC832Product> products = List().Where(p => find.Selects(p) && (overwriteExisting || string.IsNullOrWhiteSpace(p.ProductCode))).ToList();
            foreach (EC832Product product in products)
            {
                product.ProductCode = newProdCode;
                product.Save();
            }
            return products.Count;
        }
    }

    public partial class EC832Color
    {
        /// <summary>
        /// The color of the price list it is matched to (0: none).
        /// </summary>
        public int ColorSeqNum { get; set; }
    }

    public partial class Product
    {
        /// <summary>
        /// Matches the EDI 832 product to the product of the price list.
        /// </summary>
        public static OperationResponseList ProductLevelForceMatch(ForceMatch forceMatch)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.ProdForceMatch, true, "Product");
            EC832Product product = EC832Product.Get(forceMatch.RcdId);
            if (product == null || Get(forceMatch.SeqNum) == null)
            {
                result.Add(true, ((product == null) ? "EC832 product " + forceMatch.RcdId : "Product " + forceMatch.SeqNum) + " was not found");
            }
            else
            {
                product.ProductSeqNum = forceMatch.SeqNum;
                product.Save();
                result.Add(false, "EC832 product " + product.RcdId + " matched to product " + forceMatch.SeqNum);
            }
            return result;
        }

        /// <summary>
        /// Matches the EDI 832 color to the color of the price list; its product must be matched to that color's product.
        /// </summary>
        public static OperationResponseList ColorLevelForceMatch(ForceMatch forceMatch)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.ProdForceMatch, true, "Color");
            EC832Color color = EC832Color.Get(forceMatch.RcdId);
            ProductColor match = ProductColor.Get(forceMatch.SeqNum);
            EC832Product product = (color == null) ? null : EC832Product.Get(color.ProductRcdId);
            if (color == null || match == null)
            {
                result.Add(true, ((color == null) ? "EC832 color " + forceMatch.RcdId : "Color " + forceMatch.SeqNum) + " was not found");
            }
            else if (product == null || product.ProductSeqNum != match.ProductSeqNum)
            {
                result.Add(true, "EC832 color " + color.RcdId + " is not of a product matched to product " + match.ProductSeqNum);
            }
            else
            {
                color.ColorSeqNum = match.SeqNum;
                color.Save();
                result.Add(false, "EC832 color " + color.RcdId + " matched to color " + match.SeqNum);
            }
            return result;
        }
    }

    /// <summary>
    /// A supplier's (ReceiverId's) style that the EDI 832 import leaves out.
    /// </summary>
    public partial class EC832DoNotImport : Record<EC832DoNotImport>
    {
        [Key]
        public int SeqNum { get; set; }
        public string ReceiverId { get; set; }
        public string StyleNumber { get; set; }
        public string StyleName { get; set; }

        /// <summary>
        /// Deletes the entries of the comma separated SeqNums (empty: all) of the receiver (empty: any).
        /// </summary>
        public static OperationResponseList ClearDoNotImportList(string seqNums, string receiverId)
        {
            OperationResponseList result = new OperationResponseList(ModelOperation.Delete, true, "EC832DoNotImport");
            List<string> ids = (seqNums ?? "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).ToList();
            List<EC832DoNotImport> entries = List().Where(e => (ids.Count == 0 || ids.Contains(e.SeqNum.ToString()))
                && (string.IsNullOrWhiteSpace(receiverId) || string.Equals(e.ReceiverId, receiverId.Trim(), StringComparison.OrdinalIgnoreCase))).ToList();
            entries.ForEach(e => e.Delete());
            result.Add(false, "Cleared " + entries.Count + " EC832 do not import entries");
            return result;
        }
    }

    /// <summary>
    /// A vendor's web service (its URL and logon) that documents for the vendor are sent to.
    /// </summary>
    public partial class ECWebServiceSetup : Record<ECWebServiceSetup>, IDataValidator
    {
        [Key]
        public int SeqNum { get; set; }
        public int SupplierNumber { get; set; }
        public string Url { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public bool Active { get; set; } = true;

        public static OperationResponseList Delete(int seqNum)
        {
            ECWebServiceSetup setup = Get(seqNum);
            OperationResponseList result = (setup == null) ? new OperationResponseList() : setup.Delete();
            result.Add(setup == null, (setup == null) ? "Web service setup " + seqNum + " was not found" : "Deleted web service setup " + seqNum);
            return result;
        }

        /// <summary>
        /// A setup needs its supplier and URL; a supplier has one setup.
        /// </summary>
        public IDataValidator GetDataValidator()
        {
            return this;
        }

        public ValidationResultList Validate(ModelOperation operation)
        {
            ValidationResultList results = new ValidationResultList();
            if (SupplierNumber == 0 || string.IsNullOrWhiteSpace(Url))
            {
                results.Add("A web service setup needs its supplier and URL");
            }
            if (List().Any(s => s.SupplierNumber == SupplierNumber && s.SeqNum != SeqNum))
            {
                results.Add("Supplier " + SupplierNumber + " already has a web service setup");
            }
            return results;
        }

        /// <summary>
        /// The active setup of the supplier; null when it has none.
        /// </summary>
        public static ECWebServiceSetup OfSupplier(int supplierNumber)
        {
            return List().FirstOrDefault(s => s.Active && s.SupplierNumber == supplierNumber);
        }
    }

    /// <summary>
    /// How the business exchanges EDI documents with a vendor: the vendor's SenderId, the business's ReceiverId there
    /// and the host.
    /// </summary>
    public partial class ECCommunicationSetup : Record<ECCommunicationSetup>
    {
        [Key]
        public int SeqNum { get; set; }
        public int SupplierNumber { get; set; }
        public string SenderId { get; set; }
        public string ReceiverId { get; set; }
        public string Host { get; set; }
        public bool Active { get; set; } = true;

        /// <summary>
        /// Reads the record again as it is stored.
        /// </summary>
        public void Refresh()
        {
            Utilities.Populate(Get(SeqNum), this);
        }
    }
}
