// Stand-in for the RFMS library (Rfms.Model): the outcome of an operation, as a list of messages, with the operation
// and the record (or the name of what) it was about.
using System.Collections.Generic;
using System.Linq;

namespace Rfms.Model
{
    public partial class OperationResponseList
    {
        public OperationResponseList()
        {
        }

        /// <summary>
        /// An outcome with no messages yet of the operation on the model (a record, or the name of what it is about);
        /// messages added later decide IsError.
        /// </summary>
        public OperationResponseList(ModelOperation operation, bool success, object model)
        {
            Operation = operation;
            Model = model;
        }

        public List<OperationResponse> Responses { get; } = new List<OperationResponse>();
        public ModelOperation Operation { get; set; }
        public object Model { get; set; }

        public bool IsError
        {
            get
            {
                return Responses.Any(r => r.IsError);
            }
        }

        /// <summary>
        /// The messages, a line each.
        /// </summary>
        public string AllMessages
        {
            get
            {
                return string.Join("\n", Responses.Select(r => r.Message));
            }
        }

        public void Add(bool isError, string message)
        {
            Responses.Add(new OperationResponse { IsError = isError, Message = message });
        }

        /// <summary>
        /// An error about one field or step.
        /// </summary>
        public void AddResult(string name, string message)
        {
            Add(true, message);
        }

        /// <summary>
        /// Adds the messages of another outcome.
        /// </summary>
        public void AddResults(OperationResponseList other)
        {
            Responses.AddRange(other.Responses);
        }
    }

    public class OperationResponse
    {
        public bool IsError { get; set; }
        public string Message { get; set; }
    }

    /// <summary>
    /// What an operation did (or was refused) to a record.
    /// </summary>
    public enum ModelOperation
    {
        Unknown,
        New,
        Create,
        Insert,
        GetRecord,
        View,
        Edit,
        Update,
        Save,
        SetRecord,
        Delete,
        Transfer,
        DoNotPerform,
        ProdForceMatch
    }

    /// <summary>
    /// The outcome of an operation with the record it gave.
    /// </summary>
    public partial class OperationResults<T>
    {
        public OperationResults(OperationResponseList responseList, T resultObject)
        {
            ResponseList = responseList;
            ResultObject = resultObject;
        }

        public OperationResponseList ResponseList { get; set; }
        public T ResultObject { get; set; }
    }
}
