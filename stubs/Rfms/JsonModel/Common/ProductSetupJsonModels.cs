// Stand-in for the RFMS library (Rfms.JsonModel.Common): the product setup records as the client takes and sends them.
using Rfms.Model.Common;
using Rfms.Utility;

namespace Rfms.JsonModel.Common
{
    public partial class UOMThicknessJsonModel : UOMThickness
    {
        public UOMThicknessJsonModel()
        {
        }

        public UOMThicknessJsonModel(UOMThickness model)
        {
            Utilities.Populate(model, this);
        }

        public UOMThickness GenerateModel()
        {
            UOMThickness model = new UOMThickness();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class UnitOfMeasureJsonModel : UnitOfMeasure
    {
        public UnitOfMeasureJsonModel()
        {
        }

        public UnitOfMeasureJsonModel(UnitOfMeasure model)
        {
            Utilities.Populate(model, this);
        }

        public UnitOfMeasure GenerateModel()
        {
            UnitOfMeasure model = new UnitOfMeasure();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class QualityJsonModel : Quality
    {
        public QualityJsonModel()
        {
        }

        public QualityJsonModel(Quality model)
        {
            Utilities.Populate(model, this);
        }

        public Quality GenerateModel()
        {
            Quality model = new Quality();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class CountryOfOriginJsonModel : CountryOfOrigin
    {
        public CountryOfOriginJsonModel()
        {
        }

        public CountryOfOriginJsonModel(CountryOfOrigin model)
        {
            Utilities.Populate(model, this);
        }

        public CountryOfOrigin GenerateModel()
        {
            CountryOfOrigin model = new CountryOfOrigin();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class SpeciesJsonModel : Species
    {
        public SpeciesJsonModel()
        {
        }

        public SpeciesJsonModel(Species model)
        {
            Utilities.Populate(model, this);
        }

        public Species GenerateModel()
        {
            Species model = new Species();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class StyleTypeJsonModel : StyleType
    {
        public StyleTypeJsonModel()
        {
        }

        public StyleTypeJsonModel(StyleType model)
        {
            Utilities.Populate(model, this);
        }

        public StyleType GenerateModel()
        {
            StyleType model = new StyleType();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class ProdCodeJsonModel : ProdCode
    {
        public ProdCodeJsonModel(ProdCode model)
        {
            Utilities.Populate(model, this);
        }
    }

    public partial class ProdCostJsonModel : ProdCost
    {
        public ProdCost GenerateModel()
        {
            ProdCost model = new ProdCost();
            Utilities.Populate(this, model);
            return model;
        }
    }
}
