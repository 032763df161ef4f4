/*
 * Runs the menus and the turn-based flicking game of a checkers-like board game from one Unity
 * component, driven by Update switching on mode (0 main menu, 4 pack list, 1 level list, 2
 * difficulty list, 3 play). Menu panels slide between x 0 and x -1536 with LeanTween, and each
 * button acts on a press followed by a release on the same object. Picking a pack calls
 * openPackLevels, which reads progress from PlayerPrefs and builds ten layouts through FullLevels
 * and FullSurface. Picking a difficulty calls StartGame, which fills parallel per-piece arrays
 * from the chosen layout. During play Update moves pieces one physics step per frame; when
 * everything stops it either ends the game through ShowFinalWindow or lets the computer pick a
 * shot by replaying many random candidates in StartNPC on the npc_ copies of those arrays.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {

    /// <summary>
    /// Piece radius in board units. A press within 90 of a centre picks that piece up, a drag must
    /// leave that same 90-unit circle to count as a flick, and two pieces touch when their centres
    /// are at most 2 × 90 = 180 apart, tested as squared distance ≤ 4 × 90 × 90 = 32400.
    /// </summary>
    private const int RADIUSCHECKER = 90;
    /// <summary>
    /// Packs numbered above this open an external URL instead of their levels; FullLevels has
    /// layouts only for packs 1 to 3.
    /// </summary>
    private const int highPack = 3;

    /// <summary>
    /// Panels slid on X by LeanTween: 0 puts one on screen and -1536 moves it off to the left.
    /// goFinalWindow counts as shown when its x is greater than -1500.
    /// </summary>
    public GameObject goMainMenu;
    public GameObject goSelectLevel;
    public GameObject goSelectPack;
    public GameObject goSelectDifficult;
    public GameObject goLabelLevel;
    public GameObject goLabelLevelDiff;
    public GameObject goLabelDifficult;
    public GameObject goFinalWindow;
    public GameObject goLabelStatus;
    public GameObject goLabelFinish;
    public GameObject goStars;
    public GameObject goButtonNextLevel;
    /// <summary>
    /// Marker drawn under a held piece. It is parked at x 2000 when hidden and spun each frame
    /// while projectorBool is set.
    /// </summary>
    public GameObject goProjector;
    /// <summary>
    /// Hint graphic that StartGame animates only while the pack's highLevel is still 1.
    /// </summary>
    public GameObject goFinger;
    /// <summary>
    /// Awake always shows packs 4 and 5 with their closed sprites and their FullVersion child
    /// turned on.
    /// </summary>
    public GameObject goPack4;
    public GameObject goPack5;
    public GameObject goMainSceneBackground;
    public GameObject goMainSceneField;

    public GameObject buttonMusic;
    public GameObject buttonScream;
    public GameObject buttonStart;
    /// <summary>
    /// Level buttons indexed by level number minus one; openPackLevels touches levels.Length (10)
    /// entries, and child 0 of each button is its star badge.
    /// </summary>
    public GameObject[] goLevels;

    /// <summary>
    /// Current screen: 0 main menu, 4 pack selection, 1 level selection, 2 difficulty selection, 3
    /// game in progress. Awake starts it at 0.
    /// </summary>
    private int mode;
    /// <summary>
    /// Reused by every raycast in Update; the hit object's name decides which button was touched.
    /// </summary>
    private RaycastHit hit;
    private Ray ray;

    /// <summary>
    /// True from the moment a human piece is pressed until the flick is launched or the mouse is
    /// released.
    /// </summary>
    private bool projectorBool;

    //checkers begin
    private GameObject[] checkers;
    /// <summary>
    /// Per-piece arrays all indexed by the piece's row in the current layout and reallocated to
    /// checkers_length in StartGame. checkersX and checkersY cache board positions; the physics
    /// step reloads them from each moving piece's transform.
    /// </summary>
    private float[] checkersX;
    private float[] checkersY;
    /// <summary>
    /// Mass by type, set in StartGame: type 1 → 1, type 2 → 2, type 3 → 6; the collision code uses
    /// only the ratio of two masses.
    /// </summary>
    private float[] checkersMass;
    /// <summary>
    /// Type 1, 2 or 3 from column 3 of the layout row; it picks mass and prefab and scales
    /// collision impulses.
    /// </summary>
    private int[] checkersType;
    /// <summary>
    /// Team from column 2 of the layout row: only team 1 pieces can be pressed by the human, and
    /// team 2 pieces are the ones the computer launches.
    /// </summary>
    private int[] checkersTeam;
    /// <summary>
    /// False once a piece has left the ±660 board area and been destroyed; every loop skips such
    /// indices.
    /// </summary>
    private bool[] checkers_bool;
    /// <summary>
    /// Velocity in board units per second; zeroed for a resting piece before it takes a hit.
    /// </summary>
    private Vector2[] checkers_vector;
    /// <summary>
    /// Marks pieces still moving. It is cleared once squared speed falls below 7000, about 83.7
    /// units per second.
    /// </summary>
    private bool[] checkers_vector_bool;

    /// <summary>
    /// Scratch copy of the board used by StartNPC to play out a candidate computer shot without
    /// moving real pieces. npc_checkers holds the new position of each step, and npc_checkersX/Y
    /// hold the previous one, as the transform and the cache do in Update.
    /// </summary>
    private Vector2[] npc_checkers;
    private float[] npc_checkersX;
    private float[] npc_checkersY;
    private bool[] npc_checkers_bool;
    private Vector2[] npc_checkers_vector;
    private bool[] npc_checkers_vector_bool;
    /// <summary>
    /// Number of pieces in the current layout. It is 0 until the first StartGame so no cleanup runs
    /// then.
    /// </summary>
    private int checkers_length;
    /// <summary>
    /// Live piece counts per team, decremented when a piece leaves the board. The computer count
    /// scales how many shots the computer samples.
    /// </summary>
    private int checkers_player_count;
    private int checkers_npc_count;
    //checkers resources begin

    private Object resWhitePehota;
    /// <summary>
    /// Prefabs loaded by name in Awake. StartGame instantiates the White set for team 1 and the
    /// Black set for any other team, chosen by piece type.
    /// </summary>
    private Object resWhitePulemet;
    private Object resWhiteTank;

    private Object resBlackPehota;
    private Object resBlackPulemet;
    private Object resBlackTank;

    //checkers resources end
    private bool drag;
    /// <summary>
    /// True while any piece is moving. Each frame in mode 3 runs one physics step while it is set,
    /// and no new piece can be picked up until it clears.
    /// </summary>
    private bool moveCheckers;
    /// <summary>
    /// Board point where the human pressed. The flick velocity is measured from here.
    /// </summary>
    private Vector3 screenPoint;
    /// <summary>
    /// Index of the pressed human piece that the flick will launch.
    /// </summary>
    private int currentChecker;
    /// <summary>
    /// 0 means the drag has not yet left the 90-unit circle. Otherwise it holds the real time at
    /// which it did, and the flick fires 0.3 s later.
    /// </summary>
    private float timerStart;

    /// <summary>
    /// Whose turn it is: 1 human, 2 while the computer's chosen shot is in motion. When pieces
    /// settle the turn passes to the other side unless the game is over.
    /// </summary>
    private int player_active;

    /// <summary>
    /// Best rank found so far among sampled computer shots; reset to -1e9 so the first sample
    /// always wins.
    /// </summary>
    private float rank_npc;
    private int npc_max_checkers;
    /// <summary>
    /// Launch velocity of the best-ranked sample, possibly with added aiming error.
    /// </summary>
    private Vector2 npc_max_vector;
    /// <summary>
    /// Results of the sample being simulated: chosen computer piece, targeted human piece, contacts
    /// with human pieces, and human and computer pieces knocked off.
    /// </summary>
    private int npc_current_checkers;
    private int npc_current_target;
    private int npc_current_coll;
    private int npc_current_player_kick;
    private int npc_current_npc_kick;
    //checkers end

    private int currentLevel;
    /// <summary>
    /// Pack number, 1-based. It selects layouts in FullLevels and forms the PlayerPrefs keys
    /// highLevel{pack} and star{pack}_{index}.
    /// </summary>
    private int currentPack;
    /// <summary>
    /// Surface kind set by FullLevels: 1 uses stronger friction and a 1.5× flick boost, 2 weaker
    /// friction.
    /// </summary>
    private int currentSurface;
    /// <summary>
    /// Difficulty 1 easy, 2 medium, 3 hard. It shapes the computer's ranking and is also the star
    /// count stored for a win.
    /// </summary>
    private int currentDifficult;
    /// <summary>
    /// Multiplier on the number of simulated computer shots: 1, 4 or 16.
    /// </summary>
    private int currentDifficultIteration;
    /// <summary>
    /// Name of the button pressed and not yet released, or "" when none. A button acts only when
    /// the release lands on the same name.
    /// </summary>
    private string currentButton;

    private int npc_max_coll = -1;
    private int npc_max_player_kick = -1;
    private int npc_max_npc_kick = -1;

    /// <summary>
    /// Highest unlocked level of the current pack, 1-based; levels above it show a lock.
    /// </summary>
    private int highLevel;

    /// <summary>
    /// 1 plays sound effects; 0 mutes them. It is saved under the "sound" key.
    /// </summary>
    private int sound;
    /// <summary>
    /// 1 plays the cry when a piece leaves the board; saved under the "scream" key.
    /// </summary>
    private int scream;

    /// <summary>
    /// Ten layouts for the current pack. Each row is {x, y, team, type}.
    /// </summary>
    private int[][,] levels;
    /// <summary>
    /// Best difficulty won per level index, 0 when none. It picks the star badge sprite.
    /// </summary>
    private int[] starLevel;

    /// <summary>
    /// Restores or creates the sound and scream preferences and shows them on their buttons, loads
    /// prefabs, sets the start state, marks packs 4 and 5 closed, and prepares the ad banner hidden
    /// until a game starts.
    /// </summary>
    void Awake() {
        // On first run the key is written with the default, music on; scream below defaults to
        // off.
        if (!PlayerPrefs.HasKey("sound")) {
            PlayerPrefs.SetInt("sound", 1);
            sound = 1;
        } else {
            sound = PlayerPrefs.GetInt("sound");            
        }

        if (sound == 1) {
            buttonMusic.GetComponent<tk2dSprite>().SetSprite("Button_Music_On");
        } else {
            buttonMusic.GetComponent<tk2dSprite>().SetSprite("Button_Music_Off");            
        }

        if (!PlayerPrefs.HasKey("scream")) {
            PlayerPrefs.SetInt("scream", 0);
            scream = 0;
        } else {
            scream = PlayerPrefs.GetInt("scream");            
        }

        if (scream == 1) {
            buttonScream.GetComponent<tk2dSprite>().SetSprite("Button_Scream_On");
        } else {
            buttonScream.GetComponent<tk2dSprite>().SetSprite("Button_Scream_Off");
        }
                
        // StartNPC simulates with a fixed 1/30 s step, so its predictions follow real play only as
        // far as real frame times stay near this rate.
        Application.targetFrameRate = 30;

        //checkers begin
        resWhitePehota = Resources.Load("WhitePehota");
        resWhitePulemet = Resources.Load("WhitePulemet");
        resWhiteTank = Resources.Load("WhiteTank");

        resBlackPehota = Resources.Load("BlackPehota");
        resBlackPulemet = Resources.Load("BlackPulemet");
        resBlackTank = Resources.Load("BlackTank");

        // Zero length keeps the first StartGame from touching the not yet allocated checker
        // arrays.
        checkers_length = 0;

        //checkers end
        mode = 0;
        // Packs 4 and 5 always look closed here; choosing them reaches the currentPack > highPack
        // branch in Update.
        goPack4.GetComponent<tk2dSprite>().SetSprite("Pack_4_closed");
        goPack4.transform.FindChild("FullVersion").gameObject.SetActiveRecursively(true);
        goPack5.GetComponent<tk2dSprite>().SetSprite("Pack_5_closed");
        goPack5.transform.FindChild("FullVersion").gameObject.SetActiveRecursively(true);
        // Banner at the bottom, centred horizontally. StartGame shows it, and going back to the
        // main menu hides it.
        AdvertisementHandler.Instantiate("YOUR_ADMOB_AD_UNIT_ID", AdvertisementHandler.AdvSize.BANNER, AdvertisementHandler.AdvOrientation.HORIZONTAL, AdvertisementHandler.Position.BOTTOM,
        AdvertisementHandler.Position.CENTER_HORIZONTAL, false, "", AdvertisementHandler.AnimationInType.SLIDE_IN_LEFT, AdvertisementHandler.AnimationOutType.NO_ANIMATION, AdvertisementHandler.LevelOfDebug.NONE);
        AdvertisementHandler.EnableAds();
        AdvertisementHandler.HideAds();
        // No press is pending at start; every menu mode tests this against "" each frame.
        currentButton = "";

    }

    /// <summary>
    /// Prepares the level screen for currentPack: reads or creates the highLevel{pack} key (default
    /// 1), rebuilds the layouts, reads or creates star{pack}_{index} for each level (default 0),
    /// and sets each level button's sprite and star badge.
    /// </summary>
    private void openPackLevels() {
        if (!PlayerPrefs.HasKey("highLevel"+currentPack)) {
            PlayerPrefs.SetInt("highLevel" + currentPack, 1);
            highLevel = 1;
        } else {
            highLevel = PlayerPrefs.GetInt("highLevel" + currentPack);
        }

        // FullLevels must run first because it allocates levels, whose length (10) sizes starLevel
        // and both loops.
        FullLevels();
        starLevel = new int[levels.Length];

        for (int x = 0; x < levels.Length; x++) {
            // Key example: pack 2, level index 3 → "star2_3". Missing keys are written as 0 so
            // later reads find them.
            if (!PlayerPrefs.HasKey("star" + currentPack + "_" + x)) {
                PlayerPrefs.SetInt("star" + currentPack + "_" + x, 0);
                starLevel[x] = 0;
            } else {
                starLevel[x] = PlayerPrefs.GetInt("star" + currentPack + "_" + x);
            }            
        }
        
        for (int x = 0; x < levels.Length; x++) {
            // Example: highLevel 3 → buttons 0 to 2 show level1 to level3 with their star badge;
            // buttons 3 to 9 show the lock with the badge hidden.
            if (x + 1 > highLevel) {
                goLevels[x].gameObject.GetComponent<tk2dSprite>().SetSprite("lock");
                goLevels[x].transform.GetChild(0).gameObject.SetActiveRecursively(false);
            } else {
                goLevels[x].gameObject.GetComponent<tk2dSprite>().SetSprite("level" + (x + 1));
                goLevels[x].transform.GetChild(0).gameObject.SetActiveRecursively(true);                
                // Badge sprite is star0 to star3, matching the best difficulty won.
                goLevels[x].transform.GetChild(0).gameObject.GetComponent<tk2dSprite>().SetSprite("star"+starLevel[x]);
            }
        }
    }

    /// <summary>
    /// Per-frame state machine on mode. The menu modes share one press/release pattern: a press on
    /// a button stores its name in currentButton and lowers it through ButtonStatus; a release on
    /// the same button restores it and acts; a miss with a press pending restores the stored
    /// button. Mode 3 also handles picking up and flicking pieces, the physics step, game end and
    /// the computer's turn.
    /// </summary>
    void Update() {
        switch (mode) {
            case 0: {
                    // Escape on the main menu quits the application.
                    if (Input.GetKeyDown(KeyCode.Escape)) {
                        Application.Quit();
                    }
                    // Raycasts also run on frames without a click while a press is pending, so a
                    // held button can be restored once the pointer leaves it.
                    if (Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKeyUp(KeyCode.Mouse0) || currentButton!="") {

                        ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
                        if (Physics.Raycast(ray, out hit, Mathf.Infinity)) {

                            // Exit acts on any frame the ray hits it, with no press/release
                            // pairing.
                            if (hit.collider.gameObject.name == "ButtonExit") {
                                Debug.Log("exit");
                                Application.Quit();
                            }
                            if (hit.collider.gameObject.name == "ButtonStart") {
                                if (Input.GetKeyDown(KeyCode.Mouse0)) {
                                    currentButton = "Start";
                                    ButtonStatus(buttonStart, false);
                                }
                                if (Input.GetKeyUp(KeyCode.Mouse0) && currentButton == "Start") {
                                    Debug.Log("start");
                                    // Slides the main menu off to -1536 and moves to the pack list
                                    // (mode 4).
                                    LeanTween.moveX(goMainMenu, -1536, 0.5f).setEase(LeanTweenType.easeOutQuad);
                                    mode = 4;
                                    currentButton = "";
                                    ButtonStatus(buttonStart, true);
                                }
                            }
                            // Music and scream toggles act on the press alone: they flip the
                            // value, save it and swap the sprite.
                            if (hit.collider.gameObject.name == "ButtonMusic" && Input.GetKeyDown(KeyCode.Mouse0)) {
                                if (sound == 0) {
                                    sound = 1;
                                    PlayerPrefs.SetInt("sound", 1);
                                    buttonMusic.GetComponent<tk2dSprite>().SetSprite("Button_Music_On");
                                } else {
                                    sound = 0;
                                    PlayerPrefs.SetInt("sound", 0);
                                    buttonMusic.GetComponent<tk2dSprite>().SetSprite("Button_Music_Off");
                                }
                            }
                            if (hit.collider.gameObject.name == "ButtonScream" && Input.GetKeyDown(KeyCode.Mouse0)) {
                                if (scream == 0) {
                                    scream = 1;
                                    PlayerPrefs.SetInt("scream", 1);
                                    buttonScream.GetComponent<tk2dSprite>().SetSprite("Button_Scream_On");
                                } else {
                                    scream = 0;
                                    PlayerPrefs.SetInt("scream", 0);
                                    buttonScream.GetComponent<tk2dSprite>().SetSprite("Button_Scream_Off");
                                }
                            }
                            // The link buttons run script in the hosting web page through
                            // Application.ExternalEval, asking for confirmation before opening a
                            // window. The video button opens its URL directly.
                            if (hit.collider.gameObject.name == "ButtonFacebook") {
                                Application.ExternalEval("if(confirm('Are you sure?')) {window.open('https://facebook.example/throwcheckers','Throw Checkers')}");
                            }
                            if (hit.collider.gameObject.name == "ButtonVK") {
                                Application.ExternalEval("if(confirm('Are you sure?')) {window.open('https://vk.example/throwcheckers','Throw Checkers')}");
                            }
                            if (hit.collider.gameObject.name == "ButtonYoutube") {
                                Application.OpenURL("http://video.example/channel/throwcheckers/videos");
                            }
                            if (hit.collider.gameObject.name == "ButtonGoogle") {
                                Application.ExternalEval("if(confirm('Are you sure?')) {window.open('https://community.example/throwcheckers','Throw Checkers')}");
                            }
                            if (hit.collider.gameObject.name == "ButtonSlideDB") {
                                Application.ExternalEval("if(confirm('Are you sure?')) {window.open('http://games.example/throw-checkers','Throw Checkers')}");
                            }                            
                            // Since && binds tighter than ||, a pending Start press is restored
                            // either when it is released or when the ray now hits any object other
                            // than ButtonStart.
                            if (currentButton != "") {
                                if (currentButton == "Start" && Input.GetKeyUp(KeyCode.Mouse0) || hit.collider.gameObject.name != "ButtonStart") {
                                    ButtonStatus(buttonStart, true);
                                    currentButton = "";
                                }
                            }
                        } else {
                            // The ray hit nothing: a pending Start press is restored so the button
                            // does not stay lowered.
                            if (currentButton != "") {
                                if (currentButton=="Start") {
                                    ButtonStatus(buttonStart, true);
                                    currentButton = "";
                                }
                            }
                        }
                    }
                } break;
            case 4: {
                    // Escape slides the main menu back to x 0 and returns to mode 0.
                    if (Input.GetKeyDown(KeyCode.Escape)) {
                        LeanTween.moveX(goMainMenu, 0, 0.5f).setEase(LeanTweenType.easeOutQuad);
                        mode = 0;
                    }
                    if (Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKeyUp(KeyCode.Mouse0) || currentButton!="") {
                            ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
                            if (Physics.Raycast(ray, out hit, Mathf.Infinity)) {                                
                                // Pack buttons are named "Pack" plus a number, so "Pack2" →
                                // currentPack 2 after Substring(4).
                                if (hit.collider.gameObject.name.Substring(0, 4).Equals("Pack")) {
                                    if (Input.GetKeyDown(KeyCode.Mouse0)) {
                                        currentButton = hit.collider.gameObject.name;
                                        ButtonStatus(hit.collider.gameObject, false);
                                    }
                                    if (Input.GetKeyUp(KeyCode.Mouse0) && currentButton == hit.collider.gameObject.name) {
                                        currentPack = int.Parse(hit.collider.gameObject.name.Substring(4));
                                        Debug.Log("start pack" + currentPack);                                        
                                        // Packs above 3 open an external page and leave the screen
                                        // on the pack list; packs up to 3 slide the list away,
                                        // enter mode 1 and load that pack.
                                        if (currentPack > highPack) {
                                            Application.OpenURL("https://store.example/apps/details?id=com.example.throwcheckers");
                                        } else {
                                            LeanTween.moveX(goSelectPack, -1536, 0.5f).setEase(LeanTweenType.easeOutQuad);
                                            mode = 1;
                                            openPackLevels();
                                        }
                                        currentButton = "";
                                        ButtonStatus(hit.collider.gameObject, true);                                        
                                    }
                                }
                            } else {
                                if (currentButton != "") {                                
                                    // With nothing hit there is no collider to use, so the pending
                                    // button is found again by its stored name.
                                    ButtonStatus(GameObject.Find(currentButton), true);
                                    currentButton = "";
                                }
                            }
                    }
                } break;
            case 1: {
                    // Escape slides the pack list back and returns to mode 4.
                    if (Input.GetKeyDown(KeyCode.Escape)) {
                        LeanTween.moveX(goSelectPack, 0, 0.6f).setEase(LeanTweenType.easeOutQuad);
                        mode = 4;
                    }
                    if (Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKeyUp(KeyCode.Mouse0) || currentButton!="") {
                            ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
                            if (Physics.Raycast(ray, out hit, Mathf.Infinity)) {                                
                                // Level buttons are named "Level" plus a 1-based number: "Level7"
                                // → currentLevel 7.
                                if (hit.collider.gameObject.name.Substring(0, 5).Equals("Level")) {
                                    if (Input.GetKeyDown(KeyCode.Mouse0)) {
                                        currentButton = hit.collider.gameObject.name;
                                        ButtonStatus(hit.collider.gameObject, false);
                                    }
                                    if (Input.GetKeyUp(KeyCode.Mouse0) && currentButton == hit.collider.gameObject.name) {
                                        currentLevel = int.Parse(hit.collider.gameObject.name.Substring(5));
                                        Debug.Log("start level" + currentLevel);
                                        // A locked level does nothing; the button is still
                                        // restored below.
                                        if (currentLevel > highLevel) {

                                        } else {
                                            LeanTween.moveX(goSelectLevel, -1536, 0.5f).setEase(LeanTweenType.easeOutQuad);
                                            mode = 2;
                                            // The difficulty panel's label sprite is "b" plus the
                                            // level number.
                                            goLabelLevelDiff.GetComponent<tk2dSprite>().SetSprite("b" + currentLevel);
                                        }
                                        currentButton = "";
                                        ButtonStatus(hit.collider.gameObject, true);
                                    }
                                }
                            } else {
                                if (currentButton != "") {                                
                                    ButtonStatus(GameObject.Find(currentButton), true);
                                    currentButton = "";
                                }
                            }
                    }
                } break;
            case 2: {
                    if (Input.GetKeyDown(KeyCode.Escape)) {
                        // openPackLevels runs again before going back so the level buttons show
                        // stars and unlocks won since the level list was built, for instance after
                        // Next Level led here from mode 3.
                        openPackLevels();
                        LeanTween.moveX(goSelectLevel, 0, 0.6f).setEase(LeanTweenType.easeOutQuad);
                        mode = 1;
                    }
                    if (Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKeyUp(KeyCode.Mouse0) || currentButton!="") {
                            ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
                            if (Physics.Raycast(ray, out hit, Mathf.Infinity)) {
                                if (hit.collider.gameObject.name == "ButtonEasy") {
                                    if (Input.GetKeyDown(KeyCode.Mouse0)) {
                                        currentButton = hit.collider.gameObject.name;
                                        ButtonStatus(hit.collider.gameObject, false);
                                    }
                                    if (Input.GetKeyUp(KeyCode.Mouse0) && currentButton == hit.collider.gameObject.name) {
                                        currentButton = "";
                                        ButtonStatus(hit.collider.gameObject, true);
                                        // Easy: difficulty 1 with 1 iteration. Medium uses 2 and
                                        // 4, hard 3 and 16. The computer samples live computer
                                        // pieces × 5 × iteration shots per turn, so 6 computer
                                        // pieces on hard give 480 simulated shots.
                                        currentDifficult = 1;
                                        currentDifficultIteration = 1;
                                        LeanTween.moveX(goSelectDifficult, -1536, 0.5f).setEase(LeanTweenType.easeOutQuad);
                                        mode = 3;
                                        StartGame();
                                    }
                                }
                                if (hit.collider.gameObject.name == "ButtonMedium") {
                                    if (Input.GetKeyDown(KeyCode.Mouse0)) {
                                        currentButton = hit.collider.gameObject.name;
                                        ButtonStatus(hit.collider.gameObject, false);
                                    }
                                    if (Input.GetKeyUp(KeyCode.Mouse0) && currentButton == hit.collider.gameObject.name) {
                                        currentButton = "";
                                        ButtonStatus(hit.collider.gameObject, true);
                                        currentDifficult = 2;
                                        currentDifficultIteration = 4;
                                        LeanTween.moveX(goSelectDifficult, -1536, 0.5f).setEase(LeanTweenType.easeOutQuad);
                                        mode = 3;
                                        StartGame();
                                    }
                                }

                                if (hit.collider.gameObject.name == "ButtonHard") {
                                    if (Input.GetKeyDown(KeyCode.Mouse0)) {
                                        currentButton = hit.collider.gameObject.name;
                                        ButtonStatus(hit.collider.gameObject, false);
                                    }
                                    if (Input.GetKeyUp(KeyCode.Mouse0) && currentButton == hit.collider.gameObject.name) {
                                        currentButton = "";
                                        ButtonStatus(hit.collider.gameObject, true);
                                        currentDifficult = 3;
                                        currentDifficultIteration = 16;
                                        LeanTween.moveX(goSelectDifficult, -1536, 0.5f).setEase(LeanTweenType.easeOutQuad);
                                        mode = 3;
                                        StartGame();
                                    }
                                }
                            } else {
                                if (currentButton != "") {
                                    ButtonStatus(GameObject.Find(currentButton), true);
                                    currentButton = "";
                                }
                            }
                    }
                } break;
            // Mode 3 first handles the menu buttons on the play screen, then hides the marker on
            // release, then the pick-up, flick, physics and turn logic.
            case 3: {
                    if (Input.GetKeyDown(KeyCode.Escape)) {
                        // Escape during play: an open result window slides away and the main menu
                        // snaps to x 0, otherwise the main menu slides in. All selection panels
                        // return to x 0, so the next Start shows the pack list again.
                        if (goFinalWindow.transform.position.x > -1500) {
                            LeanTween.moveX(goFinalWindow, -1536, 0.5f).setEase(LeanTweenType.easeOutQuad);
                            goMainMenu.transform.position = new Vector3(0, goMainMenu.transform.position.y, goMainMenu.transform.position.z);
                        } else {
                            LeanTween.moveX(goMainMenu, 0, 0.5f).setEase(LeanTweenType.easeOutQuad);
                        } 
                        LeanTween.moveX(goSelectPack, 0, 0.6f).setEase(LeanTweenType.easeOutQuad);
                        LeanTween.moveX(goSelectLevel, 0, 0.6f).setEase(LeanTweenType.easeOutQuad);
                        LeanTween.moveX(goSelectDifficult, 0, 0.6f).setEase(LeanTweenType.easeOutQuad);
                        mode = 0;
                        AdvertisementHandler.HideAds();
                    }
                    if (Input.GetKeyDown(KeyCode.Mouse0) || Input.GetKeyUp(KeyCode.Mouse0) || currentButton!="") {
                            ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
                            if (Physics.Raycast(ray, out hit, Mathf.Infinity)) {
                                // Either main-menu button does the same as Escape above once its
                                // press and release are paired.
                                if (hit.collider.gameObject.name == "ButtonMainMenuScene" || hit.collider.gameObject.name == "ButtonMainMenu") {
                                    if (Input.GetKeyDown(KeyCode.Mouse0)) {
                                        currentButton = hit.collider.gameObject.name;
                                        ButtonStatus(hit.collider.gameObject, false);
                                    }
                                    if (Input.GetKeyUp(KeyCode.Mouse0) && currentButton == hit.collider.gameObject.name) {
                                        currentButton = "";
                                        ButtonStatus(hit.collider.gameObject, true);
                                        if (goFinalWindow.transform.position.x > -1500) {
                                            LeanTween.moveX(goFinalWindow, -1536, 0.5f).setEase(LeanTweenType.easeOutQuad);
                                            goMainMenu.transform.position = new Vector3(0, goMainMenu.transform.position.y, goMainMenu.transform.position.z);
                                        } else {
                                            LeanTween.moveX(goMainMenu, 0, 0.5f).setEase(LeanTweenType.easeOutQuad);
                                        }
                                        LeanTween.moveX(goSelectPack, 0, 0.6f).setEase(LeanTweenType.easeOutQuad);
                                        LeanTween.moveX(goSelectLevel, 0, 0.6f).setEase(LeanTweenType.easeOutQuad);
                                        LeanTween.moveX(goSelectDifficult, 0, 0.6f).setEase(LeanTweenType.easeOutQuad);
                                        mode = 0;
                                        AdvertisementHandler.HideAds();
                                    }
                                }
                                // Replay closes an open result window and calls StartGame with the
                                // same level and difficulty.
                                if (hit.collider.gameObject.name == "ButtonReplayScene" || hit.collider.gameObject.name == "ButtonReplay") {
                                    if (Input.GetKeyDown(KeyCode.Mouse0)) {
                                        currentButton = hit.collider.gameObject.name;
                                        ButtonStatus(hit.collider.gameObject, false);
                                    }
                                    if (Input.GetKeyUp(KeyCode.Mouse0) && currentButton == hit.collider.gameObject.name) {
                                        currentButton = "";
                                        ButtonStatus(hit.collider.gameObject, true);
                                        if (goFinalWindow.transform.position.x > -1500) {
                                            LeanTween.moveX(goFinalWindow, -1536, 0.5f).setEase(LeanTweenType.easeOutQuad);
                                        }
                                        StartGame();
                                    }
                                }
                                // Next Level exists only after a win below the last level, and by
                                // then ShowFinalWindow has already unlocked the next level. It
                                // goes to difficulty selection (mode 2) for currentLevel + 1, with
                                // the difficulty panel snapped back to x 0.
                                if (hit.collider.gameObject.name == "ButtonNextLevel") {
                                    if (Input.GetKeyDown(KeyCode.Mouse0)) {
                                        currentButton = hit.collider.gameObject.name;
                                        ButtonStatus(hit.collider.gameObject, false);
                                    }
                                    if (Input.GetKeyUp(KeyCode.Mouse0) && currentButton == hit.collider.gameObject.name) {
                                        currentButton = "";
                                        ButtonStatus(hit.collider.gameObject, true);
                                        LeanTween.moveX(goFinalWindow, -1536, 0.5f).setEase(LeanTweenType.easeOutQuad);
                                        currentLevel++;
                                        goSelectDifficult.transform.position = new Vector3(0, goSelectDifficult.transform.position.y, goSelectDifficult.transform.position.z);
                                        mode = 2;
                                        goLabelLevelDiff.GetComponent<tk2dSprite>().SetSprite("b" + currentLevel);
                                    }
                                }
                            } else {
                                Debug.Log("dd:" + currentButton);
                                if (currentButton != "") {                                
                                    ButtonStatus(GameObject.Find(currentButton), true);
                                    currentButton = "";
                                }
                            }
                    }

                    // Releasing the mouse hides the marker by parking it at x 2000, even before
                    // the flick fires.
                    if (Input.GetKeyUp(KeyCode.Mouse0)) {
                        if (projectorBool) {
                            projectorBool = false;
                            goProjector.transform.position = new Vector3(2000, 0, 0.5f);
                        }
                    }

                    // A press picks up a human piece only on the human's turn with nothing moving.
                    // The ray origin's x and y are compared with each live team-1 centre, and the
                    // loop does not stop at a match, so the highest matching index is taken.
                    if (Input.GetKeyDown(KeyCode.Mouse0) && !moveCheckers && player_active == 1) {
                        ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
                        Debug.Log("mouse0:" + ray.origin.x + ":" + ray.origin.y);
                        for (int x = 0; x < checkers_length; x++) {
                            if (!checkers_bool[x]) {
                                continue;
                            }
                            if (checkersTeam[x] != 1) {
                                continue;
                            }
                            // Squared distance under 90 × 90 = 8100 means the press is inside the
                            // piece.
                            if (((checkersX[x] - ray.origin.x) * (checkersX[x] - ray.origin.x) + (checkersY[x] - ray.origin.y) * (checkersY[x] - ray.origin.y)) < RADIUSCHECKER * RADIUSCHECKER) {
                                Debug.Log("checker: " + x);
                                drag = true;
                                timerStart = 0;
                                screenPoint = new Vector3(ray.origin.x, ray.origin.y, 0);
                                currentChecker = x;
                                projectorBool = true;
                                // Marker goes under the piece, 3 units lower, at depth 0.5.
                                goProjector.transform.position = new Vector3(checkersX[currentChecker], checkersY[currentChecker]-3, 0.5f);

                            }
                        }
                    }
                    // A drag becomes a flick only after the pointer has moved at least one piece
                    // radius (90 units) from where it was pressed. Until then timerStart stays 0,
                    // and a release before that lets go of the piece.
                    if (!moveCheckers && drag && timerStart == 0) {
                        // Example: pressed at (0,-550); once the pointer reaches (0,-460) the
                        // squared distance 8100 meets the limit and timing starts.
                        ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
                        if ((screenPoint.x - ray.origin.x) * (screenPoint.x - ray.origin.x) + (screenPoint.y - ray.origin.y) * (screenPoint.y - ray.origin.y) >= RADIUSCHECKER * RADIUSCHECKER) {
                            timerStart = Time.realtimeSinceStartup;
                        } else if (Input.GetKeyUp(KeyCode.Mouse0)) {
                            drag = false;
                        }
                    }
                    // The flick fires 0.3 s of real time after the drag left the circle, whether
                    // or not the button is still held. The velocity is the displacement from the
                    // press point divided by the time since leaving the circle.
                    if (!moveCheckers && timerStart > 0 && Time.realtimeSinceStartup - timerStart > 0.3) {
                        drag = false;

                        Debug.Log("checker out: " + currentChecker + ":" + timerStart);
                        ray = Camera.mainCamera.ScreenPointToRay(Input.mousePosition);
                        checkers_vector_bool[currentChecker] = true;
                        // Example: press at (0,-550), pointer at (0,-250) when 0.33 s have passed
                        // → velocity (0, 300 / 0.33) ≈ (0, 909), boosted to about (0, 1364) on
                        // surface 1.
                        checkers_vector[currentChecker] = new Vector2((ray.origin.x - screenPoint.x) / (Time.realtimeSinceStartup - timerStart), (ray.origin.y - screenPoint.y) / (Time.realtimeSinceStartup - timerStart));
                        if (currentSurface == 1) {
                            checkers_vector[currentChecker] = 1.5f * checkers_vector[currentChecker];
                        }
                        Debug.Log("checker vector " + checkers_vector[currentChecker].x + ":" + checkers_vector[currentChecker].y);
                        // Starting motion here lets the physics block below run its first step in
                        // the same frame.
                        moveCheckers = true;
                        timerStart = 0;

                        projectorBool = false;
                        goProjector.transform.position = new Vector3(2000, 0, 0.5f);

                    }

                    // One physics step per frame. The flag is cleared and set again only if some
                    // piece is still fast enough or a collision leaves one moving, so the step
                    // repeats each frame until all pieces rest.
                    if (moveCheckers) {
                        moveCheckers = false;


                        for (int x = 0; x < checkers_length; x++) {
                            if (!checkers_bool[x]) {
                                continue;
                            }
                            if (!checkers_vector_bool[x]) {
                                continue;
                            }
                            // The transform holds the last position; it is cached before moving so
                            // the collision test below can compare the new position against other
                            // pieces' cached ones.
                            checkersX[x] = checkers[x].transform.position.x;
                            checkersY[x] = checkers[x].transform.position.y;

                            // Moves by velocity × Time.deltaTime at depth -0.2, the depth used for
                            // every piece.
                            checkers[x].transform.position = new Vector3(checkersX[x] + checkers_vector[x].x * Time.deltaTime, checkersY[x] + checkers_vector[x].y * Time.deltaTime, -0.2f);

                            for (int y = 0; y < checkers_length; y++) {
                                if (x == y) {
                                    continue;
                                }
                                if (!checkers_bool[y]) {
                                    continue;
                                }
                                // Overlap test between x's new position and y's cached centre: at
                                // most 180 apart, squared 32400. The break at the end means only
                                // the first overlapping piece (lowest index) is resolved in a
                                // step.
                                if ((((checkers[x].transform.position.x - checkersX[y]) * (checkers[x].transform.position.x - checkersX[y]) + (checkers[x].transform.position.y - checkersY[y]) * (checkers[x].transform.position.y - checkersY[y])) <= 4 * RADIUSCHECKER * RADIUSCHECKER)) {
                                    Debug.Log("otskok!");
                                    Debug.Log("kontakt!:" + y);


                                    if (sound == 1) {
                                        audio.PlayOneShot(audio.clip);
                                    }

                                    // A resting piece may still hold an old velocity below the
                                    // threshold, so it is zeroed before it receives the impulse.
                                    if (!checkers_vector_bool[y]) {
                                        checkers_vector[y] = new Vector2(0, 0);
                                    }
                                    // Both pieces are put 90 from their midpoint along the line of
                                    // centres, so they end exactly 180 apart. Example: x at (0,0),
                                    // y at (0,150) → midpoint (0,75), unit (0,1), x moves to
                                    // (0,-15) and y to (0,165).
                                    float centerX = checkers[x].transform.position.x;
                                    float centerY = checkers[x].transform.position.y;

                                    float dx = checkersX[y] - centerX;
                                    float dy = checkersY[y] - centerY;
                                    float l = Mathf.Sqrt(dx * dx + dy * dy);

                                    float r1 = RADIUSCHECKER;
                                    float r2 = RADIUSCHECKER;

                                    float ox = dx / l;
                                    float oy = dy / l;

                                    float midX = (centerX + checkersX[y]) / 2;
                                    float midY = (centerY + checkersY[y]) / 2;

                                    checkersX[x] = midX - ox * r1;
                                    checkersY[x] = midY - oy * r1;
                                    checkers[x].transform.position = new Vector3(midX - ox * r1, midY - oy * r1, -0.2f);

                                    checkersX[y] = midX + ox * r2;
                                    checkersY[y] = midY + oy * r2;
                                    checkers[y].transform.position = new Vector3(midX + ox * r2, midY + oy * r2, -0.2f);




                                    // p is the relative velocity along the unit line of centres
                                    // (ox, oy). x loses koefAlpha × p along that line and y gains
                                    // koefBeta × p. With equal masses both factors are 1, so the
                                    // normal components are exchanged.
                                    float p = (checkers_vector[x].x - checkers_vector[y].x) * ox
                                             + (checkers_vector[x].y - checkers_vector[y].y) * oy;

                                    float pX = p * ox;
                                    float pY = p * oy;


                                    // The lighter-to-heavier mass ratio goes to the heavier side's
                                    // gain and 2 minus it to the lighter side. Example: a type 1
                                    // (mass 1) hits a resting type 3 (mass 6): koefBeta = 1/6,
                                    // koefAlpha ≈ 1.833, then × 0.75 for type 3 gives koefBeta
                                    // 0.125. The tank takes 12.5% of the normal speed and the
                                    // striker rebounds at about -0.83 of it.
                                    float koefAlpha, koefBeta;
                                    if (checkersMass[x] < checkersMass[y]) {
                                        koefBeta = checkersMass[x] / checkersMass[y];
                                        koefAlpha = 2 - koefBeta;
                                    } else {
                                        koefAlpha = checkersMass[y] / checkersMass[x];
                                        koefBeta = 2 - koefAlpha;
                                    }
                                    // A type 2 piece strengthens the other piece's change by 1.25.
                                    // A type 3 piece weakens its own change by 0.75.
                                    if (checkersType[x] == 2) {
                                        koefBeta *= 1.25f;
                                    }
                                    if (checkersType[y] == 2) {
                                        koefAlpha *= 1.25f;
                                    }

                                    if (checkersType[x] == 3) {
                                        koefAlpha *= 0.75f;
                                    }
                                    if (checkersType[y] == 3) {
                                        koefBeta *= 0.75f;
                                    }

                                    checkers_vector[x] = new Vector2(checkers_vector[x].x - koefAlpha * pX, checkers_vector[x].y - koefAlpha * pY);
                                    checkers_vector[y] = new Vector2(checkers_vector[y].x + koefBeta * pX, checkers_vector[y].y + koefBeta * pY);

                                    // Squared speed of at least 7000 keeps a piece moving and asks
                                    // for another step; below that it stops.
                                    if (checkers_vector[x].x * checkers_vector[x].x + checkers_vector[x].y * checkers_vector[x].y >= 7000) {
                                        checkers_vector_bool[x] = true;
                                        moveCheckers = true;
                                    } else {
                                        checkers_vector_bool[x] = false;
                                    }
                                    if (checkers_vector[y].x * checkers_vector[y].x + checkers_vector[y].y * checkers_vector[y].y >= 7000) {
                                        checkers_vector_bool[y] = true;
                                        moveCheckers = true;
                                    } else {
                                        checkers_vector_bool[y] = false;
                                    }

                                    break;
                                }
                            }
                            // Friction each step. Surface 1 scales velocity by 1 − 3 × 0.99 × dt,
                            // about 0.901 per frame at 30 fps; surface 2 by about 0.967. A
                            // 1000-unit/s piece falls below 83.7 in about 24 frames on surface 1
                            // and about 74 on surface 2.
                            if (currentSurface == 1) {
                                checkers_vector[x] = new Vector2(checkers_vector[x].x - 3 * checkers_vector[x].x * Time.deltaTime * 0.99f, checkers_vector[x].y - 3 * checkers_vector[x].y * Time.deltaTime * 0.99f);
                            }
                            if (currentSurface == 2) {
                                checkers_vector[x] = new Vector2(checkers_vector[x].x - checkers_vector[x].x * Time.deltaTime * 0.99f, checkers_vector[x].y - checkers_vector[x].y * Time.deltaTime * 0.99f);
                            }
                            // Reloaded from the transform because the collision step may have
                            // moved this piece again.
                            checkersX[x] = checkers[x].transform.position.x;
                            checkersY[x] = checkers[x].transform.position.y;
                            // Leaving the ±660 square removes the piece: it is flagged gone, its
                            // object is destroyed, and its team count drops.
                            if (checkersX[x] < -660 || checkersX[x] > 660 || checkersY[x] < -660 || checkersY[x] > 660) {
                                checkers_bool[x] = false;
                                checkers_vector_bool[x] = false;
                                checkers[x].transform.position = new Vector3(2000, 2000, -0.2f);
                                UnityEngine.Object.Destroy(checkers[x]);
                                checkers[x] = null;
                                if (checkersTeam[x] == 1) {
                                    checkers_player_count--;
                                }
                                if (checkersTeam[x] == 2) {
                                    checkers_npc_count--;
                                }

                                if (scream == 1) {
                                    // Cry sound chosen by type: type 1 picks index 1 or 2 at
                                    // random (integer Range excludes 2), type 2 uses 3, type 3
                                    // uses 4. These index the AudioSources on the object named
                                    // "tk2dCamera", so it needs at least five.
                                    int source = 0;
                                    if (checkersType[x] == 1) {
                                        source = 1 + UnityEngine.Random.Range(0, 2);
                                    }
                                    if (checkersType[x] == 2) {
                                        source = 3;
                                    }
                                    if (checkersType[x] == 3) {
                                        source = 4;
                                    }
                                    AudioSource au = GameObject.Find("tk2dCamera").GetComponents<AudioSource>()[source];
                                    au.PlayOneShot(au.clip);
                                }

                            }
                            // Same stopping threshold as after a collision. Anything still at or
                            // above it keeps the step loop running.
                            if (checkers_vector[x].x * checkers_vector[x].x + checkers_vector[x].y * checkers_vector[x].y < 7000) {
                                checkers_vector_bool[x] = false;
                            } else {
                                moveCheckers = true;
                            }
                        }
                        // Everything has stopped: live pieces are counted per team. No pieces at
                        // all → draw (0); no computer pieces → human win (1); no human pieces →
                        // loss (2).
                        if (!moveCheckers) {
                            int other_player_checkers_count = 0;
                            int current_player_checkers_count = 0;
                            // On surface 1 the computer's launch speed range is doubled, 500 to
                            // 4000 instead of 250 to 2000.
                            int mult = 1;
                            if (currentSurface==1) {
                                mult = 2;
                            }
                            bool gameOver = false;
                            for (int x = 0; x < checkers_length; x++) {
                                if (!checkers_bool[x]) {
                                    continue;
                                }
                                if (checkersTeam[x]==1) {
                                    current_player_checkers_count++;
                                }
                                if (checkersTeam[x]==2) {
                                    other_player_checkers_count++;
                                }
                            }
                            if (current_player_checkers_count==0 && other_player_checkers_count==0) {
                                Debug.Log("ZERO!!!!");
                                gameOver = true;
                                ShowFinalWindow(0);
                            } else {
                                if (other_player_checkers_count==0) {
                                    Debug.Log("WIN HUMAN!!!!");
                                    gameOver = true;
                                    ShowFinalWindow(1);
                                }
                                if (current_player_checkers_count==0) {
                                    Debug.Log("WIN NPC!!!!");
                                    gameOver = true;
                                    ShowFinalWindow(2);
                                }
                            }

                            // After the human's shot settles and the game goes on, the computer
                            // chooses and launches its shot at once. After the computer's shot
                            // settles, the else branch gives the turn back.
                            if (player_active==1 && !gameOver) {
                                player_active = 2;
                                // Example: 6 computer pieces on medium (4) → 6 × 5 × 4 = 120
                                // simulated shots. The lowest possible starting rank makes the
                                // first sample the initial best.
                                int repeat_start = checkers_npc_count * 5 * currentDifficultIteration;
                                rank_npc = -1000000000;
                                while (repeat_start > 0) {
                                    repeat_start--;
                                    npc_max_coll = -1;
                                    npc_max_player_kick = -1;
                                    npc_max_npc_kick = 0;


                                    // Each sample starts from the real board: live positions are
                                    // copied, velocities zeroed, and pieces already gone stay
                                    // flagged gone.
                                    npc_checkers = new Vector2[checkers_length];
                                    for (int x = 0; x < checkers_length; x++) {
                                        npc_checkers_bool[x] = checkers_bool[x];
                                        if (!checkers_bool[x]) {
                                            continue;
                                        }
                                        npc_checkersX[x] = checkersX[x];
                                        npc_checkersY[x] = checkersY[x];
                                        npc_checkers[x] = new Vector2(npc_checkersX[x], npc_checkersY[x]);
                                        npc_checkers_vector_bool[x] = false;
                                        npc_checkers_vector[x] = new Vector2(0, 0);
                                    }
                                    npc_current_coll = 0;
                                    npc_current_player_kick = 0;
                                    npc_current_npc_kick = 0;
                                    npc_current_checkers = -1;
                                    npc_current_target = -1;
                                    // Random picks retry until they land on a live computer piece
                                    // and then a live human piece. That always ends here because
                                    // reaching this branch without game over means both teams
                                    // still have pieces.
                                    while (npc_current_checkers == -1) {
                                        int r = UnityEngine.Random.Range(0, checkers_length);
                                        if (checkers_bool[r] && checkersTeam[r] == 2) {
                                            npc_current_checkers = r;
                                        }
                                    }
                                    while (npc_current_target == -1) {
                                        int r = UnityEngine.Random.Range(0, checkers_length);
                                        if (checkers_bool[r] && checkersTeam[r] == 1) {
                                            npc_current_target = r;
                                        }
                                    }
                                    npc_checkers_vector_bool[npc_current_checkers] = true;

                                    // Aim at the target's centre moved by up to ±100 on each axis.
                                    // The direction is normalised and scaled to a random speed
                                    // between mult × 250 and mult × 2000.
                                    Vector2 targetPos = new Vector2(npc_checkersX[npc_current_target] + UnityEngine.Random.Range(-100f, 100f), npc_checkersY[npc_current_target] + UnityEngine.Random.Range(-100f, 100f));
                                    npc_checkers_vector[npc_current_checkers] = new Vector2(targetPos.x - npc_checkersX[npc_current_checkers], targetPos.y - npc_checkersY[npc_current_checkers]);
                                    npc_checkers_vector[npc_current_checkers] = UnityEngine.Random.Range(mult * 250f, mult * 2000f) * npc_checkers_vector[npc_current_checkers] / Mathf.Sqrt(npc_checkers_vector[npc_current_checkers].x * npc_checkers_vector[npc_current_checkers].x + npc_checkers_vector[npc_current_checkers].y * npc_checkers_vector[npc_current_checkers].y);

                                    // The launch velocity is copied before StartNPC changes
                                    // npc_checkers_vector during the simulation.
                                    Vector2 launchVector = new Vector2(npc_checkers_vector[npc_current_checkers].x, npc_checkers_vector[npc_current_checkers].y);
                                    StartNPC();

                                    // Rank: easy counts contacts with human pieces only; medium
                                    // adds 100 per human piece knocked off; hard also subtracts
                                    // 100 per own piece lost. Example on hard: 3 contacts, 2 human
                                    // off, 1 own off → 3 + 100 = 103.
                                    float rank = npc_current_coll;
                                    if (currentDifficult == 2) {
                                        rank += npc_current_player_kick * 100;
                                    }
                                    if (currentDifficult == 3) {
                                        rank += (npc_current_player_kick - npc_current_npc_kick) * 100;
                                    }

                                    if (rank > rank_npc) {
                                        Debug.Log("new rank" + rank + ":" + npc_current_checkers + ":" + npc_current_target);
                                        rank_npc = rank;
                                        npc_max_player_kick = npc_current_player_kick;
                                        npc_max_npc_kick = npc_current_npc_kick;
                                        npc_max_checkers = npc_current_checkers;
                                        npc_max_coll = npc_current_coll;
                                        npc_max_vector = new Vector2(launchVector.x, launchVector.y);
                                        // On easy and medium a new best may get aiming error: a
                                        // roll of 0 to 99 above 25 × difficulty (74 of 100 rolls
                                        // on easy, 49 on medium) adds −50 to 49 per axis times 3 −
                                        // difficulty, so up to about ±100 on easy and ±50 on
                                        // medium. Hard never adds error, and a later better sample
                                        // replaces the error with its own result.
                                        if (currentDifficult < 3 && UnityEngine.Random.Range(0, 100) > (currentDifficult * 25)) {
                                            npc_max_vector = new Vector2(npc_max_vector.x + UnityEngine.Random.Range(-50, 50) * (3 - currentDifficult), npc_max_vector.y + UnityEngine.Random.Range(-50, 50) * (3 - currentDifficult));
                                            Debug.Log("pogreshnost");
                                        }
                                    }
                                }
                                // The chosen piece is launched for real. The physics step moves it
                                // over the following frames while player_active stays 2.
                                checkers_vector_bool[npc_max_checkers] = true;
                                checkers_vector[npc_max_checkers] = new Vector2(npc_max_vector.x, npc_max_vector.y);
                                Debug.Log("start npc " + npc_max_checkers + ":" + checkers_vector[npc_max_checkers].x + ":" + checkers_vector[npc_max_checkers].y);
                                Debug.Log("start npc " + rank_npc + ":" + checkers_vector[npc_max_checkers].x + ":" + checkers_vector[npc_max_checkers].y);
                                moveCheckers = true;
                            } else if (!gameOver) {
                                player_active = 1;
                            }
                        }
                    }
                    // The marker turns at 120 degrees per second clockwise while a piece is held.
                    if (projectorBool) {
                        goProjector.transform.Rotate(0,0,-120*Time.deltaTime);
                    }
                } break;
        }
    }

    /// <summary>
    /// Plays one candidate computer shot to rest on the npc_ copies, with the same move,
    /// separation, impulse, friction, stop and board-exit rules as the real step in Update but with
    /// a fixed 1/30 s step and all steps in one call. Mass, type and team come from the real arrays
    /// because indices match. It adds to npc_current_coll, npc_current_player_kick and
    /// npc_current_npc_kick and moves no game object.
    /// </summary>
    private void StartNPC() {
        bool moveNPC = true;
        // Fixed step matching Application.targetFrameRate, so friction per step equals a 30 fps
        // frame in real play.
        float deltaTime = 1.0f / 30;
        // Keeps stepping until a whole pass leaves no piece at or above the 7000 squared-speed
        // threshold.
        while (moveNPC) {
            moveNPC = false;


            for (int x = 0; x < checkers_length; x++) {
                if (!npc_checkers_bool[x]) {
                    continue;
                }
                if (!npc_checkers_vector_bool[x]) {
                    continue;
                }
                // Previous position goes into X/Y, and npc_checkers takes the moved one, as
                // transform and cache do in Update.
                npc_checkersX[x] = npc_checkers[x].x;
                npc_checkersY[x] = npc_checkers[x].y;

                npc_checkers[x] = new Vector2(npc_checkersX[x] + npc_checkers_vector[x].x * deltaTime, npc_checkersY[x] + npc_checkers_vector[x].y * deltaTime);

                for (int y = 0; y < checkers_length; y++) {
                    if (x == y) {
                        continue;
                    }
                    if (!npc_checkers_bool[y]) {
                        continue;
                    }
                    if ((((npc_checkers[x].x - npc_checkersX[y]) * (npc_checkers[x].x - npc_checkersX[y]) + (npc_checkers[x].y - npc_checkersY[y]) * (npc_checkers[x].y - npc_checkersY[y])) <= 4 * RADIUSCHECKER * RADIUSCHECKER)) {
                        // Every resolved overlap with a human piece counts as one contact, so a
                        // shot that keeps two pieces pressed for several steps scores several.
                        if (checkersTeam[y] == 1) {
                            npc_current_coll++;
                        }

                        if (!npc_checkers_vector_bool[y]) {
                            npc_checkers_vector[y] = new Vector2(0, 0);
                        }
                        // Separation as in Update: both pieces end 90 from their midpoint, 180
                        // apart.
                        float centerX = npc_checkers[x].x;
                        float centerY = npc_checkers[x].y;

                        float dx = npc_checkersX[y] - centerX;
                        float dy = npc_checkersY[y] - centerY;
                        float l = Mathf.Sqrt(dx * dx + dy * dy);

                        float r1 = RADIUSCHECKER;
                        float r2 = RADIUSCHECKER;

                        float ox = dx / l;
                        float oy = dy / l;

                        float midX = (centerX + npc_checkersX[y]) / 2;
                        float midY = (centerY + npc_checkersY[y]) / 2;

                        npc_checkersX[x] = midX - ox * r1;
                        npc_checkersY[x] = midY - oy * r1;
                        npc_checkers[x] = new Vector2(midX - ox * r1, midY - oy * r1);

                        npc_checkersX[y] = midX + ox * r2;
                        npc_checkersY[y] = midY + oy * r2;
                        npc_checkers[y] = new Vector2(midX + ox * r2, midY + oy * r2);

                        // Same impulse rule as Update: normal relative speed p, scaled by the mass
                        // ratio and the type 2 and type 3 factors.
                        float p = (npc_checkers_vector[x].x - npc_checkers_vector[y].x) * ox
                                 + (npc_checkers_vector[x].y - npc_checkers_vector[y].y) * oy;

                        float pX = p * ox;
                        float pY = p * oy;

                        float koefAlpha, koefBeta;
                        if (checkersMass[x] < checkersMass[y]) {
                            koefBeta = checkersMass[x] / checkersMass[y];
                            koefAlpha = 2 - koefBeta;
                        } else {
                            koefAlpha = checkersMass[y] / checkersMass[x];
                            koefBeta = 2 - koefAlpha;
                        }
                        if (checkersType[x] == 2) {
                            koefBeta *= 1.25f;
                        }
                        if (checkersType[y] == 2) {
                            koefAlpha *= 1.25f;
                        }
                        if (checkersType[x] == 3) {
                            koefAlpha *= 0.75f;
                        }
                        if (checkersType[y] == 3) {
                            koefBeta *= 0.75f;
                        }
                        npc_checkers_vector[x] = new Vector2(npc_checkers_vector[x].x - koefAlpha * pX, npc_checkers_vector[x].y - koefAlpha * pY);
                        npc_checkers_vector[y] = new Vector2(npc_checkers_vector[y].x + koefBeta * pX, npc_checkers_vector[y].y + koefBeta * pY);

                        if (npc_checkers_vector[x].x * npc_checkers_vector[x].x + npc_checkers_vector[x].y * npc_checkers_vector[x].y >= 7000) {
                            npc_checkers_vector_bool[x] = true;
                            moveNPC = true;
                        } else {
                            npc_checkers_vector_bool[x] = false;
                        }
                        if (npc_checkers_vector[y].x * npc_checkers_vector[y].x + npc_checkers_vector[y].y * npc_checkers_vector[y].y >= 7000) {
                            npc_checkers_vector_bool[y] = true;
                            moveNPC = true;
                        } else {
                            npc_checkers_vector_bool[y] = false;
                        }

                        // Only the first overlap of this piece is resolved in a step, as in
                        // Update.
                        break;
                    }
                }
                // Friction per surface, the same factors as in Update at dt = 1/30.
                if (currentSurface == 1) {
                    npc_checkers_vector[x] = new Vector2(npc_checkers_vector[x].x - 3 * npc_checkers_vector[x].x * deltaTime * 0.99f, npc_checkers_vector[x].y - 3 * npc_checkers_vector[x].y * deltaTime * 0.99f);
                }
                if (currentSurface == 2) {
                    npc_checkers_vector[x] = new Vector2(npc_checkers_vector[x].x - npc_checkers_vector[x].x * deltaTime * 0.99f, npc_checkers_vector[x].y - npc_checkers_vector[x].y * deltaTime * 0.99f);
                }
                npc_checkersX[x] = npc_checkers[x].x;
                npc_checkersY[x] = npc_checkers[x].y;
                // A piece leaving the ±660 square drops out of the rest of this simulation and is
                // counted against its team; the real board is untouched.
                if (npc_checkersX[x] < -660 || npc_checkersX[x] > 660 || npc_checkersY[x] < -660 || npc_checkersY[x] > 660) {
                    npc_checkers_bool[x] = false;
                    npc_checkers_vector_bool[x] = false;

                    if (checkersTeam[x] == 1) {
                        npc_current_player_kick++;
                    }
                    if (checkersTeam[x] == 2) {
                        npc_current_npc_kick++;
                    }
                }
                if (npc_checkers_vector[x].x * npc_checkers_vector[x].x + npc_checkers_vector[x].y * npc_checkers_vector[x].y < 7000) {
                    npc_checkers_vector_bool[x] = false;
                } else {
                    moveNPC = true;
                }
            }
        }
    }

    /// <summary>
    /// Sets up a round for currentLevel: shows the ad banner, hides the marker, sets the level and
    /// difficulty labels, plays the hint on a fresh pack, clears turn state, destroys the previous
    /// round's remaining pieces, reallocates every per-piece array and instantiates prefabs from
    /// the layout.
    /// </summary>
    private void StartGame() {

        AdvertisementHandler.ShowAds();

        if (projectorBool) {
            projectorBool = false;
            goProjector.transform.position = new Vector3(2000, 0, 0.5f);
        }

        // Level label sprites are named by the bare level number, for example "3".
        goLabelLevel.GetComponent<tk2dSprite>().SetSprite("" + currentLevel);
        if (currentDifficult == 1)
            goLabelDifficult.GetComponent<tk2dSprite>().SetSprite("plashka_level_easy");
        if (currentDifficult == 2)
            goLabelDifficult.GetComponent<tk2dSprite>().SetSprite("plashka_level_medium");
        if (currentDifficult == 3)
            goLabelDifficult.GetComponent<tk2dSprite>().SetSprite("plashka_level_hard");

        // Hint only while the pack's highLevel is 1: placed at (-50,-770), squeezed to 0.8 in Y
        // over 2 s after a 2 s delay, then moved up to y 1500 in 0.5 s after a 3 s delay.
        if (highLevel == 1) {
            goFinger.transform.position = new Vector3(-50, -770, -2);
            goFinger.transform.localScale = new Vector3(1, 1, 1);
            LeanTween.scaleY(goFinger, 0.8f, 2).setDelay(2);
            LeanTween.moveY(goFinger, 1500, 0.5f).setEase(LeanTweenType.easeOutSine).setDelay(3);
        }

        drag = false;
        moveCheckers = false;
        // The human always shoots first in a new round.
        player_active = 1;

        // Only live pieces need destroying; pieces knocked off were destroyed and nulled when they
        // left the board.
        if (checkers_length > 0) {
            for (int x = 0; x < checkers_length; x++) {
                if (checkers_bool[x]) {

                    checkers[x].transform.position = new Vector3(2000, 2000, -0.2f);
                    UnityEngine.Object.Destroy(checkers[x]);
                    checkers[x] = null;

                }
            }
        }

        // currentLevel is 1-based, so level 1 uses levels[0].
        int[,] layout = levels[currentLevel - 1];

        // Length of an int[,] counts all elements, and rows have 4, so a 3-row layout gives 12 / 4
        // = 3 pieces.
        checkers_length = layout.Length / 4;
        checkers_player_count = 0;
        checkers_npc_count = 0;
        checkers = new GameObject[checkers_length];
        checkersX = new float[checkers_length];
        checkersY = new float[checkers_length];
        checkersMass = new float[checkers_length];
        checkersType = new int[checkers_length];
        checkersTeam = new int[checkers_length];
        checkers_bool = new bool[checkers_length];
        checkers_vector = new Vector2[checkers_length];
        checkers_vector_bool = new bool[checkers_length];
        // The npc_ arrays get the same length so the simulation's indices match the real pieces.
        npc_checkers = new Vector2[checkers_length];
        npc_checkersX = new float[checkers_length];
        npc_checkersY = new float[checkers_length];
        npc_checkers_bool = new bool[checkers_length];
        npc_checkers_vector = new Vector2[checkers_length];
        npc_checkers_vector_bool = new bool[checkers_length];

        for (int x = 0; x < checkers_length; x++) {
            checkers_bool[x] = true;
            checkers_vector[x] = new Vector2(0, 0);
            checkers_vector_bool[x] = false;

            

            checkersX[x] = layout[x, 0];
            checkersY[x] = layout[x, 1];            
            checkersTeam[x] = layout[x, 2];
            checkersType[x] = layout[x, 3];
            // Type 1 → mass 1, type 2 → mass 2, type 3 → mass 6. Team 1 gets the White prefab of
            // that type and any other team the Black one.
            if (checkersType[x] == 1) {
                checkersMass[x] = 1;
                if (checkersTeam[x] == 1) {
                    checkers[x] = Instantiate(resWhitePehota) as GameObject;
                } else {
                    checkers[x] = Instantiate(resBlackPehota) as GameObject;
                }
            }
            if (checkersType[x] == 2) {
                checkersMass[x] = 2;
                if (checkersTeam[x] == 1) {
                    checkers[x] = Instantiate(resWhitePulemet) as GameObject;
                } else {
                    checkers[x] = Instantiate(resBlackPulemet) as GameObject;
                }
            }
            if (checkersType[x] == 3) {
                checkersMass[x] = 6;
                if (checkersTeam[x] == 1) {
                    checkers[x] = Instantiate(resWhiteTank) as GameObject;
                } else {
                    checkers[x] = Instantiate(resBlackTank) as GameObject;
                }
            }
            if (checkersTeam[x] == 1) {
                checkers_player_count++;
            }
            if (checkersTeam[x] == 2) {
                checkers_npc_count++;
            }
            // Each new piece is placed at its layout position on depth -0.2.
            checkers[x].transform.position = new Vector3(checkersX[x], checkersY[x], -0.2f);
        }
    }

    /// <summary>
    /// Builds ten layouts for currentPack and sets its surface (packs 1 and 3 use surface 1, pack 2
    /// surface 2), then applies the surface sprites. Rows are {x, y, team, type}, with coordinates
    /// multiples of 110 within ±550, inside the ±660 removal limit. Layouts exist for packs 1 to 3,
    /// the packs highPack lets through.
    /// </summary>
    private void FullLevels() {
        levels = new int[10][,];
        switch (currentPack) {
            case 1: {
                currentSurface = 1;
                    // Pack 1, level 1: one type 1 computer piece at the top against two type 1
                    // human pieces at the bottom.
                    levels[0] = new int[,] {//0
                        {0,550,2,1},
                        {-110,-550,1,1},
                        {110,-550,1,1}
                    };
                    levels[1] = new int[,] {//1
                        {-330,-550,1,1},
                        {-110,-550,1,1},
                        {110,-550,1,1},
                        {330,-550,1,1},
                        {-330,550,2,1},
                        {330,550,2,1}
                    };
                    levels[2] = new int[,] {//2
                        {-110,-550,1,1},
                        {110,-550,1,1},
                        {0,550,2,2}
                    };
                    levels[3] = new int[,] {//3
                        {-330,-550,1,1},
                        {-110,-550,1,1},
                        {110,-550,1,1},
                        {330,-550,1,1},
                        {-110,550,2,2},
                        {110,550,2,2}
                    };
                    levels[4] = new int[,] {//4
                        {-550,-550,1,1},
                        {-330,-550,1,1},
                        {-110,-550,1,1},
                        {110,-550,1,1},
                        {330,-550,1,1},
                        {550,-550,1,1},
                        {0,-330,1,2},
                        {-550,550,2,1},
                        {-330,550,2,1},
                        {-110,550,2,1},
                        {110,550,2,1},
                        {330,550,2,1},
                        {550,550,2,1}
                    };
                    levels[5] = new int[,] {//5
                        {-550,-550,1,1},
                        {-330,-550,1,1},
                        {-110,-550,1,2},
                        {110,-550,1,2},
                        {330,-550,1,1},
                        {550,-550,1,1},
                        {-550,550,2,1},
                        {-330,550,2,2},
                        {-110,550,2,1},
                        {110,550,2,1},
                        {330,550,2,2},
                        {550,550,2,1}
                    };
                    levels[6] = new int[,] {//6
                        {-550,-550,1,1},
                        {-330,-550,1,1},
                        {-110,-550,1,2},
                        {110,-550,1,2},
                        {330,-550,1,1},
                        {550,-550,1,1},
                        {-330,550,2,1},
                        {-110,550,2,1},
                        {110,550,2,1},
                        {330,550,2,1},
                        {0,330,2,3}
                    };
                    levels[7] = new int[,] {//7
                        {-330,-550,1,1},
                        {-110,-550,1,3},
                        {110,-550,1,3},
                        {330,-550,1,1},
                        {-330,550,2,1},
                        {-110,550,2,3},
                        {110,550,2,3},
                        {330,550,2,1}
                    };
                    levels[8] = new int[,] {//8
                        {-550,-550,1,2},
                        {-330,-550,1,2},
                        {-110,-550,1,2},
                        {110,-550,1,2},
                        {330,-550,1,2},
                        {550,-550,1,2},
                        {-550,550,2,2},
                        {-330,550,2,1},
                        {-110,550,2,3},
                        {110,550,2,3},
                        {330,550,2,1},
                        {550,550,2,2}
                    };
                    levels[9] = new int[,] {//9
                        {-550,-550,1,2},
                        {-330,-550,1,2},
                        {-110,-550,1,3},
                        {110,-550,1,3},
                        {330,-550,1,2},
                        {550,-550,1,2},
                        {-550,550,2,2},
                        {-330,550,2,2},
                        {-110,550,2,3},
                        {110,550,2,3},
                        {330,550,2,2},
                        {550,550,2,2}
                    };
                } break;
            case 2: {
                // Pack 2 uses surface 2, whose weaker friction lets pieces slide about three times
                // as long.
                currentSurface = 2;
                    levels[0] = new int[,] {//0
                        {-550,-550,1,1},
                        {-330,-550,1,1},
                        {-110,-550,1,1},
                        {110,-550,1,1},
                        {330,-550,1,1},
                        {550,-550,1,1},
                        {-330,550,2,1},
                        {-110,550,2,1},
                        {110,550,2,1},
                        {330,550,2,1},
                        {0,330,2,2}
                    };
                    levels[1] = new int[,] {//1
                        {-550,-550,1,1},
                        {-330,-550,1,1},
                        {-110,-550,1,1},
                        {110,-550,1,1},
                        {330,-550,1,1},
                        {550,-550,1,1},
                        {-550,550,2,1},
                        {-330,550,2,1},
                        {-110,550,2,2},
                        {110,550,2,2},
                        {330,550,2,1},
                        {550,550,2,1}
                    };
                    levels[2] = new int[,] {//2
                        {-330,-550,1,1},
                        {-110,-550,1,1},
                        {110,-550,1,1},
                        {330,-550,1,1},
                        {0,-330,1,2},
                        {-550,550,2,1},
                        {-330,550,2,2},
                        {-110,550,2,1},
                        {110,550,2,1},
                        {330,550,2,2},
                        {550,550,2,1}
                    };
                    levels[3] = new int[,] {//3
                        {-550,-550,1,1},
                        {-330,-550,1,1},
                        {-110,-550,1,2},
                        {110,-550,1,2},
                        {330,-550,1,1},
                        {550,-550,1,1},
                        {-550,550,2,2},
                        {-330,550,2,1},
                        {-110,550,2,1},
                        {110,550,2,1},
                        {330,550,2,1},
                        {550,550,2,2},
                        {0,330,2,3}
                    };
                    levels[4] = new int[,] {//4
                        {-550,-550,1,1},
                        {-330,-550,1,1},
                        {-110,-550,1,1},
                        {110,-550,1,1},
                        {330,-550,1,1},
                        {550,-550,1,1},
                        {-550,550,2,1},
                        {-330,550,2,1},
                        {-110,550,2,3},
                        {110,550,2,3},
                        {330,550,2,1},
                        {550,550,2,1}
                    };
                    levels[5] = new int[,] {//5
                        {-550,-550,1,1},
                        {-330,-550,1,1},
                        {-110,-550,1,1},
                        {110,-550,1,1},
                        {330,-550,1,1},
                        {550,-550,1,1},
                        {0,-330,1,2},
                        {-550,550,2,2},
                        {-330,550,2,3},
                        {-110,550,2,1},
                        {110,550,2,1},
                        {330,550,2,3},
                        {550,550,2,2}
                    };
                    levels[6] = new int[,] {//6
                        {-550,-550,1,1},
                        {-330,-550,1,1},
                        {-110,-550,1,1},
                        {110,-550,1,1},
                        {330,-550,1,1},
                        {550,-550,1,1},
                        {-550,550,2,1},
                        {-330,550,2,1},
                        {-110,550,2,1},
                        {110,550,2,1},
                        {330,550,2,1},
                        {550,550,2,1},

                        {-330,330,2,1},
                        {-110,330,2,1},
                        {110,330,2,1},
                        {330,330,2,1}
                    };
                    levels[7] = new int[,] {//7
                        {-550,-550,1,1},
                        {-330,-550,1,1},
                        {-110,-550,1,1},
                        {110,-550,1,1},
                        {330,-550,1,1},
                        {550,-550,1,1},
                        {-550,550,2,1},
                        {-330,550,2,1},
                        {-110,550,2,1},
                        {110,550,2,1},
                        {330,550,2,1},
                        {550,550,2,1},

                        {-330,330,2,1},
                        {-110,330,2,2},
                        {110,330,2,2},
                        {330,330,2,1}
                    };
                    levels[8] = new int[,] {//8
                        {-550,-550,1,1},
                        {-330,-550,1,1},
                        {-110,-550,1,1},
                        {110,-550,1,1},
                        {330,-550,1,1},
                        {550,-550,1,1},
                        {0,-330,1,2},
                        {-550,550,2,1},
                        {-330,550,2,2},
                        {-110,550,2,1},
                        {110,550,2,1},
                        {330,550,2,2},
                        {550,550,2,1},

                        {-330,330,2,1},
                        {-110,330,2,3},
                        {110,330,2,3},
                        {330,330,2,1}
                    };
                    levels[9] = new int[,] {//9
                        {-550,-550,1,1},
                        {-330,-550,1,1},
                        {-110,-550,1,1},
                        {110,-550,1,1},
                        {330,-550,1,1},
                        {550,-550,1,1},
                        {0,-330,1,2},
                        {-550,550,2,2},
                        {-330,550,2,1},
                        {-110,550,2,1},
                        {110,550,2,1},
                        {330,550,2,1},
                        {550,550,2,2},

                        {-330,330,2,3},
                        {-110,330,2,3},
                        {110,330,2,3},
                        {330,330,2,3}
                    };
                } break;
            case 3: {
                // Pack 3 returns to surface 1 and places pieces in columns and the centre as well
                // as the top and bottom rows.
                currentSurface = 1;
                    levels[0] = new int[,] {//0
                        {-110,-550,1,2},
                        {110,-550,1,2},
                        {-330,550,2,1},
                        {-110,550,2,1},
                        {110,550,2,1},
                        {330,550,2,1}
                    };
                    levels[1] = new int[,] {//1
                        {-110,0,1,2},
                        {110,0,1,2},
                        {-110,550,2,1},
                        {110,550,2,1},
                        {-110,-550,2,1},
                        {110,-550,2,1}
                    };
                    levels[2] = new int[,] {//2
                        {-330,0,1,1},
                        {-110,0,1,2},
                        {110,0,1,2},
                        {330,0,1,1},
                        {-330,550,2,1},
                        {-110,550,2,1},
                        {110,550,2,1},
                        {330,550,2,1},
                        {-330,-550,2,1},
                        {-110,-550,2,1},
                        {110,-550,2,1},
                        {330,-550,2,1}
                    };
                    levels[3] = new int[,] {//3
                        {-110,-550,1,1},
                        {-110,-330,1,1},
                        {-110,-110,1,1},
                        {-110,110,1,1},
                        {-110,330,1,1},
                        {-110,550,1,1},
                        {110,-550,1,1},
                        {110,-330,1,1},
                        {110,-110,1,1},
                        {110,110,1,1},
                        {110,330,1,1},
                        {110,550,1,1},
                        {-550,-550,2,2},
                        {-550,550,2,2},

                        {550,-550,2,2},
                        {550,550,2,2}
                    };
                    levels[4] = new int[,] {//4
                        {-110,220,1,2},
                        {-110,0,1,1},
                        {-110,-220,1,2},

                        {110,220,1,2},
                        {110,0,1,1},
                        {110,-220,1,2},

                        {-550,220,2,1},
                        {-550,0,2,2},
                        {-550,-220,2,1},

                        {550,220,2,1},
                        {550,0,2,2},
                        {550,-220,2,1}
                    };
                    levels[5] = new int[,] {//5
                        {-550,330,1,2},
                        {-550,110,1,3},
                        {-550,-110,1,1},
                        {-550,-330,1,1},

                        {550,330,1,2},
                        {550,110,1,3},
                        {550,-110,1,1},
                        {550,-330,1,1},

                        {-110,550,2,1},
                        {-110,330,2,1},
                        {-110,110,2,1},
                        {-110,-110,2,1},
                        {-110,-330,2,1},
                        {-110,-550,2,1},

                        {110,550,2,1},
                        {110,330,2,1},
                        {110,110,2,1},
                        {110,-110,2,1},
                        {110,-330,2,1},
                        {110,-550,2,1}
                    };
                    levels[6] = new int[,] {//6
                        {-550,-550,1,1},
                        {-330,-550,1,2},
                        {-110,-550,1,3},

                        {110,-550,1,3},
                        {330,-550,1,2},
                        {550,-550,1,1},

                        {-110,550,2,3},

                        {110,550,2,3},

                        {-550,330,2,2},
                        {-550,110,2,1},
                        {-550,-110,2,1},

                        {550,330,2,2},
                        {550,110,2,1},
                        {550,-110,2,1}
                    };
                    levels[7] = new int[,] {//7
                        {-110,110,1,1},
                        {-110,-330,1,1},

                        {110,110,1,1},
                        {110,-330,1,1},

                        {-110,330,2,1},
                        {-110,-110,2,1},

                        {110,330,2,1},
                        {110,-110,2,1}
                    };
                    levels[8] = new int[,] {//8
                        {-110,-330,1,3},
                        {-110,-110,1,2},
                        {-110,110,1,2},
                        {-110,330,1,3},

                        {110,-330,2,3},
                        {110,-110,2,2},
                        {110,110,2,2},
                        {110,330,2,3}
                    };
                    levels[9] = new int[,] {//9
                        {-550,110,1,2},
                        {-550,-110,1,2},
                        {-110,330,1,1},
                        {-110,110,1,1},
                        {-110,-110,1,1},
                        {-110,-330,1,1},

                        {550,110,2,2},
                        {550,-110,2,2},

                        {110,330,2,1},
                        {110,110,2,1},
                        {110,-110,2,1},
                        {110,-330,2,1}
                    };
                    break;
                }
        }
        // currentSurface has just been set by the case above, so the field sprites follow it.
        FullSurface();
    }

    /// <summary>
    /// Sets the background and field sprites for surface 1 or 2; any other value leaves them
    /// unchanged.
    /// </summary>
    private void FullSurface() {
        if (currentSurface == 1) {
            goMainSceneBackground.GetComponent<tk2dSprite>().SetSprite("gameplay_bg");
            goMainSceneField.GetComponent<tk2dSprite>().SetSprite("Field");
        }
        if (currentSurface == 2) {
            goMainSceneBackground.GetComponent<tk2dSprite>().SetSprite("gameplay_bg_rock_ice");
            goMainSceneField.GetComponent<tk2dSprite>().SetSprite("Field_Ice");
        }
    }

    /// <summary>
    /// Shows the result of a round: 0 draw, 1 human win, 2 loss. It sets the status sprite and the
    /// finish label, shows and saves stars on a win, plays the win or loss sound, shows Next Level
    /// and unlocks the next level when one exists, then slides the window in.
    /// </summary>
    private void ShowFinalWindow(int win) {
        if (win == 1) {
            goLabelStatus.GetComponent<tk2dSprite>().SetSprite("you_win");
            // The finish label appears only for a win on the pack's last level, level 10.
            if (currentLevel == levels.Length) {
                goLabelFinish.SetActiveRecursively(true);
            } else {
                goLabelFinish.SetActiveRecursively(false);
            }
        }
        if (win == 0) {
            goLabelStatus.GetComponent<tk2dSprite>().SetSprite("draw");
            goLabelFinish.SetActiveRecursively(false);
        }
        if (win == 2) {
            goLabelStatus.GetComponent<tk2dSprite>().SetSprite("you_lose");
            goLabelFinish.SetActiveRecursively(false);
        }
        if (win == 1) {
            goStars.SetActiveRecursively(true);
            goStars.GetComponent<tk2dSprite>().SetSprite("starwin" + currentDifficult);
            // Only an improvement is saved. Example: level 3 won on medium after easy → 2 > 1, so
            // "star{pack}_2" becomes 2. A later easy win leaves it at 2.
            if (currentDifficult > starLevel[currentLevel - 1]) {
                PlayerPrefs.SetInt("star" + currentPack + "_" + (currentLevel - 1), currentDifficult);
                starLevel[currentLevel - 1] = currentDifficult;
            }
            if (sound == 1) {
                // Audio source 0 on the main menu object is the win sound and source 1 the
                // draw/loss sound, played only when sound is on.
                goMainMenu.GetComponents<AudioSource>()[0].Play();
            }
        } else {
            goStars.SetActiveRecursively(false);
            if (sound == 1) {
                goMainMenu.GetComponents<AudioSource>()[1].Play();
            }
        }

        if ((win == 1) && (currentLevel < levels.Length)) {
            goButtonNextLevel.SetActiveRecursively(true);
            // Example: winning level 4 with highLevel 4 saves 5. Winning a lower level never
            // lowers the saved value.
            if (currentLevel + 1 > highLevel) {
                PlayerPrefs.SetInt("highLevel" + currentPack, currentLevel + 1);
                highLevel = currentLevel + 1;
            }
        } else {
            goButtonNextLevel.SetActiveRecursively(false);
        }

        // The result window slides to x 0, where the > -1500 checks in mode 3 treat it as open.
        LeanTween.moveX(goFinalWindow, 0, 0.5f).setEase(LeanTweenType.easeOutQuad);
    }

    /// <summary>
    /// Pressed look (false) moves the button 10 units down and greys it to 0.7; released look
    /// (true) moves it 10 up and restores full colour. Each call shifts from the current position,
    /// so a press call needs exactly one matching release call to put the button back, which is why
    /// Update tracks the pending press in currentButton.
    /// </summary>
    private void ButtonStatus(GameObject go, bool status) {
        if (status) {
            go.GetComponent<tk2dSprite>().transform.position = new Vector3(go.GetComponent<tk2dSprite>().transform.position.x, go.GetComponent<tk2dSprite>().transform.position.y + 10, go.GetComponent<tk2dSprite>().transform.position.z);
            go.GetComponent<tk2dSprite>().color = new Color(1, 1, 1, 1);
        } else {
            go.GetComponent<tk2dSprite>().transform.position = new Vector3(go.GetComponent<tk2dSprite>().transform.position.x, go.GetComponent<tk2dSprite>().transform.position.y - 10, go.GetComponent<tk2dSprite>().transform.position.z);
            go.GetComponent<tk2dSprite>().color = new Color(0.7f, 0.7f, 0.7f, 1);
        }
    }
}
