// Stand-in for the RFMS library (Rfms.JsonModel.Legacy.Measure): a product with its colors, as Measure Mobile's product cache takes it.
using Rfms.Model.Flags;
using System;
using System.Collections.Generic;

namespace Rfms.JsonModel.Legacy.Measure
{
    public partial class ProductWithColors
    {
        public int SeqNum { get; set; }

        /// <summary>
        /// The products whose measure status asks for this cache action.
        /// </summary>
        public static List<ProductWithColors> GetMeasureProducts(MeasureStatusFlag status)
        {
            throw new NotImplementedException();
        }
    }
}
