// The screen and the finger: lists what is on the screen and clicks, drags and types by object name.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Finger
{
    static string path(Transform t) { return t.parent == null ? t.gameObject.name : path(t.parent) + "/" + t.gameObject.name; }

    static IEnumerable<GameObject> active()
    {
        var list = new List<GameObject>();
        foreach (var root in Player.rootObjects()) walk(root.transform, list);
        return list;
    }
    static void walk(Transform t, List<GameObject> list)
    {
        if (!t.gameObject.activeInHierarchy) return;
        list.Add(t.gameObject);
        foreach (Transform c in t) walk(c, list);
    }

    /// <summary>The active objects that show a text, take a click or take typing, one line each, in screen order.</summary>
    public static string show()
    {
        var sb = new StringBuilder();
        foreach (var go in active())
        {
            var text = go.GetComponents<Text>().FirstOrDefault(t => t.enabled && t.text.Length > 0);
            var input = go.GetComponents<InputField>().FirstOrDefault();
            bool click = go.GetComponents<MonoBehaviour>().Any(c => c is IPointerClickHandler && !(c is InputField));
            if (text == null && input == null && !click) continue;
            sb.Append(path(go.transform));
            if (click) sb.Append(" [click]");
            if (input != null) sb.Append(" [type] \"").Append(input.text).Append('"');
            if (text != null) sb.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
            sb.Append('\n');
        }
        return sb.ToString();
    }

    /// <summary>Finds an active object by name, by path (a/b/c, the end of a path is enough), or NAME#i for the i-th of that name.</summary>
    public static GameObject find(string name)
    {
        int index = 0;
        int hash = name.LastIndexOf('#');
        if (hash > 0 && int.TryParse(name.Substring(hash + 1), out index)) name = name.Substring(0, hash);
        var found = active().Where(g => g.name == name || path(g.transform).EndsWith("/" + name) || path(g.transform) == name).ToList();
        return index < found.Count ? found[index] : null;
    }

    static GameObject must(string name)
    {
        var go = find(name);
        if (go == null) throw new ArgumentException("no active object '" + name + "' on the screen");
        return go;
    }

    public static void click(string name)
    {
        var go = must(name);
        var data = new PointerEventData(EventSystem.current) { position = go.transform.position };
        ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerUpHandler);
        ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.pointerClickHandler);
    }

    /// <summary>A finger moved over an object by (dx, dy): begin drag, drag, end drag; the finger is on the screen
    /// (Input's touch) for a frame each as it goes down, moves and lifts.</summary>
    public static void drag(string name, float dx, float dy)
    {
        var go = must(name);
        var data = new PointerEventData(EventSystem.current) { position = go.transform.position, delta = new Vector2(dx, dy), dragging = true };
        touch(TouchPhase.Began, data.position);
        ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.initializePotentialDrag);
        ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.beginDragHandler);
        data.position += data.delta;
        touch(TouchPhase.Moved, data.position);
        ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.dragHandler);
        ExecuteEvents.ExecuteHierarchy(go, data, ExecuteEvents.endDragHandler);
        touch(TouchPhase.Ended, data.position);
        Input.touches.Clear();
    }

    static void touch(TouchPhase phase, Vector2 position)
    {
        Input.touches.Clear();
        Input.touches.Add(new Touch { phase = phase, position = position });
        Player.frame();
    }

    public static void type(string name, string text)
    {
        var go = must(name);
        var input = go.GetComponent<InputField>();
        if (input != null) { input.type(text); return; }
        var dropdown = go.GetComponent<Dropdown>();
        if (dropdown != null)
        {
            int i = dropdown.options.FindIndex(o => o.text == text);
            dropdown.value = i >= 0 ? i : int.Parse(text);
            return;
        }
        throw new ArgumentException("'" + name + "' takes no typing");
    }
}
