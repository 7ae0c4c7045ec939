// The host's part: registers scene 0 with the Unity stand-in, loads it and runs the player loop on
// commands typed one a line (see README), a frame being 1/60 s.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;

public static class Program
{
    const float frame = 1 / 60f;

    public static void Main()
    {
        Start();
        Console.WriteLine(Screen());
        for (string line; (line = Console.ReadLine()) != null;) Do(line);
    }

    public static void Start()
    {
        Engine.scenes[0] = Scene.Build;
        Engine.LoadScene(0);
        Engine.Step(frame);
    }

    public static void Do(string line)
    {
        var buttons = DialogManager.instance.refUIButtonsAnswer;
        switch (line.Split(' ', StringSplitOptions.RemoveEmptyEntries))
        {
            case ["wait", var text] when float.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                for (int i = 0; i < Math.Round(seconds / frame); i++) Engine.Step(frame);
                Console.WriteLine(Screen());
                break;
            case ["press", var x, var y] when Pointer(x, y):
                Input.mouseButton = true;
                EventSystem.current.pointerOverUI = false;
                EventSystem.current.SetSelectedGameObject(null);
                break;
            case ["move", var x, var y] when Pointer(x, y):
                break;
            case ["release"]:
                Input.mouseButton = false;
                break;
            case ["down", var name] when Enum.TryParse(name, out KeyCode key):
                Input.keys.Add(key);
                break;
            case ["up", var name] when Enum.TryParse(name, out KeyCode key):
                Input.keys.Remove(key);
                break;
            case ["key", var name] when Enum.TryParse(name, out KeyCode key):
                Input.keys.Add(key);
                Engine.Step(frame);
                Input.keys.Remove(key);
                Engine.Step(frame);
                break;
            case ["click", "answer", var text] when int.TryParse(text, out int n) && n >= 0 && n < buttons.Length:
                Click(buttons[n].gameObject, buttons[n].ButtonPressed);
                break;
            case ["click", "launch"]:
                Click(ManagerGame.instance.refIntroduction, ManagerGame.instance.Launch);
                break;
            case ["click", "retry"]:
                Click(ManagerGame.instance.gameOverScreen, ManagerGame.instance.Reload);
                break;
            default:
                Console.WriteLine("commands: wait S | press X Y | move X Y | release | down KEY | up KEY | key KEY | click answer N | click launch | click retry");
                break;
        }
    }

    static bool Pointer(string x, string y)
    {
        if (!float.TryParse(x, NumberStyles.Float, CultureInfo.InvariantCulture, out float screenX)
            || !float.TryParse(y, NumberStyles.Float, CultureInfo.InvariantCulture, out float screenY)) return false;
        Input.mousePosition = new Vector3(screenX, screenY, 0);
        return true;
    }

    /// <summary>The pointer presses and lets go over a UI object, then its handler runs as onClick would.</summary>
    static void Click(GameObject target, Action onClick)
    {
        if (!target.activeInHierarchy)
        {
            Console.WriteLine(target.name + " is not shown");
            return;
        }
        EventSystem.current.pointerOverUI = true;
        EventSystem.current.SetSelectedGameObject(target);
        Input.mouseButton = true;
        Engine.Step(frame);
        Input.mouseButton = false;
        EventSystem.current.pointerOverUI = false;
        onClick();
        Engine.Step(frame);
    }

    public static string Screen()
    {
        var game = ManagerGame.instance;
        var dialog = DialogManager.instance;
        var level = LevelManager.instance;
        var car = PlayerCar.instance;
        var roads = UnityEngine.Object.FindObjectsOfType<RoadElement>();
        var wheel = UnityEngine.Object.FindObjectsOfType<ExampleWheelController>()[0].motionVectorRenderer.material;
        float tilt = car.rotatedElements[0].graph.rotation.eulerAngles.z;
        return string.Join("\n",
            $"time {Time.time:0.00}  scale {Time.timeScale}",
            $"dialog \"{dialog.refText.text}\"  alpha {dialog.refCanvasGroup.alpha:0.00}  face {dialog.refImageFace.sprite?.name}",
            "answers " + string.Join("  ", dialog.refUIButtonsAnswer.Where(b => b.gameObject.activeSelf).Select(b => $"[{b.answerId}] {b.refText.text}")),
            $"meter {game.loveValue:0.#}  bar {game.refLoveBar.anchorMax.x:0.00}  temp bar {game.refLoveBarTemp.anchorMax.x:0.00}",
            $"car x {car.transform.position.x:0.00}  tilt {(tilt > 180 ? tilt - 360 : tilt):0.0}  hint {Shown(game.refTextHintMove)}",
            $"road: {roads.Count(r => r.name == "Road(Clone)")} roads, {roads.OfType<RE_Car>().Count()} traffic, {roads.OfType<RE_RoadDeco>().Count()} side, "
                + $"{roads.Count(r => r.name == "Tunnel(Clone)")} tunnels; level {level.levelIndex}, profile {level.refPPBehavior.profile?.name}",
            $"intro {Shown(game.refIntroduction)} {game.refIntroductionCanvasGroup.alpha:0.00}  game over {Shown(game.gameOverScreen)} {game.refCanvasGroupGameOver.alpha:0.00}"
                + $"  victory {Shown(game.victoryScreen)} {game.victoryScreenCanvas.alpha:0.00}  curtain {game.refImageBlackCurtain.color.a:0.00}",
            $"wheel motion {wheel.GetFloat(Shader.PropertyToID("_MotionAmount")) + 0f:0.00}");
    }

    static string Shown(GameObject screen) => screen.activeSelf ? "shown" : "hidden";
}
