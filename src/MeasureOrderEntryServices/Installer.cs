using Zenlavo.Service;
using System.ComponentModel;
using System.ServiceProcess;

namespace MeasureOrderEntryService
{
    [RunInstaller(true)]
    public class Installer : BaseZenlavoInstaller
    {
        public Installer()
        {
            ServiceAccount = ServiceAccount.LocalSystem;

            Description = "Provides a data service point for Measure Mobile and related products.";
            ServiceStartMode = ServiceStartMode.Automatic;
            BaseServiceName = "MeasureOrderEntryService";
        }
    }
}
