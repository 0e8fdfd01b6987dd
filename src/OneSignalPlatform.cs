/*
 * Platform contract for OneSignal push calls. It covers log levels, registration, tag add, fetch
 * and delete, app pause handling and notification-received events.
 */
using UnityEngine;

using System.Collections.Generic;


public interface OneSignalPlatform {
	void SetLogLevel(OneSignal.LOG_LEVEL logLevel, OneSignal.LOG_LEVEL visualLevel);
	void RegisterForPushNotifications();
    void SendTag(string tagName, string tagValue);
    void SendTags(IDictionary<string, string> tags);
    /// <summary>
    /// Returns void, so tag values cannot come back from this call directly.
    /// </summary>
    void GetTags();

    void DeleteTag(string key);
    void DeleteTags(IList<string> keys);

    void OnApplicationPause(bool paused);
       
    void IdsAvailable();

    /// <summary>
    /// Takes the notification as a JSON string, together with the handler to deliver it to.
    /// </summary>
    void FireNotificationReceivedEvent(string jsonString, OneSignal.NotificationReceived notificationReceived);
}
