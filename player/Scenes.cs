// The engine's scenes: each builder makes the objects and values of one scene, only what its scripts use.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
    /// <summary>
    /// Maps each build index and name to its builder. The game (1) and the tutorial (3) share Game
    /// and differ only in the flag.
    /// </summary>
    public static void Register()
    {
        Host.Register(0, "0introScene", Intro);
        Host.Register(1, "1gameScene", () => Game(false));
        Host.Register(2, "2menuScene", Menu);
        Host.Register(3, "3tutorialScene", () => Game(true));
        Host.Register(4, "2DLevelSelectionScene", LevelSelection2D);
        Host.Register(5, "4levelSelectionScene", LevelSelection3D);
    }

    /// <summary>
    /// The parent may be null for a root object; the position is local, so it is measured from the
    /// parent when there is one.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        GameObject g = new GameObject(name);
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    /// A UI object; the canvas works in screen pixels, origin bottom left.
    static GameObject MakeUI(string name, Transform parent, float x, float y, float width = 100, float height = 100)
    {
        // Made with a RectTransform so that the cast below and the RectTransform casts in the
        // builders succeed. The size defaults to 100 by 100.
        GameObject g = new GameObject(name, typeof(RectTransform));
        g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, 0);
        ((RectTransform)g.transform).sizeDelta = new Vector2(width, height);
        return g;
    }

    /// <summary>
    /// A sprite is given only by name, as a new Sprite with just its name set; with no name the
    /// image has no sprite.
    /// </summary>
    static Image Picture(GameObject g, Color color, string sprite = null)
    {
        Image image = g.AddComponent<Image>();
        image.color = color;
        image.sprite = sprite == null ? null : new Sprite { name = sprite };
        return image;
    }

    /// <summary>
    /// The tag is the one Camera.main looks for, which Program's show command uses for screen
    /// positions.
    /// </summary>
    static Camera MainCamera(Transform parent, Vector3 localPosition, Vector3 eulerAngles)
    {
        GameObject g = Make("Main Camera", parent, localPosition.x, localPosition.y, localPosition.z);
        g.tag = "MainCamera";
        g.transform.localRotation = Quaternion.Euler(eulerAngles);
        return g.AddComponent<Camera>();
    }

    /// <summary>
    /// A black panel covers the whole 1080 by 1920 canvas, centred at (540, 960). The back button
    /// is on exactly when backMenuID is 0 or more, so -1 means none. The game passes 4 and both
    /// level selections pass 2, the indices under which Register puts LevelSelection2D and the
    /// menu.
    /// </summary>
    static FadeSystem Fade(GameObject systems, Transform canvas, int backMenuID)
    {
        FadeSystem fade = systems.AddComponent<FadeSystem>();
        fade.fadePanel = Picture(MakeUI("FadePanel", canvas, 540, 960, 1080, 1920), Color.black);
        fade.fadeTime = 0.3f;
        fade.isBackButtonEnabled = backMenuID >= 0;
        fade.backMenuID = backMenuID;
        return fade;
    }

    /// <summary>
    /// A stereo clip at 44100 Hz whose sample count is seconds × 44100, e.g. 0.2 s gives 8820
    /// samples.
    /// </summary>
    static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 2, 44100, false);

    static void Intro()
    {
        // The camera sits at z = -10 with no rotation. The two references sit 2 units either side
        // of the origin, and the title is placed at the canvas centre.
        MainCamera(null, new Vector3(0, 0, -10), Vector3.zero);
        GameObject canvas = MakeUI("Canvas", null, 0, 0, 1080, 1920);

        GameObject systems = Make("Systems");
        IntroSystem intro = systems.AddComponent<IntroSystem>();
        intro.leftReference = Make("LeftReference", null, -2, 0, 0).transform;
        intro.rightReference = Make("RightReference", null, 2, 0, 0).transform;
        intro.title = Make("Title", canvas.transform, 540, 960);
        intro.introTime = 2f;
        Fade(systems, canvas.transform, -1);

        GameObject audio = Make("AudioSystem");
        SoundLibrary library = audio.AddComponent<SoundLibrary>();
        // One clip per group, each found by its groupID.
        library.soundGroups = new[]
        {
            new SoundLibrary.SoundGroup { groupID = "Plop", group = new[] { Clip("Plop", 0.2f) } },
            new SoundLibrary.SoundGroup { groupID = "SuccessPlop", group = new[] { Clip("SuccessPlop", 0.3f) } },
            new SoundLibrary.SoundGroup { groupID = "FailPlop", group = new[] { Clip("FailPlop", 0.3f) } },
        };
        audio.AddComponent<AudioSystem>();
        MusicSystem music = audio.AddComponent<MusicSystem>();
        music.menuTheme = Clip("LVL - Menu", 90f);
        music.mainTheme = Clip("LVL - Main", 120f);
    }

    static AnimationCurve Ease() => AnimationCurve.EaseInOut(0, 0, 1, 1);

    static void Menu()
    {
        GameObject systems = Make("Systems");
        Transform pivot = Make("CameraPivot").transform;
        MainCamera(pivot, new Vector3(0, 0, -10), Vector3.zero);

        GameObject cube = Make("MenuCube");
        string[] borderTags = { "BorderPosX", "BorderNegX", "BorderPosY", "BorderNegY", "BorderPosZ", "BorderNegZ" };
        // i / 2 picks the axis (0 x, 1 y, 2 z) and i % 2 the sign, so the tag list must keep the
        // +, - order per axis. Example: i = 3 gives index 1 and sign -1, so "BorderNegY" sits at
        // (0, -1, 0). Each border's tag is the same as its name.
        for (int i = 0; i < borderTags.Length; i++)
        {
            Vector3 normal = Vector3.zero;
            normal[i / 2] = i % 2 == 0 ? 1 : -1;
            GameObject border = Make(borderTags[i], cube.transform, normal.x, normal.y, normal.z);
            border.tag = borderTags[i];
            border.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = "Border" };
        }

        Transform canvas = MakeUI("Canvas", null, 0, 0, 1080, 1920).transform;
        Image background = Picture(MakeUI("Background", canvas, 540, 960, 1080, 1920), Color.black);
        Image title = Picture(MakeUI("Title", canvas, 540, 1500, 800, 300), Color.white, "Title");
        TweenAnimation decoration = MakeUI("Decoration", canvas, 540, 1150, 200, 200).AddComponent<TweenAnimation>();
        decoration.animationType = AnimationType.Rotate;
        decoration.curve = Ease();
        decoration.startValues = new Vector3(0, 0, -20);
        decoration.endValues = new Vector3(0, 0, 20);
        decoration.swapEndWithStart = true;

        // The strip rests on bar k when the holder stands at -(k + 1/2) bar widths: bar k is then over the centre mark.
        GameObject strip = MakeUI("Settings", canvas, 540, 500, 1080, 400);
        ScrollRect scrollView = strip.AddComponent<ScrollRect>();
        strip.AddComponent<InputDisableComponent>().allSystems = systems.transform;
        // Taking a bar width as ReferenceBar's 1080, the holder's start at -540 is -(0 + 1/2) ×
        // 1080, so the strip starts on bar 0, and bar 1 would need -1620. Center also starts at
        // -540.
        RectTransform holder = (RectTransform)MakeUI("SettingsHolder", strip.transform, -540, 0).transform;
        RectTransform referenceBar = (RectTransform)MakeUI("ReferenceBar", strip.transform, 0, 0, 1080, 400).transform;
        RectTransform center = (RectTransform)MakeUI("Center", strip.transform, -540, 0, 10, 10).transform;
        Image[] arrows = { Picture(MakeUI("LeftArrow", strip.transform, -480, 0, 60, 60), Color.white, "Arrow"), Picture(MakeUI("RightArrow", strip.transform, 480, 0, 60, 60), Color.white, "Arrow") };
        // All three bars start at the holder's origin with the default size; nothing here spreads
        // them apart.
        RectTransform[] bars = { (RectTransform)MakeUI("SoundBar", holder, 0, 0).transform, (RectTransform)MakeUI("LanguageBar", holder, 0, 0).transform, (RectTransform)MakeUI("CreditsBar", holder, 0, 0).transform };

        // The four sound-bar buttons are 200 apart, from -300 to 300.
        Image sfxImage = Picture(MakeUI("SfxButton", bars[0], -300, 0), Color.white);
        Image musicImage = Picture(MakeUI("MusicButton", bars[0], -100, 0), Color.white);
        Button scoresButton = MakeUI("ScoresButton", bars[0], 100, 0).AddComponent<Button>();
        MakeUI("ResetButton", bars[0], 300, 0).AddComponent<Button>();
        Image languageImage = Picture(MakeUI("LanguageFlag", bars[1], -200, 0), Color.white);
        MakeUI("StoreButton", bars[1], 0, 0).AddComponent<Button>();
        MakeUI("ShareButton", bars[1], 200, 0).AddComponent<Button>();

        RectTransform[] members = new RectTransform[4];
        for (int i = 0; i < members.Length; i++)
        {
            // Members are 240 apart: x = -360 + 240 × i gives -360, -120, 120 and 360.
            GameObject member = MakeUI("Member" + i, bars[2], -360 + 240 * i, 0);
            Picture(member, Color.white, "Member" + i);
            member.AddComponent<Button>();
            members[i] = (RectTransform)member.transform;
        }
        Text creditsText = MakeUI("CreditsText", bars[2], 120, -120, 600, 100).AddComponent<Text>();
        // The credits text and the social button start fully transparent, and the button starts
        // not interactable.
        creditsText.color = new Color(1, 1, 1, 0);
        GameObject social = MakeUI("SocialButton", bars[2], 120, 120);
        Picture(social, new Color(1, 1, 1, 0), "Social");
        social.AddComponent<Button>().interactable = false;

        RectTransform infoText = (RectTransform)MakeUI("InfoText", canvas, 540, 150, 1000, 120).transform;
        infoText.gameObject.AddComponent<Text>();

        MenuSystem menu = systems.AddComponent<MenuSystem>();
        menu.iosAppId = "1300000000";
        menu.androidAppId = "com.squarecube.lvl";
        menu.scoresButton = scoresButton;
        // The holder comes first here; settingsBars holds only the three bars.
        menu.settingsBarElements = new[] { holder, bars[0], bars[1], bars[2] };
        menu.referenceBar = referenceBar;
        menu.settingsHolder = holder;
        menu.center = center;
        menu.scrollView = scrollView;
        menu.settingsBars = bars;
        menu.infoText = infoText;
        menu.animationTime = 2f;
        menu.restartAnimationTime = 0.3f;
        menu.restartAnimationCurve = Ease();
        // Rises from 0 to 1 over the first 15% of the time, holds at 1 until 85%, then falls back
        // to 0.
        menu.infoAnimationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.15f, 1), new Keyframe(0.85f, 1), new Keyframe(1, 0));
        menu.restartHoldTime = 3;
        menu.settingsArrows = arrows;
        menu.languageFlags = new[] { new Sprite { name = "Flag_English" }, new Sprite { name = "Flag_Turkish" } };
        menu.languageImage = languageImage;

        SettingsMenuSystem settings = systems.AddComponent<SettingsMenuSystem>();
        settings.sfxButtonImage = sfxImage;
        settings.musicButtonImage = musicImage;
        // Off and on sprites in pairs: 0 SoundOff, 1 SoundOn, 2 MusicOff, 3 MusicOn.
        settings.settingsSprites = new[] { new Sprite { name = "SoundOff" }, new Sprite { name = "SoundOn" }, new Sprite { name = "MusicOff" }, new Sprite { name = "MusicOn" } };

        CreditsMenuSystem credits = systems.AddComponent<CreditsMenuSystem>();
        credits.textHolder = creditsText;
        credits.scrollView = scrollView;
        credits.socialMediaButton = (RectTransform)social.transform;
        credits.members = members;
        // names and socialMediaLinks run parallel to members, four entries each in the same order.
        credits.names = new[] { "Deniz Aksoy", "Emre Kaya", "Can Demir", "Ece Yildiz" };
        credits.socialMediaLinks = new[] { "https://example.com/deniz", "https://example.com/emre", "https://example.com/can", "https://example.com/ece" };
        credits.travelTime = 0.5f;
        credits.fadeTime = 0.3f;

        MenuFreeRotationSystem rotation = systems.AddComponent<MenuFreeRotationSystem>();
        rotation.cameraPivot = pivot;
        rotation.cubePivot = cube.transform;
        rotation.borderColor = new Color(0.2f, 0.8f, 1f);

        TweenComponent startingTweens = Make("StartingTweens").AddComponent<TweenComponent>();
        // The title tween moves it from y 2200 to the y 1500 it was built at, and the background
        // goes from black to a dark blue. Only the strip's entry sets sendStartInputMessage, and
        // only it has 0.8 rather than 0 as its last argument.
        startingTweens.levelAnimationComponents = new List<LevelAnimationComponent>
        {
            new LevelAnimationComponent(AnimationType.Move, title.transform, new Vector3(540, 2200, 0), new Vector3(540, 1500, 0), 0.8f, 0f) { animationCurve = Ease() },
            new LevelAnimationComponent(AnimationType.ImageAlpha, title.transform, Color.white, Color.white, 0.8f, 0f),
            new LevelAnimationComponent(AnimationType.Color, background.transform, Color.black, new Color(0.1f, 0.1f, 0.2f), 1f, 0f),
            new LevelAnimationComponent(AnimationType.Scale, strip.transform, Vector3.zero, Vector3.one, 0.5f, 0.8f) { animationCurve = Ease(), sendStartInputMessage = true },
        };
        TweenSystem tween = systems.AddComponent<TweenSystem>();
        tween.startingTweenComponent = startingTweens;
        tween.playStartingAnim = true;

        Fade(systems, canvas, -1);
        systems.AddComponent<HighScoreSystem>();
    }

    /// <summary>
    /// The row order (+X, -X, +Y, -Y, +Z, -Z) is the order Game uses to assign grids[0] to grids[5]
    /// to the GridSystem fields. up and left are the directions on the face that Game puts its four
    /// detectors along.
    /// </summary>
    static readonly (CubemapFace face, Vector3 normal, Vector3 up, Vector3 left)[] faces =
    {
        (CubemapFace.PositiveX, Vector3.right, Vector3.up, -Vector3.forward),
        (CubemapFace.NegativeX, Vector3.left, Vector3.up, Vector3.forward),
        (CubemapFace.PositiveY, Vector3.up, Vector3.forward, Vector3.left),
        (CubemapFace.NegativeY, Vector3.down, -Vector3.forward, Vector3.left),
        (CubemapFace.PositiveZ, Vector3.forward, Vector3.up, Vector3.right),
        (CubemapFace.NegativeZ, -Vector3.forward, Vector3.up, Vector3.left),
    };

    /// <summary>
    /// Picks the first nonzero component, e.g. (0, 0, -1) gives Z and (0, -1, 0) gives Y. A zero
    /// vector also gives Z.
    /// </summary>
    static UpAxis Axis(Vector3 v) => v.x != 0 ? UpAxis.X : v.y != 0 ? UpAxis.Y : UpAxis.Z;

    /// The game scene; the tutorial scene is the same with the tutorial's objects and systems.
    static void Game(bool tutorial)
    {
        GameObject cube = Make("Cube");
        GridSystem gridSystem = cube.AddComponent<GridSystem>();
        gridSystem.numberOfCells = 3;
        gridSystem.grid3D = Make("Grid3D", cube.transform).AddComponent<Grid3DController>();
        GridController[] grids = new GridController[faces.Length];
        for (int i = 0; i < faces.Length; i++)
        {
            var f = faces[i];
            // Each face's grid sits 1.5 units out along its normal, e.g. PositiveX at (1.5, 0, 0).
            grids[i] = Make(f.face.ToString(), cube.transform, f.normal.x * 1.5f, f.normal.y * 1.5f, f.normal.z * 1.5f).AddComponent<GridController>();
            grids[i].gridFace = f.face;
            grids[i].gridSize = 3;

            // One detector for each way the face can be turned: the camera's up is u.
            var turns = new[] { (f.up, FaceRotation.Up), (-f.up, FaceRotation.Down), (f.left, FaceRotation.Left), (-f.left, FaceRotation.Right) };
            foreach (var (u, faceRotation) in turns)
            {
                // Half a unit out along the normal, then one unit along the turn direction.
                // Example: PositiveX turned Up gives (0.5, 0, 0) + (0, 1, 0) = (0.5, 1, 0), the
                // same local position that RotationDetectHolder gets under the camera pivot.
                Vector3 p = f.normal * 0.5f + u;
                GameObject detector = Make("Detector_" + f.face + "_" + faceRotation, cube.transform, p.x, p.y, p.z);
                detector.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
                FaceRotationComponent rotationComponent = detector.AddComponent<FaceRotationComponent>();
                rotationComponent.cubemapFace = f.face;
                rotationComponent.faceRotation = faceRotation;
                rotationComponent.upAxis = Axis(u);
            }
        }
        gridSystem.positiveX = grids[0];
        gridSystem.negativeX = grids[1];
        gridSystem.positiveY = grids[2];
        gridSystem.negativeY = grids[3];
        gridSystem.positiveZ = grids[4];
        gridSystem.negativeZ = grids[5];
        Transform pieces = Make("Pieces", cube.transform).transform;

        Transform pivot = Make("CameraPivot").transform;
        // Euler (0, -90, 0) turns the camera's forward from +Z to -X, so from x = 10 it looks back
        // at the PositiveX face.
        Camera camera = MainCamera(pivot, new Vector3(10, 0, 0), new Vector3(0, -90, 0));
        camera.gameObject.AddComponent<MatrixBlender>();
        Transform rotationDetectHolder = Make("RotationDetectHolder", pivot, 0.5f, 1, 0).transform;
        Transform reference = Make("Reference", pivot, 1, 2, 3).transform;

        Transform canvas = MakeUI("Canvas", null, 0, 0, 1080, 1920).transform;
        Image pauseImage = Picture(MakeUI("PauseButton", canvas, 980, 1820), new Color(0.8f, 0.8f, 0.8f));
        // The pause menu starts invisible and not interactable.
        CanvasGroup pauseMenu = MakeUI("PauseMenu", canvas, 540, 960, 1080, 1920).AddComponent<CanvasGroup>();
        pauseMenu.alpha = 0;
        pauseMenu.interactable = false;
        RectTransform shareHolder = (RectTransform)MakeUI("ShareHolder", canvas, 540, -200, 1080, 300).transform;
        // The closed reference shares the holder's y of -200. A 300-high holder there spans y -350
        // to -50, below the canvas bottom; at the open reference's y of 150 it would span 0 to
        // 300.
        RectTransform[] shareReferences = { (RectTransform)MakeUI("ShareClosed", canvas, 540, -200).transform, (RectTransform)MakeUI("ShareOpen", canvas, 540, 150).transform };

        GameObject systems = Make("Systems");
        CameraSystem cameraSystem = systems.AddComponent<CameraSystem>();
        cameraSystem.animationSpeed = 0.3f;
        cameraSystem.orthographicSize = 3f;
        cameraSystem.rotationDetectHolder = rotationDetectHolder;

        // In the tutorial the rotation system hears of a new face before the steps do, and the
        // tutorial starts its first step before the level starts.
        LevelSystem levelSystem = tutorial ? null : systems.AddComponent<LevelSystem>();
        DragDropSystem dragDrop = systems.AddComponent<DragDropSystem>();
        dragDrop.pushAmount = 0.5f;
        dragDrop.parentPieces = pieces;

        AnimationSystem animation = systems.AddComponent<AnimationSystem>();
        animation.mainCamera = camera;
        animation.reference = reference;
        animation.curve = Ease();
        animation.playHoldingAnimation = true;
        animation.animationTime = 0.2f;
        animation.fingerValue = 0.3f;

        FreeRotationSystem rotation = systems.AddComponent<FreeRotationSystem>();
        rotation.cameraPivot = pivot;
        rotation.mainCamera = camera;
        rotation.zoomInAtStart = true;

        if (tutorial)
        {
            Tutorial(systems, canvas, pieces);
            // In the tutorial LevelSystem is added only after Tutorial has added its systems, so
            // it comes after them and after FreeRotationSystem among the components. In the game
            // it is added before DragDropSystem.
            levelSystem = systems.AddComponent<LevelSystem>();
        }
        // Both branches have set levelSystem by this point.
        levelSystem.parentPieces = pieces;

        GameMenuSystem gameMenu = systems.AddComponent<GameMenuSystem>();
        gameMenu.pauseMenuCanvasGroup = pauseMenu;
        gameMenu.pauseImage = pauseImage;
        gameMenu.fadeTime = 0.3f;
        gameMenu.travelTime = 0.4f;
        gameMenu.references = shareReferences;
        gameMenu.shareHolder = shareHolder;

        TweenGameSystem tweenGame = systems.AddComponent<TweenGameSystem>();
        tweenGame.tweenTime = 1f;
        tweenGame.animationCurve = Ease();
        tweenGame.cubeTransform = cube.transform;

        Fade(systems, canvas, 4).cameraPivot = pivot;
    }

    static void Tutorial(GameObject systems, Transform canvas, Transform pieces)
    {
        TutorialSystem tutorial = systems.AddComponent<TutorialSystem>();
        tutorial.parentPieces = pieces;
        tutorial.text = MakeUI("TutorialText", canvas, 540, 1650, 1000, 200).AddComponent<Text>();
        // When the text's close tween ends, TutorialSystem.PlayAnim is called.
        tutorial.text.gameObject.AddComponent<EasyTween>().onCloseEnd.AddListener(tutorial.PlayAnim);

        RectTransform finger = (RectTransform)MakeUI("Finger", canvas, 540, 960).transform;
        Picture(finger.gameObject, Color.white, "Finger");
        // The finger image starts hidden and is shared by the four rotation steps.
        finger.gameObject.SetActive(false);

        // Each glow piece is named by its piece's id, under a holder under a holder named by the face.
        Transform glows = Make("Glows").transform;
        var glowPieces = new Dictionary<CubemapFace, GlowPieceComponent>();
        foreach (var f in faces)
        {
            Transform face = Make(f.face.ToString(), glows).transform;
            // 1.55 along the normal puts the glow and its target just outside the face's grid at
            // 1.5.
            Vector3 p = f.normal * 1.55f;
            GlowPieceComponent glow = Make("0", Make("Holder", face).transform, p.x, p.y, p.z).AddComponent<GlowPieceComponent>();
            GlowTargetComponent target = Make("Target", face, p.x, p.y, p.z).AddComponent<GlowTargetComponent>();
            // Row 1, column 1 is the middle cell of a size-3 grid if rows and columns count from
            // 0.
            target.locationRow = 1;
            target.locationColumn = 1;
            glow.glowTargetComponents = new[] { target };
            // Glows and targets start inactive.
            glow.gameObject.SetActive(false);
            target.gameObject.SetActive(false);
            // One glow per face. Steps 6 to 8 each take a pair of opposite faces: X for green, Z
            // for yellow, Y for red.
            glowPieces[f.face] = glow;
        }

        GameObject steps = Make("Steps");
        tutorial.tutorialStepsObject = steps;
        // Steps are added in their numbered order on one object.
        steps.AddComponent<Step_00_Hello>();
        steps.AddComponent<Step_01_LeftToRight_Rotation>().finger = finger;
        steps.AddComponent<Step_02_RightToLeft_Rotation>().finger = finger;
        steps.AddComponent<Step_03_UpToDown_Rotation>().finger = finger;
        steps.AddComponent<Step_04_DownToUp_Rotation>().finger = finger;
        steps.AddComponent<Step_05_Good>();
        Step_06_Green green = steps.AddComponent<Step_06_Green>();
        green.firstPieces = new[] { glowPieces[CubemapFace.PositiveX] };
        green.secondPieces = new[] { glowPieces[CubemapFace.NegativeX] };
        Step_07_Yellow yellow = steps.AddComponent<Step_07_Yellow>();
        yellow.firstPieces = new[] { glowPieces[CubemapFace.PositiveZ] };
        yellow.secondPieces = new[] { glowPieces[CubemapFace.NegativeZ] };
        Step_08_Red red = steps.AddComponent<Step_08_Red>();
        red.firstPieces = new[] { glowPieces[CubemapFace.PositiveY] };
        red.secondPieces = new[] { glowPieces[CubemapFace.NegativeY] };
        steps.AddComponent<Step_09_GoodBye>();

        GameObject hand = MakeUI("Hand", canvas, 540, 700);
        TutorialAnimationSystem handAnimation = hand.AddComponent<TutorialAnimationSystem>();
        handAnimation.moveAnimationCurve = Ease();
        handAnimation.rotateAnimationCurve = Ease();
        handAnimation.scaleAnimationCurve = Ease();
        handAnimation.alphaShiftAnimationCurve = Ease();
        handAnimation.tweenTime = 1.2f;
        // Move holds Rotate, which holds Scale, so the hand image on Scale moves, turns and scales
        // with all three transforms combined.
        handAnimation.moveTransform = MakeUI("Move", hand.transform, 0, 0).transform;
        handAnimation.rotateTransform = MakeUI("Rotate", handAnimation.moveTransform, 0, 0).transform;
        handAnimation.scaleTransform = MakeUI("Scale", handAnimation.rotateTransform, 0, 0).transform;
        handAnimation.alphaShiftImage = Picture(handAnimation.scaleTransform.gameObject, Color.white, "Hand");
    }

    static void LevelSelection2D()
    {
        GameObject systems = Make("Systems");
        Transform view = Make("CameraPivot").transform;
        MainCamera(view, new Vector3(0, 0, -10), Vector3.zero);
        Transform canvas = MakeUI("Canvas", null, 0, 0, 1080, 1920).transform;

        // One holder per face, the tiles named by their ids as in the 3D selection.
        Transform levels = Make("Levels").transform;
        Transform face0 = Make("0", levels).transform, face1 = Make("1", levels).transform;
        // Tiles are 2 units apart, from y 0 down to -6, the same range as the movement limits
        // below. Tiles 1 and 2 start unlocked, and only tile 4, on face 1, is an inner level.
        UILevelSelectComponent[] tiles =
        {
            Tile(face0, 1, "level_0_01.json", true, false, 0),
            Tile(face0, 2, "level_0_02.json", true, false, -2),
            Tile(face0, 3, "level_0_03.json", false, false, -4),
            Tile(face1, 4, "level_1_04.json", false, true, -6),
        };
        // Unlocking runs in a chain 1 → 2 → 3. Tiles 3 and 4 keep the empty list from Tile.
        tiles[0].levelsToUnlock = new[] { tiles[1] };
        tiles[1].levelsToUnlock = new[] { tiles[2] };

        UILevelSelectionSystem selection = systems.AddComponent<UILevelSelectionSystem>();
        selection.levelsHolder = levels;
        selection.view = view;

        LevelSelectionMovementSystem movement = systems.AddComponent<LevelSelectionMovementSystem>();
        movement.animationCurve = Ease();
        movement.bottomLimit = -6;
        movement.topLimit = 0;
        movement.cameraPivot = view;

        systems.AddComponent<DebugSystem>().debugCode = new List<int> { 1, 3, 2, 4 };
        Fade(systems, canvas, 2);
        systems.AddComponent<HighScoreSystem>();
    }

    /// <summary>
    /// Each tile has three face objects, all inactive, and three unset finished flags. The outer
    /// border shows only when the tile is unlocked, and the inner border only for an inner level.
    /// </summary>
    static UILevelSelectComponent Tile(Transform face, int id, string file, bool unlocked, bool inner, float y)
    {
        GameObject g = Make(id.ToString(), face, 0, y);
        UILevelSelectComponent tile = g.AddComponent<UILevelSelectComponent>();
        tile.id = id;
        tile.fileName = file;
        tile.levelUnlocked = unlocked;
        tile.innerLevel = inner;
        tile.levelsToUnlock = new UILevelSelectComponent[0];
        tile.finishedFaces = new bool[3];
        tile.levelFaces = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            tile.levelFaces[i] = Make("Face" + i, g.transform);
            tile.levelFaces[i].SetActive(false);
        }
        tile.cubeOutline = Picture(Make("Outline", g.transform), Color.white);
        tile.cubeBorder = Picture(Make("Border", g.transform), Color.white);
        tile.cubeBorder.gameObject.SetActive(unlocked);
        tile.innerBorder = Picture(Make("InnerBorder", g.transform), Color.white);
        tile.innerBorder.gameObject.SetActive(inner);
        tile.numberBorder = Picture(Make("NumberBorder", g.transform), Color.white);
        tile.numberText = Make("Number", g.transform).AddComponent<Text>();
        return tile;
    }

    static void LevelSelection3D()
    {
        GameObject systems = Make("Systems");
        Transform pivot = Make("CameraPivot").transform;
        MainCamera(pivot, new Vector3(0, 0, -10), Vector3.zero);
        Transform canvas = MakeUI("Canvas", null, 0, 0, 1080, 1920).transform;

        // Face 0 lies on the cube's -Z side, towards the camera; face 1 on its +X side.
        GameObject cube = Make("LevelCube");
        Transform levels = Make("Levels", cube.transform).transform;
        Transform face0 = Make("0", levels).transform, face1 = Make("1", levels).transform;
        // The cubes on face 0 sit one unit apart at x -1, 0, 1 on the z = -1.5 side, and cube 4
        // sits at x = 1.5 on face 1. States are 1, 1, 0, 0 and difficulties run 0 to 3, one for
        // each entry of the four-entry difficulty arrays.
        LevelComponent[] cubes =
        {
            LevelCube(face0, 1, 1, 0, "level_0_01.json", CubemapFace.NegativeZ, new Vector3(-1, 0, -1.5f)),
            LevelCube(face0, 2, 1, 1, "level_0_02.json", CubemapFace.NegativeZ, new Vector3(0, 0, -1.5f)),
            LevelCube(face0, 3, 0, 2, "level_0_03.json", CubemapFace.NegativeZ, new Vector3(1, 0, -1.5f)),
            LevelCube(face1, 4, 0, 3, "level_1_04.json", CubemapFace.PositiveX, new Vector3(1.5f, 0, 0)),
        };
        for (int i = 0; i < cubes.Length; i++)
        {
            // Each cube lists only the next one as adjacent, e.g. cube 2 → cube 3; the last cube
            // gets an empty array.
            cubes[i].adjacentLevels = i + 1 < cubes.Length ? new[] { cubes[i + 1].transform } : new Transform[0];
        }

        LevelSelectionSystem selection = systems.AddComponent<LevelSelectionSystem>();
        selection.loadSavedFile = true;
        selection.levelsTransform = levels;
        // The same color array colors the difficulty materials and is also given to the
        // TweenSystem, so the two stay matched by index.
        Color[] difficultyColors = { new Color(0.3f, 0.9f, 0.3f), new Color(1f, 0.9f, 0.2f), new Color(1f, 0.5f, 0.1f), new Color(0.9f, 0.2f, 0.2f) };
        string[] difficulties = { "Easy", "Medium", "Hard", "Expert" };
        selection.difficultyMetarials = new Material[difficulties.Length];
        for (int i = 0; i < difficulties.Length; i++)
        {
            selection.difficultyMetarials[i] = new Material { name = difficulties[i], color = difficultyColors[i] };
        }

        MenuFreeRotationSystem rotation = systems.AddComponent<MenuFreeRotationSystem>();
        rotation.cameraPivot = pivot;
        rotation.cubePivot = cube.transform;

        TweenSystem tween = systems.AddComponent<TweenSystem>();
        tween.playStartingAnim = false;
        tween.difficultyColors = difficultyColors;
        tween.defaultTweenTime = 0.5f;
        tween.defaultDelayTime = 0.2f;

        Fade(systems, canvas, 2);
    }

    static LevelComponent LevelCube(Transform face, int id, int state, int difficulty, string file, CubemapFace cubemapFace, Vector3 position)
    {
        GameObject g = Make(id.ToString(), face, position.x, position.y, position.z);
        LevelComponent level = g.AddComponent<LevelComponent>();
        level.state = state;
        level.difficulty = difficulty;
        level.levelFile = file;
        level.levelCubemapFace = cubemapFace;
        // Every cube starts with a black "Locked" material. A collider of 0.9 spans ±0.45 around
        // each centre, which leaves a 0.1 gap between neighbours that are one unit apart.
        g.AddComponent<MeshRenderer>().sharedMaterial = new Material { name = "Locked", color = Color.black };
        g.AddComponent<BoxCollider>().size = new Vector3(0.9f, 0.9f, 0.9f);
        return level;
    }
}
