// Stand-in for the Firebase Analytics SDK (Firebase.Analytics): records and prints each event with its parameters.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Firebase.Analytics
{
    /// <summary>One event parameter: a name and a string or number value.</summary>
    public class Parameter
    {
        /// <summary>A text parameter.</summary>
        public Parameter(string parameterName, string parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        /// <summary>A number parameter.</summary>
        public Parameter(string parameterName, double parameterValue)
        {
            Name = parameterName;
            Value = parameterValue;
        }

        /// <summary>The parameter's name.</summary>
        public string Name { get; }

        /// <summary>The value: a string or a double.</summary>
        public object Value { get; }
    }

    /// <summary>Logs events; every event is kept in <see cref="LoggedEvents"/>.</summary>
    public static class FirebaseAnalytics
    {
        /// <summary>Every event logged, with its parameters in order.</summary>
        public static readonly List<(string Name, List<Parameter> Parameters)> LoggedEvents = new List<(string Name, List<Parameter> Parameters)>();

        /// <summary>Logs an event without parameters.</summary>
        public static void LogEvent(string name) => LogEvent(name, new Parameter[0]);

        /// <summary>Logs an event with one text parameter.</summary>
        public static void LogEvent(string name, string parameterName, string parameterValue) => LogEvent(name, new Parameter(parameterName, parameterValue));

        /// <summary>Logs an event with one number parameter.</summary>
        public static void LogEvent(string name, string parameterName, double parameterValue) => LogEvent(name, new Parameter(parameterName, parameterValue));

        /// <summary>Logs an event with parameters; empty slots of the array are left out.</summary>
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            var kept = parameters.Where(p => p != null).ToList();
            LoggedEvents.Add((name, kept));
            Console.WriteLine("[Firebase] LogEvent " + name + string.Concat(kept.Select(p => " " + p.Name + "=" + p.Value)));
        }
    }
}
