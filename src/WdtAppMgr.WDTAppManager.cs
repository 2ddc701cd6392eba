using System;
using cliext;
using System.Threading;

namespace WdtAppMgr
{
    public class WDTAppManager : System.IDisposable
    {
        void RestartProcessLoop()
        {
            this.RestartTaskMonitoring_.Set();

            System.GC.KeepAlive(this);
        }

        WDTAppManager()
        {
            maxApplicationLimit_ = 10000;
            cts_ = null;
            RestartTaskMonitoring_ = null;
        }

        cliext.ApplicationList appList_ = default(cliext.ApplicationList);
        int maxApplicationLimit_ = default(int);
        System.Threading.CancellationTokenSource cts_ = default(System.Threading.CancellationTokenSource);
        System.Threading.AutoResetEvent RestartTaskMonitoring_ = default(System.Threading.AutoResetEvent);
        System.Boolean bAddOverrideFlag = default(System.Boolean);
        System.Boolean bStartStopFlag = default(System.Boolean);
        System.Boolean bRemoveAppFlag = default(System.Boolean);

        void ReleaseManagedResources()
        {
        }

        public cliext.ApplicationList GetApps()
        {
            return this.appList_;
        }

        public int GetApplicationLimit()
        {
            return this.maxApplicationLimit_;
        }

        protected virtual void Dispose([System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)]bool disposing)
        {
            if (disposing)
            {
                ReleaseManagedResources();
            }
        }

        public void Dispose()
        {
            this.Dispose(true);
            System.GC.SuppressFinalize(this);

            System.GC.KeepAlive(this);
        }
    }

    class WDTAppManagerHelper
    {
        public WDTAppManagerHelper(WDTAppManager realThis, int pollingIntervalSeconds, System.Threading.CancellationToken cancellation, System.Threading.AutoResetEvent restart)
        {
            this.pollingIntervalSeconds_ = pollingIntervalSeconds;
            this.cancellation_ = cancellation;
            this.restart_ = restart;
            this.owner_ = realThis;
        }

        public void ControlHandler()
        {
            this.owner_.ControlHandler(pollingIntervalSeconds_, cancellation_, restart_);

            System.GC.KeepAlive(this);
        }

        public void StartMonitoringApplication()
        {
            this.owner_.StartMonitoringApplication(pollingIntervalSeconds_, cancellation_, restart_);

            System.GC.KeepAlive(this);
        }

        int pollingIntervalSeconds_ = default(int);
        System.Threading.CancellationToken cancellation_ = default(System.Threading.CancellationToken);
        System.Threading.AutoResetEvent restart_ = default(System.Threading.AutoResetEvent);
        WDTAppManager owner_ = default(WDTAppManager);
    }
}
