// Stand-in for the RFMS library (Rfms.Model.Flags): how a bank account pays (a check run's kind).
namespace Rfms.Model.Flags
{
    public enum BankAccountType
    {
        Checking,
        EFT,
        OnlinePayment
    }
}
