/*
 * Logs analytics events through Firebase Analytics for shared code reached via DependencyService.
 * The two shorter SendEvent overloads fold into the dictionary one. That one first probes the
 * network with a blocking web request, then cleans the event name and packs the parameters into an
 * Android Bundle. Events raised while the probe fails are dropped.
 */
using Android.OS;
using Firebase.Analytics;
using IvmeOlcer.Helpers;
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using Xamarin.Forms;

[assembly: Dependency(typeof(IvmeOlcer.Droid.Helpers.FirebaseAnalyticsKod))]

namespace IvmeOlcer.Droid.Helpers
{
    public class FirebaseAnalyticsKod : IFirebaseAnalytics
    {
        public void SendEvent(string eventId)
        {
            SendEvent(eventId, null);
        }

        /// <summary>
        /// A null paramName makes the dictionary initializer throw, since dictionary keys cannot be
        /// null.
        /// </summary>
        public void SendEvent(string eventId, string paramName, string value)
        {
            SendEvent(eventId, new Dictionary<string, string>
            {
                {paramName, value}
            });
        }

        public void SendEvent(string eventId, IDictionary<string, string> parameters)
        {
            if (CheckInternetConnection())
            {
                var firebaseAnalytics = FirebaseAnalytics.GetInstance(Forms.Context);

                // The name is cleaned before logging because Firebase accepts only letters, digits
                // and underscores, up to 40 characters.
                eventId = FixEventId(eventId);

                if (parameters == null)
                {
                    firebaseAnalytics.LogEvent(eventId, null);
                    return;
                }

                var paramsBundle = new Bundle();
                foreach (var param in parameters)
                {
                    paramsBundle.PutString(param.Key, param.Value);
                }

                firebaseAnalytics.LogEvent(eventId, paramsBundle);
            }
        }

        private string FixEventId(string eventId)
        {
            if (string.IsNullOrWhiteSpace(eventId))
            {
                return "Bilinmiyor";
            }

            // Each run of other characters becomes one underscore, so "Ana Sayfa-Açıldı" turns
            // into "Ana_Sayfa_A_ld_"; a blank id becomes "Bilinmiyor" instead.
            eventId = Regex.Replace(eventId, "[^a-zA-Z0-9_]+", "_", RegexOptions.Compiled);
            return eventId.Substring(0, Math.Min(40, eventId.Length));
        }

        /// <summary>
        /// Returns false only on a WebException, after waiting up to 5000 ms; any other exception
        /// reaches the caller.
        /// </summary>
        public bool CheckInternetConnection()
        {
            string CheckUrl = "http://google.com";

            try
            {

                HttpWebRequest iNetRequest = (HttpWebRequest)WebRequest.Create(CheckUrl);

                iNetRequest.Timeout = 5000;

                WebResponse iNetResponse = iNetRequest.GetResponse();

                iNetResponse.Close();

                return true;
            }
            catch (WebException)
            {

                return false;

            }
        }
    }
}
