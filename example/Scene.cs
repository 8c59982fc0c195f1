/*
 * Builds the game's object tree in code and returns the CGameLogic that holds it. Load creates the
 * audio first, then the camera, the logic and its service objects, the five screens in a fixed
 * order, the message box, the tutorial and the input manager, and only then calls
 * EngineHost.LoadScene. Small helpers create objects under a GameObject or Component at a local
 * position and attach components with preset fields. s_Touch holds the touch manager made most
 * recently: Screen, MessageBox and Tutorial replace it, and Touchable adds each new collider to
 * it. So every collider joins the manager of the owner created last before it.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

// The scene that Unity would load, laid out in code: the objects, their components and the values that the inspector
// sets. The frame is 768 x 1024 around the origin (x -384..384, y -512..512). Art is a blank placeholder: tk2dSprites
// without images. Each object is named after the field that holds it, less "m_"; list items with their index.
public static class Scene
{
    /// <summary>
    /// Null until the first Screen call; nothing made before the main menu calls Touchable.
    /// </summary>
    private static CTouchManager s_Touch; // the touch manager that takes the colliders being made

    /// <summary>
    /// Order matters: Audio must come first, the main menu must be in m_Screens before Career reads
    /// index 0, and LoadScene runs only after every field is wired.
    /// </summary>
    public static CGameLogic Load()
    {
        Audio();

        GameObject cameraObject = Obj("Camera", null, 0f, 0f);
        Camera camera = cameraObject.AddComponent<Camera>();
        // CGameCamera gets the Camera on its own object.
        cameraObject.AddComponent<CGameCamera>().m_Camera = camera;

        CGameLogic logic = Obj("GameLogic", null, 0f, 0f).AddComponent<CGameLogic>();
        logic.m_ScreenTransition = Obj("ScreenTransition", null, 0f, 0f).AddComponent<CScreenTransition>();
        logic.m_GameCenter = Obj("GameCenter", null, 0f, 0f).AddComponent<CGameCenter>();
        logic.m_InAppPurchasing = Obj("InAppPurchasing", null, 0f, 0f).AddComponent<CInAppPurchasing>();
        logic.m_Advertising = Obj("Advertising", null, 0f, 0f).AddComponent<CAdvertising>();
        logic.m_Advertising.m_InAppPurchasing = logic.m_InAppPurchasing;
        // The Applifier object sits under Advertising and is deactivated right away.
        logic.m_Advertising.m_Applifier = Obj("Applifier", logic.m_Advertising, 0f, 0f).AddComponent<ApplifierImpactMobile>();
        logic.m_Advertising.m_Applifier.gameObject.SetActive(false);

        logic.m_Screens = new List<CGameScreen>();
        // The main menu is index 0, the board 1, settings 2, career 3 and scores 4.
        logic.m_Screens.Add(MainMenu(logic));
        logic.m_Screens.Add(GameBoard(logic));
        logic.m_Screens.Add(Settings(logic));
        logic.m_Screens.Add(Career(logic));
        logic.m_Screens.Add(Scores(logic));
        logic.m_MessageBox = MessageBox();
        logic.m_Tutorial = Tutorial(logic);

        // InputManager and its particle make no colliders, so s_Touch stays the tutorial's.
        CInputManager input = Obj("InputManager", null, 0f, 0f).AddComponent<CInputManager>();
        input.m_GameLogic = logic;
        input.m_TouchParticle = Obj("TouchParticle", null, 0f, 0f).AddComponent<CTouchParticle>();
        input.m_TouchParticle.m_TouchParticle = input.m_TouchParticle.gameObject.AddComponent<ParticleSystem>();
        input.m_TouchParticle.m_IsOn = true;

        EngineHost.LoadScene();
        return logic;
    }

    // First, so that its Awake sets CAudioManager.Instance before the others use it. A source a field, its clip so named.
    private static void Audio()
    {
        // Each public AudioSource field gets a child named after the field minus its first two
        // characters, with a clip of the same name. A source loops only when that name contains
        // "Music".
        CAudioManager audio = Obj("AudioManager", null, 0f, 0f).AddComponent<CAudioManager>();
        foreach (FieldInfo field in typeof(CAudioManager).GetFields())
        {
            if (field.FieldType == typeof(AudioSource))
            {
                string name = field.Name.Substring(2);
                AudioSource source = Obj(name, audio, 0f, 0f).AddComponent<AudioSource>();
                source.clip = new AudioClip(name, 1f);
                source.loop = name.Contains("Music");
                field.SetValue(audio, source);
            }
        }
    }

    #region Screens

    private static CGameScreenMainMenu MainMenu(CGameLogic logic)
    {
        CGameScreenMainMenu menu = Screen<CGameScreenMainMenu>("MainMenu", logic);

        // The lamp hangs at the top, its on and off sprites overlapping 60 below it.
        menu.m_Lamp = Obj("Lamp", menu, 0f, 400f).AddComponent<CGameMainMenuLamp>();
        menu.m_Lamp.m_LampOn = Sprite("LampOn", menu.m_Lamp, 0f, -60f).gameObject;
        menu.m_Lamp.m_LampOff = Sprite("LampOff", menu.m_Lamp, 0f, -60f).gameObject;
        menu.m_Lamp.m_Shadows = new List<CGameMainMenuShadow>();
        // The two shadows sit at x -250 and 250 near the bottom, each with a range of -40..40 in
        // x.
        for (int i = 0; i < 2; i++)
        {
            CGameMainMenuShadow shadow = Obj("Shadow" + i, menu, i == 0 ? -250f : 250f, -440f).AddComponent<CGameMainMenuShadow>();
            shadow.m_Shadow = Sprite("Shadow", shadow, 0f, 0f).gameObject;
            shadow.m_ShadowMinPosition = new Vector3(-40f, 0f, 0f);
            shadow.m_ShadowMaxPosition = new Vector3(40f, 0f, 0f);
            menu.m_Lamp.m_Shadows.Add(shadow);
        }

        menu.m_Doors = Obj("Doors", menu, 0f, -40f).AddComponent<CDoors>();
        menu.m_Doors.m_DoorsBehind = Sprite("DoorsBehind", menu.m_Doors, 0f, 0f).gameObject;
        // The text starts at y -300 and is given an end at 300 and a speed of 40. It is created
        // between the back and front door sprites.
        menu.m_Doors.m_Text = Obj("Text", menu.m_Doors, 0f, -300f).AddComponent<CBehindDoorsText>();
        menu.m_Doors.m_Text.m_StartPosition = new Vector3(0f, -300f, 0f);
        menu.m_Doors.m_Text.m_EndPosition = new Vector3(0f, 300f, 0f);
        menu.m_Doors.m_Text.m_MoveSpeed = 40f;
        menu.m_Doors.m_DoorsFront = Sprite("DoorsFront", menu.m_Doors, 0f, 0f).gameObject;
        // The name overload of MoveArea gives a non-touchable 300 x 460 collider and leaves the
        // area disabled.
        menu.m_Doors.m_TextMoveArea = MoveArea("TextMoveArea", menu.m_Doors, 0f, 0f, 300f, 460f, menu.m_Doors.m_Text.gameObject);
        menu.m_Doors.m_TextMoveArea.m_MaxOverflow = new Vector2(0f, 80f);

        // The hide position y 640 lies above the frame top of 512, so hiding moves the button out
        // of view.
        menu.m_SettingsButton = Control<CGuiButton>("SettingsButton", menu, 300f, 440f, 120f, 120f);
        ShowHide(menu.m_SettingsButton, new Vector2(300f, 440f), new Vector2(300f, 640f));
        menu.m_InfoButton = Checkbox("InfoButton", menu, -300f, 440f);
        ShowHide(menu.m_InfoButton, new Vector2(-300f, 440f), new Vector2(-300f, 640f));

        // Eight shoulders in two columns (x -250 and 250) on rows at y 200, 50, -100 and -250.
        // Shoulder builds each at its hidden position off the frame.
        menu.m_ShoulderSinglePlay = Shoulder("ShoulderSinglePlay", menu, -250f, 200f);
        menu.m_ShoulderCareerPlay = Shoulder("ShoulderCareerPlay", menu, 250f, 200f);
        menu.m_ShoulderContinueSingle = Shoulder("ShoulderContinueSingle", menu, -250f, 50f);
        menu.m_ShoulderNewGame = Shoulder("ShoulderNewGame", menu, 250f, 50f);
        menu.m_ShoulderGameMenu = Shoulder("ShoulderGameMenu", menu, -250f, -100f);
        menu.m_ShoulderContinueCareer = Shoulder("ShoulderContinueCareer", menu, 250f, -100f);
        menu.m_ShoulderQuitCareer = Shoulder("ShoulderQuitCareer", menu, -250f, -250f);
        menu.m_ShoulderGetRidOff = Shoulder("ShoulderGetRidOff", menu, 250f, -250f);

        // Zooming the menu to 1.7 goes with showing the board, and zooming back to 1 with showing
        // the menu.
        menu.m_ShowGameBoardAnimator = Animator(menu, EAnimationType.Zoom, new Vector3(1.7f, 1.7f, 1f), 0.4f);
        menu.m_ShowMainMenuAnimator = Animator(menu, EAnimationType.Zoom, Vector3.one, 0.4f);
        menu.m_FadeAnimator = menu.gameObject.AddComponent<CFadeAnimator>();
        menu.m_FadeAnimator.m_ObjectsToFade = new List<GameObject>();
        menu.m_FadeAnimator.m_ObjectsToFade.Add(Sprite("ObjectToFade0", menu, 0f, 0f).gameObject);

        GameObject grass = Obj("Grass", menu, 0f, -480f);
        grass.AddComponent<MeshFilter>();
        grass.AddComponent<MeshRenderer>();
        grass.AddComponent<CGrass>();
        return menu;
    }

    // Ten rows from the bottom, each with the slots of every difficulty (Easy 4, Medium 5, Hard 6 columns; the
    // difficulty's own are active) and its score bulbs; the hidden row under its sheet; the colour supply below.
    private static CGameBoard GameBoard(CGameLogic logic)
    {
        CGameBoard board = Screen<CGameBoard>("GameBoard", logic);

        board.m_PinchGrid = Obj("PinchGrid", board, 0f, 0f).AddComponent<CPinchGrid>();
        board.m_PinchGrid.m_Rows = new CGridRow[10];
        for (int r = 0; r < 10; r++)
        {
            // Row r sits at y = -360 + 60r: row 0 at -360, row 9 at 180, under the hidden row at
            // 270.
            CGridRow row = Obj("Row" + r, board.m_PinchGrid, 0f, -360f + r * 60f).AddComponent<CGridRow>();
            // Slot names repeat across difficulties: "Slot3_0" exists three times in row 3, once
            // per difficulty. Find in Player picks among them by rank.
            row.m_AllSlots = Slots(row, "Slot" + r + "_", true);
            row.m_RowScore = Obj("RowScore", row, 230f, 0f).AddComponent<CRowScore>();
            row.m_RowScore.m_WhiteBulbs = new GameObject[6];
            row.m_RowScore.m_OrangeBulbs = new GameObject[6];
            for (int i = 0; i < 6; i++)
            {
                // The white and orange bulb i share a position, x = 20i - 50, from -50 to 50.
                row.m_RowScore.m_WhiteBulbs[i] = Sprite("WhiteBulb" + i, row.m_RowScore, i * 20f - 50f, 0f).gameObject;
                row.m_RowScore.m_OrangeBulbs[i] = Sprite("OrangeBulb" + i, row.m_RowScore, i * 20f - 50f, 0f).gameObject;
            }
            board.m_PinchGrid.m_Rows[r] = row;
        }
        board.m_PinchHidden = Obj("PinchHidden", board, 0f, 270f).AddComponent<CPinchHidden>();
        // The hidden row's slots get no colliders, so they cannot be touched.
        board.m_PinchHidden.m_AllSlots = Slots(board.m_PinchHidden, "Slot", false);
        board.m_PinchHidden.m_Sheet = Sprite("Sheet", board.m_PinchHidden, -60f, 0f).gameObject;

        board.m_SupplyPinches = new CPinch[8];
        for (int i = 0; i < 8; i++)
        {
            // Eight supply pinches from x -340 to 220 in steps of 80, each with a touchable 70 x
            // 70 collider.
            GameObject pinch = Sprite("SupplyPinch" + i, board, -340f + i * 80f, -450f).gameObject;
            Touchable(pinch, 70f, 70f, true);
            board.m_SupplyPinches[i] = pinch.AddComponent<CPinch>();
        }
        board.m_DragPinch = Sprite("DragPinch", board, 0f, 0f).gameObject.AddComponent<CPinch>();
        // The drag pinch starts inactive.
        board.m_DragPinch.gameObject.SetActive(false);
        board.m_EvaluateButton = Control<CGuiButton>("EvaluateButton", board, 320f, -450f, 110f, 90f);

        board.m_ScoreTime = Obj("ScoreTime", board, 0f, 380f).AddComponent<CScoreTime>();
        board.m_ScoreTime.m_TimeDigits = new CDigitAnimation[3];
        for (int i = 0; i < 3; i++)
        {
            // Time digits sit at x -200, -180 and -160, each with a linear change curve; the score
            // number has six digits from x 50.
            GameObject digit = Obj("TimeDigit" + i, board.m_ScoreTime, -200f + i * 20f, 0f);
            digit.AddComponent<MeshFilter>();
            digit.AddComponent<MeshRenderer>();
            board.m_ScoreTime.m_TimeDigits[i] = digit.AddComponent<CDigitAnimation>();
            board.m_ScoreTime.m_TimeDigits[i].m_ChangeAnimation = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        }
        board.m_ScoreTime.m_ScoreNumber = Number("ScoreNumber", board.m_ScoreTime, 50f, 0f, 6);

        board.m_Ball = Obj("Ball", board, 0f, 460f);
        board.m_Ball.AddComponent<CBall>().m_LightSprite = Sprite("LightSprite", board.m_Ball, 0f, 0f);
        board.m_RotorLeft = Sprite("RotorLeft", board, -300f, 300f).gameObject;
        board.m_RotorRight = Sprite("RotorRight", board, 300f, 300f).gameObject;

        // The reverse of the menu's zoom: 0.6 goes with the menu, 1 with the board.
        board.m_ShowMainMenuAnimator = Animator(board, EAnimationType.Zoom, new Vector3(0.6f, 0.6f, 1f), 0.5f);
        board.m_ShowGameBoardAnimator = Animator(board, EAnimationType.Zoom, Vector3.one, 0.5f);
        // Built last, because it reads board.m_ScoreTime and adds a show/hide animator to it.
        board.m_GameEnd = GameEnd(board, logic);
        return board;
    }

    // m_AllSlots of a row: Easy's four columns, Medium's five, Hard's six, each slot with its pinch.
    private static CPinchSlot[] Slots(Component row, string name, bool touchable)
    {
        List<CPinchSlot> slots = new List<CPinchSlot>();
        for (int d = 0; d < 3; d++)
        {
            for (int c = 0; c < d + 4; c++)
            {
                // Columns are centred on x -60, 70 apart. Easy (d 0) gives c - 1.5 = -1.5..1.5, so
                // x -165, -95, -25, 45. Hard (d 2) gives c - 2.5, so x -235 to 115.
                GameObject go = Obj(name + c, row, -60f + (c - (d + 3) * 0.5f) * 70f, 0f);
                if (touchable)
                {
                    // Only grid rows get 64 x 56 touchable colliders; the hidden row passes false.
                    Touchable(go, 64f, 56f, true);
                }
                CGridColumn column = go.AddComponent<CGridColumn>();
                column.m_Column = c;
                // d 0, 1, 2 are cast straight to EGameDifficulty, with 4, 5 and 6 columns.
                column.m_GameDifficulty = (EGameDifficulty)d;
                CPinchSlot slot = go.AddComponent<CPinchSlot>();
                slot.m_Pinch = Sprite("Pinch", go, 0f, 0f).gameObject.AddComponent<CPinch>();
                slots.Add(slot);
            }
        }
        return slots.ToArray();
    }

    // The game end over the board: fade, steps, score panel, shoulders. CGameEnd comes last: its Awake uses the rest.
    private static CGameEnd GameEnd(CGameBoard board, CGameLogic logic)
    {
        GameObject go = Sprite("GameEnd", board, 0f, 0f).gameObject;
        // The score/time moves to y 160 to show and back to 380, where the board built it.
        CShowHideAnimator scoreTimeAnimator = ShowHide(board.m_ScoreTime, new Vector2(0f, 160f), new Vector2(0f, 380f));
        // The end button and the score panel are built at y -700, their hide positions below the
        // frame bottom of -512.
        CGuiButton endGameButton = Control<CGuiButton>("EndGameButton", go, 0f, -700f, 200f, 90f);
        CShowHideAnimator endGameButtonAnimator = ShowHide(endGameButton, new Vector2(0f, -150f), new Vector2(0f, -700f));
        CNumberAnimation scorePanel = Number("ScorePanel", go, -60f, -700f, 6);
        CShowHideAnimator scorePanelAnimator = ShowHide(scorePanel, new Vector2(-60f, 0f), new Vector2(-60f, -700f));
        // Replay and continue share one spot at -250,-300.
        CShoulder replay = Shoulder("ReplayShoulder", go, -250f, -300f);
        CShoulder next = Shoulder("ContinueShoulder", go, -250f, -300f);
        CShoulder gameMenu = Shoulder("GameMenuShoulder", go, 250f, -300f);
        ParticleSystem ovation = Obj("OvationParticle", go, 0f, 0f).AddComponent<ParticleSystem>();
        CReviewHelper review = Obj("Review", go, 0f, 0f).AddComponent<CReviewHelper>();
        review.m_GameLogic = logic;

        CGameEnd end = go.AddComponent<CGameEnd>();
        end.m_GameBoard = board;
        end.m_ScoreTime = board.m_ScoreTime;
        end.m_ScoreTimeAnimator = scoreTimeAnimator;
        end.m_EndGameButton = endGameButton;
        end.m_EndGameButtonAnimator = endGameButtonAnimator;
        end.m_ScorePanel = scorePanel;
        end.m_ScorePanelAnimator = scorePanelAnimator;
        end.m_ReplayShoulder = replay;
        end.m_ContinueShoulder = next;
        end.m_GameMenuShoulder = gameMenu;
        end.m_OvationParticle = ovation;
        end.m_Review = review;
        end.m_SmallFont = new GUIStyle();
        end.m_LargeFont = new GUIStyle();
        return end;
    }

    private static CGameScreenSettings Settings(CGameLogic logic)
    {
        CGameScreenSettings settings = Screen<CGameScreenSettings>("Settings", logic);
        // Its three buttons end up at y 300, 190 and 80 (DifficultySetting steps 110 down).
        settings.m_DifficultySetting = DifficultySetting(settings, -200f, 300f);

        settings.m_AudioSetting = Obj("AudioSetting", settings, 0f, -20f).AddComponent<CAudioSetting>();
        // The two tracks sit at y -20 and -140 in the frame, 120 apart under AudioSetting.
        settings.m_AudioSetting.m_MusicVolume = Volume("MusicVolume", settings.m_AudioSetting, 0f);
        settings.m_AudioSetting.m_SfxVolume = Volume("SfxVolume", settings.m_AudioSetting, -120f);

        settings.m_CareerButton = Diode("CareerButton", settings, 200f, 300f);
        settings.m_ScoreButton = Diode("ScoreButton", settings, 200f, 180f);
        settings.m_SocialButton = Control<CGuiButton>("SocialButton", settings, 200f, 60f, 200f, 90f);
        settings.m_CheatButton = Checkbox("CheatButton", settings, -150f, -300f);
        settings.m_NoSaveButton = Checkbox("NoSaveButton", settings, 150f, -300f);
        settings.m_BackButton = Control<CGuiButton>("BackButton", settings, -300f, 440f, 120f, 120f);
        return settings;
    }

    private static CGameScreenCareer Career(CGameLogic logic)
    {
        CGameScreenCareer career = Screen<CGameScreenCareer>("Career", logic);

        // Built 100 to the left of the centre.
        GameObject map = Obj("CareerBoard", career, -100f, 0f);
        // A non-touchable collider 768 wide, the frame's full width, and 700 high catches the
        // drags. This overload of MoveArea leaves the area enabled.
        CInputHandleElement touchArea = Touchable(Obj("TouchArea", career, 0f, 0f), 768f, 700f, true);
        career.m_CareerBoard = MoveArea(map, touchArea, map);
        career.m_CareerBoard.m_MaxOverflow = new Vector2(100f, 0f);

        // the start and five levels of 20 %, joined by paths of chosen difficulties
        float[] x = { 100f, -150f, 350f, -400f, 600f, -650f };
        // x[i] and y[i] place level i on the map, with index 0 the start.
        float[] y = { 0f, 150f, -150f, -100f, 100f, 150f };
        career.m_CareerLevels = new List<CCareerLevel>();
        for (int i = 0; i < x.Length; i++)
        {
            GameObject go = Obj(i == 0 ? "CareerStart" : "CareerLevel" + i, map, x[i], y[i]);
            // Level colliders are registered but not touchable.
            Touchable(go, 80f, 80f, false);
            CCareerLevel level = go.AddComponent<CCareerLevel>();
            level.m_Level = i;
            // Each of the five levels adds 20; the start adds 0.
            level.m_PercentAddon = i == 0 ? 0 : 20;
            level.m_Bulb = Sprite("Bulb", go, 0f, 0f);
            career.m_CareerLevels.Add(level);
        }
        career.m_CareerStart = career.m_CareerLevels[0];

        // Row i of ends gives the two levels joined by path i, with difficulties[i] as its
        // difficulty. Path 3 joins levels 1 and 3, Medium, placed at the midpoint ((-150 - 400)/2,
        // (150 - 100)/2) = (-275, 25).
        int[,] ends = { { 0, 1 }, { 0, 2 }, { 1, 2 }, { 1, 3 }, { 2, 4 }, { 3, 5 }, { 4, 5 } };
        EGameDifficulty[] difficulties = { EGameDifficulty.Easy, EGameDifficulty.Hard, EGameDifficulty.Medium,
            EGameDifficulty.Medium, EGameDifficulty.Hard, EGameDifficulty.Hard, EGameDifficulty.Easy };
        List<CCareerLevelPath>[] paths = new List<CCareerLevelPath>[x.Length];
        for (int i = 0; i < x.Length; i++)
        {
            paths[i] = new List<CCareerLevelPath>();
        }
        for (int i = 0; i < difficulties.Length; i++)
        {
            int a = ends[i, 0], b = ends[i, 1];
            CCareerLevelPath path = Sprite("Path" + i, map, (x[a] + x[b]) * 0.5f, (y[a] + y[b]) * 0.5f).gameObject.AddComponent<CCareerLevelPath>();
            path.m_Level1 = career.m_CareerLevels[a];
            path.m_Level2 = career.m_CareerLevels[b];
            path.m_Difficulty = difficulties[i];
            // A path is added to both ends' lists: the start gets paths 0 and 1, and level 5 gets
            // paths 5 and 6.
            paths[a].Add(path);
            paths[b].Add(path);
        }
        for (int i = 0; i < x.Length; i++)
        {
            career.m_CareerLevels[i].m_Paths = paths[i].ToArray();
        }

        // The same top-corner layout as the main menu, with the back button taking the settings
        // button's side.
        career.m_InfoButton = Checkbox("InfoButton", career, -300f, 440f);
        career.m_InfoButtonShowHideAnimator = ShowHide(career.m_InfoButton, new Vector2(-300f, 440f), new Vector2(-300f, 640f));
        career.m_BackButton = Control<CGuiButton>("BackButton", career, 300f, 440f, 120f, 120f);
        career.m_BackButtonShowHideAnimator = ShowHide(career.m_BackButton, new Vector2(300f, 440f), new Vector2(300f, 640f));

        // Built at y -750, its hide position, below the frame; showing moves it to -330.
        CCareerInfoPanel panel = Obj("InfoPanel", career, 0f, -750f).AddComponent<CCareerInfoPanel>();
        panel.m_Percents = Number("Percents", panel, -200f, 60f, 3);
        panel.m_Score = Number("Score", panel, 100f, 60f, 7);
        panel.m_Progress = Obj("Progress", panel, 0f, -20f).AddComponent<CProgressBar>();
        panel.m_Progress.m_Bar = Sprite("Bar", panel.m_Progress, 0f, 0f).transform;
        // X scale 0 starts the bar empty.
        panel.m_Progress.m_Bar.localScale = new Vector3(0f, 1f, 1f);
        panel.m_EraseButton = Control<CGuiButton>("EraseButton", panel, 0f, -100f, 200f, 80f);
        panel.m_ShowAnimator = Animator(panel, EAnimationType.Move, new Vector3(0f, -330f, 0f), 0.4f);
        panel.m_HideAnimator = Animator(panel, EAnimationType.Move, new Vector3(0f, -750f, 0f), 0.4f);
        career.m_InfoPanel = panel;

        // Built at y 800, its hide position, above the frame; showing moves it to 200.
        CCareerEndCongratulation end = Obj("CareerEndCongratulation", career, 0f, 800f).AddComponent<CCareerEndCongratulation>();
        end.m_GuiStyle1 = new GUIStyle();
        end.m_GuiStyle2 = new GUIStyle();
        end.m_ShowAnimator = Animator(end, EAnimationType.Move, new Vector3(0f, 200f, 0f), 0.5f);
        end.m_HideAnimator = Animator(end, EAnimationType.Move, new Vector3(0f, 800f, 0f), 0.5f);
        career.m_CareerEndCongratulation = end;
        // A 40 x 40 non-touchable collider in the bottom-right corner, inside the frame's 384 x
        // 512 half-size.
        career.m_CareerEndFake = Touchable(Obj("CareerEndFake", career, 360f, -490f), 40f, 40f, false);
        // Index 0 is the main menu, added before Career.
        career.m_BackToScreen = logic.m_Screens[0];
        return career;
    }

    private static CGameScreenScore Scores(CGameLogic logic)
    {
        CGameScreenScore scores = Screen<CGameScreenScore>("Scores", logic);
        scores.m_BackButton = Control<CGuiButton>("BackButton", scores, -300f, 440f, 120f, 120f);
        scores.m_DifficultySetting = DifficultySetting(scores, -250f, 300f);
        scores.m_Score = Obj("Score", scores, 50f, 330f).AddComponent<CScore>();
        scores.m_Score.m_GuiStyle = new GUIStyle();
        // A touchable 560 x 450 area below the score text.
        scores.m_Score.m_TouchedArea = Touchable(Obj("TouchedArea", scores, 50f, 130f), 560f, 450f, true);
        return scores;
    }

    #endregion

    #region Message box, tutorial

    private static CMessageBox MessageBox()
    {
        CMessageBox box = Obj("MessageBox", null, 0f, 0f).AddComponent<CMessageBox>();
        // s_Touch is replaced before the OK and Cancel buttons are made, so their colliders join
        // the box's own manager. The box is then deactivated.
        box.m_TouchManager = s_Touch = TouchManager(box);
        box.m_TitleGuiStyle = new GUIStyle();
        box.m_TextGuiStyle = new GUIStyle();
        box.m_OkButton = Control<CGuiButton>("OkButton", box, -130f, -100f, 200f, 90f);
        box.m_CancelButton = Control<CGuiButton>("CancelButton", box, 130f, -100f, 200f, 90f);
        box.gameObject.SetActive(false);
        return box;
    }

    private static CTutorial Tutorial(CGameLogic logic)
    {
        CTutorial tutorial = Obj("Tutorial", null, 0f, 800f).AddComponent<CTutorial>();
        tutorial.gameObject.AddComponent<MeshFilter>();
        tutorial.gameObject.AddComponent<MeshRenderer>();
        tutorial.m_GameLogic = logic;
        // Replaced before the tutorial buttons, which join this manager and no screen's.
        tutorial.m_TouchManager = s_Touch = TouchManager(tutorial);
        tutorial.m_GameBoardTutorialMesh = new Mesh();
        tutorial.m_CareerTutorialMesh = new Mesh();
        tutorial.m_TextGuiStyle = new GUIStyle();
        tutorial.m_ButtonsDescriptionGuiStyle = new GUIStyle();
        // Shows at y 256, hides at 800, where it was built.
        tutorial.m_ShowHideAnimator = ShowHide(tutorial, new Vector2(0f, 256f), new Vector2(0f, 800f));
        tutorial.m_DisableTutorialButton = Control<CGuiButton>("DisableTutorialButton", tutorial, -90f, 199f, 100f, 60f);
        tutorial.m_SkipTutorialButton = Control<CGuiButton>("SkipTutorialButton", tutorial, 135f, 199f, 100f, 60f);
        tutorial.m_MainMenuHelpButton = Control<CGuiButton>("MainMenuHelpButton", tutorial, 300f, 250f, 80f, 60f);

        // The hand moves from -200 to 0 at y -100 over 2 s with a linear curve. It starts inactive
        // and belongs to the first board step.
        CTutorialAnimation hand = Obj("Hand", tutorial, 0f, 0f).AddComponent<CTutorialAnimation>();
        hand.m_Texture = hand.gameObject.AddComponent<tk2dSprite>();
        hand.m_MoveFrom = new Vector3(-200f, -100f, 0f);
        hand.m_MoveTo = new Vector3(0f, -100f, 0f);
        hand.m_MoveAnimationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        hand.m_Time = 2f;
        hand.gameObject.SetActive(false);

        tutorial.m_GameBoardSteps = new List<CTutorialStep>();
        tutorial.m_GameBoardSteps.Add(Step("GameBoardStep0", tutorial, "Drag a pinch from the supply onto the active row.", hand));
        tutorial.m_GameBoardSteps.Add(Step("GameBoardStep1", tutorial, "The row is full: press the evaluate button."));
        tutorial.m_GameBoardSteps.Add(Step("GameBoardStep2", tutorial, "A white bulb: a right colour in the right place.",
            null, "An orange bulb: a right colour in the wrong place."));
        tutorial.m_GameBoardSteps.Add(Step("GameBoardStep3", tutorial, "Go on row by row until you break the code."));
        tutorial.m_CareerSteps = new List<CTutorialStep>();
        tutorial.m_CareerSteps.Add(Step("CareerStep0", tutorial, "Play a level next to a lit bulb; win it to light it up."));
        return tutorial;
    }

    private static CTutorialStep Step(string name, CTutorial tutorial, string text, CTutorialAnimation animation = null, string text2 = null)
    {
        CTutorialStep step = Obj(name, tutorial, 0f, 0f).AddComponent<CTutorialStep>();
        step.m_Tutorial = tutorial;
        // One part, or two when text2 is given; the animation only goes on the first part.
        step.m_Parts = new CTutorialStep.Part[text2 == null ? 1 : 2];
        for (int i = 0; i < step.m_Parts.Length; i++)
        {
            step.m_Parts[i] = new CTutorialStep.Part();
            step.m_Parts[i].m_Text = i == 0 ? text : text2;
        }
        if (animation != null)
        {
            step.m_Parts[0].m_Animations = new CTutorialAnimation[] { animation };
        }
        return step;
    }

    #endregion

    #region Helpers

    // parent: a GameObject, a Component or null
    private static GameObject Obj(string name, Object parent, float x, float y)
    {
        GameObject go = new GameObject(name);
        // A Component is replaced by its GameObject. Null leaves the object at the root, and the
        // position is set after parenting, so it is local to the parent.
        Component component = parent as Component;
        GameObject parentObject = component != null ? component.gameObject : parent as GameObject;
        if (parentObject != null)
        {
            go.transform.parent = parentObject.transform;
        }
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    private static tk2dSprite Sprite(string name, Object parent, float x, float y)
    {
        return Obj(name, parent, x, y).AddComponent<tk2dSprite>();
    }

    private static T Screen<T>(string name, CGameLogic logic) where T : CGameScreen
    {
        // Screens sit at the root. Each gets a touch manager that becomes s_Touch, so the
        // colliders made after it belong to this screen.
        T screen = Obj(name, null, 0f, 0f).AddComponent<T>();
        screen.m_GameLogic = logic;
        screen.m_TouchManager = s_Touch = TouchManager(screen);
        return screen;
    }

    private static CTouchManager TouchManager(Component owner)
    {
        CTouchManager manager = owner.gameObject.AddComponent<CTouchManager>();
        manager.m_Colliders = new List<CTouchCollider>();
        return manager;
    }

    // A box collider (listed in the current touch manager) and its input element.
    private static CInputHandleElement Touchable(GameObject go, float width, float height, bool touchable)
    {
        // A collider with touchable false is still listed in the manager. Find in Player ranks
        // touchable ones higher.
        CTouchCollider collider = go.AddComponent<CTouchCollider>();
        collider.m_Touchable = touchable;
        collider.m_Type = ETouchColliderType.AABB;
        collider.m_BaseSize = new Vector2(width, height);
        s_Touch.m_Colliders.Add(collider);
        CInputHandleElement element = go.AddComponent<CInputHandleElement>();
        element.m_TouchCollider = collider;
        return element;
    }

    private static T Control<T>(string name, Object parent, float x, float y, float width, float height, bool touchable = true)
        where T : CGuiControl
    {
        // The control's collider is made and registered before its Texture child.
        GameObject go = Obj(name, parent, x, y);
        CInputHandleElement element = Touchable(go, width, height, touchable);
        T control = go.AddComponent<T>();
        control.m_InputHandleElement = element;
        control.m_Texture = Sprite("Texture", go, 0f, 0f);
        return control;
    }

    private static CGuiCheckbox Checkbox(string name, Object parent, float x, float y)
    {
        CGuiCheckbox box = Control<CGuiCheckbox>(name, parent, x, y, 120f, 120f);
        box.m_TextureSelected = Sprite("TextureSelected", box, 0f, 0f);
        return box;
    }

    private static CButtonWithDiode Diode(string name, Object parent, float x, float y)
    {
        CButtonWithDiode button = Control<CButtonWithDiode>(name, parent, x, y, 200f, 90f);
        button.m_SpriteDiode = Sprite("SpriteDiode", button, -80f, 0f);
        return button;
    }

    // One CAnimation (linear, `time` seconds) on the object, run by its own CAnimator.
    private static CAnimator Animator(Component target, EAnimationType type, Vector3 value, float time)
    {
        // Every call adds a further CAnimation and CAnimator to the same object, so ShowHide
        // leaves two of each. A Vector2 value becomes a Vector3 with z 0.
        CAnimation animation = target.gameObject.AddComponent<CAnimation>();
        animation.m_AnimationType = type;
        animation.m_AnimationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
        animation.m_EndTime = time;
        animation.m_ValueToAnimate = value;
        CAnimator animator = target.gameObject.AddComponent<CAnimator>();
        animator.m_Animations = new CAnimation[] { animation };
        return animator;
    }

    // Moves the object to `on` to show it, to `off` to hide it.
    private static CShowHideAnimator ShowHide(Component target, Vector2 on, Vector2 off)
    {
        CShowHideAnimator showHide = target.gameObject.AddComponent<CShowHideAnimator>();
        showHide.m_ShowAnimator = Animator(target, EAnimationType.Move, on, 0.3f);
        showHide.m_HideAnimator = Animator(target, EAnimationType.Move, off, 0.3f);
        return showHide;
    }

    // A panel with its button that slides in from off the frame at the side it sits on.
    private static CShoulder Shoulder(string name, Object parent, float x, float y)
    {
        // Any x not below 0, including 0, hides to +650, beyond the frame edge of 384. The button
        // is built at this hidden spot and is not touchable.
        Vector2 off = new Vector2(x < 0f ? -650f : 650f, y);
        CGuiButton button = Control<CGuiButton>(name, parent, off.x, off.y, 230f, 110f, false);
        CShoulder shoulder = button.gameObject.AddComponent<CShoulder>();
        shoulder.m_Button = button;
        shoulder.m_ShowHideAnimator = ShowHide(button, new Vector2(x, y), off);
        return shoulder;
    }

    // A number on CNumber digits, the highest first: each with its ten digit objects and an empty one.
    private static CNumberAnimation Number(string name, Object parent, float x, float y, int digits)
    {
        CNumberAnimation number = Obj(name, parent, x, y).AddComponent<CNumberAnimation>();
        number.m_Digits = new CNumber[digits];
        for (int i = 0; i < digits; i++)
        {
            // Digits run left to right 20 apart, index 0 leftmost. Its ten digit sprites start
            // inactive and the empty digit stays active.
            CNumber digit = Obj("Digit" + i, number, i * 20f, 0f).AddComponent<CNumber>();
            digit.m_Digits = new GameObject[10];
            for (int d = 0; d < 10; d++)
            {
                digit.m_Digits[d] = Sprite("Digit" + d, digit, 0f, 0f).gameObject;
                digit.m_Digits[d].SetActive(false);
            }
            digit.m_EmptyDigit = Sprite("EmptyDigit", digit, 0f, 0f).gameObject;
            number.m_Digits[i] = digit;
        }
        return number;
    }

    private static CMoveArea MoveArea(string name, Object parent, float x, float y, float width, float height, GameObject objectToMove)
    {
        GameObject go = Obj(name, parent, x, y);
        CMoveArea area = MoveArea(go, Touchable(go, width, height, false), objectToMove);
        area.enabled = false;
        return area;
    }

    private static CMoveArea MoveArea(GameObject go, CInputHandleElement touchArea, GameObject objectToMove)
    {
        CMoveArea area = go.AddComponent<CMoveArea>();
        area.m_TouchArea = touchArea;
        area.m_ObjectToMove = objectToMove;
        // Both MoveArea overloads share these friction and spring values.
        area.m_FrictionForceMultiplicator = 0.9f;
        area.m_SpringForceMultiplicator = 0.2f;
        return area;
    }

    // Easy, Medium, Hard from the top; the handle beside the chosen one is dragged up or down a step.
    private static CDifficultySetting DifficultySetting(Object parent, float x, float y)
    {
        CDifficultySetting setting = Obj("DifficultySetting", parent, x, y).AddComponent<CDifficultySetting>();
        setting.m_DifficultyButtons = new CDifficultyButton[3];
        for (int i = 0; i < 3; i++)
        {
            // Buttons sit at y 0, -110 and -220. The handle at x 150 has its own non-touchable 80
            // x 90 collider besides the button's 200 x 90 one.
            CDifficultyButton button = Control<CDifficultyButton>("DifficultyButton" + i, setting, 0f, -i * 110f, 200f, 90f);
            button.m_GameDifficulty = (EGameDifficulty)i;
            button.m_TextureLeapOver = Sprite("TextureLeapOver", button, 0f, 0f);
            button.m_SpriteDiode = Sprite("SpriteDiode", button, -80f, 0f);
            button.m_SpriteHandle = Sprite("SpriteHandle", button, 150f, 0f);
            button.m_InputHandleElementHandle = Touchable(button.m_SpriteHandle.gameObject, 80f, 90f, false);
            setting.m_DifficultyButtons[i] = button;
        }
        return setting;
    }

    // The knob slides on its track from the left (silent) to the right (full).
    private static CAudioVolumeSetting Volume(string name, Object parent, float y)
    {
        GameObject track = Sprite(name + "Track", parent, 0f, y).gameObject;
        // The knob is built at x 200, the same as m_MaxVolumePosition; the minimum is -200.
        GameObject knob = Sprite(name, track, 200f, 0f).gameObject;
        Touchable(knob, 70f, 70f, true);
        CAudioVolumeSetting volume = knob.AddComponent<CAudioVolumeSetting>();
        volume.m_MinVolumePosition = new Vector3(-200f, 0f, 0f);
        volume.m_MaxVolumePosition = new Vector3(200f, 0f, 0f);
        return volume;
    }

    #endregion
}
