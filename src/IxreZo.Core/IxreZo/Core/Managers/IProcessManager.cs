/*
 * Starts and stops helper processes. Each start method returns a nullable process id.
 * ConnectionProcessId and DelayProcessId keep ids for later kill or running checks.
 */
using System;
using System.Diagnostics;

namespace IxreZo.Core.Managers
{
    public interface IProcessManager
    {
        public int? ConnectionProcessId { get; set; }

        public int? DelayProcessId { get; set; }

        int? StartWatcherProcess();

        /// <summary>
        /// configFile defaults to config.json; the WithJson variants take config text instead.
        /// </summary>
        int? StartXrayProcess(string configFile = "config.json");

        int? StartXrayProcessWithJson(string json);

        int? StartTunProcessWithJson(string json);

        int? StartSingBoxProxyProcessWithJson(string json);

        int? StartProcess(string processName, string[] arguments, string configDir = null, Action<Process> postProcess = null);

        void KillProxyProcess();

        /// <summary>
        /// Kill by name with an isSudo flag, or by id with an app id and an optional isTestSpeed
        /// flag.
        /// </summary>
        void KillProcess(string processName, bool isSudo);

        void KillProcess(int processId, string appid, bool isTestSpeed = false);

        bool IsProcessRunning(int processId);
    }
}
