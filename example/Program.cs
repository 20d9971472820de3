// The host: does what the Unity player does with the project's scenes. It loads "start", steps
// frames, and reads commands from standard input, one a line; after each it runs frames until
// nothing is pending. Type `help` for the commands.
using System;
using System.Linq;
using Assets.Scripts.Game;
using Assets.Scripts.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    private const string Commands = "commands: show | click ZONE | press NAME | slide NAME VALUE | wait SECONDS | pause | resume | quit";

    public static void Main()
    {
        Start();
        Console.WriteLine(Commands);
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            if (words[0] == "quit") break;
            Console.WriteLine(Execute(words));
        }
    }

    public static void Start()
    {
        Scenes.Register();
        Engine.Load("start");
        Engine.RunUntilIdle();
    }

    public static string Execute(params string[] words)
    {
        string result;
        switch (words[0])
        {
            case "show": return Show();
            case "click": result = Click(int.Parse(words[1])); break;
            case "press": result = Press(words[1]); break;
            case "slide": result = Slide(words[1], float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture)); break;
            case "wait": Engine.Run(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture)); result = "waited " + words[1] + "s"; break;
            case "pause": Engine.Pause(true); result = "application paused"; break;
            case "resume": Engine.Pause(false); result = "application resumed"; break;
            default: return Commands;
        }
        Engine.RunUntilIdle();
        return result;
    }

    private static GameObject Named(string name)
    {
        return Engine.Objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy && o.GetComponent<IPointerClickHandler>() != null);
    }

    private static string Press(string name)
    {
        var go = Named(name);
        if (go == null) return "nothing to press named " + name;
        var selectable = go.GetComponent<Selectable>();
        if (selectable != null && !selectable.interactable) return name + " is not interactable";
        foreach (var handler in go.GetComponentsInChildren<IPointerClickHandler>().Where(h => ((Component)h).gameObject == go))
            handler.OnPointerClick(new PointerEventData(null));
        return "pressed " + name;
    }

    private static string Slide(string name, float value)
    {
        var slider = Engine.Objects.Where(o => o.name == name && o.activeInHierarchy).Select(o => o.GetComponent<Slider>()).FirstOrDefault(s => s != null);
        if (slider == null) return "no slider named " + name;
        slider.value = value;
        return name + " = " + slider.value;
    }

    private static string Click(int id)
    {
        var board = Engine.Find<Gameboard>();
        var zone = board?.zoneList.FirstOrDefault(z => z.Id == id);
        if (zone == null) return "no zone " + id;
        if (Engine.Objects.Any(o => o.activeInHierarchy && o.GetComponent<UIEmptyGraphic>() != null)) return "click on zone " + id + " blocked";
        zone.GetComponentsInChildren<GridItem>()[0].Touch();
        return "clicked zone " + id;
    }

    public static string Show()
    {
        var text = new System.Text.StringBuilder();
        text.AppendLine("scene: " + Engine.CurrentScene + ", time " + Time.time.ToString("0.0") + "s");
        var board = Engine.Find<Gameboard>();
        if (board != null && board.player != null)
        {
            foreach (var zone in board.zoneList)
                text.AppendLine("zone " + zone.Id + ": player " + zone.OwnerId + ", " + zone.PointsValue + " dice, neighbours " + string.Join(" ", zone.neigbours.Select(n => n.Id)));
            for (int i = 0; i < board.player.Length; i++)
            {
                var p = board.player[i];
                text.AppendLine("player " + p.Id + " (" + (p is HumanPlayer ? "human" : "AI " + p.playerConfig.difficulty + " " + p.playerConfig.type) + ", colour " + Assets.Scripts.Utils.ColorTheme.Instance.Theme.playerColors[p.Id] + "): "
                    + p.ZoneCount + " zones, score " + p.GetComponentsInChildren<Text>()[0].text + ", reserve " + p.playerInfo.UnusedPoints
                    + (p.Defeated ? ", out" : "") + (i == board.playerIndex ? ", to play" : ""));
            }
        }
        var live = Engine.Objects.Where(o => o.activeInHierarchy).ToList();
        text.AppendLine("open: " + string.Join(", ", live.Where(o => o.GetComponent<Popup>() != null && !(o.GetComponent<Popup>() is FlashPopup)).Select(o => o.name)));
        foreach (var t in live.Select(o => o.GetComponent<Text>()).Where(t => t != null && t.text.Length > 0 && !(t.transform.parent?.GetComponent<Player>() != null)))
            text.AppendLine("text " + t.name + ": " + t.text.Replace(Environment.NewLine, " | "));
        foreach (var s in live.Select(o => o.GetComponent<Slider>()).Where(s => s != null))
            text.AppendLine("slider " + s.name + ": " + s.value + " of " + s.minValue + ".." + s.maxValue);
        text.Append("press: " + string.Join(" ", live.Where(o => o.GetComponent<IPointerClickHandler>() != null && o.transform.parent?.GetComponent<Player>() == null).Select(o =>
        {
            var toggle = o.GetComponent<Toggle>();
            var selectable = o.GetComponent<Selectable>();
            return o.name + (toggle != null ? (toggle.isOn ? "[on]" : "[off]") : "") + (selectable != null && !selectable.interactable ? "(disabled)" : "");
        })));
        return text.ToString();
    }
}
