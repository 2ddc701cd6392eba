/*
 * Tests the shared manager against real processes built from temporary sleeping shell scripts.
 * Tests create applications with MakeApplication, often mark them due for restart with Failed, add
 * them to the singleton's list and start monitoring. They then poll with Eventually until a
 * process appears or a state changes. Dispose undoes the shared state so each test starts empty.
 */
using System;
using WdtAppMgr;
using Xunit;

namespace WdtAppMgr.Tests
{
    public class WDTAppManagerTests : System.IDisposable
    {
        /// <summary>
        /// GetInstance hands every test the same instance, so anything left in it carries into
        /// later tests unless Dispose clears it.
        /// </summary>
        WDTAppManager manager_ = WDTAppManager.GetInstance();
        string dir_ = System.IO.Directory.CreateTempSubdirectory("wdt").FullName;
        System.Collections.Generic.List<string> names_ = new System.Collections.Generic.List<string>();

        WDTApplication MakeApplication()
        {
            // Names are wdt plus ten hex digits of a GUID, so each script's process can be found
            // by a name no other test uses.
            string name = "wdt" + System.Guid.NewGuid().ToString("N").Substring(0, 10);
            string path = System.IO.Path.Combine(this.dir_, name);
            // The script sleeps 600 seconds so a started copy stays visible, and needs the owner
            // execute bit to run directly.
            System.IO.File.WriteAllText(path, "#!/bin/sh\nsleep 600\n");
            System.IO.File.SetUnixFileMode(path, System.IO.UnixFileMode.UserRead | System.IO.UnixFileMode.UserWrite | System.IO.UnixFileMode.UserExecute);
            this.names_.Add(name);
            return new WDTApplication(name, path);
        }

        static WDTApplication Failed(WDTApplication app)
        {
            app.FailureMax = 1;
            app.FirstFailureFlag = false;
            // TickCount is milliseconds, so with TickCount 500000 and TimeOutValue 60 the failure
            // start is 500 - 61 = 439, one second past the timeout.
            app.StartTimeOfFailure = System.Environment.TickCount / 1000 - app.TimeOutValue - 1;
            return app;
        }

        static bool Running(WDTApplication app)
        {
            return System.Diagnostics.Process.GetProcessesByName(app.Name).Length > 0;
        }

        void StartMonitoringAndAwaitAPass()
        {
            WDTApplication watched = this.MakeApplication();
            watched.State = APPLICATION_STATE.RUNNING;
            this.manager_.GetApps().Add(watched);
            this.manager_.StartMonitoring(3600);
            // The watched script is never started, so its change from RUNNING to STOPPED is taken
            // as proof that a pass has run.
            Assert.True(Eventually(() => watched.State == APPLICATION_STATE.STOPPED));
        }

        static bool Eventually(System.Func<bool> condition)
        {
            // Up to 100 checks 100 ms apart, about ten seconds, then one final check decides the
            // result.
            for (int i = 0; i < 100 && !condition(); i++)
            {
                System.Threading.Thread.Sleep(100);
            }
            return condition();
        }

        public void Dispose()
        {
            // The manager is disposed before the list is cleared and leftover processes are
            // killed, along with their process trees.
            this.manager_.Dispose();
            this.manager_.GetApps().Clear();
            foreach (string name in this.names_)
            {
                foreach (System.Diagnostics.Process process in System.Diagnostics.Process.GetProcessesByName(name))
                {
                    process.Kill(true);
                }
            }
            System.IO.Directory.Delete(this.dir_, true);
        }

        [Fact]
        public void CopyConstructorCopiesTheApplication()
        {
            WDTApplication app = new WDTApplication("a", "/a");
            app.FailureCount = 2;
            app.FailureMax = 3;
            app.FirstFailureFlag = false;
            app.MonitoringEnabled = false;
            app.LedMonitoringEnabled = false;
            app.State = APPLICATION_STATE.RUNNING;
            app.PreviousState = APPLICATION_STATE.RUNNING;
            app.TimeOutValue = 120;

            WDTApplication copy = new WDTApplication(app);

            Assert.Equal((app.Name, app.Path, 2, 3, false, false, false, APPLICATION_STATE.RUNNING, APPLICATION_STATE.RUNNING, 120),
                (copy.Name, copy.Path, copy.FailureCount, copy.FailureMax, copy.FirstFailureFlag, copy.MonitoringEnabled, copy.LedMonitoringEnabled, copy.State, copy.PreviousState, copy.TimeOutValue));
        }

        [Theory]
        [InlineData(59, 60)]
        [InlineData(150, 150)]
        [InlineData(301, 300)]
        public void TimeOutValueKeepsWithinItsRange(int value, int expected)
        {
            WDTApplication app = new WDTApplication("a", "/a");
            // The cases expect 59 to rise to 60, 301 to fall to 300 and 150 to stay.
            app.TimeOutValue = value;
            Assert.Equal(expected, app.TimeOutValue);
        }

        [Fact]
        public void MonitoringChecksAndRestartsApplications()
        {
            WDTApplication running = this.MakeApplication();
            // Already alive when monitoring starts; it is expected to end RUNNING with
            // PreviousState STOPPED and FirstFailureFlag true.
            System.Diagnostics.Process.Start(running.Path);
            Assert.True(Eventually(() => Running(running)));
            running.PreviousState = APPLICATION_STATE.RUNNING;
            running.FirstFailureFlag = false;
            WDTApplication exhausted = Failed(this.MakeApplication());
            // FailureCount already equals FailureMax of 1, so it should stay STOPPED and
            // unstarted.
            exhausted.FailureCount = 1;
            WDTApplication ignored = Failed(this.MakeApplication());
            // With monitoring off, its RUNNING state and zero count should stay untouched.
            ignored.MonitoringEnabled = false;
            ignored.State = APPLICATION_STATE.RUNNING;
            // The path names a file never written, so the only expected effect is a FailureCount
            // of 1.
            WDTApplication missing = Failed(new WDTApplication("wdtmissing", System.IO.Path.Combine(this.dir_, "missing")));
            WDTApplication restarted = Failed(this.MakeApplication());
            this.manager_.GetApps().AddRange(new WDTApplication[] { running, exhausted, ignored, missing, restarted });

            this.manager_.StartMonitoring(3600);

            Assert.True(Eventually(() => Running(restarted)));
            Assert.Equal((1, true), (restarted.FailureCount, restarted.FirstFailureFlag));
            Assert.Equal(1, missing.FailureCount);
            Assert.Equal((APPLICATION_STATE.RUNNING, APPLICATION_STATE.STOPPED, true), (running.State, running.PreviousState, running.FirstFailureFlag));
            Assert.Equal((APPLICATION_STATE.STOPPED, 1, false), (exhausted.State, exhausted.FailureCount, Running(exhausted)));
            Assert.Equal((APPLICATION_STATE.RUNNING, 0, false), (ignored.State, ignored.FailureCount, Running(ignored)));
        }

        [Fact]
        public void RestartProcessLoopChecksAnAddedApplicationAtOnce()
        {
            this.StartMonitoringAndAwaitAPass();
            WDTApplication app = Failed(this.MakeApplication());
            this.manager_.GetApps().Add(app);

            // A pass has already finished, so this call is expected to check the new application
            // without waiting for another.
            this.manager_.RestartProcessLoop();

            Assert.True(Eventually(() => Running(app)));
        }

        [Fact]
        public void DisposeEndsMonitoring()
        {
            this.StartMonitoringAndAwaitAPass();
            this.manager_.Dispose();
            WDTApplication app = Failed(this.MakeApplication());
            this.manager_.GetApps().Add(app);

            this.manager_.RestartProcessLoop();

            // Two seconds gives any loop still running time to act; a count still at 0 shows the
            // application was never checked.
            System.Threading.Thread.Sleep(2000);
            Assert.Equal(0, app.FailureCount);
        }
    }
}
