/*
 * Records each event or error twice: to App Center (Analytics events, or Crashes for exceptions)
 * and as a SerializedLogMessage appended to App.Settings.LastLogEntries. Every entry first goes
 * through FillProperties, which adds caller name, install id, stored phone, stored email and
 * environment unless the caller already set those keys. The LogEvent(LogEvent ...) overloads turn
 * the enum into its name and forward to the string overloads.
 */
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Cyvito.Models;
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Cyvito.Services
{
    public class LoggingService
    {
        #region Log Event
        public void LogEvent(LogEvent name, Dictionary<string, string> properties, [CallerMemberName]string callerName = null)
        {
            // Example: LogEvent.Login becomes "Login". callerName is passed on, so the original
            // caller is recorded rather than this method.
            LogEvent(string.Format("{0}", name), properties, callerName);
        }

        public void LogEvent(string name, Dictionary<string, string> properties, [CallerMemberName]string callerName = null)
        {
            // A dictionary passed in is filled in place, so the caller's instance gains the added
            // keys.
            if (properties == null)
            {
                properties = new Dictionary<string, string>();
            }
            FillProperties(properties, callerName);
            Analytics.TrackEvent(name, properties);
            SaveLogs(name, properties);            
        }

        public void LogEvent(LogEvent name, [CallerMemberName]string callerName = null)
        {
            LogEvent(string.Format("{0}", name), callerName);
        }

        public void LogEvent(string name, [CallerMemberName]string callerName = null)
        {
            Dictionary<string, string> properties = new Dictionary<string, string>();
            FillProperties(properties, callerName);
            Analytics.TrackEvent(name, properties);
            SaveLogs(name, properties);
        }
        #endregion

        #region Log Error
        public void LogError(string message, Dictionary<string, string> properties = null, [CallerMemberName]string callerName = null)
        {
            if (properties == null)
            {
                properties = new Dictionary<string, string>();
            }

            FillProperties(properties, callerName);
            // Dictionary.Add throws if the caller already supplied a "message" key.
            properties.Add("message", message);
            // String errors go to Analytics as an event named "error", not to Crashes.
            Analytics.TrackEvent("error", properties);
            SaveLogs("error", properties);
        }

        public void LogError(Exception ex, Dictionary<string, string> properties, [CallerMemberName]string callerName = null)
        {
            if (properties == null)
            {
                properties = new Dictionary<string, string>();
            }

            FillProperties(properties, callerName);
            Crashes.TrackError(ex, properties);
            // The exception text is added after TrackError is called. The saved entry is keyed by
            // the exception type name, e.g. "NullReferenceException".
            properties.Add("exception", string.Format("{0}", ex));
            SaveLogs(ex.GetType().Name, properties);
        }

        public void LogError(Exception ex, [CallerMemberName]string callerName = null)
        {
            Dictionary<string, string> properties = new Dictionary<string, string>();
            FillProperties(properties, callerName);
            Crashes.TrackError(ex, properties);
            properties.Add("exception", string.Format("{0}", ex));
            SaveLogs(ex.GetType().Name, properties);

        }
        #endregion



        /// <summary>
        /// Keys the caller set take precedence. A missing phone or email is logged as an empty
        /// string.
        /// </summary>
        private void FillProperties(Dictionary<string, string> properties, string callerName)
        {
            if (!properties.ContainsKey("callerName"))
            {
                properties.Add("callerName", callerName);
            }

            if (!properties.ContainsKey("installId"))
            {
                properties.Add("installId", App.Settings.InstallId);
            }

            if (!properties.ContainsKey("login"))
            {
                properties.Add("login", App.Settings.UserPhone ?? "");
            }

            if (!properties.ContainsKey("email"))
            {
                properties.Add("email", App.Settings.UserEmail ?? "");
            }

            if (!properties.ContainsKey("environment"))
            {
                properties.Add("environment", App.Settings.Env);
            }
        }

        /// <summary>
        /// The list is read, appended to and assigned back, so the setting's setter receives the
        /// updated list; nothing here limits its length.
        /// </summary>
        private void SaveLogs(string key, Dictionary<string, string> val)
        {
            var entries = App.Settings.LastLogEntries;
            entries.Add(new SerializedLogMessage(key, val));
            App.Settings.LastLogEntries = entries;
        }
    }
}
