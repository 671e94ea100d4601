/*
 * Schedules and cancels local notifications through the UTNotifications Manager and keeps the push
 * registration id. Start subscribes to the registration and click events and then initializes the
 * manager; each handler unsubscribes itself after its first useful call. Scheduling first checks
 * the player's push setting for that category. The PushId value doubles as the notification id, so
 * scheduling the same PushId reuses that id and cancelling by PushId targets it.
 */
using RennoTro;
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UTNotifications;

public class PushHelper : MonoBehaviour
{
	/// <summary>
	/// Stays empty until a non-empty registration id arrives; GetPushId and CheckPushId read it.
	/// </summary>
	string m_PushId = string.Empty;
	
	private Dictionary<int, DateTime> schedulePushTime = new Dictionary<int, DateTime>();

	#region Enum
	/// <summary>
	/// Values start at 1 and count up and are cast straight to notification ids, so renumbering
	/// changes which scheduled notification a cancel hits.
	/// </summary>
	public enum PushId
	{
		FreeDrawTreasure = 1,
		FreeDrawCharacter,
		UseStamina,
		UseStamina2,
	}
	#endregion

	// Use this for initialization
	void Start()
	{
		var manager = Manager.Instance;
		manager.OnSendRegistrationId += SendRegistrationId;
		manager.OnNotificationClicked += OnNotificationClicked;

		Initialize();
	}

	private void OnNotificationClicked(ReceivedNotification notification)
	{
		GAHelper.StageIsChanged("OnNotificationClicked");
		// Because the handler unsubscribes here, only the first click in a run is reported.
		Manager.Instance.OnNotificationClicked -= OnNotificationClicked;
	}

	/// <summary>
	/// Sends the registration identifier.
	/// </summary>
	/// <param name="providerName">Provider name.</param>
	/// <param name="registrationId">Registration identifier.</param>
	protected void SendRegistrationId(string providerName, string registrationId)
	{
		// Empty ids are ignored and the handler stays subscribed until a real id arrives.
		if (!string.IsNullOrEmpty(registrationId))
		{
			m_PushId = registrationId;
			
			Manager.Instance.OnSendRegistrationId -= SendRegistrationId;
		}
	}
	
	/// <summary>
	/// Initialize Push notification
	/// </summary>
	protected void Initialize()
	{
		// get the manager entity
		Manager manager = Manager.Instance;
		bool result = manager.Initialize(true, 0, false);
	}

	/// <summary>
	/// Creates the schedule notification.
	/// </summary>
	/// <param name="InSeconds">Seconds.</param>
	/// <param name="title">Title.</param>
	/// <param name="msg">Message.</param>
	/// <param name="NotificationId">Notification identifier.</param>
	/// <param name="userData">User data.</param>
	public void CreateScheduledNotifications(int InSeconds, string title, string msg, PushId NotificationId, IDictionary<string, string> userData = null, string notificationProfile = null)
	{
		// Returns without scheduling when the player has turned off that category's option.
		bool checkOption = checkSendNotification(NotificationId);
		if (checkOption == false)
			return;

		int setPushId = (int)NotificationId;
		// InSeconds is the delay from now before the notification fires.
		Manager.Instance.ScheduleNotification(InSeconds, title, msg, setPushId, userData, notificationProfile, 1);
	}

	bool checkSendNotification(PushId NotificationId)
    {
		switch (NotificationId)
        {
			case PushId.FreeDrawTreasure:
			case PushId.FreeDrawCharacter:
				{
					return MonoSingleton<PlayerData>.instance.LocalPushFreeDraw;
				}

			case PushId.UseStamina:
			case PushId.UseStamina2:
                {
					return MonoSingleton<PlayerData>.instance.LocalPushStamina;
                }
        }

		// Any value outside the listed cases, such as a cast integer, is allowed through.
		return true;
    }

	/// <summary>
	/// Cancels the schedule notification.
	/// </summary>
	/// <param name="NotificationId">Notification identifier.</param>
	public void CancelScheduleNotification(PushId NotificationId)
	{
		int cancelId = (int)NotificationId;
		Manager.Instance.CancelNotification(cancelId);
	}

	/// <summary>
	/// Cancels the notifications.
	/// </summary>
	public void CancelAllNotifications()
	{
		Manager.Instance.CancelAllNotifications();
		// Cancelling all notifications also resets the app icon badge to 0.
		Manager.Instance.SetBadge(0);
	}

	public void CheckPushId()
	{
		// Does nothing until a registration id has arrived; after that, both branches store 1
		// under "PushId".
		if(string.IsNullOrEmpty(m_PushId)) 
			return;
		
		// 기존 유저
		if ( !MonoSingleton<PlayerData>.instance.m_PushId.Equals( m_PushId ) && UTIL.PreGetIntWithDecrypt("PushId", 0) == 0 )
			UTIL.PreSetIntWithEncrypt("PushId", 1);
		else
			UTIL.PreSetIntWithEncrypt("PushId", 1);
	}
	
	public string GetPushId()
	{
		return m_PushId;
	}
	
	void OnApplicationPause(bool pauseStatus)
	{
		// pauseStatus is false when the app returns to the foreground, and that clears the badge.
		if (!pauseStatus){
			Manager.Instance.SetBadge(0);
		}
	}
}
