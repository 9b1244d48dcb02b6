/*
 * Starts the process as a Windows service that hosts a single RfmsDataEndpoint, unless
 * BaseRfmsInstaller.CommandLineInstall returns true for the arguments. Before the service runs, an
 * app-domain handler logs any unhandled exception through NLog, along with whether the runtime is
 * terminating.
 */
using Rfms.Service;
using System;
using System.Reflection;
using System.Security.Permissions;
using System.ServiceProcess;

namespace MeasureOrderEntryService
{
    static class Program
    {
        static readonly NLog.Logger LOG = NLog.LogManager.GetCurrentClassLogger();
        
        /// <summary>
        /// Main entry point for the service.
        /// </summary>
        [SecurityPermission(SecurityAction.Demand, Flags = SecurityPermissionFlag.ControlAppDomain)]
        static void Main(string[] args)
        {

            // When CommandLineInstall returns true, Main exits without registering the handler or
            // starting the service. The running assembly's file location is passed in.
            if (!BaseRfmsInstaller.CommandLineInstall(args, Assembly.GetExecutingAssembly().Location))
            {
                // Registered before ServiceBase.Run so that exceptions escaping the endpoint reach
                // ExceptionTrap.
                AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(ExceptionTrap);

                ServiceBase[] ServicesToRun = new ServiceBase[]
                {
                new RfmsDataEndpoint()
                };

                // Blocks until the service stops.
                ServiceBase.Run(ServicesToRun);
            }
          
            
        }

        private static void ExceptionTrap(object sender, UnhandledExceptionEventArgs args) {
            // The try/catch stops a failure inside logging from throwing again out of the handler.
            try
            {
                if (args != null)
                {
                    // ExceptionObject is typed as object and need not be an Exception, so it is
                    // checked before the cast.
                    if (args.ExceptionObject != null && args.ExceptionObject is Exception)
                    {
                        Exception e = (Exception)args.ExceptionObject;
                        LOG.Error(e, String.Format("Unhandled runtime exception [IsTerminating: {0}]", args.IsTerminating));
                    }
                    else
                    {
                        LOG.Error(String.Format("Unhandled runtime exception [IsTerminating: {0}] unkown exception object", args.IsTerminating));
                    }
                }
                else
                {
                    LOG.Error("Unhandled runtime exception no exception provided");
                }
            }
            catch (Exception e)
            {
                LOG.Error(e, "Error trapping unhandled exception");
            }
        }
    }
}
