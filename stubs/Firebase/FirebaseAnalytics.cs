// Stand-in for Firebase Analytics (Firebase.Analytics): LogEvent prints each event with its
// parameters.
using System.Linq;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        public string Name { get; private set; }
        public object Value { get; private set; }

        public Parameter(string name, string value) { Name = name; Value = value; }
        public Parameter(string name, long value) { Name = name; Value = value; }
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            // Here the event is only logged; real Firebase sends it to Analytics.
            Debug.Log(string.Format("[Analytics] {0} {{{1}}}", name, string.Join(", ", parameters.Select(p => p.Name + "=" + p.Value))));
        }
    }
}
