using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

// Small helpers for building the scene in code
public static class SceneKit
{
    // A GameObject under parent at a local position, with a fresh local pose
    public static GameObject Make(string name, Transform parent = null, Vector3 localPosition = default(Vector3), bool active = true)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent;
        }
        go.transform.localPosition = localPosition;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        go.SetActive(active);
        return go;
    }

    public static T Add<T>(string name, Transform parent = null, Vector3 localPosition = default(Vector3)) where T : Component
    {
        return Make(name, parent, localPosition).AddComponent<T>();
    }

    // A button with an image, named after its handler unless a name is given
    public static Button Button(Transform parent, UnityAction handler, string name = null)
    {
        GameObject go = Make(name ?? handler.Method.Name, parent);
        go.AddComponent<Image>();
        Button button = go.AddComponent<Button>();
        button.onClick.AddListener(handler);
        return button;
    }

    public static Text Text(Transform parent, string name, string text = "")
    {
        Text t = Add<Text>(name, parent);
        t.text = text;
        return t;
    }

    public static GameObject Panel(Transform parent, string name, bool active = true)
    {
        GameObject go = Make(name, parent, default(Vector3), active);
        go.AddComponent<Image>();
        return go;
    }

    // Sets a serialized field (public or private) as the scene file would
    public static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
    }
}
