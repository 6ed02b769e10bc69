// The host: plays Unity's part for the game's scripts. It registers the scenes, loads "Menu",
// runs frames and reads one command a line from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Program keeps no state of its own: each active object gets a slash-separated path built from
/// Name, Show prints those paths, and Find turns one back into an object for click, trigger and
/// collide.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        // A flag that takes a value consumes the next argument through args[++i]; such a flag
        // given last with no value, and any unknown argument, is skipped without error.
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--data" && i + 1 < args.Length)
            {
                Application.persistentDataPath = System.IO.Path.GetFullPath(args[++i]);
            }
            else if (args[i] == "--address" && i + 1 < args.Length)
            {
                UnityEngine.Networking.NetworkTransport.address = args[++i];
            }
            else if (args[i] == "--development")
            {
                Debug.isDebugBuild = true;
            }
        }
        // The scenes must be registered before LoadScene can find "Menu"; the two frames
        // afterwards let the loaded scene start before the first command is read.
        SceneBuilders.Register();
        SceneManager.LoadScene("Menu");
        EngineLoop.RunFrames(2);

        string line;
        // Reading stops at end of input, or once EngineLoop.QuitRequested is set, which is checked
        // before each read.
        while (!EngineLoop.QuitRequested && (line = Console.ReadLine()) != null)
        {
            // Repeated spaces give no empty words, and a blank line is skipped.
            string[] words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            // A bad command, such as a missing argument, an unparsable number or a path with no
            // usable button, prints "error: " with the message, and the loop goes on to the next
            // line.
            try
            {
                Run(words);
            }
            catch (Exception e)
            {
                Console.WriteLine("error: " + e.Message);
            }
        }
        EngineLoop.Quit();
        Environment.Exit(0);
        return 0;
    }

    static void Run(string[] words)
    {
        switch (words[0])
        {
            // Commands that act on the scene run one frame afterwards, so the effects are
            // processed before the next command; show and wait add no frame.
            case "click":
                Click(words[1]);
                EngineLoop.RunFrames(1);
                break;
            case "wait":
                EngineLoop.RunSeconds(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "show":
                Show();
                break;
            case "trigger":
                Physics2D.DeliverTriggerEnter(Find(words[1]), Find(words[2]));
                EngineLoop.RunFrames(1);
                break;
            case "collide":
                Physics2D.DeliverCollisionEnter(Find(words[1]), Find(words[2]));
                EngineLoop.RunFrames(1);
                break;
            case "key":
                Key(words[1]);
                EngineLoop.RunFrames(1);
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine("unknown command: " + words[0]);
                break;
        }
    }

    public static void Click(string path)
    {
        // Find throws when no active object matches, so a missing object and one without an
        // interactable Button both end in an exception.
        Button button = Find(path).GetComponent<Button>();
        if (button == null || !button.IsInteractable())
        {
            throw new InvalidOperationException("no interactable button at " + path);
        }
        button.onClick.Invoke();
    }

    public static void Key(string name)
    {
        KeyCode key;
        // A name matching a KeyCode member is pressed as a key; any other name goes to
        // Input.PressButton unchanged.
        if (Enum.TryParse(name, out key))
        {
            Input.PressKey(key);
        }
        else
        {
            Input.PressButton(name);
        }
    }

    static GameObject Find(string path)
    {
        GameObject found = null;
        // The ?? stops the search after the first match, so if two roots hold the same path, the
        // one Roots lists first wins.
        foreach (GameObject root in Roots())
        {
            found = found ?? Find(root.transform, "", path);
        }
        if (found == null)
        {
            throw new InvalidOperationException("no active object at " + path);
        }
        return found;
    }

    static GameObject Find(Transform t, string parentPath, string path)
    {
        string own = parentPath + Name(t);
        // An inactive object hides its whole subtree, and the prefix test prunes branches that
        // cannot lead to the path.
        if (!t.gameObject.activeSelf || !path.StartsWith(own))
        {
            return null;
        }
        if (path == own)
        {
            return t.gameObject;
        }
        GameObject found = null;
        foreach (Transform child in t)
        {
            found = found ?? Find(child, own + "/", path);
        }
        return found;
    }

    static void Show()
    {
        foreach (GameObject root in Roots())
        {
            Show(root.transform, "");
        }
    }

    static void Show(Transform t, string parentPath)
    {
        // Inactive objects and everything under them are left out, as they are for Find.
        if (!t.gameObject.activeSelf)
        {
            return;
        }
        string path = parentPath + Name(t);
        string entry = path;
        Text text = t.GetComponent<Text>();
        if (text != null && !string.IsNullOrEmpty(text.text))
        {
            entry += " \"" + text.text + "\"";
        }
        Button button = t.GetComponent<Button>();
        if (button != null)
        {
            entry += button.IsInteractable() ? " [button]" : " [button, disabled]";
        }
        Console.WriteLine(entry);
        foreach (Transform child in t)
        {
            Show(child, path + "/");
        }
    }

    static List<GameObject> Roots()
    {
        List<GameObject> roots = new List<GameObject>();
        foreach (GameObject go in UnityEngine.Object.FindObjectsOfType<GameObject>())
        {
            // Only objects with no parent become roots; Find and Show reach the rest by walking
            // the children.
            if (go.transform.parent == null)
            {
                roots.Add(go);
            }
        }
        return roots;
    }

    static string Name(Transform t)
    {
        // index counts earlier siblings with the same name, so children "Button", "Button",
        // "Label" are shown as "Button", "Button#1", "Label"; a root keeps its plain name.
        int index = 0;
        if (t.parent != null)
        {
            for (int i = 0; t.parent.GetChild(i) != t; i++)
            {
                index += t.parent.GetChild(i).name == t.name ? 1 : 0;
            }
        }
        return index == 0 ? t.name : t.name + "#" + index;
    }
}
