/*
 * Reads name and path pairs from the command line, registers each with the shared manager up to
 * its application limit and starts monitoring with an argument of 5. Each line read from standard
 * input prints every application's state until input ends, then the manager is disposed.
 */
using System;
using WdtAppMgr;

namespace WdtAppMgrExample
{
    class Program
    {
        static void Main(string[] args)
        {
            if (args.Length < 2)
            {
                System.Console.WriteLine("usage: dotnet run --project example -- NAME PATH [NAME PATH ...]");
                return;
            }

            WDTAppManager manager = WDTAppManager.GetInstance();
            // Arguments are taken two at a time, so an odd trailing one is skipped: five arguments
            // give two applications.
            for (int i = 0; i + 1 < args.Length && manager.GetApps().Count < manager.GetApplicationLimit(); i += 2)
            {
                WDTApplication app = new WDTApplication(args[i], args[i + 1]);
                app.FailureMax = 3;
                manager.GetApps().Add(app);
            }

            manager.StartMonitoring(5);
            while (System.Console.ReadLine() != null)
            {
                foreach (WDTApplication app in manager.GetApps())
                {
                    System.Console.WriteLine(app.Name + " " + app.State + " " + app.PreviousState + " " + app.FailureCount + " of " + app.FailureMax);
                }
            }

            manager.Dispose();
        }
    }
}
