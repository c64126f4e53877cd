// The host's console: starts the Lobby, reads typed commands and shows the screen as text.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
    /// <summary>
    /// Runs until Application.Quit sets Engine.quit or the input ends.
    /// </summary>
    public static void Main()
    {
        Start();
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null) Run(line);
    }

    public static void Start()
    {
        Scenes.Register();
        Engine.Start("Lobby");
        // This one frame gives the Lobby's scripts their Start call before the first command is
        // read.
        Engine.Frame();
    }

    /// <summary>Carries out one typed command.</summary>
    public static void Run(string line)
    {
        // Words are split on spaces with empty entries dropped, so a blank line does nothing.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0) return;
        // Every word after the command becomes a number, read with a dot as the decimal separator;
        // a non-number becomes NaN, which the aim guard rejects and the wait guard rejects too,
        // since NaN >= 0 is false.
        float[] numbers = words.Skip(1).Select(w => float.TryParse(w, NumberStyles.Float, CultureInfo.InvariantCulture, out var n) ? n : float.NaN).ToArray();
        KeyCode key = KeyCode.None;
        // A key needs exactly one argument naming a KeyCode in any case; the digit test stops
        // Enum.TryParse from accepting a number such as "32" as a key.
        bool isKey = words.Length == 2 && Enum.TryParse(words[1], true, out key) && key != KeyCode.None && !char.IsDigit(words[1][0]);
        switch (words[0])
        {
            case "hold" when isKey: Input.Hold(key); break;
            case "release" when isKey: Input.Release(key); break;
            // The key is held for exactly one frame.
            case "press" when isKey: Input.Hold(key); Engine.Frame(); Input.Release(key); break;
            case "aim" when numbers.Length == 2 && !numbers.Any(float.IsNaN):
                if (Camera.main) Input.mousePosition = Camera.main.WorldToScreenPoint(new Vector3(numbers[0], numbers[1]));
                else Console.WriteLine("There is no camera to aim with.");
                break;
            case "click" when words.Length == 2:
                var button = Engine.All<Button>().FirstOrDefault(b => b.name == words[1]);
                if (!button) { Console.WriteLine($"No button {words[1]} is shown."); break; }
                // The pointer is moved onto the button before its click runs.
                Input.mousePosition = button.transform.position;
                button.onClick?.Invoke();
                break;
            case "wait" when numbers.Length == 1 && numbers[0] >= 0:
                // Frames run = seconds / 0.02, rounded: wait 1 runs 50 frames, stopping early if
                // the game quits.
                for (int i = 0; i < Mathf.RoundToInt(numbers[0] / Engine.Step) && !Engine.quit; i++) Engine.Frame();
                break;
            case "show": Console.Write(Show()); break;
            // A known command whose guard fails, such as hold with no key, lands here too.
            default: Console.WriteLine($"Unknown command: {line}"); break;
        }
    }

    /// <summary>What the screen holds, as text.</summary>
    public static string Show()
    {
        var s = new StringBuilder($"scene: {Engine.scene}{(Time.timeScale == 0 ? " (paused)" : "")}\n");
        // The player lines appear only when an active object named Manager carries a Manager
        // script.
        var manager = GameObject.Find("Manager")?.GetComponent<Manager>();
        if (manager)
        {
            var data = manager.Player.GetComponent<PlayerData>();
            var movement = manager.GetComponent<Movement>();
            var gun = manager.GetComponent<Shoot>().GunData;
            s.AppendLine($"player: at {manager.Player.transform.position} health {data.Health}/{data.MaxHealth} gun {(gun ? gun.Name : "none")}, {(movement.CanMove ? "can move" : "can't move")}");
            s.AppendLine($"camera x: {movement.LookAtThis.transform.position.x:0.00}, profile {manager.GlobalVolume.profile.name}");
        }
        // Shown buttons are grouped by parent name, one line per menu; a scale other than 1 and an
        // upgrade's description are added.
        foreach (var menu in Engine.All<Button>().GroupBy(b => b.transform.parent.name))
            s.AppendLine($"menu {menu.Key}: " + string.Join(", ", menu.Select(b =>
                b.name + (b.transform.localScale.x != 1 ? $" (x{b.transform.localScale.x:0.0})" : "") + (b.TryGetComponent(out UpgradeButton u) ? $" \"{u.Desc.text}\"" : ""))));
        // Lists non-empty texts that are not directly under a button; a text whose Animator has
        // InFrontOf false is marked hidden.
        foreach (var text in Engine.All<TextMeshProUGUI>().Where(t => t.text != "" && !t.transform.parent?.GetComponent<Button>()))
            s.AppendLine($"text {text.name}: \"{text.text}\"" + (text.TryGetComponent(out Animator a) && !a.GetBool("InFrontOf") ? " (hidden)" : ""));
        // Indicator children whose InFrontOf is true are listed by their owner's name.
        var prompts = Engine.All<Animator>().Where(a => a.name == "Indicator" && a.GetBool("InFrontOf")).Select(a => a.transform.parent.name).ToList();
        if (prompts.Count > 0) s.AppendLine("prompts: " + string.Join(", ", prompts));
        foreach (var e in Engine.All<EnemyData>()) s.AppendLine($"enemy {e.name} at {e.transform.position} health {e.Health}/{e.MaxHealth}");
        foreach (var b in Engine.All<BossEnemyData>()) s.AppendLine($"boss {b.name} at {b.transform.position} health {b.Health}/{b.MaxHealth}");
        s.AppendLine($"bullets: {Engine.All<Bullet>().Count}");
        return s.ToString();
    }
}
