using UnityEngine;

public class LedParams
{
    public LedParams(Color32 LEDColorARGB, int offTimeInMiliseconds, int onTimetInMiliseconds)
    {
        this.LEDColorARGB = LEDColorARGB;
        OffTimeInMiliseconds = offTimeInMiliseconds;
        OnTimetInMiliseconds = onTimetInMiliseconds;
    }

    /// <summary>
    /// Gets the LED color to display. This is a 32-bit ARGB color. 
    /// If you are not using alpha, just set this to <code>0xFF000000</code>
    /// </summary>
    public Color32 LEDColorARGB { get; private set; }

    /// <summary>
    /// Gets the number of milliseconds for the LED to be on while it's flashing.
    /// </summary>
    public int OnTimetInMiliseconds { get; private set; }

    /// <summary>
    /// Gets the number of milliseconds for the LED to be off while it's flashing.
    /// </summary>
    public int OffTimeInMiliseconds { get; private set; }
}

/// <summary>
/// On each resume, every pending notification is replaced with 30 reminders, one per day from day 1
/// to day 30 after that resume.
/// </summary>
public class PushNotificationHelper : MonoBehaviour
{

    private bool inited;
    NotificationService notificationService = new NotificationService();



    /// <summary>
    /// Initialises the service once, whichever of Awake or OnApplicationPause runs first.
    /// </summary>
    private void Init()
    {
        if (inited == false)
        {
            inited = true;
            notificationService.Init();
        }
    }


    void OnApplicationPause(bool pause)
    {
        Init();

        // Scheduling happens only on resume. Pausing leaves the scheduled reminders in place.
        if (pause == false)
        {
            notificationService.SetActivityClassName("com.unity3d.player.UnityPlayerNativeActivity");

            // Stopping and clearing before scheduling keeps repeated resumes from stacking
            // duplicate reminders.
            notificationService.StopNotificationService();
            notificationService.RemoveAllPreviousNotifications();
            for(int i=0; i<30; i++)
            { 
                    var parameters = new NotificationParams(i + 1, "Someone beat your score!",
                                                   "Tank.io: The Game",
                                                   "Someone beat your score!", "icon1");
                    parameters.Vibrate = true;
                    parameters.Sound = false;
                    parameters.LargeIconPath = "icon1";
                    parameters.NewIconStyleColor = Color.white;

                    // Each day is 86400 s, so i = 29 gives 2,592,000 s, thirty days out.
                    parameters.DelayInSeconds = 60 * 60 * 24 *(i+1);
                    parameters.LEDParameters = new LedParams(Color.green, 200, 200);

                    // Create the event which will happen in 'delayInSeconds'
                    notificationService.CreateNotificationEvent(parameters);

            }

            notificationService.StartNotificationService();
        }
    }

    // Use this for initialization
    void Awake()
    {
        Init();
    }

}
