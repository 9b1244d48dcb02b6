/*
 * Configures how MeasureOrderEntryService is installed as a Windows service: it runs under the
 * LocalSystem account and starts automatically with the machine.
 */
using Rfms.Service;
using System.ComponentModel;
using System.ServiceProcess;

namespace MeasureOrderEntryService
{
    [RunInstaller(true)]
    public class Installer : BaseRfmsInstaller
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
