/*
 * Holds one watched application's settings and the runtime state that the manager's monitoring
 * pass reads and updates. All three constructors start from the same defaults: a 60 s timeout,
 * monitoring enabled, zero failures, FailureMax 0, and the first-failure flag set. Only
 * TimeOutValue checks its input; the other properties store values unchanged.
 */
using System;

namespace WdtAppMgr
{
    public class WDTApplication
    {
        int _timeOutValue;
        bool _monitoringEnabled;
        bool _ledMonitoringEnabled;
        WdtAppMgr.APPLICATION_STATE _state;
        int _failureCount;
        int _failureMax;
        string _name;
        string _path;
        bool _firstFailure;
        WdtAppMgr.APPLICATION_STATE _previousState;
        int _StartTimeOfFailure;

        /// <summary>
        /// Copies every field except _StartTimeOfFailure, which stays 0. A null data argument
        /// throws NullReferenceException.
        /// </summary>
        public WDTApplication(WDTApplication data)
        {
            _timeOutValue = 60;
            _monitoringEnabled = true;
            _ledMonitoringEnabled = true;
            _state = default(WdtAppMgr.APPLICATION_STATE);
            _failureCount = 0;
            _failureMax = 0;
            _name = System.String.Empty;
            _path = System.String.Empty;
            _firstFailure = true;
            _previousState = default(WdtAppMgr.APPLICATION_STATE);
            _StartTimeOfFailure = 0;

                // The defaults above are overwritten by the source's values.
                this._name = data._name;
                this._path = data._path;
                this._failureCount = data._failureCount;
                this._failureMax = data._failureMax;
                this._firstFailure = data._firstFailure;
                this._monitoringEnabled = data._monitoringEnabled;
                this._ledMonitoringEnabled = data._ledMonitoringEnabled;
                this._previousState = data._previousState;
                this._state = data._state;
                this._timeOutValue = data._timeOutValue;
        }

        /// <summary>
        /// Name is matched against running process names, and Path is what gets launched.
        /// </summary>
        public WDTApplication(string applicationName, string applicationPath)
        {
            _timeOutValue = 60;
            _monitoringEnabled = true;
            _ledMonitoringEnabled = true;
            _state = default(WdtAppMgr.APPLICATION_STATE);
            _failureCount = 0;
            _failureMax = 0;
            _name = System.String.Empty;
            _path = System.String.Empty;
            _firstFailure = true;
            _previousState = default(WdtAppMgr.APPLICATION_STATE);
            _StartTimeOfFailure = 0;
            this._name = applicationName;
            this._path = applicationPath;
        }

        /// <summary>
        /// Private, so outside code must supply a name and path or copy an existing instance.
        /// </summary>
        WDTApplication()
        {
            _timeOutValue = 60;
            _monitoringEnabled = true;
            _ledMonitoringEnabled = true;
            _state = default(WdtAppMgr.APPLICATION_STATE);
            _failureCount = 0;
            _failureMax = 0;
            _name = System.String.Empty;
            _path = System.String.Empty;
            _firstFailure = true;
            _previousState = default(WdtAppMgr.APPLICATION_STATE);
            _StartTimeOfFailure = 0;
        }

        /// <summary>
        /// Incremented by the manager on each restart attempt and never lowered there.
        /// </summary>
        public int FailureCount { get { return _failureCount; } set { _failureCount = value; } }

        public int TimeOutValue { get
            {
                return _timeOutValue;
            }
            // The setter clamps input to 60–300 seconds: 30 becomes 60, 500 becomes 300, and 120
            // stays 120.
            set { if (value < 60)
                {
                    value = 60;
                }
                else
                {
                    value = (value <= 300) ? value : 300;
                }

                _timeOutValue = value; } }

        /// <summary>
        /// With the default 0, FailureCount &lt; FailureMax is false, so no restart happens until
        /// this is raised.
        /// </summary>
        public int FailureMax { get { return _failureMax; } set { _failureMax = value; } }

        public bool MonitoringEnabled
        {
            get { return _monitoringEnabled; }
            set { _monitoringEnabled = value; }
        }

        public bool LedMonitoringEnabled
        {
            get { return _ledMonitoringEnabled; }
            set { _ledMonitoringEnabled = value; }
        }

        public WdtAppMgr.APPLICATION_STATE State { get { return _state; } set { _state = value; } }

        public string Name { get { return _name; } set { _name = value; } }

        public string Path { get { return _path; } set { _path = value; } }

        public WdtAppMgr.APPLICATION_STATE PreviousState { get { return _previousState; } set { _previousState = value; } }

        /// <summary>
        /// Whole seconds taken from Environment.TickCount, set when a stop is first seen.
        /// </summary>
        public int StartTimeOfFailure { get { return _StartTimeOfFailure; } set { _StartTimeOfFailure = value; } }

        /// <summary>
        /// True means the next stopped pass starts a new failure window.
        /// </summary>
        public bool FirstFailureFlag
        {
            get { return _firstFailure; }
            set { _firstFailure = value; }
        }
    }
}
