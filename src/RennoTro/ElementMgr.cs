/*
 * Wiring happens once, on the first LateUpdate, so only controls that exist by then get listeners.
 * Each control is claimed by its nearest ElementMgr ancestor, so nested elements do not hear their
 * children's controls. GetElement finds children by name, and tutorial blocking is checked through
 * the name of the enclosing Stage.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace RennoTro
{
    // Base of Stage and ListItem: every Button, Toggle, Dropdown and EventTrigger below it whose
    // nearest element is this one reports to the virtual handlers, with the object it sits on.
    public class ElementMgr : MonoBehaviour
    {
        /// <summary>
        /// Set before wiring, so listeners are added only once in this component's lifetime.
        /// </summary>
        private bool isWired;

        // Stage and ListItem use Awake, Start and OnEnable themselves; LateUpdate is free in both.
        private void LateUpdate()
        {
            if (!isWired)
            {
                isWired = true;
                // go is the control's own object, so a handler can tell controls apart by go.name.
                Wire<Button>((b, go) => b.onClick.AddListener(() => OnBtnClickEvent(go)));
                Wire<Toggle>((t, go) => t.onValueChanged.AddListener(on => OnToggleValueChangedEvent(go, on)));
                Wire<Dropdown>((d, go) => d.onValueChanged.AddListener(value => OnDropdownValueChanged(go, value)));
                Wire<EventTrigger>((e, go) =>
                {
                    AddTrigger(e, EventTriggerType.PointerDown, data => OnPointerDown(go, data));
                    AddTrigger(e, EventTriggerType.PointerExit, data => OnPointerExit(go, data));
                    AddTrigger(e, EventTriggerType.PointerClick, data => OnPointerClick(go, data));
                    AddTrigger(e, EventTriggerType.Select, data => OnSelect(go, data));
                });
            }
        }

        private void Wire<T>(Action<T, GameObject> wire) where T : Component
        {
            // includeInactive is true, so controls on hidden children are wired too and respond
            // once they are shown.
            foreach (T control in GetComponentsInChildren<T>(true))
            {
                Transform owner = control.transform;
                // The control's own object is checked first. The walk stops at this object at the
                // latest, because this object carries an ElementMgr.
                while (owner.GetComponent<ElementMgr>() == null)
                {
                    owner = owner.parent;
                }
                // Example: a Button inside a ListItem that sits under a Stage stops at the
                // ListItem, so only the ListItem's handler hears it.
                if (owner == transform)
                {
                    wire(control, control.gameObject);
                }
            }
        }

        private static void AddTrigger(EventTrigger trigger, EventTriggerType type, UnityAction<BaseEventData> handler)
        {
            EventTrigger.Entry entry = new EventTrigger.Entry();
            entry.eventID = type;
            entry.callback.AddListener(handler);
            trigger.triggers.Add(entry);
        }

        public GameObject GetElement(string elementName)
        {
            // The first match in hierarchy order wins, counting this object itself and inactive
            // children; null if there is none.
            foreach (Transform child in GetComponentsInChildren<Transform>(true))
            {
                if (child.name == elementName)
                {
                    return child.gameObject;
                }
            }
            return null;
        }

        public bool EnsureButtonIsBlockedByTutorial(GameObject go)
        {
            // Throws if no Stage is above this element, since GetComponentInParent then returns
            // null.
            return MonoSingleton<TutorialMgr>.instance.EnsureButtonIsBlockedByTutorial(GetComponentInParent<Stage>().stageName, go.name);
        }

        public virtual void OnBtnClickEvent(GameObject go)
        {
        }

        public virtual void OnToggleValueChangedEvent(GameObject go, bool state)
        {
        }

        public virtual void OnDropdownValueChanged(GameObject go, int value)
        {
        }

        public virtual void OnPointerDown(GameObject go, BaseEventData data)
        {
        }

        public virtual void OnPointerExit(GameObject go, BaseEventData data)
        {
        }

        public virtual void OnPointerClick(GameObject go, BaseEventData data)
        {
        }

        public virtual void OnSelect(GameObject go, BaseEventData data)
        {
        }
    }
}
