/*
 * Record of a scheduled notification with its number, trigger time, title and text, plus a
 * settable image URL.
 */
using System;

public class NotificationData
{
    public int Number { get; private set; }
    public DateTime TriggerWhen { get; private set; }
    public string Title { get; private set; }
    public string Text { get; private set; }
    public string ImageUrl { get; set; }

    public NotificationData(DateTime triggerWhen, string title, string text, int number)
    {
        TriggerWhen = triggerWhen;
        Title = title;
        Text = text;
        Number = number;
    }
    /// <summary>
    /// The delay is resolved against local time at construction, e.g. a two-hour span triggers two
    /// hours after this object is created.
    /// </summary>
    public NotificationData(TimeSpan triggerWhen, string title, string text, int number)
    {
        TriggerWhen = DateTime.Now.Add(triggerWhen);
        Title = title;
        Text = text;
        Number = number;
    }

    /// <summary>
    /// Appends the other notification's text on a new line; title, time and number are unchanged.
    /// </summary>
    public void MergeNotifications(NotificationData notificationData)
    {
        Text = Text + "\n"+ notificationData.Text;
    }
}
