// Stand-in for the RFMS library (Rfms.JsonModel.Common): the E-Commerce setup records and invoices as the client
// takes and sends them.
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Utility;

namespace Rfms.JsonModel.Common
{
    public partial class EC832DoNotImportJsonModel : EC832DoNotImport
    {
        public EC832DoNotImportJsonModel(EC832DoNotImport model)
        {
            Utilities.Populate(model, this);
        }
    }

    public partial class EC_832SupplierXRefJsonModel : EC_832SupplierXRef
    {
        public EC_832SupplierXRefJsonModel()
        {
        }

        public EC_832SupplierXRefJsonModel(EC_832SupplierXRef model)
        {
            Utilities.Populate(model, this);
        }

        public EC_832SupplierXRef GenerateModel()
        {
            EC_832SupplierXRef model = new EC_832SupplierXRef();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class PO_EDI_SetupJsonModel : PO_EDI_Setup
    {
        public PO_EDI_SetupJsonModel()
        {
        }

        public PO_EDI_SetupJsonModel(PO_EDI_Setup model)
        {
            Utilities.Populate(model, this);
        }

        public PO_EDI_Setup GenerateModel()
        {
            PO_EDI_Setup model = new PO_EDI_Setup();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class EC_810VarianceJsonModel : EC_810Variance
    {
        public EC_810VarianceJsonModel()
        {
        }

        public EC_810VarianceJsonModel(EC_810Variance model)
        {
            Utilities.Populate(model, this);
        }

        public EC_810Variance GenerateModel()
        {
            EC_810Variance model = new EC_810Variance();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class ECInvoiceJsonModel : ECInvoice
    {
        public ECInvoiceJsonModel(ECInvoice model)
        {
            Utilities.Populate(model, this);
        }
    }
}
