// Stand-in for Unity's UI and events (UnityEngine.UI, UnityEngine.Events): plain values that the
// scripts set and read, and UnityEvent listeners, which the host wires as the scene would.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        readonly List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke()
        {
            foreach (var call in calls.ToArray()) call();
        }

        /// <summary>A copy whose listeners' targets are mapped, as Instantiate points them at the clone.</summary>
        internal UnityEvent Copy(Func<object, object> target)
        {
            var copy = new UnityEvent();
            foreach (var c in calls)
                copy.calls.Add(c.Target == null || target(c.Target) == c.Target ? c
                    : (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target(c.Target), c.Method));
            return copy;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text = "";
    }

    public class Slider : MonoBehaviour
    {
        public float value, minValue, maxValue = 1;
    }

    public class Button : MonoBehaviour
    {
        public Events.UnityEvent onClick = new Events.UnityEvent();
        public bool interactable = true;
    }

    public class ScrollRect : MonoBehaviour
    {
        public Transform content;
        public Events.UnityEvent onValueChanged = new Events.UnityEvent();
    }

    public class VerticalLayoutGroup : MonoBehaviour
    {
        public float spacing;
    }
}
