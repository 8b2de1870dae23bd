/*
 * Level-filtered logging to the Unity console, also mirrored to the browser console via
 * Application.ExternalCall when running in the web player. Debug prints only at DEBUG, Info at
 * DEBUG or INFO, and Warn at DEBUG, INFO or WARN. Error ignores the level and prints even at NONE.
 * The level and component name are static, so they are shared by every caller. Because DEBUG is
 * the first enum member, the level defaults to DEBUG until it is set.
 */
using CaldaNix.Internal.Network;
using UnityEngine;

namespace CaldaNix
{
    public enum LogLevelType
    {
        DEBUG,
        INFO,
        WARN,
        ERROR,
        NONE
    }
    
    public class OrangeLog
    {
        private static LogLevelType logLevel;
        private static string componentName;
        
        public static LogLevelType LogLevel
        {
            get
            {
                return logLevel;
            }
            set
            {
                logLevel = value;
            }
        }
        
        public static string ComponentName
        {
            get
            {
                return componentName;
            }
            set
            {
                componentName = value;
            }
        }
        
        private static void JavascriptLog(string msg)
        {
            Application.ExternalCall("console.log", msg);
        }
        
        /// <summary>
        /// Builds a prefix from the optional component, class and method, then appends the message.
        /// With component "HSPUnitySDK", an object of class Foo, method "Bar" and message "x", it
        /// yields "[HSPUnitySDK][Foo::Bar] x". With no object it yields "[HSPUnitySDK][::Bar] x".
        /// With only a component it yields "[HSPUnitySDK]x", with no space. With nothing set it
        /// yields just "x", since appending to null starts from empty.
        /// </summary>
        private static string MakeLogString(string message, object classObj, string methodName)
        {
            string outputString = null;
            
            if (!string.IsNullOrEmpty(ComponentName))
                outputString = string.Format("[{0}]", ComponentName);
            
            if (classObj != null)
            {
                // Only the runtime type name is used, without its namespace.
                outputString += string.Format("[{0}", classObj.GetType().Name);
                if (string.IsNullOrEmpty(methodName))
                    outputString += "] ";
                else
                    outputString += string.Format("::{0}] ", methodName);
            }
            else
            {
                if (!string.IsNullOrEmpty(methodName))
                    outputString += string.Format("[::{0}] ", methodName);
            }
            
            outputString += message;
            
            return outputString;
        }
        
        public static void Debug(string message, object classObj = null, string methodName = null)
        {
            if (LogLevel == LogLevelType.DEBUG)
            {
                string outputString = MakeLogString(message, classObj, methodName);
                UnityEngine.Debug.Log(outputString);
                if (Application.isWebPlayer)
                    JavascriptLog(outputString);
            }
        }
        
        public static void Info(string message, object classObj = null, string methodName = null)
        {
            if (LogLevel == LogLevelType.DEBUG 
                || LogLevel == LogLevelType.INFO)
            {
                string outputString = MakeLogString(message, classObj, methodName);
                UnityEngine.Debug.Log(outputString);
                if (Application.isWebPlayer)
                    JavascriptLog(outputString);
            }
        }
        
        public static void Warn(string message, object classObj = null, string methodName = null)
        {
            if (LogLevel == LogLevelType.DEBUG 
                || LogLevel == LogLevelType.INFO
                || LogLevel == LogLevelType.WARN)
            {
                string outputString = MakeLogString(message, classObj, methodName);
                UnityEngine.Debug.LogWarning(outputString);
                if (Application.isWebPlayer)
                    JavascriptLog(outputString);
            }
        }
        
        /// <summary>
        /// No level check, so errors are printed whatever LogLevel is.
        /// </summary>
        public static void Error(string message, object classObj = null, string methodName = null)
        {
            string outputString = MakeLogString(message, classObj, methodName);
            UnityEngine.Debug.LogError(outputString);
            if (Application.isWebPlayer)
                JavascriptLog(outputString);
        }
    }
}
