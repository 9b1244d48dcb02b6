// Stand-in for the RFMS library (Rfms.Model.Validation): what a validation found wrong with a record or a parameter.
using System.Collections.Generic;

namespace Rfms.Model.Validation
{
    public partial class ValidationResultList
    {
        private readonly List<string> _errors = new List<string>();

        public bool IsError
        {
            get
            {
                return _errors.Count > 0;
            }
        }

        /// <summary>
        /// The errors, a line each.
        /// </summary>
        public string Messages
        {
            get
            {
                return string.Join("\n", _errors);
            }
        }

        public void Add(string error)
        {
            _errors.Add(error);
        }
    }
}
