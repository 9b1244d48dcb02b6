// Stand-in for the RFMS library (Rfms.JsonModel.Common): payroll's records, the UK's counties and the current
// financial totals as the client takes and sends them.
using Rfms.BusinessLogic.Financials;
using Rfms.Model.Common;
using Rfms.Model.Common.Payroll;
using Rfms.Model.Common.PersonnelManagement;
using Rfms.Utility;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.JsonModel.Common
{
    public partial class PersonnelDeptJsonModel : PersonnelDept
    {
        public PersonnelDeptJsonModel()
        {
        }

        public PersonnelDeptJsonModel(PersonnelDept model)
        {
            ModelCopy.Fill(model, this);
        }

        public PersonnelDept GenerateModel()
        {
            return ModelCopy.Copy<PersonnelDept>(this);
        }
    }

    public partial class PersonnelLocalJsonModel : PersonnelLocal
    {
        public PersonnelLocalJsonModel(PersonnelLocal model)
        {
            ModelCopy.Fill(model, this);
        }
    }

    public partial class PersonnelStateJsonModel : PersonnelState
    {
        public PersonnelStateJsonModel(PersonnelState model)
        {
            ModelCopy.Fill(model, this);
        }

        public static List<PersonnelStateJsonModel> ToJsonModel(List<PersonnelState> list)
        {
            return list.Select(m => new PersonnelStateJsonModel(m)).ToList();
        }
    }

    public partial class DeductionsJsonModel : Deductions
    {
        public DeductionsJsonModel()
        {
        }

        public DeductionsJsonModel(Deductions model)
        {
            ModelCopy.Fill(model, this);
        }

        public Deductions GenerateModel()
        {
            return ModelCopy.Copy<Deductions>(this);
        }

        public static List<DeductionsJsonModel> ToJsonModel(List<Deductions> list)
        {
            return list.Select(m => new DeductionsJsonModel(m)).ToList();
        }
    }

    public partial class TaxFormAPJsonModel : TaxFormAP
    {
        public TaxFormAPJsonModel()
        {
        }

        /// <summary>
        /// The form as the client takes it; a missing form gives an empty one.
        /// </summary>
        public TaxFormAPJsonModel(TaxFormAP model)
        {
            ModelCopy.Fill(model, this);
        }

        public TaxFormAP GenerateModel()
        {
            return ModelCopy.Copy<TaxFormAP>(this);
        }
    }

    public partial class TaxFormsJsonModel : TaxForms
    {
        public TaxForms GenerateModel()
        {
            return ModelCopy.Copy<TaxForms>(this);
        }
    }

    public partial class UK_CountyJsonModel : UK_County
    {
        public UK_CountyJsonModel()
        {
        }

        public UK_CountyJsonModel(UK_County model)
        {
            ModelCopy.Fill(model, this);
        }

        public UK_County GenerateModel()
        {
            return ModelCopy.Copy<UK_County>(this);
        }
    }

    public partial class CurrentTotalsJsonModel
    {
        public SummaryAP AccountsPayable { get; set; }
        public SummaryAR AccountsReceivable { get; set; }
        public SummaryCash Cash { get; set; }
        public SummaryInventory Inventory { get; set; }
    }
}

namespace Rfms.JsonModel.Payroll
{
    public partial class TaxRatesJsonModel : TaxRates
    {
        public TaxRatesJsonModel()
        {
        }

        /// <summary>
        /// The rate as the client takes it; a missing rate gives an empty one.
        /// </summary>
        public TaxRatesJsonModel(TaxRates model)
        {
            ModelCopy.Fill(model, this);
        }

        public TaxRates GenerateModel()
        {
            return ModelCopy.Copy<TaxRates>(this);
        }

        public static List<TaxRatesJsonModel> ToJsonModel(List<TaxRates> list)
        {
            return list.Select(m => new TaxRatesJsonModel(m)).ToList();
        }
    }
}
