// Stand-in for the RFMS library (Rfms.Model.Common): the year-end tax forms (AP forms for suppliers, forms for
// workers), the annualized tax rates and the UK's counties. The stand-in database keeps them in tables of their names.
using Rfms.Model.Find;
using Rfms.Model.Interfaces;
using Rfms.Model.Types;
using Rfms.Utility;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace Rfms.Model.Common
{
    /// <summary>
    /// An AP tax form (1099): what a supplier was paid in the tax year.
    /// </summary>
    public partial class TaxFormAP : Record<TaxFormAP>
    {
        public TaxFormAP()
        {
        }

        /// <summary>
        /// A copy of the form, with its key or as a new form.
        /// </summary>
        public TaxFormAP(TaxFormAP other, bool withKey)
        {
            Utilities.Populate(other, this);
            SeqNum = withKey ? SeqNum : 0;
        }

        [Key]
        public int SeqNum { get; set; }
        public int TaxYear { get; set; }
        public int SupplierNumber { get; set; }
        public string SupplierName { get; set; }
        public double Amount { get; set; }
        public bool Transferred { get; set; }
    }

    /// <summary>
    /// A tax form of the tax year: a worker's wages and taxes (W-2) or a supplier's pay (1099, from an AP tax form).
    /// </summary>
    public partial class TaxForms : Record<TaxForms>
    {
        public const string WAGES = "W-2";
        public const string SUPPLIER = "1099";

        public TaxForms()
        {
        }

        /// <summary>
        /// A copy of the form, with its key or as a new form.
        /// </summary>
        public TaxForms(TaxForms other, bool withKey)
        {
            Utilities.Populate(other, this);
            SeqNum = withKey ? SeqNum : 0;
        }

        [Key]
        public int SeqNum { get; set; }
        public int TaxYear { get; set; }
        public string FormType { get; set; }
        public int PersonnelSeqNum { get; set; }
        public int SupplierNumber { get; set; }
        public string Name { get; set; }
        public double Amount { get; set; }
        public double StateTax { get; set; }
        public double LocalTax { get; set; }

        /// <summary>
        /// The forms of the find's tax year and form type (null find: all).
        /// </summary>
        public static List<TaxForms> List(TaxFormsFind find)
        {
            return List().Where(f => find == null || ((find.TaxYear == 0 || f.TaxYear == find.TaxYear) && (string.IsNullOrEmpty(find.FormType) || f.FormType == find.FormType))).ToList();
        }
    }

    /// <summary>
    /// An annualized tax rate of a country and year: Rate percent on yearly income from IncomeFrom to IncomeTo.
    /// </summary>
    public partial class TaxRates : Record<TaxRates>, ITaxRates
    {
        [Key]
        public int SeqNum { get; set; }
        public Country Country { get; set; }
        public int Year { get; set; }
        public string Description { get; set; }
        public double IncomeFrom { get; set; }
        public double IncomeTo { get; set; }
        public double Rate { get; set; }
        public bool Inactive { get; set; }
    }

    public partial class UK_County : Record<UK_County>
    {
        [Key]
        public int SeqNum { get; set; }
        public string Name { get; set; }
    }
}

namespace Rfms.Model.Interfaces
{
    public interface ITaxRates
    {
        int SeqNum { get; set; }
        Country Country { get; set; }
        int Year { get; set; }
        double Rate { get; set; }
    }
}
