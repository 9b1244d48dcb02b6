// Stand-in for the RFMS library (Rfms.Model.Flags): which database a logon opens. The stand-in has one.
namespace Rfms.Model.Flags
{
    public enum UnitTestDatabase
    {
        RfmsData,
        ProductionModel
    }
}
