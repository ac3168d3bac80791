// Small builders for the scenes and prefabs made in code: what the engine's editor would place by hand.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Ui
{
    /// <summary>A plain object under parent (null: a root), at the given local position.</summary>
    public static GameObject Obj(string name, Transform parent, Vector3 localPosition = default(Vector3))
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        go.transform.localPosition = localPosition;
        return go;
    }

    /// <summary>A plain object carrying one component T, which is returned.</summary>
    public static T Add<T>(string name, Transform parent, Vector3 localPosition = default(Vector3)) where T : Component
    {
        return Obj(name, parent, localPosition).AddComponent<T>();
    }

    /// <summary>A UI object (with a RectTransform) under parent.</summary>
    public static GameObject UiObj(string name, Transform parent)
    {
        GameObject go = new GameObject(name, typeof(RectTransform));
        if (parent != null)
        {
            go.transform.SetParent(parent, false);
        }
        return go;
    }

    /// <summary>A UI Text showing text.</summary>
    public static Text Text(string name, Transform parent, string text)
    {
        Text label = UiObj(name, parent).AddComponent<Text>();
        label.text = text;
        return label;
    }

    /// <summary>A UI Image of the given colour (white when none).</summary>
    public static Image Image(string name, Transform parent, Color? color = null)
    {
        Image image = UiObj(name, parent).AddComponent<Image>();
        image.color = color ?? Color.white;
        return image;
    }

    /// <summary>A Button (Image + Button) with a child Text "Text" reading label; onClick is wired
    /// to the given script method as the inspector would (none when null).</summary>
    public static Button Button(string name, Transform parent, string label, UnityAction onClick)
    {
        Button button = Image(name, parent).gameObject.AddComponent<Button>();
        if (label != null)
        {
            Text("Text", button.transform, label);
        }
        if (onClick != null)
        {
            button.onClick.AddListener(onClick);
        }
        return button;
    }

    /// <summary>A UI panel with an Animator, active or not.</summary>
    public static Animator Panel(string name, Transform parent, bool active)
    {
        GameObject go = UiObj(name, parent);
        go.SetActive(active);
        return go.AddComponent<Animator>();
    }

    /// <summary>A Slider with the given value in [0, 1].</summary>
    public static Slider Slider(string name, Transform parent, float value)
    {
        Slider slider = UiObj(name, parent).AddComponent<Slider>();
        slider.value = value;
        return slider;
    }

    /// <summary>An InputField (Image + InputField).</summary>
    public static InputField Input(string name, Transform parent)
    {
        return Image(name, parent).gameObject.AddComponent<InputField>();
    }

    /// <summary>The inspector's part: sets the field named field (any visibility, found down the class
    /// chain) of target to value; an array value is converted to the field's element type.
    /// Returns target.</summary>
    public static T Set<T>(T target, string field, object value)
    {
        FieldInfo info = null;
        for (Type type = target.GetType(); info == null && type != null; type = type.BaseType)
        {
            info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic
                | BindingFlags.DeclaredOnly);
        }
        if (info == null)
        {
            throw new ArgumentException(target.GetType().Name + " has no field " + field);
        }
        if (value is Array array && info.FieldType.IsArray && !info.FieldType.IsInstanceOfType(value))
        {
            Array converted = Array.CreateInstance(info.FieldType.GetElementType(), array.Length);
            Array.Copy(array, converted, array.Length);
            value = converted;
        }
        info.SetValue(target, value);
        return target;
    }
}
