// The start's stand-in for the keyboard, mouse and screen: one typed command a line.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using GARMEREL.Frame.Manager.Managers.PageManager;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.Universal;
using UnityEngine.UI;

namespace Example
{
    public static class Commands
    {
        /// <summary>
        /// Printed at start, for an unknown command, and after any argument error caught in
        /// Execute.
        /// </summary>
        public const string HELP = "commands: key <KeyCode> | click <path> | slider <path> <value> | dropdown <path> <index> | press|drag|release <path> <x> <y> | mouse <dx> <dy> | frames <n> | seconds <s> | show | quit";

        /// <summary>
        /// Runs one command; an action is followed by one frame, so the game sees it.
        /// </summary>
        public static void Execute(string line, TextWriter output)
        {
            // Empty entries are dropped, so repeated spaces do no harm; a blank line returns here
            // with no frame run.
            var args = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (args.Length == 0)
            {
                return;
            }

            try
            {
                // A missing argument throws IndexOutOfRangeException, a malformed number
                // FormatException, an unknown KeyCode name ArgumentException, and a path no open
                // page shows KeyNotFoundException; the filter below catches those four, while an
                // OverflowException from a too-large number is not among them and leaves Execute.
                switch (args[0])
                {
                    case "key":
                        // Parsing ignores case, so "key e" and "key E" both give KeyCode.E.
                        Input.PressKey(Enum.Parse<KeyCode>(args[1], true));
                        break;
                    case "click":
                        // The handler is called directly with a pointer at (0, 0), so no raycast
                        // decides what was hit.
                        Find<Button>(args[1]).OnPointerClick(Pointer(0, 0));
                        break;
                    case "slider":
                        // Number parses with the invariant culture, so "0.5" is read and "0,5"
                        // throws FormatException.
                        Find<Slider>(args[1]).value = Number(args[2]);
                        break;
                    case "dropdown":
                        Find<TMP_Dropdown>(args[1]).value = int.Parse(args[2]);
                        break;
                    case "press":
                        // The lookup is by handler interface, so any component that takes
                        // pointer-down events can be driven, with x and y as the screen position.
                        Find<IPointerDownHandler>(args[1]).OnPointerDown(Pointer(Number(args[2]), Number(args[3])));
                        break;
                    case "drag":
                        Find<IDragHandler>(args[1]).OnDrag(Pointer(Number(args[2]), Number(args[3])));
                        break;
                    case "release":
                        Find<IPointerUpHandler>(args[1]).OnPointerUp(Pointer(Number(args[2]), Number(args[3])));
                        break;
                    case "mouse":
                        Input.SetAxis("Mouse X", Number(args[1]));
                        Input.SetAxis("Mouse Y", Number(args[2]));
                        break;
                    case "frames":
                        // The frame and time commands advance the loop themselves, so they return
                        // before the extra Frame below; show, quit and unknown commands return too
                        // and run no frame.
                        EngineLoop.RunFrames(int.Parse(args[1]));
                        return;
                    case "seconds":
                        EngineLoop.RunSeconds(Number(args[1]));
                        return;
                    case "show":
                        Show(output);
                        return;
                    case "quit":
                        Application.Quit();
                        return;
                    default:
                        output.WriteLine(HELP);
                        return;
                }
                // Reached only by the action commands, so each is followed by exactly one frame.
                EngineLoop.Frame();
            }
            catch (Exception e) when (e is IndexOutOfRangeException || e is FormatException || e is ArgumentException || e is KeyNotFoundException)
            {
                output.WriteLine($"{line}: {e.Message}");
                output.WriteLine(HELP);
            }
        }

        /// <summary>
        /// The open pages, topmost first: popup, fixed, then normal layer, last child on top.
        /// </summary>
        public static IEnumerable<GameObject> OpenPages()
        {
            var uiRoot = Global.PageManager.UIRoot;
            foreach (var layer in new[] { uiRoot.popupLayer, uiRoot.fixedLayer, uiRoot.normalLayer })
            {
                // Children are walked from last to first because the last sibling draws on top; a
                // page counts only if its own active flag is set.
                for (int i = layer.transform.childCount - 1; i >= 0; i--)
                {
                    var page = layer.transform.GetChild(i).gameObject;
                    if (page.activeSelf)
                    {
                        yield return page;
                    }
                }
            }
        }

        /// <summary>
        /// The component at a dotted child path on the topmost open page that shows it.
        /// </summary>
        private static T Find<T>(string path) where T : class
        {
            foreach (var page in OpenPages())
            {
                // A child that exists but is inactive in the hierarchy is skipped, as is one
                // without a T, so the search goes on to lower pages: a popup with a hidden "ok"
                // and a normal page with a visible "ok" gives the normal page's component.
                if (PageUtils.GenAllChildNameMap(page).TryGetValue(path, out var child) && child.gameObject.activeInHierarchy)
                {
                    var component = child.GetComponent<T>();
                    if (component != null)
                    {
                        return component;
                    }
                }
            }
            // Execute catches this and prints the message with the help text.
            throw new KeyNotFoundException($"no open page shows {path}");
        }

        private static PointerEventData Pointer(float x, float y)
        {
            // The event is tied to EventSystem.current, the first enabled event system.
            return new PointerEventData(EventSystem.current) { position = new Vector2(x, y) };
        }

        private static float Number(string text)
        {
            return float.Parse(text, CultureInfo.InvariantCulture);
        }

        private static void Show(TextWriter output)
        {
            foreach (var page in OpenPages())
            {
                output.WriteLine($"[{page.name}]");
                // Only children active in the hierarchy are listed; one child can print up to
                // three lines if it carries text, a slider and a dropdown.
                foreach (var pair in PageUtils.GenAllChildNameMap(page).Where(p => p.Value.gameObject.activeInHierarchy))
                {
                    var text = pair.Value.GetComponent<TMP_Text>();
                    // Empty labels are skipped to keep the listing short.
                    if (text != null && text.text != "")
                    {
                        output.WriteLine($"  {pair.Key}: {text.text}");
                    }
                    var slider = pair.Value.GetComponent<Slider>();
                    if (slider != null)
                    {
                        output.WriteLine($"  {pair.Key} = {slider.value.ToString(CultureInfo.InvariantCulture)}");
                    }
                    var dropdown = pair.Value.GetComponent<TMP_Dropdown>();
                    if (dropdown != null)
                    {
                        output.WriteLine($"  {pair.Key} = {dropdown.value} ({string.Join(" | ", dropdown.options.Select(o => o.text))})");
                    }
                }
            }

            var player = GameObject.FindWithTag("Player").transform;
            var p = player.position;
            // With the 0.## format a position of (1.5, 2, 0) prints as "(1.5, 2, 0)", and the yaw
            // keeps at most one decimal.
            output.WriteLine(FormattableString.Invariant($"player: position ({p.x:0.##}, {p.y:0.##}, {p.z:0.##}) facing {player.eulerAngles.y:0.#}°"));

            // Only blits that used a material are listed, taken from the main camera's most
            // recently rendered frame, so the listing reflects the last frame run, not the current
            // volume settings.
            var processes = UniversalRenderPipeline.lastFrame.blits.Where(b => b.material != null).Select(b => Describe(b.material)).ToList();
            output.WriteLine("main camera post process: " + (processes.Count == 0 ? "none" : string.Join("; ", processes)));
        }

        /// <summary>
        /// A post process's material: its shader, the values it got and its keywords.
        /// </summary>
        private static string Describe(Material material)
        {
            // Only float properties are listed, each as its name then its value; with no keywords
            // enabled, DefaultIfEmpty makes the list read "none".
            var values = material.GetPropertyNames(MaterialPropertyType.Float).Select(n => FormattableString.Invariant($"{n} {material.GetFloat(n)}"));
            return $"{material.name} ({string.Join(", ", values)}; keywords: {string.Join(" ", material.shaderKeywords.DefaultIfEmpty("none"))})";
        }
    }
}
