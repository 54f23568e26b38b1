// Stand-in for Firebase Analytics: LogEvent records the event with its parameters and prints it.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        public string Name { get; private set; }
        public object Value { get; private set; }

        /// <summary>
        /// Takes only string and long values; the Firebase SDK's Parameter also takes a double.
        /// </summary>
        public Parameter(string parameterName, string parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, long parameterValue) { Name = parameterName; Value = parameterValue; }
    }

    public static class FirebaseAnalytics
    {
        public class LoggedEvent
        {
            public string Name { get; internal set; }
            public Parameter[] Parameters { get; internal set; }
        }

        /// <summary>Host-facing: every event logged, oldest first (clear it between tests).</summary>
        public static readonly List<LoggedEvent> Logged = new List<LoggedEvent>();

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Logged.Add(new LoggedEvent { Name = name, Parameters = parameters ?? new Parameter[0] });
            StringBuilder line = new StringBuilder("[Analytics] ").Append(name);
            foreach (Parameter p in parameters ?? new Parameter[0]) line.Append(' ').Append(p.Name).Append('=').Append(p.Value);
            if (EngineHost.LogToConsole) Console.WriteLine(line);
        }
    }
}
