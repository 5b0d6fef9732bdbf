using System;
using System.Globalization;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays the host's part: loads the intro and plays commands typed one a line, printing what the
/// screen shows after each. Commands: press KEY, hold KEY SECONDS, wait SECONDS, click NAME,
/// slide NAME VALUE. Keys: a, d, space, f, r, tab, upArrow, rightArrow, downArrow, leftArrow.
/// </summary>
public static class Program
{
    static bool Visible(GameObject go)
    {
        for (Transform t = go.transform; t != null; t = t.parent)
        {
            CanvasGroup g = t.GetComponent<CanvasGroup>();
            if (g != null && g.alpha == 0) { return false; }
        }
        return go.activeInHierarchy;
    }

    static string Name(Button b) => b.transform.parent?.GetChild(b.transform.parent.childCount - 1).GetComponent<TMP_Text>()?.text ?? b.name;

    public static void Print()
    {
        var objects = Host.Objects.Where(Visible).ToList();
        string texts = string.Join(" | ", objects.Select(o => o.GetComponent<TMP_Text>()).Where(t => t != null && t.text != "").Select(t => t.text));
        string buttons = string.Join(", ", objects.Select(o => o.GetComponent<Button>()).Where(b => b != null).Select(Name));
        Console.WriteLine($"scene {SceneManager.GetActiveScene().name}, state {SceneControl.GameState}, time {Time.time:0.00}");
        Image health = objects.FirstOrDefault(o => o.name == "Health")?.GetComponent<Image>();
        Image boss = objects.FirstOrDefault(o => o.name == "BossBar")?.GetComponent<Image>();
        if (health != null) { Console.WriteLine($"  health {health.fillAmount:0.00}" + (boss != null ? $", boss {boss.fillAmount:0.00}" : "")); }
        if (SceneControl.CurrentPlayerChar != null) { Console.WriteLine($"  player at {SceneControl.CurrentPlayerChar.transform.position}"); }
        if (texts != "") { Console.WriteLine("  texts: " + texts); }
        if (buttons != "") { Console.WriteLine("  buttons: " + buttons); }
    }

    public static void Main()
    {
        Host.Start(Scenes.BuildList());
        Host.Run(0.02f);
        Print();
        string line;
        while (!Host.QuitRequested && (line = Console.ReadLine()) != null)
        {
            string[] w = line.Trim().Split(' ', 2);
            string arg = w.Length > 1 ? w[1] : "";
            float Number(string s) => float.Parse(s, CultureInfo.InvariantCulture);
            Console.WriteLine("> " + line.Trim());
            switch (w[0])
            {
                case "press": Host.Press(arg); Host.Run(0.02f); break;
                case "hold":
                    string[] k = arg.Split(' ');
                    Host.Hold(k[0]); Host.Run(Number(k[1])); Host.Release(k[0]);
                    break;
                case "wait": Host.Run(Number(arg)); break;
                case "click":
                    Button button = Host.Objects.Where(Visible).Select(o => o.GetComponent<Button>()).FirstOrDefault(b => b != null && Name(b) == arg);
                    if (button == null) { Console.WriteLine("  no button " + arg); continue; }
                    Host.Click(button); Host.Run(0.02f);
                    break;
                case "slide":
                    int space = arg.LastIndexOf(' ');
                    Slider slider = Host.Objects.Where(Visible).FirstOrDefault(o => o.name == arg.Substring(0, space))?.GetComponent<Slider>();
                    if (slider == null) { Console.WriteLine("  no slider"); continue; }
                    Host.Slide(slider, Number(arg.Substring(space + 1))); Host.Run(0.02f);
                    break;
                case "": continue;
                default: Console.WriteLine("  commands: press KEY, hold KEY SECONDS, wait SECONDS, click NAME, slide NAME VALUE"); continue;
            }
            Print();
        }
        if (Host.QuitRequested) { Console.WriteLine("Quit"); }
    }
}
