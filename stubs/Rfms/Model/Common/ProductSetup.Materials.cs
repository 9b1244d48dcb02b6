// Stand-in for the RFMS library (Rfms.Model.Common): the product setup lists of materials and shipping (adhesives,
// fibers, fiber manufacturers, warranties, seam sealers, backings, sample types, ship weight units) and the color
// types. A product names them by their numbers (a color its color type); a record in use is deleted only with its
// usage cleared.
using Rfms.Model.Composite;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Rfms.Model.Common
{
    public partial class Adhesive : Record<Adhesive>
    {
        [Key]
        public int ID { get; set; }

        public override OperationResponseList Delete(bool cascade)
        {
            return ProductUsage.Delete(this, "Adhesive " + ID, p => p.AdhesiveID == ID, p => p.AdhesiveID = 0, cascade);
        }
    }

    public partial class Fiber : Record<Fiber>
    {
        [Key]
        public int ID { get; set; }

        public override OperationResponseList Delete(bool cascade)
        {
            return ProductUsage.Delete(this, "Fiber " + ID, p => p.FiberID == ID, p => p.FiberID = 0, cascade);
        }
    }

    public partial class FiberManf : Record<FiberManf>
    {
        [Key]
        public int ID { get; set; }

        public override OperationResponseList Delete(bool cascade)
        {
            return ProductUsage.Delete(this, "Fiber manufacturer " + ID, p => p.FiberManfID == ID, p => p.FiberManfID = 0, cascade);
        }
    }

    public partial class Warranty : Record<Warranty>
    {
        [Key]
        public int ID { get; set; }

        public override OperationResponseList Delete(bool cascade)
        {
            return ProductUsage.Delete(this, "Warranty " + ID, p => p.WarrantyID == ID, p => p.WarrantyID = 0, cascade);
        }
    }

    public partial class SeamSealer : Record<SeamSealer>
    {
        [Key]
        public int ID { get; set; }

        public override OperationResponseList Delete(bool cascade)
        {
            return ProductUsage.Delete(this, "Seam sealer " + ID, p => p.SeamSealerID == ID, p => p.SeamSealerID = 0, cascade);
        }
    }

    public partial class Backing : Record<Backing>
    {
        [Key]
        public int ID { get; set; }

        public override OperationResponseList Delete(bool cascade)
        {
            return ProductUsage.Delete(this, "Backing " + ID, p => p.BackingID == ID, p => p.BackingID = 0, cascade);
        }
    }

    public partial class SampleType : Record<SampleType>
    {
        [Key]
        public int ID { get; set; }

        public override OperationResponseList Delete(bool cascade)
        {
            return ProductUsage.Delete(this, "Sample type " + ID, p => p.SampleTypeID == ID, p => p.SampleTypeID = 0, cascade);
        }
    }

    public partial class ShipWeightUOM : Record<ShipWeightUOM>
    {
        [Key]
        public int ID { get; set; }

        public override OperationResponseList Delete(bool cascade)
        {
            return ProductUsage.Delete(this, "Ship weight unit " + ID, p => p.ShipWeightUOMID == ID, p => p.ShipWeightUOMID = 0, cascade);
        }
    }

    public partial class ColorType : Record<ColorType>
    {
        [Key]
        public int ID { get; set; }

        /// <summary>
        /// Refused while a color is of the type, unless cascade: then those colors lose it.
        /// </summary>
        public override OperationResponseList Delete(bool cascade)
        {
            OperationResponseList result = null;
            List<Color> colors = Color.List().Where(c => c.ColorTypeID == ID).ToList();
            if (colors.Count > 0 && !cascade)
            {
                result = new OperationResponseList(ModelOperation.Delete, false, this);
                result.AddResult("ColorType", "Color type " + ID + " is used by " + colors.Count + " color(s)");
            }
            else
            {
                colors.ForEach(c => { c.ColorTypeID = 0; c.Save(); });
                result = Delete();
            }
            return result;
        }
    }
}
