// Stand-in for the RFMS library (Rfms.Service): installs an RFMS service from its command line. The Windows service
// manager is a host these machines lack: in its place the stand-in keeps the registered services, with their
// settings, in services.json beside the program.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.ServiceProcess;

namespace Rfms.Service
{
    public class BaseRfmsInstaller : System.Configuration.Install.Installer
    {
        public ServiceAccount ServiceAccount { get; set; }
        public string Description { get; set; }
        public ServiceStartMode ServiceStartMode { get; set; }
        public string BaseServiceName { get; set; }

        /// <summary>
        /// Handles /install and /uninstall (or -install, -uninstall) with the program's [RunInstaller] installer;
        /// false for any other command line, so that the caller runs the service.
        /// </summary>
        public static bool CommandLineInstall(string[] args, string exePath)
        {
            string command = (args != null && args.Length > 0) ? args[0].TrimStart('/', '-').ToLowerInvariant() : "";
            if (command != "install" && command != "uninstall")
            {
                return false;
            }

            Type type = Assembly.LoadFrom(exePath).GetTypes().First(t => typeof(BaseRfmsInstaller).IsAssignableFrom(t)
                && t.GetCustomAttributes(typeof(RunInstallerAttribute), false).Cast<RunInstallerAttribute>().Any(a => a.RunInstaller));
            BaseRfmsInstaller installer = (BaseRfmsInstaller)Activator.CreateInstance(type);

            string registry = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(exePath)), "services.json");
            JObject services = File.Exists(registry) ? JObject.Parse(File.ReadAllText(registry)) : new JObject();
            if (command == "install" && services[installer.BaseServiceName] != null)
            {
                Console.WriteLine("Service '{0}' is already installed", installer.BaseServiceName);
            }
            else if (command == "install")
            {
                services[installer.BaseServiceName] = JObject.FromObject(new
                {
                    Path = Path.GetFullPath(exePath),
                    Account = installer.ServiceAccount.ToString(),
                    StartMode = installer.ServiceStartMode.ToString(),
                    installer.Description
                });
                Console.WriteLine("Service '{0}' installed ({1}, {2}): {3}", installer.BaseServiceName, installer.ServiceAccount, installer.ServiceStartMode, installer.Description);
            }
            else if (services.Remove(installer.BaseServiceName))
            {
                Console.WriteLine("Service '{0}' uninstalled", installer.BaseServiceName);
            }
            else
            {
                Console.WriteLine("Service '{0}' is not installed", installer.BaseServiceName);
            }
            File.WriteAllText(registry, services.ToString(Formatting.Indented));
            return true;
        }
    }
}
