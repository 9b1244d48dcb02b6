// Stand-in for the RFMS library (Rfms.JsonModel.Composite): payroll's workers and a SchedulePro line as the client
// takes and sends them.
using Rfms.Model.Composite;
using Rfms.Model.Find;
using Rfms.Model.Interfaces;
using Rfms.Utility;
using System.Collections.Generic;
using System.Linq;

namespace Rfms.JsonModel.Composite
{
    public partial class EmployeeJsonModel : Employee
    {
        public EmployeeJsonModel()
        {
        }

        public EmployeeJsonModel(IEmployee model)
        {
            ModelCopy.Fill(model, this);
        }

        public Employee GenerateModel()
        {
            return ModelCopy.Copy<Employee>(this);
        }
    }

    /// <summary>
    /// A worker in the lists: number, name and department.
    /// </summary>
    public partial class EmployeeLightweightJsonModel
    {
        public int SeqNum { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public int DeptSeqNum { get; set; }
        public bool Inactive { get; set; }

        /// <summary>
        /// The workers the find names (null: the active ones), by last and first name.
        /// </summary>
        public static List<EmployeeLightweightJsonModel> Get(PersonnelFind find)
        {
            PersonnelFind criteria = find ?? new PersonnelFind();
            string name = (criteria.Name ?? "").Trim();
            return Employee.List()
                .Where(e => e.SeqNum > 0 && (criteria.IncludeInactive || !e.Inactive) && (criteria.DeptSeqNum == 0 || e.DeptSeqNum == criteria.DeptSeqNum)
                    && (name == "" || ((e.FirstName ?? "") + " " + (e.LastName ?? "")).IndexOf(name, System.StringComparison.OrdinalIgnoreCase) >= 0))
                .OrderBy(e => e.LastName).ThenBy(e => e.FirstName)
                .Select(e => ModelCopy.Copy<EmployeeLightweightJsonModel>(e))
                .ToList();
        }
    }

    public partial class ScheduleProLineJsonModel : ScheduleProLine
    {
        public ScheduleProLine GenerateModel()
        {
            return ModelCopy.Copy<ScheduleProLine>(this);
        }
    }
}
