/*
 * Three SendEvent overloads accept an event id alone, with one named string parameter, or with a
 * dictionary of string parameters.
 */
using System.Collections.Generic;

namespace IvmeOlcer.Helpers
{
    public interface IFirebaseAnalytics
    {
        void SendEvent(string eventId);
        void SendEvent(string eventId, string paramName, string value);
        void SendEvent(string eventId, IDictionary<string, string> parameters);
    }
}
