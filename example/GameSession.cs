// The command layer: starts the game from its scenes and plays it from typed commands, as a
// player taps and drags; after each command it tells the state and what happened since.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameSession
{
    public const string Help = "commands: tree | click PATH | drop CELL | wait SECONDS | focus | pause | quit";

    /// <summary>Registers the scenes, loads the Loader scene and runs until the game scene is up.</summary>
    public GameSession()
    {
        Engine.Reset();
        Scenes.Register();
        Engine.LoadNow(0);
        Engine.Run(1);
    }

    public string Execute(string line)
    {
        var parts = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return string.Empty;
        string arg = parts.Length > 1 ? parts[1].Trim() : string.Empty;
        string result;
        switch (parts[0])
        {
            case "tree": return Tree();
            case "click": result = Click(arg); break;
            case "drop": result = int.TryParse(arg, out int cell) ? Drop(cell) : "drop takes a cell number 0-17"; break;
            case "wait":
                if (!float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds)) return "wait takes seconds";
                Engine.Run(seconds);
                result = "waited " + arg + " s";
                break;
            case "focus": Engine.Broadcast("OnApplicationPause", false); Engine.Broadcast("OnApplicationFocus", true); Engine.Frame(); result = "focus"; break;
            case "pause": Engine.Broadcast("OnApplicationFocus", false); Engine.Broadcast("OnApplicationPause", true); Engine.Frame(); result = "pause"; break;
            default: return "unknown command: " + parts[0] + "\n" + Help;
        }
        if (LevelController.GetLevelController() == null) Engine.Frame();
        return result + "\n" + State() + Happened();
    }

    /// <summary>
    /// An active object by path from a root; names match with or without "(Clone)", and NAME[i]
    /// is the i-th active one of that name among its siblings.
    /// </summary>
    public static GameObject Find(string path)
    {
        IEnumerable<Transform> level = Roots();
        GameObject found = null;
        foreach (var part in path.Trim('/').Split('/'))
        {
            var name = part;
            int index = 0;
            if (part.EndsWith("]") && part.Contains("["))
            {
                name = part.Substring(0, part.LastIndexOf('['));
                int.TryParse(part.Substring(name.Length + 1).TrimEnd(']'), out index);
            }
            found = level.Select(t => t.gameObject).Where(g => g.activeInHierarchy && (g.name == name || g.name == name + "(Clone)"))
                .Skip(index).FirstOrDefault();
            if (found == null) return null;
            level = found.transform.Cast<Transform>();
        }
        return found;
    }

    static IEnumerable<Transform> Roots()
    {
        return Engine.Objects.Where(g => g.transform.parent == null && g.activeInHierarchy).Select(g => g.transform);
    }

    public string Click(string path)
    {
        var go = Find(path);
        var button = go == null ? null : go.GetComponent<Button>();
        if (button == null) return "no active button at " + path;
        if (!button.interactable || !button.enabled) return path + " is not interactable";
        Engine.Touch();
        button.onClick.Invoke();
        Engine.Frame();
        return "clicked " + path;
    }

    /// <summary>Drags the ingredient of a shelf cell onto the cauldron.</summary>
    public string Drop(int cell)
    {
        Engine.Frame();
        var level = LevelController.GetLevelController();
        if (cell < 0 || cell >= level._cells.Count) return "no cell " + cell;
        if (GameController.current.blockPanel.activeInHierarchy) return "the game is busy";
        var ingredient = level._cells[cell].GetComponent<Cell>()._itemHolder.GetComponentInChildren<IngredientController>();
        if (ingredient == null || !ingredient.gameObject.activeInHierarchy) return "cell " + cell + " has no ingredient";
        var pointer = new PointerEventData(EventSystem.current) { position = CauldronController._controller.transform.position };
        Engine.Touch();
        ingredient.OnPointerDown(pointer);
        ingredient.OnDrag(pointer);
        CauldronController._controller.gameObject.SendMessage("OnTriggerEnter2D", ingredient.GetComponent<Collider2D>());
        Engine.Frame();
        if (ingredient) ingredient.OnPointerUp(pointer);
        Engine.Frame();
        return "dropped cell " + cell;
    }

    public static string Tree()
    {
        var sb = new StringBuilder();
        foreach (var root in Roots()) Tree(root, "", sb);
        return sb.ToString();
    }

    static void Tree(Transform t, string path, StringBuilder sb)
    {
        var go = t.gameObject;
        if (!go.activeInHierarchy) return;
        var twins = t.parent == null ? new List<Transform>() : t.parent.Cast<Transform>().Where(s => s.gameObject.activeInHierarchy && s.gameObject.name == go.name).ToList();
        path += "/" + go.name + (twins.Count > 1 ? "[" + twins.IndexOf(t) + "]" : "");
        var image = go.GetComponent<Image>();
        var text = go.GetComponent<Text>();
        sb.AppendLine(path.Substring(1) + (go.GetComponent<Button>() != null ? "  [button]" : "")
            + (image != null && image.sprite != null && image.sprite.name != go.name ? "  <" + image.sprite.name + ">" : "")
            + (text != null && !string.IsNullOrEmpty(text.text) ? "  \"" + text.text + "\"" : ""));
        foreach (Transform child in t) Tree(child, path, sb);
    }

    public static string State()
    {
        var sb = new StringBuilder();
        var level = LevelController.GetLevelController();
        var game = GameController.current;
        if (level == null || game == null) return "loading\n";
        sb.AppendLine("level: " + MenuScene._levelNumber + "  unlocked levels: " + MenuScene._unlockedLevelsCount
            + "  coins: " + coinsController.Instance().getCoint() + "  tips: " + game.getHelpController().getCountHelp());
        var cells = level._cells.Select((c, i) => (c.GetComponent<Cell>(), i)).Where(c => c.Item1._isEmpty)
            .Select(c => c.i + ":item" + c.Item1._itemId + "x" + c.Item1._count);
        sb.AppendLine("shelf: " + string.Join(" ", cells));
        var cauldron = CauldronController._controller;
        sb.AppendLine("cauldron: " + (cauldron.cauldronIsEmpty() ? "empty" : "item" + cauldron._firstItemId));
        sb.AppendLine("hidden: " + string.Join(" ", level._disabledIemsList.Select(i => "item" + i)));
        sb.AppendLine("windows: " + string.Join(", ", OpenWindows()));
        return sb.ToString();
    }

    /// <summary>Windows open now: what the scripts instantiated on the canvases, and the game's own panels.</summary>
    public static IEnumerable<string> OpenWindows()
    {
        var fixedWindows = new[] { "LastIngredient", "Completed", "Cake", "Baraboom" };
        return Engine.Objects.Where(g => g.activeInHierarchy && (fixedWindows.Contains(g.name)
            || g.name.EndsWith("(Clone)") && g.GetComponent<Image>() == null && (g.transform.parent == null || g.transform.parent.parent == null)))
            .Select(g => g.name.Replace("(Clone)", "")).Where(n => n != "New Game Object");
    }

    /// <summary>What happened since the last call: sounds, analytics, ads, URLs, shares, logs.</summary>
    public static string Happened()
    {
        var lines = Engine.Happened.ToList();
        Engine.Happened.Clear();
        var sb = new StringBuilder();
        foreach (var group in lines.GroupBy(l => l))
            sb.AppendLine("  " + group.Key + (group.Count() > 1 ? " (x" + group.Count() + ")" : ""));
        return sb.ToString();
    }
}
