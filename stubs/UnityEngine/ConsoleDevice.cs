// Stand-in for the player's screen, mouse and keyboard: the console commands the start reads, one a line (show, click,
// set, key, press, wait, call, quit). Each returns what to print; after each one but wait and quit the loop runs on for
// a short moment, so a menu's animation finishes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Rewired;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class ConsoleDevice
    {
        private const float SettleTime = 1.2f;
        private const string Help = "commands: show | click NAME | set NAME VALUE | key KEYCODE | press ACTION | wait SECONDS | call OBJECT METHOD | quit";
        private static GameObject _hovered;

        public static string Execute(string line)
        {
            string trimmed = (line ?? "").Trim();
            int space = trimmed.IndexOf(' ');
            string command = (space < 0 ? trimmed : trimmed.Substring(0, space)).ToLowerInvariant();
            string argument = space < 0 ? "" : trimmed.Substring(space + 1).Trim();
            string output;
            switch (command)
            {
                case "":
                    return "";
                case "wait":
                    if (!float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                    {
                        return "usage: wait SECONDS";
                    }
                    // a tenth of it passes in real time too, so an answer from a real server (a mail sent) can come
                    for (float waited = 0; waited < seconds && !Application.HasQuit; waited += 0.1f)
                    {
                        EngineLoop.Run(Math.Min(0.1f, seconds - waited));
                        System.Threading.Thread.Sleep(10);
                    }
                    return "";
                case "quit":
                    Application.Quit();
                    return "";
                case "show":
                    output = Show();
                    break;
                case "click":
                    output = Click(argument);
                    break;
                case "set":
                    output = Set(argument);
                    break;
                case "key":
                    output = Key(argument);
                    break;
                case "press":
                    output = Press(argument);
                    break;
                case "call":
                    output = Call(argument);
                    break;
                default:
                    return Help;
            }
            EngineLoop.Run(SettleTime);
            return output;
        }

        /// <summary>The active texts, the active interactable buttons, and the values of the active inputs.</summary>
        private static string Show()
        {
            var objects = ActiveObjects().ToList();
            var screen = new StringBuilder();
            foreach (var text in objects.SelectMany(g => g.GetComponents<Text>()))
            {
                if (text.enabled && !string.IsNullOrWhiteSpace(text.text))
                {
                    screen.AppendLine("  " + text.text.Trim().Replace("\r", "").Replace("\n", " / "));
                }
            }
            var buttons = objects.Where(g => g.GetComponents<Button>().Any(b => b.enabled && b.interactable)).Select(g => g.name);
            screen.AppendLine("buttons: " + string.Join(", ", buttons.Distinct()));
            var inputs = new List<string>();
            foreach (var selectable in objects.SelectMany(g => g.GetComponents<Selectable>()).Where(s => s.enabled && s.interactable))
            {
                switch (selectable)
                {
                    case Toggle toggle:
                        inputs.Add($"{toggle.name}={(toggle.isOn ? "on" : "off")}");
                        break;
                    case Slider slider:
                        inputs.Add($"{slider.name}={slider.value.ToString(CultureInfo.InvariantCulture)}");
                        break;
                    case Dropdown dropdown:
                        string option = dropdown.value < dropdown.options.Count ? dropdown.options[dropdown.value].text : "";
                        inputs.Add($"{dropdown.name}={dropdown.value} \"{option}\" of [{string.Join(", ", dropdown.options.Select(o => o.text))}]");
                        break;
                    case InputField inputField:
                        inputs.Add($"{inputField.name}=\"{inputField.text}\"");
                        break;
                }
            }
            if (inputs.Count > 0)
            {
                screen.AppendLine("inputs: " + string.Join(", ", inputs));
            }
            return screen.ToString().TrimEnd();
        }

        /// <summary>A UI element gets the pointer's enter, down, up and click; a map object is clicked through the mouse.</summary>
        private static string Click(string name)
        {
            var candidates = ActiveObjects().Where(g => g.name == name).ToList();
            var target = candidates.FirstOrDefault(g => HasHandler(g) || !g.CompareTag("Untagged")) ?? candidates.FirstOrDefault();
            if (target == null)
            {
                return $"no \"{name}\" on screen";
            }
            var eventData = new PointerEventData(EventSystem.current);
            if (_hovered != target)
            {
                ExecuteEvents.Execute(_hovered, eventData, ExecuteEvents.pointerExitHandler);
                _hovered = null;
            }
            var selectable = target.GetComponent<Selectable>();
            if (selectable != null && !selectable.interactable)
            {
                return $"\"{name}\" is not interactable";
            }
            if (HasHandler(target))
            {
                if (_hovered != target)
                {
                    _hovered = target;
                    ExecuteEvents.Execute(target, eventData, ExecuteEvents.pointerEnterHandler);
                }
                ExecuteEvents.Execute(target, eventData, ExecuteEvents.pointerDownHandler);
                ExecuteEvents.Execute(target, eventData, ExecuteEvents.pointerUpHandler);
                ExecuteEvents.Execute(target, eventData, ExecuteEvents.pointerClickHandler);
                return "";
            }
            if (!target.CompareTag("Untagged"))
            {
                Input.SimulateClick(target);
                return "";
            }
            return $"\"{name}\" can't be clicked";
        }

        /// <summary>Types into an input field, or moves a slider, dropdown or toggle, firing its onValueChanged.</summary>
        private static string Set(string argument)
        {
            // The name may contain spaces: take the longest leading words that name an active input.
            for (int split = argument.LastIndexOf(' '); split > 0; split = argument.LastIndexOf(' ', split - 1))
            {
                string name = argument.Substring(0, split).Trim();
                string value = argument.Substring(split + 1);
                var input = ActiveObjects().Where(g => g.name == name).SelectMany(g => g.GetComponents<Selectable>())
                    .FirstOrDefault(s => s is InputField || s is Slider || s is Dropdown || s is Toggle);
                if (input != null)
                {
                    return input.interactable ? SetValue(input, name, value) : $"\"{name}\" is not interactable";
                }
            }
            return argument.Contains(' ') ? $"no input \"{argument.Substring(0, argument.IndexOf(' '))}\" on screen" : "usage: set NAME VALUE";
        }

        private static string SetValue(Selectable input, string name, string value)
        {
            switch (input)
            {
                case InputField inputField:
                    inputField.text = value;
                    return "";
                case Slider slider when float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float number):
                    slider.value = number;
                    return "";
                case Dropdown dropdown:
                    int index = dropdown.options.FindIndex(o => string.Equals(o.text, value.Trim(), StringComparison.OrdinalIgnoreCase));
                    if (index < 0 && !(int.TryParse(value, out index) && index >= 0 && index < dropdown.options.Count))
                    {
                        return $"\"{name}\" has no option \"{value}\"";
                    }
                    dropdown.value = index;
                    return "";
                case Toggle toggle:
                    switch (value.Trim().ToLowerInvariant())
                    {
                        case "on":
                        case "true":
                        case "1":
                            toggle.isOn = true;
                            return "";
                        case "off":
                        case "false":
                        case "0":
                            toggle.isOn = false;
                            return "";
                    }
                    return "a toggle is set on or off";
            }
            return $"\"{value}\" is not a number";
        }

        /// <summary>A key, or keys held together joined by '+' (LeftShift+R), down for one frame.</summary>
        private static string Key(string argument)
        {
            foreach (string name in argument.Split('+'))
            {
                if (!Enum.TryParse(name, true, out KeyCode key) || !Enum.IsDefined(typeof(KeyCode), key))
                {
                    return $"no key \"{name}\"";
                }
                Input.SimulateKeyDown(key);
            }
            return "";
        }

        private static string Press(string argument)
        {
            if (!int.TryParse(argument, out int actionId) && !ReInput.Actions.TryGetValue(argument, out actionId))
            {
                return $"no action \"{argument}\"; actions: {string.Join(", ", ReInput.Actions.Keys)}";
            }
            ReInput.Press(actionId);
            return "";
        }

        /// <summary>Calls a parameterless method, public or not, on the first component of the named object that has it,
        /// or on a loaded data asset of that name.</summary>
        private static string Call(string argument)
        {
            int split = argument.LastIndexOf(' ');
            if (split <= 0)
            {
                return "usage: call OBJECT METHOD";
            }
            string objectName = argument.Substring(0, split).Trim();
            string methodName = argument.Substring(split + 1);
            var objects = ActiveObjects().Where(g => g.name == objectName).ToList();
            // Without such an object, a loaded data asset of that name: the inspector showed a selected asset's buttons
            var targets = objects.Count > 0
                ? objects.SelectMany(g => g.GetComponents<Component>()).ToList<Object>()
                : Resources.Assets.Where(a => a.name == objectName).ToList<Object>();
            if (targets.Count == 0)
            {
                return $"no \"{objectName}\" on screen";
            }
            foreach (var component in targets)
            {
                var method = Messages.Find(component.GetType(), methodName);
                if (method == null)
                {
                    continue;
                }
                try
                {
                    return method.Invoke(component, null)?.ToString() ?? "";
                }
                catch (TargetInvocationException e)
                {
                    Debug.LogException(e.InnerException);
                    return $"{methodName} failed: {e.InnerException?.Message}";
                }
            }
            return $"\"{objectName}\" has no method {methodName}()";
        }

        private static bool HasHandler(GameObject go) => ExecuteEvents.Handlers<IEventSystemHandler>(go).Count > 0;

        /// <summary>Every active object, walking each live root's hierarchy in order.</summary>
        private static IEnumerable<GameObject> ActiveObjects() =>
            GameObject.All.Where(g => g.transform.parent == null).ToList()
                .SelectMany(root => root.GetComponentsInChildren<Transform>()).Select(t => t.gameObject);
    }
}
