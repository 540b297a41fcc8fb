// Stand-in for the GameAnalytics Unity SDK (namespace GA, GA.API.Design and GA.API.Business):
// each event is written to the log instead of being sent.
using UnityEngine;

namespace GA
{
    public static class API
    {
        public static class Design
        {
            public static void NewEvent(string eventName)
            {
                Debug.Log("GA design event: " + eventName);
            }

            public static void NewEvent(string eventName, float value)
            {
                Debug.Log("GA design event: " + eventName + " = " + value);
            }
        }

        public static class Business
        {
            public static void NewEvent(string eventName, string currency, int amount)
            {
                Debug.Log("GA business event: " + eventName + " " + amount + " " + currency);
            }
        }
    }
}
