// The host: does Unity's part. It builds the scene (Scene.cs), runs the player loop about 30
// frames a second, and between frames runs the typed commands: show, click ID, drag ID DX DY, quit.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// One pass per frame: a frame, then every line typed since, then a 33 ms pause. The reader
    /// thread only queues lines, so commands never run off this thread.
    /// </summary>
    public static void Main(string[] args)
    {
        // A path must follow --data. It becomes Application.dataPath, and streamingAssetsPath
        // moves with it.
        int data = Array.IndexOf(args, "--data");
        if (data >= 0) Application.dataPath = Path.GetFullPath(args[data + 1]);
        Scene.Build();
        ConcurrentQueue<string> typed = new ConcurrentQueue<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null) typed.Enqueue(line);
            // End of input counts as quit, so a piped file of commands ends the host after its
            // last line.
            typed.Enqueue("quit");
        }) { IsBackground = true }.Start();
        while (true)
        {
            Engine.Frame();
            while (typed.TryDequeue(out string line))
            {
                // Quit sends the quit messages, clears the scene and returns without running any
                // lines still queued behind it.
                if (line.Trim() == "quit")
                {
                    Engine.Quit();
                    return;
                }
                Console.Write(Command(line));
            }
            Thread.Sleep(33);
        }
    }

    /// <summary>
    /// Runs inside Engine.OnMainThread, so a missing argument, a bad number or an unknown ID is
    /// logged as an exception rather than ending the host; text gathered before the failure is
    /// still returned.
    /// </summary>
    public static string Command(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        StringBuilder output = new StringBuilder();
        Engine.OnMainThread(() =>
        {
            switch (words.FirstOrDefault())
            {
                case null: break;
                case "show":
                    foreach (GameObject root in Engine.Roots) Show(root, 0, output);
                    break;
                case "click":
                    // The object is selected first; only if it has a Button do its listeners run,
                    // in the order they were added.
                    EventSystem.current.SetSelectedGameObject(Find(int.Parse(words[1])));
                    EventSystem.current.currentSelectedGameObject.GetComponent<Button>()?.onClick.Invoke();
                    break;
                case "drag":
                    Drag(Find(int.Parse(words[1])), new Vector2(float.Parse(words[2]), float.Parse(words[3])));
                    break;
                default:
                    output.AppendLine("commands: show, click ID, drag ID DX DY, quit");
                    break;
            }
        });
        return output.ToString();
    }

    /// <summary>
    /// Pre-order walk that stops at any object whose own activeSelf is false, so a hidden page or
    /// the Prefabs root hides its whole subtree.
    /// </summary>
    static IEnumerable<GameObject> Visible(GameObject obj)
    {
        if (!obj.activeSelf) return Enumerable.Empty<GameObject>();
        return new[] { obj }.Concat(Enumerable.Range(0, obj.transform.childCount).SelectMany(i => Visible(obj.transform.GetChild(i).gameObject)));
    }

    static GameObject Find(int id)
    {
        // Covers the same objects that show prints, so an ID from show works while its object
        // stays visible; any other ID throws ArgumentException.
        return Engine.Roots.SelectMany(Visible).FirstOrDefault(obj => obj.GetInstanceID() == id) ?? throw new ArgumentException("no visible object " + id);
    }

    static void Show(GameObject obj, int depth, StringBuilder output)
    {
        if (!obj.activeSelf) return;
        RectTransform rect = (RectTransform)obj.transform;
        output.Append(' ', depth * 2).Append(obj.GetInstanceID()).Append(' ').Append(obj.name);
        if (obj.GetComponent<Text>() is Text text) output.Append(" \"" + text.text + "\"");
        // A sprite with an empty name prints its texture size instead, e.g. image 640x360.
        if (obj.GetComponent<Image>()?.sprite is Sprite sprite) output.Append(" image " + (sprite.name != "" ? sprite.name : sprite.texture.width + "x" + sprite.texture.height));
        if (obj.GetComponent<Button>() != null) output.Append(" [button]");
        if (obj.GetComponent<Slider>() is Slider slider) output.Append(" slider " + slider.value.ToString("0.00"));
        if (obj.GetComponent<DisplayUGUI>()?._mediaPlayer is MediaPlayer player) output.Append(" video " + player.m_VideoPath);
        if (rect.anchoredPosition.x != 0 || rect.anchoredPosition.y != 0) output.Append(" at " + rect.anchoredPosition);
        if (rect.sizeDelta.x != 0 || rect.sizeDelta.y != 0) output.Append(" size " + rect.sizeDelta);
        output.AppendLine();
        for (int i = 0; i < obj.transform.childCount; i++) Show(obj.transform.GetChild(i).gameObject, depth + 1, output);
    }

    // A drag goes to the first object, from the one touched up through its parents, that has a drag handler.
    static void Drag(GameObject touched, Vector2 delta)
    {
        // If no object from the touched one up to its root has an IDragHandler, the walk reaches a
        // null parent and throws, which Command's guard logs.
        GameObject target = touched;
        while (target.GetComponent<IDragHandler>() == null) target = target.transform.parent.gameObject;
        PointerEventData eventData = new PointerEventData(EventSystem.current) { delta = delta };
        // One event, carrying the whole delta, goes to begin, drag and end in that order. The snap
        // scripts set dragging on begin and clear it on end, so snapping resumes from the next
        // frame.
        foreach (IBeginDragHandler handler in target.GetComponents<IBeginDragHandler>()) handler.OnBeginDrag(eventData);
        foreach (IDragHandler handler in target.GetComponents<IDragHandler>()) handler.OnDrag(eventData);
        foreach (IEndDragHandler handler in target.GetComponents<IEndDragHandler>()) handler.OnEndDrag(eventData);
    }
}
