// Stand-in for OneSignal push notifications: nothing arrives from outside; a test delivers a notification to the kept handler.
using System.Collections.Generic;
using UnityEngine;

public static class OneSignal
{
    public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

    private static NotificationReceived notificationHandler;

    /// <summary>
    /// Whether a notification arriving while the game is open shows an alert.
    /// </summary>
    public static bool inAppAlertNotification;

    /// <summary>
    /// The tags sent, by key.
    /// </summary>
    public static readonly Dictionary<string, string> tags = new Dictionary<string, string>();

    static OneSignal()
    {
        Host.Reset += delegate
        {
            notificationHandler = null;
            inAppAlertNotification = false;
            tags.Clear();
        };
    }

    public static void Init(string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate)
    {
        notificationHandler = inNotificationDelegate;
    }

    public static void EnableInAppAlertNotification(bool enable)
    {
        inAppAlertNotification = enable;
    }

    public static void SendTag(string key, string value)
    {
        tags[key] = value;
    }

    /// <summary>
    /// Test entry point: a notification arrives and goes at once to the handler Init kept.
    /// Before Init there is no handler and it is dropped.
    /// </summary>
    public static void DeliverNotification(string message, Dictionary<string, object> additionalData, bool isActive)
    {
        if (notificationHandler != null)
        {
            notificationHandler(message, additionalData, isActive);
        }
    }
}
