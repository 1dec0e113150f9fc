// Stand-in for the Unity engine's UI, event system and UnityEvent: written from what src/ calls, not from the engine's code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public delegate void UnityAction<T0>(T0 arg0);

    // Runtime listeners only; a clone starts with none.
    [Serializable]
    public class UnityEvent
    {
        [NonSerialized]
        private List<UnityAction> calls;

        private List<UnityAction> Calls => calls ??= new List<UnityAction>();

        public void AddListener(UnityAction call) => Calls.Add(call);

        // Listeners added during the call run from the next Invoke on.
        public void Invoke()
        {
            foreach (UnityAction call in Calls.ToArray())
            {
                call();
            }
        }
    }

    [Serializable]
    public class UnityEvent<T0>
    {
        [NonSerialized]
        private List<UnityAction<T0>> calls;

        private List<UnityAction<T0>> Calls => calls ??= new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) => Calls.Add(call);

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls.ToArray())
            {
                call(arg0);
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public enum EventTriggerType
    {
        Select
    }

    public interface ISelectHandler
    {
        void OnSelect(BaseEventData eventData);
    }

    public class BaseEventData
    {
    }

    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive()
        {
            return isActiveAndEnabled;
        }
    }

    // Holds the selection. The first one awoken stays current while it is live, active and enabled.
    public class EventSystem : UIBehaviour
    {
        private static EventSystem first;

        [NonSerialized]
        private GameObject selected;
        [NonSerialized]
        private bool selecting;

        public static EventSystem current
        {
            get
            {
                List<EventSystem> live = Engine.Live<EventSystem>().Where(e => e.isActiveAndEnabled).ToList();
                if (first == null || !live.Contains(first))
                {
                    first = live.FirstOrDefault();
                }
                return first;
            }
        }

        public GameObject currentSelectedGameObject
        {
            get { return selected != null ? selected : null; }
        }

        // Select handlers run on the new object (active, enabled components only).
        public void SetSelectedGameObject(GameObject selected)
        {
            if (selecting)
            {
                Debug.LogError("Attempting to select " + (selected != null ? selected.name : "null") + " while already selecting an object.");
                return;
            }
            if (selected == currentSelectedGameObject)
            {
                return;
            }
            selecting = true;
            try
            {
                this.selected = selected;
                if (selected != null)
                {
                    foreach (ISelectHandler handler in Handlers<ISelectHandler>(selected))
                    {
                        handler.OnSelect(new BaseEventData());
                    }
                }
            }
            finally
            {
                selecting = false;
            }
        }

        private static IEnumerable<T> Handlers<T>(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return Enumerable.Empty<T>();
            }
            return go.GetComponents<Behaviour>().Where(b => b is T && b.enabled).Cast<T>().ToArray();
        }

        // Host-facing mouse click. With null: clicks empty space, so the selection is cleared.
        // With a target: an active interactable Selectable on it becomes selected (otherwise the selection
        // is cleared, as a press on a non-selectable does), then an active interactable Button runs onClick,
        // or such a dropdown, opened and its item clicked, takes option as its value.
        public static void Click(GameObject target, int option = -1)
        {
            EventSystem system = current;
            Selectable selectable = target != null ? target.GetComponent<Selectable>() : null;
            bool usable = selectable != null && selectable.IsActive() && selectable.IsInteractable();
            if (system != null)
            {
                system.SetSelectedGameObject(usable ? target : null);
            }
            if (usable && selectable is Button button)
            {
                button.onClick.Invoke();
            }
            if (usable && option >= 0 && selectable is TMPro.TMP_Dropdown dropdown)
            {
                dropdown.value = option;
            }
        }
    }

    public class EventTrigger : MonoBehaviour, ISelectHandler
    {
        [Serializable]
        public class TriggerEvent : UnityEvent<BaseEventData>
        {
        }

        [Serializable]
        public class Entry
        {
            public EventTriggerType eventID;
            public TriggerEvent callback = new TriggerEvent();
        }

        public List<Entry> triggers = new List<Entry>();

        private void Execute(EventTriggerType id, BaseEventData eventData)
        {
            foreach (Entry entry in triggers.ToArray())
            {
                if (entry.eventID == id && entry.callback != null)
                {
                    entry.callback.Invoke(eventData);
                }
            }
        }

        public virtual void OnSelect(BaseEventData eventData) => Execute(EventTriggerType.Select, eventData);
    }

    public class BaseInputModule : UIBehaviour
    {
    }

    // Keyboard navigation for the EventSystem on the same object, when that one is current.
    // Up/Down (and Left/Right off a slider) move to the usable Selectable that way which is nearest and
    // most in line, as automatic navigation does. Left/Right on a slider step its value by a tenth of its
    // range. Submitting is left to the game's scripts.
    public class StandaloneInputModule : BaseInputModule
    {
        private void Update()
        {
            EventSystem system = GetComponent<EventSystem>();
            if (system == null || system != EventSystem.current)
            {
                return;
            }
            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                Move(system, new Vector2(0f, 1f));
            }
            else if (Input.GetKeyDown(KeyCode.DownArrow))
            {
                Move(system, new Vector2(0f, -1f));
            }
            else if (Input.GetKeyDown(KeyCode.LeftArrow))
            {
                Move(system, new Vector2(-1f, 0f));
            }
            else if (Input.GetKeyDown(KeyCode.RightArrow))
            {
                Move(system, new Vector2(1f, 0f));
            }
        }

        private static bool Usable(Selectable s)
        {
            return s != null && s.gameObject.activeInHierarchy && s.enabled && s.IsInteractable();
        }

        private static void Move(EventSystem system, Vector2 direction)
        {
            List<Selectable> candidates = Engine.Live<Selectable>().Where(Usable).ToList();
            GameObject current = system.currentSelectedGameObject;
            if (current == null)
            {
                if (direction.y != 0f)
                {
                    Selectable top = candidates.OrderByDescending(s => s.transform.position.y)
                        .ThenBy(s => s.transform.position.x).FirstOrDefault();
                    if (top != null)
                    {
                        system.SetSelectedGameObject(top.gameObject);
                    }
                }
                return;
            }
            // As with the engine, an inactive or disabled selection does not receive the move.
            Selectable from = current.GetComponents<Selectable>().FirstOrDefault(s => s.IsActive());
            if (from == null)
            {
                return;
            }
            if (direction.x != 0f && from is Slider slider && slider.IsInteractable())
            {
                slider.Step(direction.x > 0f ? 1 : -1);
                return;
            }
            Vector3 origin = current.transform.position;
            Selectable best = null;
            float bestScore = 0f;
            foreach (Selectable s in candidates)
            {
                Vector2 d = s.transform.position - origin;
                float along = d.x * direction.x + d.y * direction.y;
                if (s.gameObject == current || along <= 1e-4f)
                {
                    continue;
                }
                // The cosine of the angle off the arrow over the distance: nearer and more in line wins.
                float score = along / d.sqrMagnitude;
                if (score > bestScore)
                {
                    best = s;
                    bestScore = score;
                }
            }
            if (best != null)
            {
                system.SetSelectedGameObject(best.gameObject);
            }
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        public RectTransform rectTransform => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();

        public virtual Color color { get; set; } = Color.white;
    }

    public class MaskableGraphic : Graphic
    {
    }

    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";
    }

    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
    }

    public class BaseMeshEffect : UIBehaviour
    {
    }

    public class Shadow : BaseMeshEffect
    {
        public Color effectColor { get; set; } = new Color(0f, 0f, 0f, 0.5f);
        public Vector2 effectDistance { get; set; } = new Vector2(1f, -1f);
    }

    public class Outline : Shadow
    {
    }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable { get; set; } = true;

        // Interactable itself and not switched off by a CanvasGroup above it.
        public virtual bool IsInteractable()
        {
            if (!interactable)
            {
                return false;
            }
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
                {
                    if (group.enabled && !group.interactable)
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }

    public class Button : Selectable
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
    }

    // The value stays within minValue..maxValue; onValueChanged runs only on a change.
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        private float minimum;
        private float maximum = 1f;
        private float current;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float minValue
        {
            get { return minimum; }
            set { minimum = value; Set(current); }
        }

        public float maxValue
        {
            get { return maximum; }
            set { maximum = value; Set(current); }
        }

        public virtual float value
        {
            get { return current; }
            set { Set(value); }
        }

        // One keyboard step: a tenth of the range.
        public void Step(int direction)
        {
            float size = (maximum - minimum) * 0.1f;
            Set(value + size * direction);
        }

        private void Set(float input)
        {
            float next = Mathf.Clamp(input, Math.Min(minimum, maximum), Math.Max(minimum, maximum));
            if (current == next)
            {
                return;
            }
            current = next;
            onValueChanged.Invoke(next);
        }
    }
}
