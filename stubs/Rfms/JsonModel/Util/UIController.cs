// Stand-in for the RFMS library (Rfms.JsonModel.Util): a method's default parameters, as a client's form takes them.
namespace Rfms.JsonModel.Util
{
    public partial class UIController
    {
        public string Method { get; set; }
        public object Parameters { get; set; }
    }
}
