// Stand-in for the RFMS library (Rfms.Model.Validation): the checks a record makes before an operation on it.
namespace Rfms.Model.Validation
{
    public interface IDataValidator
    {
        ValidationResultList Validate(ModelOperation operation);
    }
}
