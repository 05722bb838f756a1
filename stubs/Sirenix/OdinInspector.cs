// Stand-in for Sirenix.OdinInspector: the inspector attributes the game uses (plain attributes that only keep their
// arguments) and the Serialized* base classes.
using System;
using UnityEngine;

namespace Sirenix.OdinInspector
{
    public enum ButtonSizes
    {
        Medium,
        Large,
        Gigantic
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ButtonAttribute : Attribute
    {
        public ButtonAttribute()
        {
        }

        public ButtonAttribute(ButtonSizes size)
        {
            ButtonSize = size;
        }

        public ButtonAttribute(string name, ButtonSizes size = ButtonSizes.Medium)
        {
            Name = name;
            ButtonSize = size;
        }

        public string Name { get; }
        public ButtonSizes ButtonSize { get; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class BoxGroupAttribute : Attribute
    {
        public BoxGroupAttribute(string group, bool showLabel = true, bool centerLabel = false)
        {
            GroupName = group;
            ShowLabel = showLabel;
            CenterLabel = centerLabel;
        }

        public string GroupName { get; }
        public bool ShowLabel { get; }
        public bool CenterLabel { get; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class FoldoutGroupAttribute : Attribute
    {
        public FoldoutGroupAttribute(string group)
        {
            GroupName = group;
        }

        public string GroupName { get; }
    }

    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class HorizontalGroupAttribute : Attribute
    {
        public HorizontalGroupAttribute(string group, float width = 0)
        {
            GroupName = group;
            Width = width;
        }

        public string GroupName { get; }
        public float Width { get; set; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class ShowIfAttribute : Attribute
    {
        public ShowIfAttribute(string condition)
        {
            Condition = condition;
        }

        public string Condition { get; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class OnValueChangedAttribute : Attribute
    {
        public OnValueChangedAttribute(string action)
        {
            Action = action;
        }

        public string Action { get; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class LabelWidthAttribute : Attribute
    {
        public LabelWidthAttribute(float width)
        {
            Width = width;
        }

        public float Width { get; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class TitleAttribute : Attribute
    {
        public TitleAttribute(string title)
        {
            Title = title;
        }

        public string Title { get; }
    }

    [AttributeUsage(AttributeTargets.All)]
    public class HideLabelAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class RequiredAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class TableListAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.All)]
    public class DisplayAsStringAttribute : Attribute
    {
    }

    /// <summary>A MonoBehaviour whose fields Odin serializes; here the engine's own serialization is enough.</summary>
    public class SerializedMonoBehaviour : MonoBehaviour
    {
    }

    /// <summary>A ScriptableObject whose fields Odin serializes; here the engine's own serialization is enough.</summary>
    public class SerializedScriptableObject : ScriptableObject
    {
    }
}
