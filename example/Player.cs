/*
 * Turns typed script lines into simulated frames. Run parses a line, resolves any target by its
 * hierarchy path and feeds synthetic touches to Frame. Frame numbers the fingers, derives their
 * deltas and phases, publishes them on Input.touches for exactly one Engine.Frame, then clears
 * touches and released keys. The fingers map carries each finger's last position from one frame to
 * the next, which is the only state kept between lines. ScreenPoint turns an object into the pixel
 * where tap and hold press it, and Dump prints the active hierarchy after the line's frame has
 * run.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using cakeslice;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays frames for typed lines: touch X Y PHASE [X2 Y2 PHASE2], tap PATH, hold PATH SECONDS, key escape,
/// type PATH TEXT, choose PATH N, wait SECONDS, dump [PATH], shot FILE. One frame a line, more for wait,
/// tap and hold; dump and shot come after the line's frame.
/// </summary>
public class Player
{
    readonly Action<string> print;
    /// <summary>
    /// Last position sent for each finger index. It outlives a frame so a later frame can measure
    /// movement against it.
    /// </summary>
    readonly Dictionary<int, Vector2> fingers = new Dictionary<int, Vector2>();

    public Player(Action<string> print) { this.print = print; }

    public void Frame(params Touch[] touches)
    {
        for (int i = 0; i < touches.Length; i++)
        {
            // The id is the index in this frame's array, so the first touch on a line is always
            // finger 0 and the second finger 1.
            touches[i].fingerId = i;
            // A Began touch, or a finger with no recorded position, measures from itself, so its
            // delta is zero. Otherwise it measures from the previous frame: with (100, 200) before
            // and Moved at (110, 200) now, the delta is (10, 0) and the phase stays Moved. The
            // same position again turns it Stationary.
            Vector2 last = fingers.TryGetValue(i, out Vector2 p) && touches[i].phase != TouchPhase.Began ? p : touches[i].position;
            touches[i].deltaPosition = touches[i].position - last;
            fingers[i] = touches[i].position;
            // A finger that is down and has not moved since the last frame is Stationary.
            if (touches[i].phase == TouchPhase.Moved || touches[i].phase == TouchPhase.Stationary)
                touches[i].phase = touches[i].deltaPosition.magnitude > 0 ? TouchPhase.Moved : TouchPhase.Stationary;
        }
        // Scripts see the touches only during this one engine frame.
        Input.touches = touches;
        Engine.Frame();
        // Cleared afterwards, so a following Frame() with no arguments runs a frame with no
        // touches. The Escape added by "key" likewise counts for one frame only.
        Input.touches = new Touch[0];
        Input.keysUp.Clear();
    }

    /// <summary>
    /// Invariant culture keeps "0.5" parsing the same whatever culture the host has set for the
    /// thread.
    /// </summary>
    static float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);

    static Touch Finger(float x, float y, TouchPhase phase) => new Touch { position = new Vector2(x, y), phase = phase };

    /// <summary>
    /// Case-insensitive, so "began" and "Began" both work.
    /// </summary>
    static TouchPhase Phase(string s) => Enum.Parse<TouchPhase>(s, true);

    public void Run(string line)
    {
        string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0 || w[0].StartsWith("#")) return;
        // Everything after the command word with its inner spaces kept, because paths and typed
        // text may contain spaces; null when the line is the bare command.
        string rest = w.Length > 1 ? line.Trim().Substring(w[0].Length).Trim() : null;
        switch (w[0])
        {
            case "touch":
                var touches = new List<Touch> { Finger(Number(w[1]), Number(w[2]), Phase(w[3])) };
                // The second finger is read only when all seven words are present.
                if (w.Length > 6) touches.Add(Finger(Number(w[4]), Number(w[5]), Phase(w[6])));
                Frame(touches.ToArray());
                break;
            case "tap":
            case "hold":
                // For hold, the last word is the seconds, so the path is the rest without it.
                // "hold Designer 0.5" targets "Designer".
                GameObject target = Find(w[0] == "hold" ? rest.Substring(0, rest.Length - w[w.Length - 1].Length).Trim() : rest);
                // A missing target has already printed "not found" and runs no frame at all.
                if (target == null) return;
                Vector2 at = ScreenPoint(target);
                Frame(Finger(at.x, at.y, TouchPhase.Began));
                // A tap gets no Stationary frames, so it is exactly Began then Ended. At a frame
                // time of 0.05, "hold X 1" adds 20 Stationary frames, 22 frames in all.
                int frames = w[0] == "hold" ? (int)Math.Round(Number(w[w.Length - 1]) / Engine.frameTime) : 0;
                for (int i = 0; i < frames; i++) Frame(Finger(at.x, at.y, TouchPhase.Stationary));
                Frame(Finger(at.x, at.y, TouchPhase.Ended));
                break;
            case "key":
                // Whatever word follows "key", only Escape is ever released.
                Input.keysUp.Add(KeyCode.Escape);
                Frame();
                break;
            case "type":
                InputField field = Find(w[1])?.GetComponent<InputField>();
                if (field == null) return;
                // The path here is the single word w[1]. The text is what follows it, and
                // onEndEdit is invoked by hand with it before the frame runs.
                field.text = rest.Substring(w[1].Length).Trim();
                field.onEndEdit.Invoke(field.text);
                Frame();
                break;
            case "choose":
                Dropdown dropdown = Find(w[1])?.GetComponent<Dropdown>();
                if (dropdown == null) return;
                // Truncated to an int, so "2.7" selects option 2.
                dropdown.value = (int)Number(w[2]);
                Frame();
                break;
            case "wait":
                // A wait that rounds to zero or below runs no frame.
                for (int i = (int)Math.Round(Number(w[1]) / Engine.frameTime); i > 0; i--) Frame();
                break;
            case "dump":
                Frame();
                // Without a path every root is printed, each under its own name.
                if (rest == null) foreach (GameObject root in Engine.Roots()) Dump(root, root.name);
                else if (Find(rest) is GameObject go) Dump(go, rest);
                break;
            case "shot":
                Frame();
                // Taken after the frame, so the picture shows the state that this line produced. A
                // relative FILE resolves against the current directory.
                ScreenCapture.CaptureScreenshot(Path.GetFullPath(rest));
                print("shot: " + Path.GetFullPath(rest));
                break;
            default:
                print("unknown input: " + line);
                break;
        }
    }

    GameObject Find(string path)
    {
        GameObject go = GameObject.Find(path);
        if (go == null) print("not found: " + path);
        return go;
    }

    /// <summary>A UI element's centre, or where the camera sees an object's collider (or pivot).</summary>
    public static Vector2 ScreenPoint(GameObject go)
    {
        // UI positions here are already screen pixels, with the canvas at the bottom left, so no
        // camera projection is needed.
        if (go.transform is RectTransform) return go.transform.position;
        // A MeshCollider is preferred over a BoxCollider when an object has both.
        Collider collider = go.GetComponent<MeshCollider>() ?? (Collider)go.GetComponent<BoxCollider>();
        // A collider with zero-size bounds falls back to the pivot, like an object with no
        // collider.
        Vector3 world = collider != null && collider.bounds.size.magnitude > 0 ? collider.bounds.center : go.transform.position;
        return Camera.main.WorldToScreenPoint(world);
    }

    /// <summary>One line an active object: path, position, rotation and scale (a UI element's screen rect), then
    /// mesh, material, outline, colliders, text, image and control state where it has them.</summary>
    void Dump(GameObject go, string path)
    {
        // An inactive object is skipped together with its whole subtree, since the recursion
        // starts below this check.
        if (!go.activeSelf) return;
        Transform t = go.transform;
        var line = new List<string> { path, "pos " + t.position };
        if (t is RectTransform rect)
            line.Add($"rect ({t.position.x - rect.sizeDelta.x / 2:0.#}, {t.position.y - rect.sizeDelta.y / 2:0.#}, {rect.sizeDelta.x:0.#}, {rect.sizeDelta.y:0.#})");
        else line.Add("rot " + t.eulerAngles + " scale " + t.localScale);
        // Each component yields at most the first case it matches, in component order.
        foreach (Component c in go.GetComponents())
            switch (c)
            {
                case MeshFilter f:
                    line.Add($"mesh {f.sharedMesh?.name} ({f.sharedMesh?.triangles.Length / 3} triangles)");
                    break;
                case Renderer r:
                    Material m = r.sharedMaterial;
                    Texture texture = m?.mainTexture;
                    // Unnamed textures, such as a loaded picture, show as width x height; no
                    // texture at all shows as "none".
                    string picture = texture == null ? "none" : texture.name != "" ? texture.name : $"{texture.width}x{texture.height}";
                    line.Add($"material {m?.color} texture {picture} {m?.mainTextureScale} shader {m?.shader?.name}");
                    // Marked when the OutlineEffect on any camera lists this renderer.
                    if (Camera.allCameras.Any(cam => cam.GetComponent<OutlineEffect>()?.outlined.Contains(r) == true)) line.Add("outlined");
                    break;
                case Camera camera:
                    line.Add(camera.orthographic ? $"orthographic size {camera.orthographicSize:0.##}" : $"fov {camera.fieldOfView:0.##}");
                    break;
                case Collider col:
                    line.Add(col.GetType().Name + (col.enabled ? " on" : " off"));
                    break;
                case Text text:
                    line.Add(text.enabled ? $"text \"{text.text}\"" : "text off");
                    break;
                case Image image:
                    line.Add($"image {(image.enabled ? "on" : "off")} {image.color}" + (image.sprite != null ? " sprite " + image.sprite.name : ""));
                    break;
                case Toggle toggle:
                    line.Add("isOn " + toggle.isOn);
                    break;
                case Dropdown dropdown:
                    line.Add($"value {dropdown.value} of [{string.Join(", ", dropdown.options.Select(o => o.text))}]");
                    break;
                case InputField input:
                    line.Add($"input \"{input.text}\"");
                    break;
            }
        // Every Selectable except a Toggle reports interactable; Toggles report only isOn.
        if (go.GetComponent<Selectable>() is Selectable s && !(s is Toggle)) line.Add("interactable " + s.interactable);
        print(string.Join(" | ", line));
        // Child paths are joined with '/', the same form that Find is given.
        foreach (Transform child in t) Dump(child.gameObject, path + "/" + child.name);
    }
}
