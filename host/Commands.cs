// The typed commands: what a player's finger and the phone would do, acted on between frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ColorGarden;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Turns one text line into an action on the live UI. Taps and drags call Unity's pointer
    /// interfaces directly on the found object, gestures that span several frames run as
    /// coroutines, and pause, resume and quit set the public flags.
    /// </summary>
    public class Commands
    {
        /// <summary>
        /// Gestures are split into this many frames, so a drag of 100, 0 moves 20 per frame.
        /// </summary>
        private const int GestureFrames = 5;

        public bool Paused { get; private set; }
        public bool Quitting { get; private set; }

        public IEnumerator Execute(string line)
        {
            if (line.Length == 0)
            {
                yield break;
            }
            Console.WriteLine("> " + line);
            // Splits at the first space only: "drag Map View 30 -10" gives "drag" and "Map View 30
            // -10".
            var parts = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            IEnumerator run = null;
            // Run returns null for commands that finish at once, which makes this false so nothing
            // is stepped. An exception in Run or in any MoveNext is logged by Try and ends only
            // this command, not the caller's loop.
            if (Try(() => (run = Run(parts[0], rest)) != null))
            {
                while (Try(run.MoveNext))
                {
                    yield return null;
                }
            }
        }

        private static bool Try(Func<bool> action)
        {
            try
            {
                return action();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            return false;
        }

        private IEnumerator Run(string command, string rest)
        {
            var args = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (command)
            {
                case "show":
                    Show(rest);
                    return null;
                case "tap":
                    Tap(rest);
                    return null;
                // The guarded cases sit above the bare ones below, so a failed guard such as "wait
                // soon" reaches the bad-arguments case. For drag, the last two words are dx and dy
                // and every word before them is the name, so names with spaces work.
                case "drag" when args.Length >= 3 && Number(args[^2], out var dx) && Number(args[^1], out var dy):
                    return Drag(string.Join(" ", args.SkipLast(2)), dx, dy);
                case "pinch" when Number(rest, out var factor):
                    return Pinch(factor);
                case "type" when args.Length > 0:
                    // The rest of the line, spaces kept, is the text: "type Field hello world"
                    // sets "hello world".
                    Type(args[0], rest.Substring(args[0].Length).Trim());
                    return null;
                case "wait" when Number(rest, out var seconds):
                    return Wait(seconds);
                case "pause":
                    // Focus is dropped before pausing, and resume restores the two in reverse
                    // order.
                    EngineHost.Focus(false);
                    EngineHost.Pause(true);
                    Paused = true;
                    return null;
                case "resume":
                    Paused = false;
                    EngineHost.Pause(false);
                    EngineHost.Focus(true);
                    return null;
                case "notify" when int.TryParse(rest, out var id):
                    Console.WriteLine(UTNotifications.Manager.Instance.Open(id) ? "[host] notification opened" : "[host] no such notification: " + rest);
                    return null;
                case "drag":
                case "pinch":
                case "type":
                case "wait":
                case "notify":
                    Console.WriteLine("[host] bad arguments: " + rest);
                    return null;
                case "quit":
                    Quitting = true;
                    return null;
                default:
                    Console.WriteLine("[host] unknown command: " + command);
                    return null;
            }
        }

        private static bool Number(string text, out float number)
        {
            // Invariant culture makes "0.5" parse the same under a locale that uses a decimal
            // comma.
            return float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out number);
        }

        private static IEnumerator Wait(float seconds)
        {
            // realtimeSinceStartup ignores Time.timeScale, and zero or negative seconds end
            // without yielding a frame.
            for (float end = Time.realtimeSinceStartup + seconds; Time.realtimeSinceStartup < end;)
            {
                yield return null;
            }
        }

        private static void Show(string filter)
        {
            foreach (var go in ActiveObjects())
            {
                var path = Path(go);
                var text = Text(go);
                bool tappable = go.GetComponents<IPointerClickHandler>().Length > 0 || go.GetComponents<IPointerDownHandler>().Length > 0;
                // With no filter, only tappable or text-bearing objects are listed. With a filter,
                // every object whose path contains it, ignoring case, is listed whatever its kind.
                if (filter.Length > 0 ? path.IndexOf(filter, StringComparison.OrdinalIgnoreCase) < 0 : !tappable && text == null)
                {
                    continue;
                }
                var button = go.GetComponent<Button>();
                var kind = button != null ? (button.IsInteractable() ? " [button]" : " [button, off]") : tappable ? " [tap]" : "";
                // Newlines are written as \n so that each object stays on one output line.
                Console.WriteLine(path + kind + State(go) + (text == null ? "" : " \"" + text.Replace("\n", "\\n") + "\""));
            }
        }

        // What the eye sees but no text tells: an image hidden or partly filled, a root canvas's zoom, where a drag has moved what it holds.
        private static string State(GameObject go)
        {
            // Only the first matching case is reported, so a disabled filled image shows [off]
            // without its fill.
            var image = go.GetComponent<Image>();
            var canvas = go.GetComponent<Canvas>();
            var position = go.transform.localPosition;
            return image != null && !image.enabled ? " [off]"
                : image != null && image.type == Image.Type.Filled ? " [fill " + image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture) + "]"
                : canvas != null && go.transform.parent == null ? " [scale " + canvas.scaleFactor.ToString("0.##", CultureInfo.InvariantCulture) + "]"
                : go.transform.parent?.GetComponent<IDragHandler>() != null ? FormattableString.Invariant($" at ({position.x:0}, {position.y:0})") : "";
        }

        private static string Text(GameObject go)
        {
            // The first of legacy Text, TextMeshPro label or TMP input field wins, and null lets
            // Show skip plain objects.
            return go.GetComponent<Text>()?.text ?? go.GetComponent<TextMeshProUGUI>()?.text ?? go.GetComponent<TMP_InputField>()?.text;
        }

        private static IEnumerable<GameObject> ActiveObjects()
        {
            // GetComponentsInChildren skips inactive objects by default, so hidden UI is never
            // listed or found. The order is hierarchy order, which settles Find's ties.
            return EngineHost.RootObjects.SelectMany(r => r.GetComponentsInChildren<Transform>()).Select(t => t.gameObject);
        }

        private static string Path(GameObject go)
        {
            var parent = go.transform.parent;
            // Builds the path from the root down, for example "Canvas/Top/Coins".
            return parent == null ? go.name : Path(parent.gameObject) + "/" + go.name;
        }

        private static GameObject Find(string name)
        {
            // Built once, because each lookup below walks it and ActiveObjects is lazy.
            var all = ActiveObjects().ToList();
            // Tries in turn the exact path, a path ending in "/" plus the name, a name equal
            // ignoring case, and then a name containing the text but only on click handlers. The
            // first match in hierarchy order wins each step, so "Coins" finds "Canvas/Top/Coins"
            // by its ending.
            var found = all.FirstOrDefault(g => Path(g) == name) ?? all.FirstOrDefault(g => Path(g).EndsWith("/" + name))
                ?? all.FirstOrDefault(g => g.name.Equals(name, StringComparison.OrdinalIgnoreCase))
                ?? all.FirstOrDefault(g => g.name.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0 && g.GetComponents<IPointerClickHandler>().Length > 0);
            if (found == null)
            {
                Console.WriteLine("[host] no active object: " + name);
            }
            return found;
        }

        private static bool Blocked(GameObject go, bool isTap)
        {
            // With no MainUI instance or no blocker, nothing is blocked; isTap passes the gesture
            // kind on to the blocker.
            var blocker = MainUI.instance != null ? MainUI.instance.TutorialBlocker : null;
            if (blocker != null && blocker.TakesPointer(go.transform, isTap))
            {
                Console.WriteLine("[host] taken by the tutorial blocker: " + Path(go));
                return true;
            }
            return false;
        }

        private static void Tap(string name)
        {
            var go = Find(name);
            if (go == null || Blocked(go, true))
            {
                return;
            }
            var data = new PointerEventData(null) { position = go.transform.position };
            var button = go.GetComponent<Button>();
            if (button != null)
            {
                // A Button gets only the click and then returns, so no other handler on it is
                // called.
                button.OnPointerClick(data);
                return;
            }
            var down = go.GetComponents<IPointerDownHandler>();
            var click = go.GetComponents<IPointerClickHandler>();
            // All down handlers run before any click handler, and no pointer-up event is ever
            // sent.
            if (down.Length + click.Length == 0)
            {
                Console.WriteLine("[host] nothing to tap on: " + Path(go));
            }
            foreach (var handler in down)
            {
                handler.OnPointerDown(data);
            }
            foreach (var handler in click)
            {
                handler.OnPointerClick(data);
            }
        }

        private static IEnumerator Drag(string name, float dx, float dy)
        {
            var go = Find(name);
            if (go == null || Blocked(go, false))
            {
                yield break;
            }
            var target = go.transform;
            // Climbs to the nearest object, itself included, that has a drag handler, so dragging
            // a child moves the container that handles drags.
            while (target != null && target.GetComponent<IDragHandler>() == null)
            {
                target = target.parent;
            }
            if (target == null)
            {
                Console.WriteLine("[host] nothing to drag: " + Path(go));
                yield break;
            }
            var step = new Vector2(dx, dy) / GestureFrames;
            // The position starts at the found object, not at the drag target, and moves one step
            // each frame: dx 100 gives +20, +40 and so on up to +100, each with delta 20.
            var data = new PointerEventData(null) { position = go.transform.position };
            foreach (var handler in target.gameObject.GetComponents<IBeginDragHandler>())
            {
                handler.OnBeginDrag(data);
            }
            for (int i = 0; i < GestureFrames; i++)
            {
                data.delta = step;
                data.position += step;
                foreach (var handler in target.gameObject.GetComponents<IDragHandler>())
                {
                    handler.OnDrag(data);
                }
                yield return null;
            }
            foreach (var handler in target.gameObject.GetComponents<IEndDragHandler>())
            {
                handler.OnEndDrag(data);
            }
        }

        private static IEnumerator Pinch(float factor)
        {
            // Two touches on a horizontal line through the screen centre spread from 200 px to 200
            // × factor in even steps. With factor 2 they widen by 40 px a frame, each finger
            // moving 20 px outward with opposite deltas.
            var center = new Vector2(Screen.width / 2f, Screen.height / 2f);
            float start = 200f, end = start * factor;
            for (int i = 1; i <= GestureFrames; i++)
            {
                float before = start + (end - start) * (i - 1) / GestureFrames, now = start + (end - start) * i / GestureFrames;
                var move = new Vector2((now - before) / 2f, 0f);
                EngineHost.SetTouches(
                    new Touch { position = center - new Vector2(now / 2f, 0f), deltaPosition = Vector2.zero - move },
                    new Touch { position = center + new Vector2(now / 2f, 0f), deltaPosition = move });
                yield return null;
            }
            // Clearing the touches and waiting one more frame lets the game see the fingers lift
            // before the next command.
            EngineHost.SetTouches();
            yield return null;
        }

        private static void Type(string name, string text)
        {
            var go = Find(name);
            var input = go?.GetComponent<TMP_InputField>();
            if (input != null)
            {
                // Setting the text does not end an edit, so onEndEdit is invoked by hand;
                // listeners such as the debug panel's proxy field react only to that.
                input.text = text;
                input.onEndEdit.Invoke(text);
            }
            else if (go != null)
            {
                Console.WriteLine("[host] not an input field: " + name);
            }
        }
    }
}
