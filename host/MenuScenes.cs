// Builders for the menu and story scenes: Title, story, ContinueScene and Scoretitle.
// Each makes the objects and field values the scene's scripts look up, as the inspector would set them.
// UI positions are canvas pixels with the origin at the centre of a 1920 x 1080 screen.
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utage;

public static class MenuScenes
{
    // The story index the stage's GameManager.jumpBookmarkIndex names: the lines after the stage.
    public const int JumpBookmarkIndex = 5;

    /// <summary>
    /// The registered names are the strings scripts load: "Title" at start, "story" in lowercase,
    /// and "Scoretitle" from the story's last line. "Stage1", which the story's jump line names,
    /// comes from StageScenes.Register, and Program calls that right after this.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("Title", BuildTitle);
        Engine.RegisterScene("story", BuildStory);
        Engine.RegisterScene("ContinueScene", BuildContinue);
        Engine.RegisterScene("Scoretitle", BuildScoretitle);
    }

    /// <summary>
    /// Canvas children are made in drawing order: background, logo and star, buttons, the options
    /// window with its contents, the selection arrow, and then the fade image last, so it covers
    /// everything, including the window.
    /// </summary>
    private static void BuildTitle()
    {
        MainCamera();
        Events();
        Transform canvas = Canvas();

        Picture("TitleBackground", canvas, 0, 0, "title background", 1920, 1080);
        Image logo = Picture("TitleLogo", canvas, 0, 250, "title logo", 900, 300);
        Image star = Picture("LogoStar", canvas, 450, 300, "title star", 64, 64);
        CircularMotion circle = star.gameObject.AddComponent<CircularMotion>();
        circle.radius = 40f;
        circle.speed = 1.5f;

        // A sparkle circling the logo.
        ParticleOrbit orbit = logo.gameObject.AddComponent<ParticleOrbit>();
        // The orbit centres on the transform of the object it is attached to, the logo at (0,
        // 250), with a radius of 220 around it.
        orbit.targetImage = logo.transform;
        orbit.particlePrefab = UiPrefab("TitleSparkle", "title sparkle");
        orbit.orbitRadius = 220f;
        orbit.orbitSpeed = 1f;
        orbit.orbitAxis = Vector3.forward;

        Text highScore = Build.Text("HighScoreText", canvas, "High Score: 0");
        // Rect moves the text to (-700, 480), in the top-left area of the canvas, whose edges lie
        // at x = ±960 and y = ±540.
        Rect(highScore.gameObject, -700, 480);

        // The four stacked buttons are 70 pixels apart, from New Game at y = -100 down to Boss
        // Rush at y = -310. Options sits alone near the bottom-right corner.
        Button newGame = UiButton("NewGameButton", canvas, 0, -100, "New Game");
        Button continueButton = UiButton("ContinueButton", canvas, 0, -170, "Continue");
        Button exit = UiButton("ExitButton", canvas, 0, -240, "Exit");
        // Only New Game, Continue and Exit get onClick listeners below. Boss Rush and Options are
        // only handed to the manager as hiddenButton and openWindowButton.
        Button hidden = UiButton("BossRushButton", canvas, 0, -310, "Boss Rush");
        Button options = UiButton("OptionsButton", canvas, 800, -450, "Options");

        // The options window: volume sliders, two link buttons and the dropdown sample.
        GameObject window = Picture("OptionsWindow", canvas, 0, 0, "options window", 800, 600).gameObject;
        // The window is at (0, 0), so these positions read the same as canvas positions. Rect sets
        // world positions, so they would not follow the window if it moved.
        Slider bgmSlider = VolumeSlider("BGMSlider", window.transform, 0, 180);
        Slider seSlider = VolumeSlider("SESlider", window.transform, 0, 110);
        // The link buttons call the demo component's methods directly, and the component gets no
        // fields here.
        demo links = window.AddComponent<demo>();
        Button fxLink = UiButton("FxLinkButton", window.transform, -150, 30, "Effects");
        fxLink.onClick.AddListener(links.GoURL_FX);
        Button freeLink = UiButton("FreeLinkButton", window.transform, 150, 30, "Free");
        freeLink.onClick.AddListener(links.GoURL_Free);

        // Rect places the sample at (0, -100), but its dropdowns and text get their own canvas
        // positions rather than offsets from it.
        DropdownSample sample = Rect(Build.Make("DropdownSample", window.transform), 0, -100).AddComponent<DropdownSample>();
        // One dropdown of each kind. Only the second gets a Placeholder child and starts with
        // value -1.
        TMP_Dropdown plain = Dropdown("Dropdown", sample.transform, -150, -60, false);
        TMP_Dropdown withPlaceholder = Dropdown("DropdownWithPlaceholder", sample.transform, 150, -60, true);
        TextMeshProUGUI sampleText = Rect(Build.Make("DropdownText", sample.transform), 0, -130).AddComponent<TextMeshProUGUI>();
        sampleText.text = "Selected values:";
        // Build.Set assigns by field name, so these strings have to match DropdownSample's field
        // names.
        Build.Set(sample, "text", sampleText);
        Build.Set(sample, "dropdownWithoutPlaceholder", plain);
        Build.Set(sample, "dropdownWithPlaceholder", withPlaceholder);
        Button submit = UiButton("DropdownButton", sample.transform, 0, -200, "Submit");
        submit.onClick.AddListener(sample.OnButtonClick);

        // The arrow starts at (-180, -100). That is New Game's position (0, -100) plus the
        // indicator's offset of (-180, 0), set below.
        Image arrow = Picture("SelectionArrow", canvas, -180, -100, "selection arrow", 48, 48);
        Image fade = FadeImage(canvas);

        // SceneFader is a root object of its own and gets only the fade image. The manager reaches
        // it through sceneFader.
        SceneFader fader = Build.Make<SceneFader>("SceneFader");
        fader.fadeImage = fade;

        // Each scene makes its own mixer. Group points the BGM and SE groups back at it, so
        // manager.audioMixer and both groups refer to the same mixer.
        AudioMixer mixer = new AudioMixer();
        mixer.name = "TitleMixer";
        TitleScreenManager manager = Build.Make<TitleScreenManager>("TitleScreenManager");
        manager.firstButton = newGame.gameObject;
        manager.hiddenButton = hidden.gameObject;
        manager.hiddenButtonSE = Build.Clip("hidden button SE");
        manager.titleBGM = Build.Clip("title BGM", 2f);
        manager.buttonSE = Build.Clip("button SE", 1f);
        manager.pushButtonSE = Build.Clip("push button SE", 1f);
        manager.audioMixer = mixer;
        manager.bgmMixerGroup = Group(mixer, "BGM");
        manager.seMixerGroup = Group(mixer, "SE");
        manager.highScoreText = highScore;
        manager.sceneFader = fader;
        manager.bgmVolumeSlider = bgmSlider;
        manager.seVolumeSlider = seSlider;
        manager.newGameButton = newGame;
        manager.continueButton = continueButton;
        manager.exitButton = exit;
        manager.openWindowButton = options;
        manager.window = window;
        manager.titleBGMVolume = 0.8f;
        manager.buttonSEVolume = 1f;
        manager.hiddenButtonSEVolume = 1f;

        // The buttons' persistent onClick listeners.
        newGame.onClick.AddListener(manager.NewGame);
        continueButton.onClick.AddListener(manager.Continue);
        exit.onClick.AddListener(manager.Exit);

        // The indicator gets the arrow and motion values but no buttons. Its offset matches the
        // arrow's starting place to the left of New Game.
        SelectionIndicator indicator = Build.Make<SelectionIndicator>("SelectionIndicator");
        indicator.movementType = SelectionIndicator.MovementType.TypeB;
        indicator.selectionArrow = arrow.gameObject;
        indicator.offset = new Vector3(-180, 0, 0);
        indicator.floatSpeed = 4f;
        indicator.floatAmount = 8f;

        Build.Make<FullscreenToggle>("FullscreenToggle");
    }

    /// <summary>
    /// Story builds neither a camera nor an EventSystem, unlike Title and ContinueScene.
    /// </summary>
    private static void BuildStory()
    {
        Transform canvas = Canvas();
        // With a null role, Picture gives these three images no sprite and ignores the width and
        // height passed.
        Image background = Picture("Background", canvas, 0, 0, null, 1920, 1080);
        // The character positions (-400, -100) and (400, -100) are the same values the entries
        // give as char1Pos and char2Pos.
        Image character1 = Picture("Character1", canvas, -400, -100, null, 600, 900);
        Image character2 = Picture("Character2", canvas, 400, -100, null, 600, 900);

        GameObject messageWindow = Picture("MessageWindow", canvas, 0, -380, "message window", 1600, 280).gameObject;
        Text dialogue = Build.Text("DialogueText", messageWindow.transform);
        // The text repeats the window's own centre (0, -380) because Rect sets world positions.
        // The window spans x = ±800 and y = -240 to -520, so the next icon at (740, -480) sits
        // near its right and bottom edges.
        Rect(dialogue.gameObject, 0, -380);
        GameObject nextIcon = Picture("NextIcon", messageWindow.transform, 740, -480, "next icon", 40, 40).gameObject;
        GameObject windowOff = Picture("WindowOffButton", canvas, 860, -200, "window off icon", 80, 40).gameObject;
        GameObject menu = Picture("MenuButton", canvas, 860, -250, "menu icon", 80, 40).gameObject;
        GameObject icon = Picture("NameIcon", canvas, -700, -220, "name plate", 240, 60).gameObject;

        // The manager sits on a RectTransform child of the canvas at (0, 0). It is made before
        // FadeImage, so the fade still comes last.
        StorySceneManager story = Rect(Build.Make("StorySceneManager", canvas), 0, 0).AddComponent<StorySceneManager>();
        Image fade = FadeImage(canvas);

        AudioMixer mixer = new AudioMixer();
        mixer.name = "StoryMixer";
        story.backgroundImage = background;
        story.characterImage1 = character1;
        story.characterImage2 = character2;
        story.dialogueText = dialogue;
        story.fadeImage = fade;
        story.windowOff = windowOff;
        story.menu = menu;
        story.icon = icon;
        story.nextIcon = nextIcon;
        story.typingSound = Build.Clip("typing SE", 0.1f);
        story.audioMixer = mixer;
        story.bgmMixerGroup = Group(mixer, "BGM");
        story.seMixerGroup = Group(mixer, "SE");
        story.voiceMixerGroup = Group(mixer, "Voice");
        // Only the message window is listed. The window-off and menu icons and the name plate are
        // its siblings under the canvas, not its children.
        story.toggleObjects = new GameObject[] { messageWindow };
        // StoryLines throws if JumpBookmarkIndex no longer names the line after the stage, so a
        // misordered list stops this scene from building.
        story.dialogueEntries = StoryLines();

        // ScenarioManager gets the AdvEngine made here, and BootCustomProjectSetting gets a new
        // CustomProjectSetting through Build.Set by field name.
        AdvEngine adv = Build.Make<AdvEngine>("AdvEngine");
        Build.Make<ScenarioManager>("ScenarioManager").advEngine = adv;
        CustomProjectSetting setting = new CustomProjectSetting();
        setting.name = "CustomProjectSetting";
        Build.Set(Build.Make<BootCustomProjectSetting>("BootCustomProjectSetting"), "customProjectSetting", setting);
    }

    // Eight lines: an opening, a long line over two pages, a blank line, a bookmark, the jump to the
    // stage, and from JumpBookmarkIndex (the second bookmark) the lines after it that end in the jump
    // to the score table.
    private static List<DialogueEntry> StoryLines()
    {
        // Indices run as follows: 0 opening, 1 long line, 2 empty text, 3 first bookmark, 4 jump
        // to Stage1, 5 second bookmark, 6 thanks, 7 jump to Scoretitle.
        List<DialogueEntry> lines = new List<DialogueEntry>();

        // The story's pictures and music, shared by the lines that show them as one asset.
        Sprite storyBackground = Build.Sprite("story background", 1920, 1080);
        Sprite heroine = Build.Sprite("heroine", 600, 900);
        Sprite rival = Build.Sprite("rival", 600, 900);
        AudioClip storyBgm = Build.Clip("story BGM", 2f);

        DialogueEntry opening = Line("The night the sky fell, the town went quiet.");
        opening.bgSprite = storyBackground;
        opening.charSprite1 = heroine;
        opening.char1Pos = new Vector2(-400, -100);
        opening.bgm = storyBgm;
        opening.voiceClip = Build.Clip("heroine voice 1");
        lines.Add(opening);

        DialogueEntry longLine = Line("A second voice answered from the dark: the stars are not falling, they are coming home, "
            + "and someone has to meet them before they reach the ground.");
        longLine.charSprite2 = rival;
        longLine.char2Pos = new Vector2(400, -100);
        longLine.se = Build.Clip("footsteps SE");
        longLine.textColor = new Color(1f, 0.9f, 0.6f, 1f);
        longLine.textSpeed = 0.02f;
        longLine.letterInterval = 0.02f;
        // With 25 characters a line and 3 lines, a page holds at most 75 characters. This text has
        // 146 characters: more than 75, but not over 150.
        longLine.maxCharactersPerLine = 25;
        longLine.maxLines = 3;
        lines.Add(longLine);

        lines.Add(Line(""));

        DialogueEntry bookmark = Line("Remember this place. We start from here.");
        bookmark.bgSprite = storyBackground;
        bookmark.charSprite1 = heroine;
        bookmark.char1Pos = new Vector2(-400, -100);
        bookmark.charSprite2 = rival;
        bookmark.char2Pos = new Vector2(400, -100);
        bookmark.bgm = storyBgm;
        // bookmarkOrder numbers the two bookmarks 1 and 2, apart from their list positions 3 and
        // 5.
        bookmark.isBookmark = true;
        bookmark.bookmarkOrder = 1;
        // The zoom goes from scale 1.1 at (0, -40) to 1.4 at (120, 60), with zoomTime 1.5. Every
        // other line keeps the zero zoomScale that Line sets.
        bookmark.startZoomScale = new Vector2(1.1f, 1.1f);
        bookmark.startZoomPosition = new Vector2(0, -40);
        bookmark.zoomScale = new Vector2(1.4f, 1.4f);
        bookmark.targetZoomPosition = new Vector2(120, 60);
        bookmark.zoomTime = 1.5f;
        bookmark.particlePrefab = UiPrefab("StorySparkle", "story sparkle");
        bookmark.particlePosition = new Vector2(0, 200);
        lines.Add(bookmark);

        DialogueEntry toStage = Line("Then let's go!");
        toStage.se = Build.Clip("launch SE");
        toStage.jumpSceneName = "Stage1";
        lines.Add(toStage);

        // Index JumpBookmarkIndex: where the story resumes after the stage is cleared, the second bookmark.
        DialogueEntry after = Line("The sky is clear again. For now.");
        after.isBookmark = true;
        after.bookmarkOrder = 2;
        // This bookmark uses a background prefab instead of bgSprite. Its scroll runs from (-200,
        // 0) through (0, 40) to (200, 0) with scrollTime 2.
        after.bgPrefab = UiPrefab("DawnBackground", "dawn background", 1920, 1080);
        after.charSprite1 = heroine;
        after.char1Pos = new Vector2(-400, -100);
        after.charSprite2 = rival;
        after.char2Pos = new Vector2(400, -100);
        after.bgm = Build.Clip("ending BGM", 2f);
        after.scrollStartPosition = new Vector2(-200, 0);
        after.scrollMidPosition = new Vector2(0, 40);
        after.scrollEndPosition = new Vector2(200, 0);
        after.scrollTime = 2f;
        lines.Add(after);

        DialogueEntry thanks = Line("Thank you for coming with me.");
        thanks.voiceClip = Build.Clip("heroine voice 2");
        thanks.textColor = new Color(0.7f, 0.9f, 1f, 1f);
        lines.Add(thanks);

        DialogueEntry toScores = Line("Let's see how we did.");
        toScores.jumpSceneName = "Scoretitle";
        lines.Add(toScores);

        // The check compares against the entry built as after. With the Adds above in this order
        // it sits at index 5, and adding or removing any earlier line moves it and makes the scene
        // build throw.
        if (lines[JumpBookmarkIndex] != after)
        {
            throw new System.InvalidOperationException("JumpBookmarkIndex does not name the line after the stage.");
        }
        return lines;
    }

    // A line with no zoom: the inspector's lines set zoomScale to zero unless they zoom.
    private static DialogueEntry Line(string text)
    {
        DialogueEntry entry = new DialogueEntry();
        entry.text = text;
        entry.zoomScale = Vector2.zero;
        return entry;
    }

    /// <summary>
    /// The bookmark list is an empty RectTransform at the centre. The manager gets it together with
    /// the button prefab and the three button sprites.
    /// </summary>
    private static void BuildContinue()
    {
        MainCamera();
        Events();
        Transform canvas = Canvas();
        Picture("ContinueBackground", canvas, 0, 0, "continue background", 1920, 1080);
        GameObject list = Rect(Build.Make("BookmarkList", canvas), 0, 0);
        Button reset = UiButton("ResetButton", canvas, -200, -420, "Reset");
        Button title = UiButton("TitleButton", canvas, 200, -420, "Title");
        Image fade = FadeImage(canvas);

        // A bookmark button: Button, Image and a child Text that gets "STAGE n".
        GameObject buttonPrefab = Build.Prefab("BookmarkButton");
        buttonPrefab.AddComponent<RectTransform>();
        buttonPrefab.AddComponent<Image>().sprite = Build.Sprite("bookmark button", 120, 80);
        buttonPrefab.AddComponent<Button>();
        // The label child gets a RectTransform but no position of its own.
        Build.Text("BookmarkButtonText", buttonPrefab.transform, "STAGE").gameObject.AddComponent<RectTransform>();

        // The enemy that wanders the screen behind the list.
        GameObject enemyPrefab = Build.Prefab("WanderingEnemy");
        enemyPrefab.AddComponent<RectTransform>();
        enemyPrefab.AddComponent<Image>().sprite = Build.Sprite("wandering enemy", 64, 64);
        // The enemy's values live on the prefab. Cloner copies public fields on Instantiate, so
        // every copy starts with speed 120 and interval 2.
        WanderingEnemy wander = enemyPrefab.AddComponent<WanderingEnemy>();
        wander.speed = 120f;
        wander.changeDirectionInterval = 2f;

        // This SoundEffectPlayer gets only the select and decide sounds. The one in Scoretitle
        // also gets scoreBGM.
        SoundEffectPlayer sound = Build.Make<SoundEffectPlayer>("SoundEffectPlayer");
        sound.selectSE = Build.Clip("select SE", 0.5f);
        sound.decideSE = Build.Clip("decide SE", 1f);

        SceneFader fader = Build.Make<SceneFader>("SceneFader");
        fader.fadeImage = fade;

        ContinueSceneManager manager = Build.Make<ContinueSceneManager>("ContinueSceneManager");
        manager.bookmarkListContainer = list;
        manager.bookmarkButtonImages = new List<Sprite>
        {
            Build.Sprite("bookmark button 1", 120, 80),
            Build.Sprite("bookmark button 2", 120, 80),
            Build.Sprite("bookmark button 3", 120, 80)
        };
        manager.bookmarkButtonPrefab = buttonPrefab;
        manager.enemyPrefab = enemyPrefab;
        manager.resetButton = reset;
        manager.titleButton = title;
        manager.seVolume = 1f;
        // BGM plays at 0.2, while sound effects and voice stay at 1.
        manager.bgmVolume = 0.2f;
        manager.voiceVolume = 1f;
        manager.startSE = Build.Clip("continue start SE", 1f);
        manager.bgmClip = Build.Clip("continue BGM", 2f);
        manager.voiceClip = Build.Clip("continue voice");
        manager.soundEffectPlayer = sound;
        manager.sceneFader = fader;
        // Only the title button gets a listener here. The reset button is only passed to the
        // manager.
        title.onClick.AddListener(manager.OnBackToTitle);

        Build.Make<BookmarkSelector>("BookmarkSelector").selectedBookmarkIndex = 0;
    }

    /// <summary>
    /// Scoretitle makes no camera. The EventSystem that Events returns is kept so the return button
    /// can be selected at the end.
    /// </summary>
    private static void BuildScoretitle()
    {
        EventSystem events = Events();
        Transform canvas = Canvas();
        Picture("ScoreBackground", canvas, 0, 0, "score background", 1920, 1080);

        TextMeshProUGUI[] rows = new TextMeshProUGUI[10];
        for (int i = 0; i < rows.Length; i++)
        {
            // Rows are named ScoreText1 to ScoreText10 and spaced 60 apart. For example, i = 0
            // gives y = 330, and i = 9 gives 330 - 540 = -210.
            rows[i] = Rect(Build.Make("ScoreText" + (i + 1), canvas), 0, 330 - i * 60).AddComponent<TextMeshProUGUI>();
        }
        Button back = UiButton("ReturnButton", canvas, -250, -400, "Title");
        Button reset = UiButton("ResetScoresButton", canvas, 250, -400, "Reset Scores");
        Button resetGame = UiButton("ResetGameButton", canvas, 650, -400, "Reset Game");
        Image fade = FadeImage(canvas);

        Build.Make<ScoreManager>("ScoreManager");

        SoundEffectPlayer sound = Build.Make<SoundEffectPlayer>("SoundEffectPlayer");
        sound.scoreBGM = Build.Clip("score BGM", 2f);
        sound.selectSE = Build.Clip("select SE", 0.5f);
        sound.decideSE = Build.Clip("decide SE", 1f);

        SceneFader fader = Build.Make<SceneFader>("SceneFader");
        fader.fadeImage = fade;

        ScoretitleManager manager = Build.Make<ScoretitleManager>("ScoretitleManager");
        manager.scoreTexts = rows;
        manager.returnToTitleButton = back;
        manager.sceneFader = fader;
        manager.soundEffectPlayer = sound;
        manager.highScoreVoice = Build.Clip("high score voice");
        manager.topTenScoreVoice = Build.Clip("top ten voice");
        // Reset Scores calls the manager, and Reset Game calls a separate GameManagerResetter. The
        // return button is only handed to the manager.
        reset.onClick.AddListener(manager.ResetHighScores);

        GameManagerResetter resetter = Build.Make<GameManagerResetter>("GameManagerResetter");
        resetGame.onClick.AddListener(resetter.ResetGameManager);

        // The return button is selected first.
        events.SetSelectedGameObject(back.gameObject);
    }

    // Pieces shared by the scenes.

    private static void MainCamera()
    {
        // The camera stands at z = -10, in front of the canvas plane at z = 0. Its orthographic
        // size of 540 is half the 1080-pixel height.
        GameObject go = Build.Make("Main Camera", new Vector3(0, 0, -10));
        go.tag = "MainCamera";
        // One world unit per canvas pixel, so the screen spans the canvas.
        go.AddComponent<Camera>().orthographicSize = 540f;
    }

    /// <summary>
    /// Adds a StandaloneInputModule beside the EventSystem and returns the EventSystem, so a
    /// builder can set the first selection.
    /// </summary>
    private static EventSystem Events()
    {
        GameObject go = Build.Make("EventSystem");
        EventSystem events = go.AddComponent<EventSystem>();
        go.AddComponent<StandaloneInputModule>();
        return events;
    }

    private static Transform Canvas()
    {
        // The canvas is a bare object with a RectTransform at (0, 0), and each builder that calls
        // this makes a new one.
        return Rect(Build.Make("Canvas"), 0, 0).transform;
    }

    // Gives a UI object its RectTransform at a canvas position.
    private static GameObject Rect(GameObject go, float x, float y)
    {
        // Position is set in world space, not locally. A child given (x, y) lands at that canvas
        // position whatever its parent's position, which is why builders repeat absolute
        // coordinates for children.
        go.AddComponent<RectTransform>();
        go.transform.position = new Vector3(x, y, 0);
        return go;
    }

    private static Image Picture(string name, Transform parent, float x, float y, string role, float width = 100f, float height = 100f)
    {
        // Returns the Image, and callers that need the object use .gameObject. A null role leaves
        // the sprite empty and makes width and height unused.
        Image image = Rect(Build.Make(name, parent), x, y).AddComponent<Image>();
        if (role != null)
        {
            image.sprite = Build.Sprite(role, width, height);
        }
        return image;
    }

    // A full-screen black image, drawn last so it covers the rest.
    private static Image FadeImage(Transform canvas)
    {
        Image fade = Picture("FadeImage", canvas, 0, 0, null, 1920, 1080);
        // The colour is black with alpha 0, so the image starts fully transparent. It stays on top
        // only if each builder calls FadeImage after its other canvas children.
        fade.color = new Color(0, 0, 0, 0);
        return fade;
    }

    private static Button UiButton(string name, Transform parent, float x, float y, string label)
    {
        // GetChild(0) takes the button's first child as its label. Rect is applied to both, so the
        // button and its label sit at (x, y).
        Button button = Build.Button(name, parent, new Vector3(x, y, 0), label);
        button.GetComponent<Image>().sprite = Build.Sprite("button", 240, 60);
        Rect(button.gameObject, x, y);
        Rect(button.transform.GetChild(0).gameObject, x, y);
        return button;
    }

    private static Slider VolumeSlider(string name, Transform parent, float x, float y)
    {
        Slider slider = Rect(Build.Make(name, parent), x, y).AddComponent<Slider>();
        // The floor of 0.0001 keeps the value above zero. Its log10 is -4, so a decibel conversion
        // such as 20 × log10 would give -80 rather than negative infinity.
        slider.minValue = 0.0001f;
        slider.maxValue = 1f;
        return slider;
    }

    private static TMP_Dropdown Dropdown(string name, Transform parent, float x, float y, bool placeholder)
    {
        TMP_Dropdown dropdown = Rect(Build.Make(name, parent), x, y).AddComponent<TMP_Dropdown>();
        // Every dropdown gets the same three options, at indices 0 to 2.
        dropdown.options = new List<TMP_Dropdown.OptionData>
        {
            new TMP_Dropdown.OptionData("Option A"),
            new TMP_Dropdown.OptionData("Option B"),
            new TMP_Dropdown.OptionData("Option C")
        };
        if (placeholder)
        {
            // With a placeholder the dropdown starts with nothing chosen.
            TextMeshProUGUI hint = Rect(Build.Make("Placeholder", dropdown.transform), x, y).AddComponent<TextMeshProUGUI>();
            // The placeholder child gets the dropdown's own (x, y), so it sits exactly over the
            // dropdown.
            hint.text = "Select...";
            dropdown.placeholder = hint;
            dropdown.value = -1;
        }
        return dropdown;
    }

    private static AudioMixerGroup Group(AudioMixer mixer, string name)
    {
        // Each call makes a new group named after its role and pointed at the scene's mixer. Two
        // calls with the same name give two separate groups.
        AudioMixerGroup group = new AudioMixerGroup();
        group.name = name;
        group.audioMixer = mixer;
        return group;
    }

    // A UI prefab showing one placeholder sprite.
    private static GameObject UiPrefab(string name, string role, float width = 64f, float height = 64f)
    {
        // The sprite defaults to 64 x 64. DawnBackground passes 1920 x 1080 to cover the screen.
        GameObject prefab = Build.Prefab(name);
        prefab.AddComponent<RectTransform>();
        prefab.AddComponent<Image>().sprite = Build.Sprite(role, width, height);
        return prefab;
    }
}
