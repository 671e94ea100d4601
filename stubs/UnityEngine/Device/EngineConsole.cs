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
                string[] words = Words(line, 2);
                if (words[0] == "quit") return;
                // As in Unity, what a handler throws is logged and the next frame goes on.
                try { Apply(words[0], words.Length > 1 ? words[1] : ""); }
                catch (Exception e) { Debug.LogException(e); }
                EngineLoop.Step();
            }
        }

        static string[] Words(string text, int count) { return text.Split(new[] { ' ' }, count, StringSplitOptions.RemoveEmptyEntries); }

        static void Apply(string command, string rest)
        {
            string[] args = Words(rest, 2);
            float seconds;
            switch (command)
            {
                case "tap": Press(rest, 0f); break;
                case "hold":
                    int last = rest.LastIndexOf(' ');
                    if (last > 0 && Seconds(rest.Substring(last + 1), out seconds)) Press(rest.Substring(0, last), seconds);
                    else Console.WriteLine("error: hold NAME SECONDS");
                    break;
                case "type": Type(args.Length > 0 ? args[0] : "", args.Length > 1 ? args[1] : ""); break;
                case "swipe": Swipe(args.Length > 0 ? args[0] : "", args.Length > 1 ? args[1] : null); break;
                case "key": Key(rest); break;
                case "wait":
                    if (Seconds(rest, out seconds)) EngineLoop.RunFor(seconds);
                    else Console.WriteLine("error: wait needs seconds");
                    break;
                case "screen": PrintScreen(); break;
                case "background":
                    if (!Seconds(rest, out seconds)) { Console.WriteLine("error: background SECONDS"); break; }
                    // As on a phone: the app is paused, no frame runs while the clock goes on, then it resumes.
                    SendToAll("OnApplicationPause", true);
                    Time.unscaledNow += seconds;
                    SendToAll("OnApplicationPause", false);
                    break;
                default: Console.WriteLine("error: unknown command " + command); break;
            }
        }

        // What Unity sends on a phone when the player quits: the app is paused, then told it quits.
        public static void Quit()
        {
            SendToAll("OnApplicationPause", true);
            SendToAll("OnApplicationQuit", null);
        }

        static void SendToAll(string message, object arg)
        {
            foreach (GameObject root in EngineLoop.roots.ToArray()) root.BroadcastMessage(message, arg, SendMessageOptions.DontRequireReceiver);
        }

        static bool Seconds(string text, out float seconds)
        {
            return float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out seconds);
        }

        // The active objects named name, in the order the hierarchy (and `screen`) lists them;
        // "name#N" is only the Nth of them.
        static List<GameObject> Named(string name)
        {
            int hash = name.LastIndexOf('#'), nth;
            if (hash > 0 && int.TryParse(name.Substring(hash + 1), out nth)) name = name.Substring(0, hash);
            else nth = 0;
            var found = new List<GameObject>();
            foreach (GameObject root in EngineLoop.roots.ToArray()) Collect(root.transform, name, found);
            if (nth == 0) return found;
            return nth >= 1 && nth <= found.Count ? found.GetRange(nth - 1, 1) : new List<GameObject>();
        }

        // The name that `tap` takes for the object: "name#N" when other active objects share its name.
        static string TapName(GameObject go)
        {
            List<GameObject> same = Named(go.name);
            return same.Count > 1 ? go.name + "#" + (same.IndexOf(go) + 1) : go.name;
        }

        static void Collect(Transform t, string name, List<GameObject> found)
        {
            if (t.destroyed || !t.gameObject.activeSelf) return;
            if (t.name == name) found.Add(t.gameObject);
            foreach (Transform child in t) Collect(child, name, found);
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

        // Presses the object, holds it for seconds (one frame for a tap) and releases it, as a finger does;
        // a name that no object has may be the label of a GUI.Button drawn in the last OnGUI.
        static void Press(string name, float seconds)
        {
            List<GameObject> objects = Named(name);
            Button button = Pick<Button>(objects, b => b.IsActive() && b.interactable);
            Toggle toggle = Pick<Toggle>(objects, t => t.IsActive() && t.interactable);
            GameObject target = button != null ? button.gameObject : toggle != null ? toggle.gameObject
                : objects.Find(go => go.GetComponent<IPointerDownHandler>() != null || go.GetComponent<IPointerUpHandler>() != null || go.GetComponent<IPointerClickHandler>() != null);
            if (target == null)
            {
                if (!GUI.Press(name)) Console.WriteLine("error: no active Button, Toggle, pointer handler or GUI button named " + name);
                return;
            }
            var data = new PointerEventData(EventSystem.current) { position = Centre };
            Input.SetTouch(Centre, TouchPhase.Began);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerDownHandler);
            EngineLoop.Step();
            Input.SetTouch(Centre, TouchPhase.Stationary);
            EngineLoop.RunFor(seconds);
            // What shows only while the finger is down (a tooltip) is printed before the release.
            if (seconds > 0f) PrintScreen();
            Input.SetTouch(Centre, TouchPhase.Ended);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerUpHandler);
            ExecuteEvents.Execute(target, data, ExecuteEvents.pointerClickHandler);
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

        // A swipe from the centre of the screen: touches for the runner's input, and the drag events for the
        // drag handler on the object named (or the frontmost screen) or the nearest one above it, as Unity's EventSystem sends them.
        static void Swipe(string direction, string name)
        {
            Vector2 d;
            switch (direction)
            {
                case "left": d = new Vector2(-1f, 0f); break;
                case "right": d = new Vector2(1f, 0f); break;
                case "up": d = new Vector2(0f, 1f); break;
                case "down": d = new Vector2(0f, -1f); break;
                default: Console.WriteLine("error: swipe left|right|up|down [NAME]"); return;
            }
            List<GameObject> named = name == null ? null : Named(name);
            Transform under = name == null ? FrontScreen() : named.Count > 0 ? named[0].transform : null;
            while (under != null && under.GetComponent<IDragHandler>() == null) under = under.parent;
            GameObject dragged = under != null ? under.gameObject : null;
            var data = new PointerEventData(EventSystem.current) { position = Centre };
            for (int i = 0; i <= 4; i++)
            {
                Vector2 position = Centre + d * (50f * i);
                data.delta = position - data.position;
                data.position = position;
                Input.SetTouch(position, i == 0 ? TouchPhase.Began : i == 4 ? TouchPhase.Ended : TouchPhase.Moved);
                if (i == 1) ExecuteEvents.Execute(dragged, data, ExecuteEvents.beginDragHandler);
                if (i > 0) ExecuteEvents.Execute(dragged, data, ExecuteEvents.dragHandler);
                if (i == 4) ExecuteEvents.Execute(dragged, data, ExecuteEvents.endDragHandler);
                EngineLoop.Step();
            }
            Input.Clear();
        }

        // The screen drawn on top: the last active stage or popup of the highest-sorted canvas that shows one.
        static Transform FrontScreen()
        {
            Transform front = null;
            int order = int.MinValue;
            foreach (Canvas canvas in Object.FindObjectsOfType<Canvas>())
            {
                Transform parent = canvas.transform.parent;
                if (!canvas.isActiveAndEnabled || canvas.sortingOrder < order || (parent != null && parent.GetComponentInParent<Canvas>() != null)) continue;
                foreach (Transform child in canvas.transform)
                {
                    if (!child.gameObject.activeInHierarchy) continue;
                    front = child;
                    order = canvas.sortingOrder;
                }
            }
            return front;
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
                        if (b.enabled) Console.WriteLine("    button: " + TapName(b.gameObject));
                }
            }
            foreach (string label in GUI.Drawn) Console.WriteLine("GUI button: " + label);
        }
    }
}
