// The pieces the scene builders make objects of, as the scene files held them: nodes, labels, buttons, and serialized
// fields set by name (the engine's blank placeholder for a field is either named and placed, or replaced).
using System.Collections.Generic;
using System.Reflection;
using Buildings.BuildingButton;
using Menus;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Start
{
    internal static class MenuParts
    {
        public static GameObject Node(string name, Transform parent, bool active = true)
        {
            var node = new GameObject(name);
            node.transform.SetParent(parent, false);
            node.SetActive(active);
            return node;
        }

        public static T Add<T>(string name, Transform parent, bool active = true) where T : Component
        {
            return Node(name, parent, active).AddComponent<T>();
        }

        public static Text Label(string name, Transform parent, string text)
        {
            var label = Add<Text>(name, parent);
            label.text = text;
            return label;
        }

        /// <summary>A menu button with its effects, a label when it has one, and the handler its onClick called.</summary>
        public static Button Button(string name, Transform parent, string text, UnityAction onClick = null)
        {
            var button = Add<ButtonEffects>(name, parent).GetComponent<Button>();
            if (text != null)
            {
                Label("Label", button.transform, text);
            }
            if (onClick != null)
            {
                button.onClick.AddListener(onClick);
            }
            return button;
        }

        public static T Get<T>(object target, string field)
        {
            return (T)Field(target, field).GetValue(target);
        }

        /// <summary>Sets a serialized field; the blank placeholder the engine made for it goes.</summary>
        public static void Set(object target, string field, object value)
        {
            var old = Field(target, field).GetValue(target) as Object;
            var placeholder = old as GameObject ?? (old as Component)?.gameObject;
            if (target is Component owner && placeholder && placeholder != value as Object && placeholder.name == field &&
                placeholder.transform.parent == owner.transform)
            {
                Object.DestroyImmediate(placeholder);
            }
            Field(target, field).SetValue(target, value);
        }

        /// <summary>Names and places the placeholder the engine made for a field, and returns its object.</summary>
        public static GameObject Place(Component owner, string field, string name, Transform parent, bool active = true)
        {
            var value = Field(owner, field).GetValue(owner);
            var placed = value as GameObject ?? ((Component)value).gameObject;
            placed.name = name;
            placed.transform.SetParent(parent, false);
            placed.SetActive(active);
            return placed;
        }

        /// <summary>A menu of the main menu's kind with a header and its title. The main menu's content is a child of
        /// it; any other menu is its own content, hidden until shown, so its Start finds its buttons active.</summary>
        public static T Menu<T>(string name, Transform parent, string title) where T : GameMenu
        {
            bool main = typeof(T) == typeof(MainMenu);
            var menu = Add<T>(name, parent, main);
            var header = Place(menu, "_header", "Header", menu.transform);
            header.transform.SetSiblingIndex(0);
            var content = main ? Place(menu, "_content", "Content", menu.transform) : menu.gameObject;
            Set(menu, "_content", content);
            Set(menu, "_header", header);
            Set(menu, "_headerRect", header.transform);
            Set(menu, "_contentRect", content.transform);
            if (title != null)
            {
                Label("Title", header.transform, title);
            }
            return menu;
        }

        public static Transform Content(GameMenu menu)
        {
            return Get<GameObject>(menu, "_content").transform;
        }

        public static void SetButtons(GameMenu menu, params Button[] buttons)
        {
            var effects = new List<ButtonEffects>();
            foreach (var button in buttons)
            {
                effects.Add(button.GetComponent<ButtonEffects>());
            }
            Set(menu, "_menuButtons", buttons);
            Set(menu, "_buttonEffects", effects.ToArray());
            Set(menu, "_firstSelectedItem", buttons[0].gameObject);
        }

        public static void Options(Dropdown dropdown, params string[] options)
        {
            dropdown.AddOptions(new List<string>(options));
        }

        public static FieldInfo Field(object target, string name)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var field = type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
                if (field != null)
                {
                    return field;
                }
            }
            throw new System.MissingFieldException(target.GetType().Name, name);
        }
    }
}
