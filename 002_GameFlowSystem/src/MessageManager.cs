/*
 * Keeps one handler list per message name: Register appends to it, UnRegister takes a handler out,
 * and DispatchMessage calls the handlers for the message's name in the order they were registered.
 */
using System.Collections.Generic;

/// <summary>
/// Message bus: handlers registered by name through MessageListener receive every message of that name.
/// </summary>
public class MessageManager : UnityService<MessageManager>
{
    public delegate void MessageHandler(IMessage message);

    private Dictionary<string, List<MessageHandler>> _handlers = new Dictionary<string, List<MessageHandler>>();

    public void Register(string name, MessageHandler handler)
    {
        List<MessageHandler> handlers;
        if (!_handlers.TryGetValue(name, out handlers))
        {
            handlers = new List<MessageHandler>();
            _handlers.Add(name, handlers);
        }
        // Duplicates are not checked, so a handler registered twice is called twice for each
        // message.
        handlers.Add(handler);
    }

    public void UnRegister(string name, MessageHandler handler)
    {
        List<MessageHandler> handlers;
        if (_handlers.TryGetValue(name, out handlers))
        {
            handlers.Remove(handler);
        }
    }

    public void DispatchMessage(Message message)
    {
        List<MessageHandler> handlers;
        if (_handlers.TryGetValue(message.Name, out handlers))
        {
            // A copy is iterated, so handlers that register or unregister during dispatch do not
            // break the loop; their change applies from the next message.
            foreach (MessageHandler handler in handlers.ToArray())
            {
                handler(message);
            }
        }
    }
}
