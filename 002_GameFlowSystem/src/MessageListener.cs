using System.Collections.Generic;

/// <summary>
/// Base of a class receiving MessageManager messages; it keeps what it registered so it can remove it all.
/// </summary>
public class MessageListener
{
    private List<KeyValuePair<string, MessageManager.MessageHandler>> _registered = new List<KeyValuePair<string, MessageManager.MessageHandler>>();

    protected void RegisterMessage(string name, MessageManager.MessageHandler handler)
    {
        UnityService<MessageManager>.Instance.Register(name, handler);
        _registered.Add(new KeyValuePair<string, MessageManager.MessageHandler>(name, handler));
    }

    protected void UnRegisterAllMessages()
    {
        foreach (KeyValuePair<string, MessageManager.MessageHandler> entry in _registered)
        {
            UnityService<MessageManager>.Instance.UnRegister(entry.Key, entry.Value);
        }
        _registered.Clear();
    }
}
