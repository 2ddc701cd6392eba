/*
 * Runs a single shared watchdog that keeps the applications in its list running. StartMonitoring
 * creates a cancellation source and an auto-reset event, then starts a background thread running
 * ControlHandler. ControlHandler starts one worker thread at a time for StartMonitoringApplication
 * and waits for it to finish. Each pass of that worker checks every enabled application by process
 * name and relaunches its Path once it has stayed stopped for its timeout. RestartProcessLoop ends
 * the current worker so a fresh one starts, and Dispose cancels the token so both loops stop.
 */
using System;
using cliext;
using System.Threading;

namespace WdtAppMgr
{
    public class WDTAppManager : System.IDisposable
    {
        public void RestartProcessLoop()
        {
            // Setting the event wakes the WaitAny in StartMonitoringApplication, which ends that
            // worker; ControlHandler then starts a new one unless cancellation was requested.
            // StartMonitoring must run first, because until then the field is null and this call
            // throws NullReferenceException.
            this.RestartTaskMonitoring_.Set();
        }

        /// <summary>
        /// Private, so the static instance_ below is the only instance.
        /// </summary>
        WDTAppManager()
        {
            maxApplicationLimit_ = 10000;
            cts_ = null;
            RestartTaskMonitoring_ = null;
            appList_ = new cliext.ApplicationList();
        }

        static WDTAppManager instance_ = new WDTAppManager();

        public static WDTAppManager GetInstance()
        {
            return instance_;
        }

        cliext.ApplicationList appList_ = default(cliext.ApplicationList);
        int maxApplicationLimit_ = default(int);
        System.Threading.CancellationTokenSource cts_ = default(System.Threading.CancellationTokenSource);
        /// <summary>
        /// Auto-reset: one Set releases a single wait and the event then returns to unsignalled.
        /// </summary>
        System.Threading.AutoResetEvent RestartTaskMonitoring_ = default(System.Threading.AutoResetEvent);
        System.Boolean bAddOverrideFlag = default(System.Boolean);
        System.Boolean bStartStopFlag = default(System.Boolean);
        System.Boolean bRemoveAppFlag = default(System.Boolean);

        /// <summary>
        /// Cancelling signals the token's WaitHandle, which wakes the worker's WaitAny and lets
        /// ControlHandler's loop test see the request. Before StartMonitoring, cts_ is null and
        /// nothing happens.
        /// </summary>
        void ReleaseManagedResources()
        {
            if (this.cts_ != null)
            {
                this.cts_.Cancel();
            }
        }

        public cliext.ApplicationList GetApps()
        {
            return this.appList_;
        }

        public int GetApplicationLimit()
        {
            return this.maxApplicationLimit_;
        }

        /// <summary>
        /// Each call replaces cts_ and the event. Threads from an earlier call keep the old token
        /// and event, so later Dispose and RestartProcessLoop calls reach only the newest ones.
        /// </summary>
        public void StartMonitoring(int pollingIntervalSeconds)
        {
            this.cts_ = new System.Threading.CancellationTokenSource();
            this.RestartTaskMonitoring_ = new System.Threading.AutoResetEvent(false);
            // Thread takes a parameterless method, so the helper carries the interval, token and
            // event into ControlHandler.
            System.Threading.Thread thread = new System.Threading.Thread(new WDTAppManagerHelper(this, pollingIntervalSeconds, this.cts_.Token, this.RestartTaskMonitoring_).ControlHandler);
            // Background threads do not keep the process alive on exit.
            thread.IsBackground = true;
            thread.Start();
        }

        internal void ControlHandler(int pollingIntervalSeconds, System.Threading.CancellationToken cancellation, System.Threading.AutoResetEvent restart)
        {
            // The token is tested only after a worker has finished.
            while (!cancellation.IsCancellationRequested)
            {
                System.Threading.Thread thread = new System.Threading.Thread(new WDTAppManagerHelper(this, pollingIntervalSeconds, cancellation, restart).StartMonitoringApplication);
                thread.IsBackground = true;
                thread.Start();
                // Join blocks until the worker's loop returns, so each ControlHandler runs at most
                // one worker at a time.
                thread.Join();
            }
        }

        internal void StartMonitoringApplication(int pollingIntervalSeconds, System.Threading.CancellationToken cancellation, System.Threading.AutoResetEvent restart)
        {
            // The loop repeats each time WaitAny times out after pollingIntervalSeconds × 1000 ms
            // (5 gives 5000 ms). It ends when the restart event or the cancellation handle is
            // signalled.
            do
            {
                foreach (WDTApplication app in this.appList_.ToArray())
                {
                    if (!app.MonitoringEnabled)
                    {
                        continue;
                    }

                    app.PreviousState = app.State;
                    // State depends only on whether some process with this name exists.
                    // GetProcessesByName expects the name without a file extension.
                    app.State = (System.Diagnostics.Process.GetProcessesByName(app.Name).Length > 0) ? APPLICATION_STATE.RUNNING : APPLICATION_STATE.STOPPED;

                    if (app.State == APPLICATION_STATE.RUNNING)
                    {
                        // A running process re-arms the flag, so the next stop opens a new failure
                        // window.
                        app.FirstFailureFlag = true;
                        continue;
                    }

                    // TickCount is in milliseconds since system start, so this gives whole
                    // seconds.
                    int now = System.Environment.TickCount / 1000;
                    // The first stopped pass records when the failure window began.
                    if (app.FirstFailureFlag)
                    {
                        app.FirstFailureFlag = false;
                        app.StartTimeOfFailure = now;
                    }

                    // Example: a TimeOutValue of 60 and a stop first seen at now=1000 cause no
                    // restart at 1030 and a restart at 1060. FailureCount is never reset here, and
                    // with FailureMax left at 0 this test never passes.
                    if (now - app.StartTimeOfFailure >= app.TimeOutValue && app.FailureCount < app.FailureMax)
                    {
                        app.FailureCount++;
                        // Re-arming means the next stopped pass opens a new window, so a further
                        // restart waits another full timeout.
                        app.FirstFailureFlag = true;
                        try
                        {
                            // A failed launch is swallowed but has already been counted in
                            // FailureCount.
                            System.Diagnostics.Process.Start(app.Path);
                        }
                        catch (System.ComponentModel.Win32Exception)
                        {
                        }
                        catch (System.InvalidOperationException)
                        {
                        }
                    }
                }
            }
            while (System.Threading.WaitHandle.WaitAny(new System.Threading.WaitHandle[] { restart, cancellation.WaitHandle }, pollingIntervalSeconds * 1000) == System.Threading.WaitHandle.WaitTimeout);
        }

        /// <summary>
        /// There is no finalizer, so a call with disposing false does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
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
        }
    }

    /// <summary>
    /// Binds the monitoring arguments to parameterless methods so they can serve as thread entry
    /// points.
    /// </summary>
    class WDTAppManagerHelper
    {
        public WDTAppManagerHelper(WDTAppManager owner, int pollingIntervalSeconds, System.Threading.CancellationToken cancellation, System.Threading.AutoResetEvent restart)
        {
            this.pollingIntervalSeconds_ = pollingIntervalSeconds;
            this.cancellation_ = cancellation;
            this.restart_ = restart;
            this.owner_ = owner;
        }

        public void ControlHandler()
        {
            this.owner_.ControlHandler(pollingIntervalSeconds_, cancellation_, restart_);
        }

        public void StartMonitoringApplication()
        {
            this.owner_.StartMonitoringApplication(pollingIntervalSeconds_, cancellation_, restart_);
        }

        int pollingIntervalSeconds_ = default(int);
        System.Threading.CancellationToken cancellation_ = default(System.Threading.CancellationToken);
        System.Threading.AutoResetEvent restart_ = default(System.Threading.AutoResetEvent);
        WDTAppManager owner_ = default(WDTAppManager);
    }
}
