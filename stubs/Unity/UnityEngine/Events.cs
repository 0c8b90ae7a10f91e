// Stand-in for the Unity engine (UnityEngine.Events and UnityEngine.EventSystems): UI events with the
// listeners a prefab declares and those added at run time, and the pointer handler interfaces.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityStandIn;
using Component = UnityEngine.Component;
using Transform = UnityEngine.Transform;
using Debug = UnityEngine.Debug;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal readonly List<PersistentCall> persistent = new List<PersistentCall>();
        internal Component owner;

        internal void CopyPersistentTo(UnityEventBase copy)
        {
            copy.persistent.AddRange(persistent);
        }

        internal void InvokePersistent(object dynamicArg)
        {
            foreach (PersistentCall call in persistent)
            {
                call.Invoke(owner, dynamicArg);
            }
        }
    }

    public class UnityEvent : UnityEventBase
    {
        private readonly List<UnityAction> calls = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            calls.Add(call);
        }

        /// <summary>Removes the listeners added at run time; those that a prefab declares stay.</summary>
        public void RemoveAllListeners()
        {
            calls.Clear();
        }

        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction call in calls.ToArray())
            {
                Engine.Run(() => call());
            }
        }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        private readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            calls.Add(call);
        }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (UnityAction<T0> call in calls.ToArray())
            {
                Engine.Run(() => call(arg0));
            }
        }
    }
}

namespace UnityStandIn
{
    /// <summary>A listener that a prefab holds: a method found by name on the scripts of the object or its parents.</summary>
    internal class PersistentCall
    {
        public string method;
        public bool passSelf;
        public object argument;

        public void Invoke(Component owner, object dynamicArg)
        {
            for (Transform t = owner.transform; t != null; t = t.parent)
            {
                foreach (Component c in t.gameObject.components.ToArray())
                {
                    // Components from this engine assembly are never listener targets here, unlike
                    // Unity, where a persistent call may target built-in components or the
                    // GameObject itself.
                    if (c.GetType().Assembly == typeof(Component).Assembly)
                    {
                        continue;
                    }
                    MethodInfo m = c.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                        .Where(x => x.Name == method && x.GetParameters().Length <= 1)
                        .OrderBy(x => x.GetParameters().Length == (passSelf || argument != null ? 1 : 0) ? 0 : 1)
                        .FirstOrDefault();
                    if (m == null)
                    {
                        continue;
                    }
                    object[] args = null;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 1)
                    {
                        object arg = passSelf ? owner.gameObject : argument ?? dynamicArg;
                        args = new[] { arg is IConvertible && !ps[0].ParameterType.IsInstanceOfType(arg) ? Convert.ChangeType(arg, ps[0].ParameterType) : arg };
                    }
                    Engine.Run(() => m.Invoke(c, args));
                    return;
                }
            }
            Debug.Log("No method " + method + " for the listener on " + owner.name);
        }
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Carries no data here, unlike Unity's, which holds the pointer position, button and drag
    /// details.
    /// </summary>
    public class PointerEventData
    {
    }

    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public interface IBeginDragHandler
    {
        void OnBeginDrag(PointerEventData eventData);
    }

    public interface IDragHandler
    {
        void OnDrag(PointerEventData eventData);
    }

    public interface IEndDragHandler
    {
        void OnEndDrag(PointerEventData eventData);
    }

    public class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake()
        {
        }
    }
}
