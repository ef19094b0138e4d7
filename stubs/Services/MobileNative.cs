// Stand-in for the mobile native plugin: local notifications, share, message box and rate dialog print what they show.
using System;
using System.Collections.Generic;
using SA.Common.Pattern;
using UnityEngine;

public class UM_NotificationController : Singleton<UM_NotificationController>
{
    /// <summary>Reminders scheduled and not cancelled yet.</summary>
    public readonly List<string> pending = new List<string>();

    public void ScheduleLocalNotification(string title, string message, int seconds)
    {
        pending.Add(title + ": " + message);
        Debug.Log("Notification scheduled in " + seconds + " s: " + title + ": " + message);
    }

    public void CancelAllLocalNotifications()
    {
        Debug.Log("Notifications cancelled: " + pending.Count);
        pending.Clear();
    }
}

public static class UM_ShareUtility
{
    public static void TwitterShare(string status, Texture2D texture)
    {
        Debug.Log("Share on Twitter: " + status + (texture == null ? "" : " [" + texture.name + "]"));
    }

    public static void ShareMedia(string caption, string message)
    {
        Debug.Log("Share: " + caption + ": " + message);
    }
}

public class MobileNativeMessage
{
    public MobileNativeMessage(string title, string message)
    {
        Debug.Log("Message box: " + title + ": " + message);
    }
}

namespace SA.Common.Models
{
    public enum MNDialogResult
    {
        RATED,
        REMIND,
        DECLINED
    }

    /// <summary>Stays open after Start until Answer is called (the host's rate command, or a test).</summary>
    public class MobileNativeRateUs
    {
        public static MobileNativeRateUs Current { get; private set; }

        public event Action<MNDialogResult> OnComplete;

        readonly string title;
        readonly string message;

        public MobileNativeRateUs(string title, string message)
        {
            this.title = title;
            this.message = message;
        }

        /// <summary>
        /// The id and URL are ignored in this stub, so a RATED answer opens no store page. The
        /// plugin uses them for that link.
        /// </summary>
        public void SetAppleId(string appleId) { }

        public void SetAndroidAppUrl(string url) { }

        public void Start()
        {
            Current = this;
            Debug.Log("Rate dialog: " + title + ": " + message + " [RATED | REMIND | DECLINED]");
        }

        public void Answer(MNDialogResult result)
        {
            Current = null;
            Debug.Log("Rate dialog answered: " + result);
            OnComplete?.Invoke(result);
        }
    }
}
