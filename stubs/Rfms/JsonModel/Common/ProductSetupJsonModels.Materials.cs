// Stand-in for the RFMS library (Rfms.JsonModel.Common): the material, shipping and color type setup records as the
// client takes and sends them.
using Rfms.Model.Common;
using Rfms.Utility;

namespace Rfms.JsonModel.Common
{
    public partial class AdhesiveJsonModel : Adhesive
    {
        public AdhesiveJsonModel()
        {
        }

        public AdhesiveJsonModel(Adhesive model)
        {
            Utilities.Populate(model, this);
        }

        public Adhesive GenerateModel()
        {
            Adhesive model = new Adhesive();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class FiberJsonModel : Fiber
    {
        public FiberJsonModel()
        {
        }

        public FiberJsonModel(Fiber model)
        {
            Utilities.Populate(model, this);
        }

        public Fiber GenerateModel()
        {
            Fiber model = new Fiber();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class FiberManfJsonModel : FiberManf
    {
        public FiberManfJsonModel()
        {
        }

        public FiberManfJsonModel(FiberManf model)
        {
            Utilities.Populate(model, this);
        }

        public FiberManf GenerateModel()
        {
            FiberManf model = new FiberManf();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class WarrantyJsonModel : Warranty
    {
        public WarrantyJsonModel()
        {
        }

        public WarrantyJsonModel(Warranty model)
        {
            Utilities.Populate(model, this);
        }

        public Warranty GenerateModel()
        {
            Warranty model = new Warranty();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class SeamSealerJsonModel : SeamSealer
    {
        public SeamSealerJsonModel()
        {
        }

        public SeamSealerJsonModel(SeamSealer model)
        {
            Utilities.Populate(model, this);
        }

        public SeamSealer GenerateModel()
        {
            SeamSealer model = new SeamSealer();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class BackingJsonModel : Backing
    {
        public BackingJsonModel()
        {
        }

        public BackingJsonModel(Backing model)
        {
            Utilities.Populate(model, this);
        }

        public Backing GenerateModel()
        {
            Backing model = new Backing();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class SampleTypeJsonModel : SampleType
    {
        public SampleTypeJsonModel()
        {
        }

        public SampleTypeJsonModel(SampleType model)
        {
            Utilities.Populate(model, this);
        }

        public SampleType GenerateModel()
        {
            SampleType model = new SampleType();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class ShipWeightUOMJsonModel : ShipWeightUOM
    {
        public ShipWeightUOMJsonModel()
        {
        }

        public ShipWeightUOMJsonModel(ShipWeightUOM model)
        {
            Utilities.Populate(model, this);
        }

        public ShipWeightUOM GenerateModel()
        {
            ShipWeightUOM model = new ShipWeightUOM();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class ColorTypeJsonModel : ColorType
    {
        public ColorTypeJsonModel()
        {
        }

        public ColorTypeJsonModel(ColorType model)
        {
            Utilities.Populate(model, this);
        }

        public ColorType GenerateModel()
        {
            ColorType model = new ColorType();
            Utilities.Populate(this, model);
            return model;
        }
    }
}
