// Stand-in for the RFMS library (Rfms.Model.Common): the product setup lists (manufacturers, product codes, units of
// measure and of thickness, qualities, countries of origin, species, style types). A product names them by their
// numbers; the product codes are the legacy API's (its ProductCode table).
using Newtonsoft.Json;
using Rfms.Model.Composite;
using Rfms.Model.Flags;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;

namespace Rfms.Model.Common
{
    public partial class Manufacturer : Record<Manufacturer>
    {
        [Key]
        public int SeqNum { get; set; }
        public string Name { get; set; }

        public override OperationResponseList Delete(bool ignoreUsage)
        {
            return ProductUsage.Delete(this, "Manufacturer " + SeqNum, p => p.ManufacturerSeqNum == SeqNum, p => p.ManufacturerSeqNum = 0, ignoreUsage);
        }
    }

    /// <summary>
    /// A product code (Pr_Code): for products, stock items or services (ProductType).
    /// </summary>
    [Table("ProductCode")]
    public partial class ProdCode : Record<ProdCode>
    {
        [Key]
        public string Code { get; set; }

        [JsonIgnore]
        public string Pr_Code
        {
            get
            {
                return Code;
            }
        }

        public ProductType ProductType { get; set; }
        public bool Inactive { get; set; }

        /// <summary>
        /// How products of the code are measured for an estimate (EstimationMeasurementCopy copies it to them).
        /// </summary>
        public string EstimationMeasurement { get; set; }

        public static List<ProdCode> ListActiveProdCodes()
        {
            return List().Where(c => !c.Inactive).OrderBy(c => c.Code).ToList();
        }

        /// <summary>
        /// True when the code is stored and is one for the kind of item asked for.
        /// </summary>
        public static bool ProductCodeOK(string code, InventoryTypeForFind inventoryType)
        {
            ProdCode prodCode = Get(code);
            return prodCode != null && string.Equals(prodCode.ProductType.ToString(), inventoryType.ToString(), StringComparison.OrdinalIgnoreCase);
        }
    }

    public partial class UnitOfMeasure : Record<UnitOfMeasure>
    {
        [Key]
        public int SeqNum { get; set; }

        /// <summary>
        /// Refused while a product is measured in it, unless repairHistoricalIfNecessary: then those products lose it.
        /// </summary>
        public override OperationResponseList Delete(bool repairHistoricalIfNecessary)
        {
            return ProductUsage.Delete(this, "Unit of measure " + SeqNum, p => p.UnitOfMeasureSeqNum == SeqNum, p => p.UnitOfMeasureSeqNum = 0, repairHistoricalIfNecessary);
        }
    }

    public partial class UOMThickness : Record<UOMThickness>
    {
        [Key]
        public int SeqNum { get; set; }

        public override OperationResponseList Delete(bool repairHistoricalIfNecessary)
        {
            return ProductUsage.Delete(this, "Thickness unit " + SeqNum, p => p.UOMThicknessSeqNum == SeqNum, p => p.UOMThicknessSeqNum = 0, repairHistoricalIfNecessary);
        }
    }

    public partial class Quality : Record<Quality>
    {
        [Key]
        public int ID { get; set; }

        /// <summary>
        /// Refused while a product has the quality, unless cascade: then those products lose it.
        /// </summary>
        public override OperationResponseList Delete(bool cascade)
        {
            return ProductUsage.Delete(this, "Quality " + ID, p => p.QualityID == ID, p => p.QualityID = 0, cascade);
        }
    }

    public partial class CountryOfOrigin : Record<CountryOfOrigin>
    {
        [Key]
        public int ID { get; set; }

        public override OperationResponseList Delete(bool cascade)
        {
            return ProductUsage.Delete(this, "Country of origin " + ID, p => p.CountryOfOriginID == ID, p => p.CountryOfOriginID = 0, cascade);
        }
    }

    public partial class Species : Record<Species>
    {
        [Key]
        public int ID { get; set; }

        public override OperationResponseList Delete(bool cascade)
        {
            return ProductUsage.Delete(this, "Species " + ID, p => p.SpeciesID == ID, p => p.SpeciesID = 0, cascade);
        }
    }

    public partial class StyleType : Record<StyleType>
    {
        [Key]
        public int ID { get; set; }

        public override OperationResponseList Delete(bool cascade)
        {
            return ProductUsage.Delete(this, "Style type " + ID, p => p.StyleTypeID == ID, p => p.StyleTypeID = 0, cascade);
        }
    }

    /// <summary>
    /// The rule for deleting a record that products name: refused while a product names it, unless clearUsage, which
    /// first takes it off those products.
    /// </summary>
    internal static class ProductUsage
    {
        public static OperationResponseList Delete<T>(Record<T> record, string name, Func<Product, bool> uses, Action<Product> clear, bool clearUsage) where T : Record<T>
        {
            OperationResponseList result = null;
            List<Product> products = Product.List().Where(uses).ToList();
            if (products.Count > 0 && !clearUsage)
            {
                result = new OperationResponseList(ModelOperation.Delete, false, record);
                result.AddResult(name, name + " is used by " + products.Count + " product(s)");
            }
            else
            {
                foreach (Product product in products)
                {
                    clear(product);
                    product.Save();
                }
                result = record.Delete();
            }
            return result;
        }
    }
}
