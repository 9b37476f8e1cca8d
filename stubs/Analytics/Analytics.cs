// Stand-in for Google Universal Analytics: hits are composed and recorded here, and nothing is sent.
using System.Collections.Generic;
using UnityEngine;

namespace GoogleUniversalAnalytics
{
    public enum HitType
    {
        Pageview,
        Screenview,
        Event,
        Transaction,
        Item,
        Social,
        Exception,
        Timing
    }

    /// <summary>
    /// One recorded hit. type is null when the game added fields without beginHit.
    /// </summary>
    public class Hit
    {
        public HitType? type;
        public string category;
        public string screenName;
        public string action;
        public bool? sessionControl;

        public override string ToString()
        {
            return "type=" + (type.HasValue ? type.Value.ToString() : "(none)") +
                " category=" + category + " screen=" + screenName + " action=" + action +
                " sessionControl=" + (sessionControl.HasValue ? sessionControl.Value.ToString() : "(none)");
        }
    }

    /// <summary>
    /// Composes a hit from beginHit and the add calls; sendHit records it, logs it and starts
    /// the next one empty. sendEventHit records an event hit of its own.
    /// </summary>
    public class AnalyticsTracker
    {
        public readonly List<Hit> sentHits = new List<Hit>();

        private Hit pending = new Hit();

        public void beginHit(HitType type)
        {
            pending = new Hit();
            pending.type = type;
        }

        public void addEventCategory(string category)
        {
            pending.category = category;
        }

        public void addScreenName(string screenName)
        {
            pending.screenName = screenName;
        }

        public void addSessionControl(bool start)
        {
            pending.sessionControl = start;
        }

        public void sendHit()
        {
            Record(pending);
            pending = new Hit();
        }

        public void sendEventHit(string category, string action)
        {
            Hit hit = new Hit();
            hit.type = HitType.Event;
            hit.category = category;
            hit.action = action;
            Record(hit);
        }

        internal void Clear()
        {
            sentHits.Clear();
            pending = new Hit();
        }

        private void Record(Hit hit)
        {
            sentHits.Add(hit);
            Debug.Log("Analytics hit: " + hit);
        }
    }
}

public static class Analytics
{
    public static readonly GoogleUniversalAnalytics.AnalyticsTracker gua = new GoogleUniversalAnalytics.AnalyticsTracker();

    static Analytics()
    {
        Host.Reset += delegate { gua.Clear(); };
    }
}
