namespace MainGameClient
{
    /// <summary>
    /// An event for the page. callJavaScriptFunc passes eventType to JSBridge as the event's name.
    /// </summary>
    public class BaseEventArgs
    {
        public string eventType;
    }
}
