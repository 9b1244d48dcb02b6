// Stand-in for the RFMS library (Rfms.JsonModel.Composite): products, colors, manufacturers, suppliers and displays
// as the client takes and sends them.
using Newtonsoft.Json.Linq;
using Rfms.Model.Common;
using Rfms.Model.Composite;
using Rfms.Utility;
using System.Collections.Generic;

namespace Rfms.JsonModel.Composite
{
    /// <summary>
    /// The product with its colors. The colors go with a product to the client only: they are saved on their own.
    /// </summary>
    public partial class ProductCompositeJsonModel : Product
    {
        public ProductCompositeJsonModel()
        {
        }

        public ProductCompositeJsonModel(Product model)
        {
            Utilities.Populate(model, this);
            Colors = Color.GetColors(model.SeqNum);
        }

        public List<Color> Colors { get; set; }

        public Product GenerateModel()
        {
            JObject json = JObject.FromObject(this);
            json.Remove("Colors");
            return json.ToObject<Product>();
        }
    }

    public partial class ColorJsonModel : Color
    {
        public ColorJsonModel()
        {
        }

        public ColorJsonModel(Color model)
        {
            Utilities.Populate(model, this);
        }

        public Color GenerateModel()
        {
            Color model = new Color();
            Utilities.Populate(this, model);
            return model;
        }
    }

    public partial class ManufacturerCompositeJsonModel : ManufacturerComposite
    {
        public ManufacturerCompositeJsonModel()
        {
        }

        public ManufacturerCompositeJsonModel(ManufacturerComposite model)
        {
            Utilities.Populate(model, this);
        }

        public ManufacturerComposite GenerateModel()
        {
            return Utilities.ConvertType<ManufacturerComposite>(JObject.FromObject(this), null);
        }
    }

    public partial class ManufacturerLightweightJsonModel
    {
        public ManufacturerLightweightJsonModel(ManufacturerComposite model)
        {
            SeqNum = model.Manufacturer.SeqNum;
            Name = model.Manufacturer.Name;
        }

        public int SeqNum { get; set; }
        public string Name { get; set; }
    }

    public partial class SupplierCompositeJsonModel : SupplierComposite
    {
        public SupplierCompositeJsonModel()
        {
        }

        public SupplierCompositeJsonModel(SupplierComposite model)
        {
            Utilities.Populate(model, this);
        }

        public SupplierComposite GenerateModel()
        {
            return Utilities.ConvertType<SupplierComposite>(JObject.FromObject(this), null);
        }
    }

    public partial class DisplaysJsonModel : Displays
    {
        public DisplaysJsonModel()
        {
        }

        public DisplaysJsonModel(Displays model)
        {
            Utilities.Populate(model, this);
        }

        public Displays GenerateModel()
        {
            return Utilities.ConvertType<Displays>(JObject.FromObject(this), null);
        }
    }

    public partial class SlotsJsonModel : RXE_DisplaySlots
    {
        public SlotsJsonModel(RXE_DisplaySlots model)
        {
            Utilities.Populate(model, this);
        }
    }
}
