// Stand-in for the RFMS library (Rfms.JsonModel.GridDataSources): product and supplier rows as the client takes them.
using Rfms.Model.GridDataSources;
using Rfms.Utility;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.JsonModel.GridDataSources
{
    public partial class ProductFindDataRowJsonModel : ProductFindDataRow
    {
        public ProductFindDataRowJsonModel(ProductFindDataRow row)
        {
            Utilities.Populate(row, this);
        }

        public static List<ProductFindDataRowJsonModel> ToJsonModel(List<ProductFindDataRow> rows)
        {
            return rows.Select(r => new ProductFindDataRowJsonModel(r)).ToList();
        }
    }

    public partial class SupplierDataRowJsonModel : SupplierDataRow
    {
        public SupplierDataRowJsonModel(SupplierDataRow row)
        {
            Utilities.Populate(row, this);
        }
    }

    public partial class SupplierLightweightJsonModel
    {
        public SupplierLightweightJsonModel(SupplierDataRow row)
        {
            SeqNum = row.SeqNum;
            Name = row.Name;
        }

        public int SeqNum { get; set; }
        public string Name { get; set; }
    }
}
