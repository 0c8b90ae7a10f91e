using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Makes any object clickable: a click calls onClick with the object. Assigning onClick replaces
/// the handler.
/// </summary>
public class UguiEventListener : MonoBehaviour, IPointerClickHandler
{
    public delegate void VoidDelegate(GameObject go);

    public VoidDelegate onClick;

    public static UguiEventListener Get(GameObject go)
    {
        UguiEventListener listener = go.GetComponent<UguiEventListener>();
        if (listener == null)
        {
            listener = go.AddComponent<UguiEventListener>();
        }
        return listener;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (onClick != null)
        {
            onClick(gameObject);
        }
    }
}
