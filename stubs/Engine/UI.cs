// Stand-in for the Unity engine: UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems, UnityEngine.SceneManagement.
using System;
using System.Collections.Generic;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent
    {
        internal List<UnityAction> calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { calls.Add(call); }
        public void Invoke() { foreach (UnityAction call in calls.ToArray()) call(); }

        // Instantiate: listeners on objects inside the cloned hierarchy point at their copies, as persistent calls do.
        internal UnityEvent CloneFor(Dictionary<object, object> map)
        {
            var copy = (UnityEvent)Activator.CreateInstance(GetType());
            foreach (UnityAction call in calls)
                copy.calls.Add(call.Target != null && map.TryGetValue(call.Target, out object target)
                    ? (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, call.Method) : call);
            return copy;
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName)
        {
            // The old objects are destroyed and the new scene is built before this call returns,
            // while Unity completes LoadScene in the next frame.
            foreach (GameObject go in EngineHost.objects.ToArray())
                if (go && !go.transform.root.gameObject.keep) Object.Destroy(go.transform.root.gameObject);
            EngineHost.CurrentScene = sceneName;
            if (EngineHost.scenes.TryGetValue(sceneName, out Action build)) build();
        }
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
        public bool raycastTarget = true;
    }

    public class Text : Graphic
    {
        public string text = "";
    }

    public class Image : Graphic
    {
        public Sprite sprite;
        public float fillAmount = 1f;
    }

    public class Selectable : Behaviour
    {
        public bool interactable = true;
    }

    public class Button : Selectable
    {
        public UnityEvent onClick = new UnityEvent();
        // Host helper: a tap on the button.
        public void Press() { if (interactable && isActiveAndEnabled) onClick.Invoke(); }
    }

    public class InputField : Behaviour
    {
        public string text = "";
    }
}
