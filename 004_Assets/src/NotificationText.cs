/// <summary>
/// Title and body text for one notification; the default value has both null.
/// </summary>
public struct NotificationText
{
    public string Title;
    public string Text;
}
