// Scene 0 as the game's scene holds it, built from src/'s classes on every load: camera, UI,
// managers, the car, the wheel, and the assets (prefabs, themes, levels, sample dialogs). Art is
// not written: sprites are blank placeholders.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

public static class Scene
{
    public static void Build()
    {
        var camera = Make<Camera>("Main Camera", null, 0, 0, -10);
        camera.pixelWidth = 1080;
        camera.pixelHeight = 1920;
        camera.gameObject.AddComponent<ManagerCamera>().refCamera = camera;
        var postProcessing = camera.gameObject.AddComponent<PostProcessingBehaviour>();
        Make<EventSystem>("EventSystem");

        var canvas = Make<Canvas>("Canvas").gameObject;
        var panel = Make<CanvasGroup>("Panel UI", canvas);
        var dialog = Make<CanvasGroup>("Dialog", panel.gameObject);
        dialog.alpha = 0;
        var buttons = new UIButtonAnswer[3];
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i] = Make<UIButtonAnswer>("Answer " + i, panel.gameObject);
            buttons[i].answerId = i;
            buttons[i].refText = buttons[i].gameObject.AddComponent<Text>();
        }
        var loveBarHolder = Make<RectTransform>("Love Bar", panel.gameObject);
        var loveBars = Make<CanvasGroup>("Bars", loveBarHolder.gameObject);
        var portrait = Make<CanvasGroup>("Portrait Gaze", canvas);
        portrait.alpha = 0;
        var hint = Make<Text>("Hint Move", canvas);
        hint.gameObject.AddComponent<UIHint>().refText = hint;
        var curtain = Make<Image>("Black Curtain", canvas);
        curtain.color = new Color(0, 0, 0, 1);
        var introduction = Make<CanvasGroup>("Introduction", canvas);
        introduction.gameObject.SetActive(false);
        var gameOver = Make<CanvasGroup>("Game Over", canvas);
        gameOver.gameObject.SetActive(false);
        var victory = Make<RectTransform>("Victory", canvas);
        victory.gameObject.SetActive(false);

        var levelManager = Make<LevelManager>("LevelManager", null, 0, 7);
        levelManager.levelGroup = Levels();
        levelManager.refPPBehavior = postProcessing;
        levelManager.prefabTunnel = Prefab<RoadElement>("Tunnel").gameObject;

        var dialogManager = Make<DialogManager>("DialogManager");
        dialogManager.dialogGroup = levelManager.levelGroup.levelDatas[0].levelTheme.dialogGroup;
        dialogManager.refCanvasGroup = dialog;
        dialogManager.refText = dialog.gameObject.AddComponent<Text>();
        dialogManager.refImageFace = Make<Image>("Face", dialog.gameObject);
        dialogManager.refImageFaceLight = Make<Image>("Face Light", dialog.gameObject);
        dialogManager.refUIButtonsAnswer = buttons;
        foreach (var button in buttons) button.refDialogManager = dialogManager;

        var game = Make<ManagerGame>("ManagerGame");
        game.gameOverScreen = gameOver.gameObject;
        game.refImageGameOver = gameOver.gameObject.AddComponent<Image>();
        game.refCanvasGroupGameOver = gameOver;
        game.refAudioSourceCrash = Make<AudioSource>("Crash Sound");
        game.refCanvasLoveBar = loveBars;
        game.victoryScreen = victory.gameObject;
        game.victoryScreenRect = victory;
        game.victoryScreenCanvas = victory.gameObject.AddComponent<CanvasGroup>();
        game.refTextHintMove = hint.gameObject;
        game.refImageBlackCurtain = curtain;
        game.refLoveBar = Make<RectTransform>("Bar", loveBars.gameObject);
        game.refLoveBarTemp = Make<RectTransform>("Temp Bar", loveBars.gameObject);
        game.refLoveBarHolder = loveBarHolder;
        game.refPanelUICanvasGroup = panel;
        game.refPanelPortraitGaze = portrait;
        game.refIntroduction = introduction.gameObject;
        game.refIntroductionCanvasGroup = introduction;
        game.refAudioSourceFirstLaunch = Make<AudioSource>("First Launch Sound");

        var car = Make<PlayerCar>("PlayerCar", null, 0, -3);
        car.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 1.6f);
        var graph = Make<SpriteRenderer>("Graph", car.gameObject).transform;
        car.rotatedElements = new[] { new PlayerCar.RotatedElement { graph = graph, velocityFactor = 0.3f, rotationMax = 8 } };
        car.HintUI = hint.gameObject;
        car.refPartTrails = new ParticleSystem[0];

        var wheel = Make<Rigidbody>("Wheel", null, 0, -6).gameObject;
        var wheelController = wheel.AddComponent<ExampleWheelController>();
        wheelController.acceleration = 20;
        wheelController.motionVectorRenderer = wheel.AddComponent<Renderer>();
        wheelController.motionVectorRenderer.material = new Material(Shader.Find("Standard"));
    }

    static LevelGroup Levels()
    {
        var road = Prefab<RoadElement>("Road").gameObject;
        var tree = Prefab<RE_RoadDeco>("Tree");
        tree.refSpriteRenderer = Make<SpriteRenderer>("Sprite", tree.gameObject, 2.5f);
        tree.refTransform = tree.refSpriteRenderer.transform;
        var traffic = Prefab<RE_Car>("Car");
        traffic.speed = 2;
        traffic.randomSpeed = new Vector2(0.5f, 1);
        traffic.refSprite = traffic.gameObject.AddComponent<SpriteRenderer>();
        traffic.colors = new[] { new Color(1, 0, 0, 1), new Color(0, 0, 1, 1), new Color(1, 1, 0, 1) };
        traffic.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 1.6f);

        var smile = Face("smile");
        var sad = Face("sad");
        var day = Theme("Day", road, tree.gameObject,
            new Dialog
            {
                text = "Hey, thanks for picking me up!", face = smile,
                dialogOptions = new[] { Answer("Anytime.", 10, "You're sweet."), Answer("You owe me gas money.", -10, "Wow. Okay.") },
                noAnswerOption = new DialogOption { dialog = new Dialog { text = "...Not a talker, huh?", faceAfterDialog = sad } }
            },
            new Dialog { text = "Drift left, I want to see the lake!", specialObjective = SpecialObjective.HoldLeft, dialogOptions = new[] { Answer("", 5, "It's beautiful.") } },
            new Dialog { text = "Now right, look at the fields!", specialObjective = SpecialObjective.HoldRight, dialogOptions = new[] { Answer("", 5, "Thank you.") } },
            new Dialog { text = "Let's take the highway. I'll remember this.", saveGame = true, curLevelID = 1 },
            new Dialog { text = "Careful in the traffic... the tunnel is ahead.", nextLevelID = 2 });
        var night = Theme("Night", road, tree.gameObject,
            new Dialog { text = "The city lights are lovely.", face = smile },
            new Dialog
            {
                text = "Can I ask you something? Do you like me?", face = smile,
                dialogOptions = new[]
                {
                    new DialogOption { buttonText = "Hold her gaze.", dialog = new Dialog { text = "...", specialObjective = SpecialObjective.HoldGaze, timerText = 30 } },
                    new DialogOption { buttonText = "Look away.", dialog = new Dialog { text = "Oh. I see.", face = sad, specialObjective = SpecialObjective.LookAway, timerText = 10 } }
                }
            },
            new Dialog { text = "Thank you for this drive." });

        var levels = ScriptableObject.CreateInstance<LevelGroup>();
        var lanes = new[] { new Vector2(-1.6f, -1.6f), new Vector2(1.6f, 1.6f) };
        levels.levelDatas = new[]
        {
            new LevelData { obstacles = new Obstacle[0], levelTheme = day },
            new LevelData { obstacles = new[] { new Obstacle { prefabObstacle = traffic.gameObject, spawnPoints = lanes } }, levelTheme = day },
            new LevelData { obstacles = new Obstacle[0], levelTheme = night }
        };
        return levels;
    }

    static T Make<T>(string name, GameObject parent = null, float x = 0, float y = 0, float z = 0) where T : Component
    {
        var gameObject = new GameObject(name);
        gameObject.transform.SetParent(parent?.transform);
        gameObject.transform.localPosition = new Vector3(x, y, z);
        return gameObject.AddComponent<T>();
    }

    static T Prefab<T>(string name) where T : Component
    {
        var component = Make<T>(name);
        component.gameObject.isPrefab = true;
        return component;
    }

    static CharacterExpression Face(string name)
    {
        var face = ScriptableObject.CreateInstance<CharacterExpression>();
        face.baseSprite = new Sprite { name = name };
        face.lightSprite = new Sprite { name = name + " light" };
        return face;
    }

    static DialogOption Answer(string buttonText, int barValue, string reply) =>
        new DialogOption { buttonText = buttonText, barValue = barValue, dialog = new Dialog { text = reply } };

    static LevelTheme Theme(string name, GameObject road, GameObject sideElement, params Dialog[] dialogs)
    {
        var theme = ScriptableObject.CreateInstance<LevelTheme>();
        theme.roads = new[] { road };
        theme.sideElements = new[] { sideElement };
        theme.dialogGroup = ScriptableObject.CreateInstance<DialogGroup>();
        theme.dialogGroup.dialogs = dialogs.Select(dialog => Serialized(dialog, 3)).ToArray();
        theme.postProcessingProfile = ScriptableObject.CreateInstance<PostProcessingProfile>();
        theme.postProcessingProfile.name = name;
        return theme;
    }

    /// <summary>
    /// As Unity's serializer does, gives every nested Dialog and DialogOption a value, arrays
    /// empty and strings "", down to a fixed depth.
    /// </summary>
    static Dialog Serialized(Dialog dialog, int depth)
    {
        dialog.text ??= "";
        dialog.dialogOptions ??= new DialogOption[0];
        dialog.noAnswerOption ??= new DialogOption();
        foreach (var option in dialog.dialogOptions.Append(dialog.noAnswerOption))
        {
            option.buttonText ??= "";
            if (depth > 0) option.dialog = Serialized(option.dialog ?? new Dialog(), depth - 1);
        }
        return dialog;
    }
}
