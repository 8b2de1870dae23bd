/*
 * Stand-in for the Unity engine's logging, application, security and system information classes,
 * for a standalone player on this machine.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Out.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine(message);
        }
    }

    public static class Application
    {
        /// <summary>
        /// This is no browser player.
        /// </summary>
        public static bool isWebPlayer
        {
            get { return false; }
        }

        /// <summary>
        /// There is no page to call into.
        /// </summary>
        public static void ExternalCall(string functionName, params object[] args)
        {
        }
    }

    public static class Security
    {
        public static bool PrefetchSocketPolicy(string ip, int atPort)
        {
            return true;
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// The machine id when the system has one, else the machine's name; both stay the same
        /// from run to run.
        /// </summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (File.Exists("/etc/machine-id"))
                {
                    string id = File.ReadAllText("/etc/machine-id").Trim();
                    if (id.Length > 0)
                        return id;
                }
                return Environment.MachineName;
            }
        }

        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }
    }
}
