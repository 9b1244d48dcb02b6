/*
 * Runs the service program's entry point with install and uninstall switches and checks the record
 * it keeps in services.json beside the assembly. The test deletes that file first so it starts
 * with nothing installed, and redirects Console.Out to capture the program's messages. The
 * repeated install and the uninstall after removal must report that the service is already
 * installed and not installed. Both / and - prefixes work as switches.
 */
using Newtonsoft.Json.Linq;
using System;
using System.IO;
using System.Reflection;
using Xunit;

namespace MeasureOrderEntryService.Tests
{
    public class ServiceTests
    {
        private static void RunProgram(params string[] args)
        {
            // Main is found through reflection with NonPublic and Static flags.
            MethodInfo main = typeof(RfmsDataEndpoint).Assembly.GetType("MeasureOrderEntryService.Program").GetMethod("Main", BindingFlags.NonPublic | BindingFlags.Static);
            // The argument array is wrapped in an object array so Invoke passes it as Main's
            // single string[] parameter instead of spreading it into separate arguments.
            main.Invoke(null, new object[] { args });
        }

        [Fact]
        public void InstallAndUninstallRegisterTheServiceWithItsInstallerSettings()
        {
            string registry = Path.Combine(Path.GetDirectoryName(typeof(RfmsDataEndpoint).Assembly.Location), "services.json");
            File.Delete(registry);
            TextWriter console = Console.Out;
            StringWriter output = new StringWriter();
            Console.SetOut(output);
            try
            {
                RunProgram("/install");
                JToken service = JObject.Parse(File.ReadAllText(registry))["MeasureOrderEntryService"];
                Assert.Equal("LocalSystem", (string)service["Account"]);
                Assert.Equal("Automatic", (string)service["StartMode"]);
                Assert.StartsWith("Provides a data service point for Measure Mobile", (string)service["Description"]);

                // The second install is refused with "is already installed". The first uninstall
                // removes the entry, and -uninstall then reports "is not installed".
                RunProgram("/install");
                RunProgram("/uninstall");
                RunProgram("-uninstall");
            }
            finally
            {
                // Restoring the console in finally keeps later tests' output from landing in this
                // writer, even when an assertion fails.
                Console.SetOut(console);
            }
            Assert.Empty(JObject.Parse(File.ReadAllText(registry)));
            Assert.Contains("is already installed", output.ToString());
            Assert.Contains("is not installed", output.ToString());
        }
    }
}
