/*
 * Process-wide event hub: a static map from EEventType to one multicast delegate. Broadcast runs
 * the handlers at once, in the order they were added; a handler added twice runs twice.
 */
using System.Collections.Generic;
using UICore;

public class EventCenter
{
    public delegate void DelCallBack();

    public static Dictionary<EEventType, DelCallBack> dicEventType = new Dictionary<EEventType, DelCallBack>();

    public static void AddListener(EEventType eventType, DelCallBack handler)
    {
        if (!dicEventType.ContainsKey(eventType))
            dicEventType.Add(eventType, null);
        dicEventType[eventType] += handler;
    }

    public static void RemoveListener(EEventType eventType, DelCallBack handler)
    {
        if (dicEventType.ContainsKey(eventType))
            dicEventType[eventType] -= handler;
    }

    public static void RemoveAllListener()
    {
        dicEventType.Clear();
    }

    public static void Broadcast(EEventType eventType)
    {
        DelCallBack handler;
        // Removing a type's last handler leaves a null delegate in the map, and the null check
        // skips it.
        if (dicEventType.TryGetValue(eventType, out handler))
            if (handler != null)
                handler();
    }
}
