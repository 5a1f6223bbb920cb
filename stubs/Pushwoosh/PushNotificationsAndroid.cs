// Stands in for Pushwoosh's Android push notifications component: no push service, it logs and
// keeps the registration flag, and raises its events at once.
using System;
using UnityEngine;

public class PushNotificationsAndroid : MonoBehaviour
{
	public static event Action<string> OnRegisteredForPushNotificationsEvent;
	public static event Action<string> OnUnRegisteredForPushNotificationsEvent;

	public bool isRegisteredForPushNotifications;
	private string token = Guid.NewGuid().ToString("N");

	public void registerForPushNotifications()
	{
		isRegisteredForPushNotifications = true;
		Debug.Log("Pushwoosh: registered for push notifications, token " + token);
		if (OnRegisteredForPushNotificationsEvent != null) OnRegisteredForPushNotificationsEvent(token);
	}

	public void unregisterForPushNotifications()
	{
		isRegisteredForPushNotifications = false;
		Debug.Log("Pushwoosh: unregistered from push notifications");
		if (OnUnRegisteredForPushNotificationsEvent != null) OnUnRegisteredForPushNotificationsEvent(token);
	}
}
