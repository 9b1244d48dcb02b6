// Stand-in for the RFMS library (Rfms.JsonModel.Util): the default parameters of a method, as a client's form takes them.
namespace Rfms.JsonModel.Util
{
    public partial class UIController
    {
    }
}
