// Stand-in for the device's screen and touch panel: reads console commands between frames and steps the engine.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class EngineConsole
    {
        static Vector2 Centre { get { return new Vector2(Screen.width / 2f, Screen.height / 2f); } }

        public static void Run(TextReader input)
        {
            string line;
            while (!Application.isQuitting && (line = input.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) continue;
                Console.WriteLine("> " + line);
                string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
                string arg = words.Length > 1 ? words[1] : "";
                switch (words[0])
                {
                    case "tap": Tap(arg); break;
                    case "type": Type(arg, words.Length > 2 ? words[2] : ""); break;
                    case "swipe": Swipe(arg); break;
                    case "key": Key(arg); break;
                    case "wait":
                        float seconds;
                        if (float.TryParse(arg, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds)) EngineLoop.RunFor(seconds);
                        else Console.WriteLine("error: wait needs seconds");
                        break;
                    case "screen": PrintScreen(); break;
                    case "quit": return;
                    default: Console.WriteLine("error: unknown command " + words[0]); break;
                }
                EngineLoop.Step();
            }
        }

        static List<GameObject> Named(string name)
        {
            var found = new List<GameObject>();
            foreach (Transform t in Object.FindObjectsOfType<Transform>())
                if (t.name == name && t.gameObject.activeInHierarchy) found.Add(t.gameObject);
            return found;
        }

        static T Pick<T>(List<GameObject> objects, Func<T, bool> usable) where T : Component
        {
            foreach (GameObject go in objects)
            {
                T c = go.GetComponent<T>();
                if (c != null && usable(c)) return c;
            }
            return null;
        }

        static void Tap(string name)
        {
            List<GameObject> objects = Named(name);
            Button button = Pick<Button>(objects, b => b.IsActive() && b.interactable);
            Toggle toggle = Pick<Toggle>(objects, t => t.IsActive() && t.interactable);
            GameObject target = button != null ? button.gameObject : toggle != null ? toggle.gameObject
                : objects.Find(go => go.GetComponent<IPointerDownHandler>() != null || go.GetComponent<IPointerUpHandler>() != null || go.GetComponent<IPointerClickHandler>() != null);
            if (target == null)
            {
                Console.WriteLine("error: no active Button, Toggle or pointer handler named " + name);
                return;
            }
            var data = new PointerEventData(EventSystem.current);
            Input.SetTouch(Centre, TouchPhase.Began);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerDownHandler);
            EngineLoop.Step();
            Input.SetTouch(Centre, TouchPhase.Ended);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
            if (button != null) button.onClick.Invoke();
            else if (toggle != null) toggle.isOn = !toggle.isOn;
            else ExecuteEvents.Execute(target, data, ExecuteEvents.pointerClickHandler);
            EngineLoop.Step();
            Input.Clear();
        }

        static void Type(string name, string text)
        {
            InputField field = Pick<InputField>(Named(name), f => f.IsActive() && f.interactable);
            if (field == null)
            {
                Console.WriteLine("error: no active InputField named " + name);
                return;
            }
            field.text = text;
            field.onEndEdit.Invoke(text);
        }

        static void Swipe(string direction)
        {
            Vector2 d;
            switch (direction)
            {
                case "left": d = new Vector2(-1f, 0f); break;
                case "right": d = new Vector2(1f, 0f); break;
                case "up": d = new Vector2(0f, 1f); break;
                case "down": d = new Vector2(0f, -1f); break;
                default: Console.WriteLine("error: swipe left|right|up|down"); return;
            }
            for (int i = 0; i <= 4; i++)
            {
                Input.SetTouch(Centre + d * (50f * i), i == 0 ? TouchPhase.Began : i == 4 ? TouchPhase.Ended : TouchPhase.Moved);
                EngineLoop.Step();
            }
            Input.Clear();
        }

        static void Key(string name)
        {
            KeyCode key;
            if (!Enum.TryParse(name, out key))
            {
                Console.WriteLine("error: unknown key " + name);
                return;
            }
            Input.PressKey(key);
            EngineLoop.Step();
            Input.Clear();
        }

        static void PrintScreen()
        {
            foreach (Canvas canvas in Object.FindObjectsOfType<Canvas>())
            {
                Transform parent = canvas.transform.parent;
                if (parent != null && parent.GetComponentInParent<Canvas>() != null) continue;
                Console.WriteLine(canvas.name);
                foreach (Transform child in canvas.transform)
                {
                    if (!child.gameObject.activeInHierarchy) continue;
                    Console.WriteLine("  " + child.name);
                    foreach (Text text in child.GetComponentsInChildren<Text>())
                        if (text.enabled && !string.IsNullOrEmpty(text.text)) Console.WriteLine("    text: " + text.text.Replace("\n", " "));
                    foreach (Button b in child.GetComponentsInChildren<Button>())
                        if (b.enabled) Console.WriteLine("    button: " + b.name);
                }
            }
        }
    }
}
