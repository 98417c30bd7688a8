// The start plays Unity's part: runs the scene's frames, takes keyboard, mouse and UI events as text commands and prints what the screen shows.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Turns text commands into scene input and reads the scene's state back. Run parses one line and
/// then does one of these: updates keys, mouse, wheel, pad fields or UI values, sends a message, or
/// steps frames. Print writes what the HUD, loader list, planes and camera show to output.
/// </summary>
public class Host
{
    private readonly TextWriter output;
    /// <summary>
    /// The constructor hands this state to GamePad.SetState. SetPad and ClearClicks later write
    /// into this same instance through reflection rather than calling SetState again.
    /// </summary>
    private readonly GamepadInput.GamepadState pad = new GamepadInput.GamepadState();

    /// <summary>Clears the engine and builds the main scene, or with playback the playback scene.</summary>
    public Host(TextWriter output, bool playback = false)
    {
        this.output = output;
        // Reset comes first, so objects, levels, saved preferences and input left by an earlier
        // Host are gone before the new scene is built.
        Engine.Reset();
        GamepadInput.GamePad.SetState(GamepadInput.GamePad.Index.One, pad);
        if (playback)
        {
            Scenes.BuildPlayback();
        }
        else
        {
            Scenes.BuildMain();
        }
    }

    /// <summary>The first live object of that name, active or not.</summary>
    public static GameObject Find(string name)
    {
        // Returns null when no object has that name; with several of the same name, the earliest
        // in Engine's list wins. Destroyed objects are absent, since FlushDestroys removes them
        // from that list.
        return Engine.Objects.FirstOrDefault(go => go.name == name);
    }

    public void Run(string line)
    {
        // A null separator array splits on any whitespace and RemoveEmptyEntries drops the gaps,
        // so "  frames  3   Space " gives ["frames", "3", "Space"]; a blank line returns at once.
        string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return;
        }
        // Looked up only for set and send with at least three words; for every other command
        // target stays null.
        GameObject target = words.Length > 2 && (words[0] == "set" || words[0] == "send") ? Find(words[1]) : null;
        int frames;
        float x, y;
        // "frames N key..." parses every key name before anything happens, so one bad name is
        // reported and no frame runs. An N of zero or less still passes the keys to Input.Hold but
        // steps nothing.
        if (words[0] == "frames" && words.Length > 1 && int.TryParse(words[1], out frames))
        {
            KeyCode[] keys = new KeyCode[words.Length - 2];
            for (int i = 0; i < keys.Length; i++)
            {
                if (!Enum.TryParse(words[i + 2], out keys[i]))
                {
                    output.WriteLine("unknown key: " + words[i + 2]);
                    return;
                }
            }
            Input.Hold(keys);
            for (int i = 0; i < frames; i++)
            {
                Engine.Frame();
                // Cleared after each frame, so a Clicked flag set with "pad" is seen on the first
                // of the N frames only.
                ClearClicks();
            }
        }
        else if (words[0] == "mouse" && words.Length == 3 && Number(words[1], out x) && Number(words[2], out y))
        {
            Input.mousePosition = new Vector3(x, y, 0f);
        }
        else if (words[0] == "wheel" && words.Length == 2 && Number(words[1], out x))
        {
            Input.scrollWheel = x;
        }
        else if ((words[0] == "set" || words[0] == "send") && words.Length > 2 && target == null)
        {
            output.WriteLine("unknown object: " + words[1]);
        }
        else if (words[0] == "set" && words.Length == 3)
        {
            Set(target, words[2]);
        }
        else if (words[0] == "send" && words.Length <= 4)
        {
            object argument = null;
            bool flag;
            // The fourth word is typed by trying bool, then float, then keeping the text: "False"
            // sends a bool, "2.5" sends 2.5f and "abc" sends the string. With three words the
            // argument is null.
            if (words.Length == 4)
            {
                argument = bool.TryParse(words[3], out flag) ? flag : Number(words[3], out x) ? (object)x : words[3];
            }
            target.SendMessage(words[2], argument);
            // Anything the handler queued for destruction is destroyed now, as Frame would do at
            // its end, so the next command no longer finds those objects.
            Engine.FlushDestroys();
        }
        else if (words[0] == "pad" && words.Length > 2)
        {
            SetPad(words);
        }
        else if (words[0] == "print" && words.Length == 1)
        {
            Print();
        }
        else
        {
            // Also the reply for known commands with the wrong word count or unparsable values,
            // such as "wheel" with no number or "print extra".
            output.WriteLine("unknown command: " + line.Trim());
        }
    }

    private static bool Number(string word, out float value)
    {
        // Invariant culture makes "." the decimal mark whatever the machine's locale.
        // NumberStyles.Float allows a sign, an exponent and surrounding spaces, e.g. "-1.5e2"
        // gives -150.
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
    }

    private void Set(GameObject target, string value)
    {
        float number;
        UISlider slider = target.GetComponent<UISlider>();
        UIPopupList popup = target.GetComponent<UIPopupList>();
        // A numeric value goes to a slider first. A non-numeric value, or any value on an object
        // without a slider, goes to a popup list if there is one; otherwise the error line is
        // printed.
        if (slider != null && Number(value, out number))
        {
            slider.value = number;
        }
        else if (popup != null)
        {
            popup.value = value;
        }
        else
        {
            output.WriteLine("no slider or popup list takes " + value + " on " + target.name);
        }
    }

    /// <summary>One field of pad One's state: a number, true or false, or two numbers for a stick.</summary>
    private void SetPad(string[] words)
    {
        // GetField(name) matches public fields only and is case-sensitive, so the command must
        // spell the field exactly as declared.
        FieldInfo field = typeof(GamepadInput.GamepadState).GetField(words[1]);
        float x, y;
        bool flag;
        if (field == null)
        {
            output.WriteLine("unknown pad field: " + words[1]);
        }
        else if (field.FieldType == typeof(float) && words.Length == 3 && Number(words[2], out x))
        {
            field.SetValue(pad, x);
        }
        else if (field.FieldType == typeof(bool) && words.Length == 3 && bool.TryParse(words[2], out flag))
        {
            field.SetValue(pad, flag);
        }
        else if (field.FieldType == typeof(Vector2) && words.Length == 4 && Number(words[2], out x) && Number(words[3], out y))
        {
            field.SetValue(pad, new Vector2(x, y));
        }
        else
        {
            output.WriteLine("bad value for pad " + words[1] + ": " + string.Join(" ", words.Skip(2)));
        }
    }

    /// <summary>The plug-in reports a click on the frame the button is pressed only.</summary>
    private void ClearClicks()
    {
        // The field list is read by reflection on every call. Only names ending in Clicked are
        // touched, so held-button and stick fields keep their values across frames.
        foreach (FieldInfo field in typeof(GamepadInput.GamepadState).GetFields().Where(f => f.Name.EndsWith("Clicked")))
        {
            field.SetValue(pad, false);
        }
    }

    private void Print()
    {
        // The playback scene builds only this object, so only its line's points are written before
        // returning.
        var playback = Object.FindObjectOfType(typeof(FlightLogPlayback)) as FlightLogPlayback;
        if (playback != null)
        {
            output.WriteLine("playback line: " + string.Join(" ", playback.playbackLineRenderer.Points));
            return;
        }
        var ui = (FlightUI)Object.FindObjectOfType(typeof(FlightUI));
        // The throttle prints as red only when the sprite's red is exactly 1 and its green exactly
        // 0, as with Color.red; any other colour prints "white".
        output.WriteLine("HUD: speed {0} | altitude {1} | above ground {2} | throttle {3:F2} {4}", ui.speedLabel.text, ui.altSeaLabel.text,
            ui.altGroundLabel.text, ui.throttleSlider.value, ui.throttleSprite.color.r == 1f && ui.throttleSprite.color.g == 0f ? "red" : "white");

        PlaneLoader loader = PlaneLoader.Instance;
        // The loader list is printed only while its panel is active in the hierarchy. Options are
        // numbered from 1, so index 0 shows as [1].
        if (loader != null && loader.rootPanel.gameObject.activeInHierarchy)
        {
            ScrollList list = loader.list;
            foreach (ScrollListOption option in list.options)
            {
                output.WriteLine("  [{0}] {1}{2}{3}", option.index + 1, option.label.text,
                    Marks(list.selectionSprite, option, " <selected>"), Marks(list.highlightSprite, option, " <highlighted>"));
            }
            output.WriteLine("  spawn point: {0} | wind: {1}", loader.spawnpointList.value, loader.windLabel.text);
        }

        AirTrafficController atc = AirTrafficController.Instance;
        // Live planes come first, then debris from dumbControllers, skipping entries that compare
        // equal to null. Each line notes whether the plane is the current controller, carried by
        // another or debris.
        foreach (PlaneController plane in atc.controllers.Concat(atc.dumbControllers).Where(p => p != null))
        {
            Transform t = plane.transform;
            output.WriteLine("plane {0}{1}{2}{3} at {4} moving {5} turned {6}, {7} parts", plane.name,
                plane == atc.currentController ? " (selected)" : string.Empty, plane.attachedTo != null ? " (carried)" : string.Empty,
                atc.dumbControllers.Contains(plane) ? " (debris)" : string.Empty, t.position, plane.velocity, t.eulerAngles, plane.components.Count);
            if (plane.landingGear.Count > 0)
            {
                // Brake torques are de-duplicated, so four wheels all at 0 print "brakes 0" once.
                output.WriteLine("  brakes {0}", string.Join(" ", plane.landingGear.Where(g => g != null).Select(g => g.wheel.brakeTorque).Distinct()));
            }
        }

        Camera camera = Camera.main;
        output.WriteLine("camera: {0} at {1} turned {2}", camera.name, camera.transform.position, camera.transform.eulerAngles);
        output.WriteLine("debug lines: {0}", Object.FindObjectsOfType(typeof(LineRenderer)).Length);
        output.WriteLine("wind: {0}", Environment.Instance.windVelocity);
        // These lines rely on the main scene's Beam and DynaCube objects and an active Trail. The
        // Trail Prefab sits under the inactive Prefabs root, so First passes over it.
        output.WriteLine("tower beam: {0:F1}", Find("Beam").transform.localPosition.y);
        output.WriteLine("dyna cube mass: {0}", Find("DynaCube").rigidbody.mass);
        output.WriteLine("trail: {0}", Engine.Objects.First(go => go.GetComponent<Trail>() != null && go.activeInHierarchy).transform.position);
    }

    private static string Marks(GameObject sprite, ScrollListOption option, string mark)
    {
        // A mark shows only when the sprite itself is active and its world position equals the
        // option's exactly.
        return sprite.activeSelf && sprite.transform.position == option.transform.position ? mark : string.Empty;
    }
}
