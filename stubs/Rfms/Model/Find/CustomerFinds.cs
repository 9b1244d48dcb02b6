// Stand-in for the RFMS library (Rfms.Model.Find): the criteria of the customer and contact queries.
using Rfms.JsonModel.Legacy;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model.Find
{
    /// <summary>
    /// Customers whose name (company, first and last) holds every word of Name, whose phone holds the digits of Phone,
    /// of one CustomerType (empty: all); Prospect true or false keeps only prospects or customers (missing: both).
    /// </summary>
    public partial class CustomerFind
    {
        public string Name { get; set; }
        public string Phone { get; set; }
        public string CustomerType { get; set; }
        public bool? Prospect { get; set; }

        public List<LegacyCustomer> Matching()
        {
            string[] words = (Name ?? "").Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            string digits = new string((Phone ?? "").Where(char.IsDigit).ToArray());
            return LegacyCustomer.List().Where(c => words.All(w => string.Join(" ", c.CompanyName, c.FirstName, c.LastName).IndexOf(w, StringComparison.OrdinalIgnoreCase) >= 0)
                && new string((c.Phone ?? "").Where(char.IsDigit).ToArray()).Contains(digits)
                && (string.IsNullOrWhiteSpace(CustomerType) || string.Equals(c.CustomerType, CustomerType, StringComparison.OrdinalIgnoreCase))
                && (Prospect == null || c.Prospect == Prospect.Value))
                .OrderBy(c => LegacyOrder.CustomerName(c.SeqNum)).ToList();
        }
    }

    /// <summary>
    /// Contacts whose name, phone or e-mail holds every word of SearchValue, and those numbered in RefreshList.
    /// </summary>
    public partial class CMCNTCTSFind
    {
        public string SearchValue { get; set; }
        public List<int> RefreshList { get; set; }
    }
}
