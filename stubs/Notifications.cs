// Stand-in for the Android local notification plugin (NotificationService, NotificationParams).
// No device: the service keeps its pending events and logs them when started.
using System.Collections.Generic;
using UnityEngine;

public class NotificationParams
{
	public int Id;
	public string Ticker;
	public string Title;
	public string Text;
	public string SmallIcon;
	public bool Vibrate;
	public bool Sound;
	public string LargeIconPath;
	public Color NewIconStyleColor;
	public int DelayInSeconds;
	public object LEDParameters;

	public NotificationParams(int id, string ticker, string title, string text, string smallIcon)
	{
		Id = id;
		Ticker = ticker;
		Title = title;
		Text = text;
		SmallIcon = smallIcon;
	}
}

public class NotificationService
{
	List<NotificationParams> pending = new List<NotificationParams>();
	string activityClassName;

	public void Init() { pending.Clear(); }
	public void SetActivityClassName(string name) { activityClassName = name; }
	// Nothing is sent before the events come due, so stopping has nothing to cancel here.
	public void StopNotificationService() { }
	public void RemoveAllPreviousNotifications() { pending.Clear(); }
	public void CreateNotificationEvent(NotificationParams parameters) { pending.Add(parameters); }

	public void StartNotificationService()
	{
		foreach (NotificationParams p in pending)
			Debug.Log("Notification " + p.Id + ": " + p.Title + " in " + p.DelayInSeconds + " s (" + activityClassName + ")");
	}
}
