/// <summary>
/// Game global controller class, accessible from anywhere in the Game, 
/// and queryable by all non-player classes to discover the global game state or other information
/// Also the notification source for global game events, like GAME_OVER
/// Bootstrapping (play scene init) and other Game logic also applied here.
/// </summary>

using UnityEngine;
using System.Xml.Serialization;

using System;
using System.Collections;
using System.Collections.Generic;

using GameSparks.Api.Requests;


/// <summary>
/// Acts as the scene-wide controller that every other class reaches through the static inst. It
/// turns game happenings into events: callers use the send* and Show* methods, which set the next
/// GameState and raise the matching event. A state write only takes effect at the end of the frame,
/// when the coroutine started from Update commits it. On launch, sendRelaunch may show an intro ad,
/// then may call RefreshConnection (login, add-ons, settings), and finally ShowIntro. Content
/// definitions are merged from add-ons into id-keyed dictionaries and read back through sorted,
/// cached arrays. Update also handles music ducking and a five-second auto-save of the player.
/// </summary>
public enum ScoreType { Distance, Pickup, Soaked, DoubleSoaked, JumpSoak, AirSplash, Knockout, Streak, CarSurf };
/// <summary>
/// JumpShot is an alias with the same value as JumpWithBalloon, so the two names compare equal and
/// print as one.
/// </summary>
public enum DeathMethod { NotDead, WaterJet, BalloonBomb, JumpWithBalloon, Knockout, JumpShot = JumpWithBalloon };
public delegate void ScoreEvent( ScoreType scoreType, float scoreModifier, Vector3 pt );
public delegate void EnemyDiedEvent(Enemy enemy, DeathMethod deathMethod);
public delegate void StartEvent(StartMode startMode, Vector3 startPt);
/// <summary>
/// Returning false tells the loader that the player has given up on waiting; LoadAddOns then
/// finishes early, and the launch callback in sendRelaunch returns false once CancelLoad has been
/// called.
/// </summary>
public delegate bool ProgressEventDelegate( LoadState state, float progress );
public delegate void WaterRefillEvent(int water);
public delegate void HealthEvent(int health);
public delegate void KeyEvent(int keys);
public delegate void ModifierActivatedEvent(ModifierDef mod);
public delegate void KitActivatedEvent(KitDef kit);
public delegate void DroneRequest(KitDef drone);
public delegate void CutSceneEvent(TimeLootDef tld, PrizeDef prize, int coins, int keys );
public delegate void OnIAPResult(string error, IAPDef purchase);
public delegate void CrownPickedEvent(int crownIndex);

/// <summary>
/// Just a game scene controller that initializes the play scene and handles global events
/// Initializes the game engine, registers delegates, and handle game's speed and score balance
/// </summary>
public class Game : MonoBehaviour, ISerializationCallbackReceiver {

    /// <summary>
    /// Assigned in the constructor, so it refers to the most recently constructed Game; the code
    /// reaches the controller through this field, often from inside its own members.
    /// </summary>
    public static Game inst;
    public static string CONTENT_SERVER = "http://content.example/soak";

    public event VoidEvent onPlayerDied;
    public event StartEvent onGameStarted;
    public event VoidEvent onRelaunch;
    public event EnemyDiedEvent onEnemyDied;
    public event ScoreEvent onScore;
    public event CreditEvent onCredits;
    public event HealthEvent onHealthBonus;
    public event BalloonEvent onBalloonsPickup;
    public event KeyEvent onKeysPickup;
    public event WaterRefillEvent onWaterRefilled;
    public event DroneRequest onDroneRequest;
    public event VoidEvent onLoadComplete;
    public event AchievementDetectedEvent onAchievementDetected;
    public event AchievementRewardedEvent onAchievementAwarded;
    public event VoidEvent onBalloonMissed;
    public event BossModeEvent onBossMode;
    public event KitActivatedEvent onKitActivated;
    public event KitActivatedEvent onKitDeactivated;
    public event ModifierActivatedEvent onModifierActivated;
    public event CutSceneEvent onShowCutScene;
    public event OnIAPResult onIAPResult;
    public event CrownPickedEvent onCrownPicked;
    public event BossHighScoreEvent onShowBossHighScore;
    public event VoidEvent onContinueAfterBoss;
    public event BossCrownsCollectedEvent onShowCrownsCollected;
    public event VoidEvent onGamePaused;
    public event VoidEvent onGameResumed;

#region SERIALIZED AND INSPECTOR PROPERTIES

    [TaskDef]
    public TaskDef[] _tasks;

    public string[] tutCompleteText;
    /// <summary>
    /// Passed as the current date to each boss's ClaimTimeLootPrize when ClaimNextPrize looks for a
    /// time-loot reward.
    /// </summary>
    public DateTime today;
    /// <summary>
    /// Time.time of the last connection refresh; zero means no refresh has happened yet, which
    /// forces one on the next relaunch.
    /// </summary>
    public float lastServerCheck = 0f;

    public AddOnContent _defaultAddOn;

    public PlayerBody player;

    public LeaderBoards leaderBoards;
    /// <summary>
    /// Set to true at the end of RefreshConnection, after settings have been applied, whether or
    /// not that step threw.
    /// </summary>
    public bool isLoadingComplete = false;

#endregion
#region INSPECTOR PROPERTIES

    /// Environment references and World Control
    public Vector3 worldNearLeft;   
    public Vector3 worldNearRight;
    public Vector3 worldFarLeft;    
    public Vector3 worldFarRight;

    public float runningSpeed = 0.0f;

    /// <summary>
    /// Both counters are reset to zero only when a game starts in NEW_MEADOW mode.
    /// </summary>
    public int totalSpawnedCoins = 0;
    public int totalSpawnedEnemies = 0;

    public GameMode mode;
    
    public float _scoreComboTime = 0.1f;        ///< Just how quick should the user perform soaks to create a combo
    public int _scoreCombo = 250;               ///< How much bonus score should the user receive for each soak in a combo

    public float _scoreStreakTime = 3.0f;       ///< How quick should the user collect coins to get a streak
    public int _scoreStreak = 50;               ///< How much bonus score should the user receive for each coin in a streak
    
    public int _scoreSoak = 10;                 ///< How much score should the user receive for the first soak of a combo
    public int _scoreAirSplash = 25;            ///< How much score should the user receive for first air splash
    public int _scoreJumpSoak = 15;             ///< How much score should the user receive for the first jump soak off the nearest car
    public float _scoreCarSurf = 5f;            ///< How much score should the player get when surfing a train.
    public int _scoreKnockout = 50;             ///< How much score should the user receive for killing a pedestrian by body contact
    public int _scorePickup = 1;                ///< How much score should the user receive for each coin
    public float _scoreDistance = 0.1f;         ///< How much score should the user get per unit distance
    public int[] _multiplierTable = new int[] {0,0,1,3,5,9,13,19,25,32,40,49,59,69,81,93,107,121,136,152,169};
    public float _startImmortality = 2.0f;      ///< At the start, user is immortal for these many seconds

    /// Drone release statistics
    public int droneDefaultAmount = 5;
    public float droneDelayBase = 10f;
    public float droneDelayStep = 5f;
    /// <summary>
    /// Interval in seconds between connection refreshes on relaunch; sendRelaunch cuts it to 15
    /// seconds while the backend reports NotAuthenticated.
    /// </summary>
    public float serverCheckFrequency = 6 * 60 * 60; // 6 hours

    /// Play data from last game.
    public PlayerData playerData = new PlayerData();

    /// Start position at the beginning of the current slab
    public Vector3 playerStart = new Vector3( 12f, 1f,0f );

    public AudioClip _introMusic;

    public AudioSource _music;
    public AudioSource _jingles;
    /// <summary>
    /// Sorted caches built lazily by SortedList; a non-empty array, once cached, is handed back on
    /// every later read.
    /// </summary>
    private CharacterDef[] _charactersSorted = null;
    /// <summary>
    /// Indexed by the integer value of ModifierPlacement, one sorted array per placement.
    /// </summary>
    private ModifierDef[][] _modifiersSorted = null;
    /// <summary>
    /// Indexed by the integer value of KitCat, one sorted array per category.
    /// </summary>
    private KitDef[][] _kitsSorted = null;
    private BossDef[] _bossesSorted = null;

    /// <summary>
    /// The boss being played; sendStartGame and sendCrownPicked read it directly, so it must be set
    /// through currentBoss before either runs.
    /// </summary>
    private BossData _bossData = null;
    /// <summary>
    /// Each slot holds at most one active kit, so only one defence kit and one offence kit can be
    /// active at a time.
    /// </summary>
    private KitDef _activatedDefenceKit = null;
    private KitDef _activatedOffenceKit = null;
    private KitDeactivator _defenceKitDeactivator = null;
    private KitDeactivator _offenceKitDeactivator = null;
    private string _profileViewed;

    /// <summary>
    /// _state is the committed state that the getter returns; the setter only writes _nextState,
    /// and SwitchState copies it over at the end of a frame.
    /// </summary>
    private GameState _state = GameState.LAUNCH;
    private GameState _nextState = GameState.LAUNCH;

    private Dictionary<string, CharacterDef> _characters = new Dictionary<string, CharacterDef>();
    private Dictionary<string, ModifierDef> _modifiers = new Dictionary<string, ModifierDef>();
    private Dictionary<string, KitDef> _kits = new Dictionary<string, KitDef>();
    private Dictionary<string, BossDef> _bosses = new Dictionary<string, BossDef>();
    private Dictionary<string, TimeLootDef> _timeloot = new Dictionary<string, TimeLootDef>();
    /// <summary>
    /// Fallback objects that lookups return when an id is empty or unknown, so callers get a
    /// default instead of null.
    /// </summary>
    ModifierDef _zeroMod = new ModifierDef();
    CharacterDef _zeroCharacter = new CharacterDef();
    /// <summary>
    /// Holds the states to return to; PushState saves the current one before an overlay screen
    /// opens, and ExitState pops back to it.
    /// </summary>
    Stack<GameState> _stateExit = new Stack<GameState>();

    /// <summary>
    /// Ducking progress that DuckAndPlay sets to 1 and Update counts down toward 0 over
    /// _musicDuckTime seconds.
    /// </summary>
    private float _musicDuck = 0;
    private float _musicDuckTime = 6;
    private float _musicVolume = 0;
    /// <summary>
    /// Seconds until the next AutoSavePlayer call; Update resets it to 5 each time it fires.
    /// </summary>
    private float _autoSaveTimer = 5;

    private AnalyticsSupport _analytics;
    private PlatformSupport _platform;

    /// <summary>
    /// Index of the ad provider to try next, or -1 when the platform has none.
    /// </summary>
    private int _adIndex;
    /// <summary>
    /// Counts intro screens shown since the last app-store promo; ShowIntro switches to the promo
    /// once it reaches 5.
    /// </summary>
    private int _appStoreSkipPromo;
    /// <summary>
    /// Set by CancelLoad; the launch progress callback reads it to show the intro early and to tell
    /// the loader to stop.
    /// </summary>
    private bool _launchLoadCancelled;

#endregion

#region INITIALIZATION
    /// <summary>
    /// Registers this instance as the global controller as soon as it is constructed.
    /// </summary>
    public Game() {
        inst = this;
    }

    /// <summary>
    /// Sets the language, creates and initialises the web platform layer, then registers every ad
    /// provider. The starting ad provider is picked at random: with 3 providers, a roll of 742
    /// gives 742 % 3 = 1. Calling OnApplicationPause(false) here connects analytics at startup the
    /// same way it is connected on resume.
    /// </summary>
    public void Awake() {
        Localization.SetLanguage();
        _platform = new PlatformSupportWeb();
        _platform.Init();
        
        foreach( AdSupport ad in _platform.adProviders ) {
            ad.Register();
        }
        _adIndex = _platform.adProviders.Count == 0 ? -1 : UnityEngine.Random.Range(0,1000) % _platform.adProviders.Count;
        OnApplicationPause(false);
    }

    /// <summary>
    /// Drops the listeners of most events, then unregisters the ad providers and disconnects
    /// analytics, mirroring the setup done in Awake.
    /// </summary>
    public void OnDisable() {
        //
        // Clear delegate lists
        //
        onPlayerDied = null;
        onGameStarted = null;
        onRelaunch = null;
        onEnemyDied = null;
        onScore = null;
        onCredits = null;
        onHealthBonus = null;
        onBalloonsPickup = null;
        onWaterRefilled = null;
        onDroneRequest =null;
        onLoadComplete = null;
        onAchievementDetected = null;
        onAchievementAwarded = null;
        onBalloonMissed = null;
        onBossMode = null;
        onKitActivated = null;
        onKitDeactivated = null;
        onModifierActivated = null;
        onShowCutScene = null;
        onIAPResult = null;
        onCrownPicked = null;
        onShowBossHighScore = null;
        onContinueAfterBoss = null;
        onShowCrownsCollected = null;

        foreach( AdSupport ad in _platform.adProviders ) {
            ad.Unregister();
        }
        _platform.analytics.Disconnect();
    }

    /// <summary>
    /// Analytics reconnect with the backend's player profile only when the app resumes (pause is
    /// false); pausing only logs.
    /// </summary>
    public void OnApplicationPause(bool pause) {
        DebugOnly.Format( "Application paused {0} ", pause );
        if ( !pause ) {
            _platform.analytics.Connect( _platform.backend.PlayerProfile );
        }
    }

    public void OnBeforeSerialize() {
    }

    /// <summary>
    /// Pads _tasks to at least eight entries after the Inspector data is loaded. Existing entries
    /// keep their slots, and new TaskDef objects fill the rest; for example, 5 serialized tasks
    /// become 8, with slots 5 to 7 new. Arrays of 8 or more are left as they are.
    /// </summary>
    public void OnAfterDeserialize() { 
        if ( _tasks == null || _tasks.Length < 8 ) {
            TaskDef[] tasks = new TaskDef[8];
            int index = 0;
            for( ; _tasks != null && index < _tasks.Length; index++ ) {
                tasks[index] = _tasks[index];
            }
            for ( ; index < tasks.Length; index++) {
                tasks[index] = new TaskDef();
            }
            _tasks = tasks;
        }
    }

    public void Stop() {
		
    }
    
    /// <summary>
    /// Init the world and get references to all prefabs 
    /// This is run only for the very first time during initialization
    /// </summary>
    public void Start()
    {
        // Remembers the volume set in the Inspector as the full level that music ducking scales
        // down from.
        _musicVolume = _music.volume;

        // Built-in content must be registered before sendRelaunch, because the launch flow reads
        // bosses and kits.
        RegisterAddOn( _defaultAddOn );
        sendRelaunch();
    }

    /// 
    /// <summary>
    /// Periodically called function by the game engine.
    /// Game does its main book keeping here, e.g. ducking music, auto-saving the player and switching the game state.
    /// </summary>
    public void Update()
    {
        if ( _platform != null ) {
            _platform.Update();
        }

        // Scales the volume by the cube of (1 - duck), so the music comes back slowly at first.
        // Halfway through, duck = 0.5 gives 0.125 of full volume; at 0.1 it gives 0.729. The value
        // is only written while duck is above zero.
        if (_musicDuck > 0) {
            _music.volume = _musicVolume * (1f-_musicDuck) * (1f-_musicDuck) * (1f-_musicDuck);
            _musicDuck -= Time.deltaTime / _musicDuckTime;
        }
        
        _autoSaveTimer -= Time.deltaTime;
        if (_autoSaveTimer < 0f) {
            _autoSaveTimer = 5f;
            AutoSavePlayer();
        }

        // Starts a SwitchState coroutine every frame; each one ends at once unless a new state is
        // pending.
        StartCoroutine( SwitchState() );

        return;
    }

    /// <summary>
    /// Waits for the end of the frame before committing, so code that sets state keeps seeing the
    /// old value through the getter for the rest of that frame.
    /// </summary>
    private IEnumerator SwitchState() {
        if (_state == _nextState) {
            yield break;
        }
        yield return new WaitForEndOfFrame();
        _state = _nextState;
    }

    public void Play(AudioClip fx ) {
        _jingles.Stop();
        _jingles.PlayOneShot(fx);
    }

    /// <summary>
    /// Ducks the music for the length of the clip plus 0.75 seconds, then plays the clip on the
    /// jingle source, cutting off any jingle already playing.
    /// </summary>
    public void DuckAndPlay(AudioClip fx) {
        _musicDuck = 1f;
        _musicDuckTime = fx.length + 0.75f;
        _jingles.Stop();
        _jingles.PlayOneShot(fx);
    }
#endregion
#region INTERFACES

    public PlatformSupport platform {
        get {return _platform;}
    }

    public AnalyticsSupport analytics {
        get {return _platform.analytics;}
    }

    public string viewedProfile {
        get {
            return _profileViewed;
        }
    }

    public void sendPlayerDied() {
        state = GameState.GAME_OVER;
        if (onPlayerDied != null) {
            onPlayerDied();
        }
    }

    public void sendBalloonMissed() {
        if ( onBalloonMissed != null ) {
            onBalloonMissed();
        }
    }
    
    /// <summary>
    /// A NEW_MEADOW start resets the spawn counters. Every start marks the current boss as played
    /// and switches to its music, so currentBoss must already be set and its id must be known to
    /// GetBossDef.
    /// </summary>
    public void sendStartGame(StartMode startMode, Vector3 startPt) {
        if ( startMode == StartMode.NEW_MEADOW ) {
            totalSpawnedCoins = 0;
            totalSpawnedEnemies = 0;
        }

        _bossData.played = true;
        PlayMusic( GetBossDef(_bossData.id).music, true );

        state = GameState.RUNNING;
        if (onGameStarted != null) {
            onGameStarted(startMode, startPt);
        }
    }

    public void CancelLoad() {
        _launchLoadCancelled = true;
    }
    
    /// <summary>
    /// Moves to LAUNCH and raises onRelaunch, then the rest of the launch waits until the intro ad
    /// zone has finished or was skipped. If a refresh is due, the intro is shown from the progress
    /// callback once loading is Done or CancelLoad is called. introShown keeps ShowIntro from
    /// running more than once, because progress is reported many times.
    /// </summary>
    public void sendRelaunch() {
        state = GameState.LAUNCH;
        if (onRelaunch != null) {
            onRelaunch();
        }

        MaybeShowAd( AdZone.Intro, delegate( bool success ) {
            // Example: with the default 21600 seconds, a relaunch two hours after the last check
            // skips the refresh and goes straight to the intro; an unauthenticated player is
            // retried after 15 seconds.
            float freq = serverCheckFrequency;
            if ( inst.platform.backend.authenticationStatus == AuthenticationStatus.NotAuthenticated ) {
                freq = 15;
            }

            if ( lastServerCheck == 0 || Time.time - lastServerCheck > freq ) {
                lastServerCheck = Time.time;
                DebugOnly.Format( "Time to refresh authentication!" );

                _launchLoadCancelled = false;
                bool introShown = false;
                inst.RefreshConnection( delegate ( LoadState state, float progress ) {
                    if ( !introShown && ( state == LoadState.Done || _launchLoadCancelled ) ) {
                        introShown = true;
                        ShowIntro();
                    }

                    return !_launchLoadCancelled;
                });
            } else {
                ShowIntro();
            }
        });
    }

    /// <summary>
    /// A claimable prize or crown reward takes over the screen and skips the intro. Otherwise the
    /// comic is shown until the player has seen it. On non-mobile platforms, after five intros the
    /// app-store promo is shown once and the counter restarts; the check against APPSTORE_PROMO
    /// reads the committed state.
    /// </summary>
    public void ShowIntro() {
        if ( ClaimNextPrize() ) {
            return;
        }
        
        PlayMusic( _introMusic, true );
        if ( !inst.playerData.hasSeenComic ) {
            state = GameState.COMIC;
        } else if ( !Application.isMobilePlatform && state != GameState.APPSTORE_PROMO && 
                    _appStoreSkipPromo >= 5 ) 
        {
            state = GameState.APPSTORE_PROMO;
            _appStoreSkipPromo = 0;
        } else {
            state = GameState.INTRO;
            _appStoreSkipPromo++;
        }
    }

    public void ShowMessage( string title, string yes, string no, Action<int> onClick ) {
        ShowMessage( title, yes, no, null, false, onClick );
    }

    /// <summary>
    /// Wraps the localized text at 30 characters and clones the message background once per line to
    /// build text elements. Line offsets are centred on zero; three lines get -0.125, 0 and 0.125.
    /// </summary>
    public void ShowMessage( string title, string text, string yes, string no, Action<int> onClick ) {
        List<string> lines = TextUtil.WrapText( Localization.Format(text), 30 );
        GUIElement[] elems = new GUIElement[lines.Count];
        for ( int index=0; index < elems.Length; index++ ) {
            elems[index] = player._msgboxBackgnd.Clone(false);
            elems[index].texture = null;
            elems[index].FormatNoLocale( lines[index] );
            elems[index].textOffset.y = (-0.125f) * ((lines.Count-1)/2f) + index * 0.125f;
        }
        ShowMessage( title, yes, no, elems, false, onClick );
    }
    
    /// <summary>
    /// Passes the options as active content with an empty yes label, so only the close button and
    /// the supplied elements take input.
    /// </summary>
    public void ShowMessage( string title, GUIElement[] options, string close, Action<int> onClick ) {
        ShowMessage( title, String.Empty, close, options, true, onClick );
    }

    /// <summary>
    /// Fills the shared message box on the player, raises the title when there is content beneath
    /// it, stores the click handler, and moves to MESSAGE; the handler receives the clicked option
    /// as an int.
    /// </summary>
    public void ShowMessage( string title, string yes, string no, GUIElement[] content, bool activeContent, Action<int> onClick ) {
        player._msgboxBackgnd.Format( title );
        player._msgboxNo.Format( no );
        player._msgboxYes.Format( yes );
        player._msgboxContent = content;
        player._msgboxContentActive = activeContent;
        if ( content == null ) {
            player._msgboxBackgnd.textOffset.y = 0;
        } else {
            player._msgboxBackgnd.textOffset.y = (-0.3f);
        }
        player.msgboxHandler = onClick;
        state = GameState.MESSAGE;
    }

    /// <summary>
    /// Saves the current state first so that ExitState can return to the screen the profile was
    /// opened from.
    /// </summary>
    public void ShowProfile( string profileId ) {
        PushState();
        _profileViewed = profileId;
        state = GameState.PROFILE;
    }

    public void PushState() {
        _stateExit.Push( state );
    }

    /// <summary>
    /// Returns to the last pushed state; with an empty stack it falls back to ShowIntro, which may
    /// claim a prize first.
    /// </summary>
    public void ExitState() {
        if ( _stateExit.Count > 0 ) {
            state = _stateExit.Pop();
        } else {
            ShowIntro();
        }
    }

    public void ShowAccount() {
        PushState();
        state = GameState.ACCOUNT;
    }

    public void ShowCutScene( TimeLootDef tld, PrizeDef prz, int coins, int keys ) {
        state = GameState.CUTSCENE;
        if ( onShowCutScene != null ) {
            onShowCutScene( tld, prz, coins, keys );
        }
    }

    /// <summary>
    /// Looks for a kit that unlocks by collecting all crowns of this boss and takes the first match
    /// that the dictionary yields. Without such a kit there is no crowns screen and the intro is
    /// shown; ClaimNextPrize has already set crownsAwarded, so this does not come back here.
    /// </summary>
    public void ShowCrownsCollected(BossDef bossdef, BossData bossdata) {
        Purchasable reward = null;
        foreach ( KitDef kit in _kits.Values ) {
            if ( kit.unlockMethod == UnlockMethod.PickAllBossCrowns && kit.unlockerId == bossdef.id ) {
                reward = kit;
                break;
            }
        }

        if ( reward != null ) {
            state = GameState.CROWNSCOLLECTED;
            if ( onShowCrownsCollected != null ) {
                onShowCrownsCollected( bossdef, bossdata, reward );
            }
        } else {
            ShowIntro();
        }
    }

    public void ShowShop() {
        state = GameState.SHOP;
    }

    public void ShowPromotions() {
        state = GameState.PROMO;
    }

    public void ShowTaskList() {
        state = GameState.TASKLIST;
    }

    public void ShowHighscores() {
        state = GameState.HIGHSCORE;
    }

    public void ShowSettings() {
        state = GameState.SETTINGS;
    }

    public void sendBossHighscoreBeaten( BossDef boss, int score ) {
        state = GameState.BOSSHIGHSCORE;
        if ( onShowBossHighScore != null ) {
            onShowBossHighScore( boss, score );
        }
    }

    public void PauseGame() {
        _music.Pause();
        state = GameState.PAUSE;
        if ( onGamePaused != null ) {
            onGamePaused();
        }
    }

    /// <summary>
    /// Reapplies the current clip and loop flag through PlayMusic, which respects the music and
    /// sound settings, before going back to RUNNING.
    /// </summary>
    public void ResumeGame() {
        PlayMusic( _music.clip, _music.loop );
        state = GameState.RUNNING;
        if ( onGameResumed != null ) {
            onGameResumed();
        }
    }
    
    public void sendEnemyDied(Enemy enemy, DeathMethod deathMethod) {
        if (onEnemyDied != null) {
            onEnemyDied( enemy, deathMethod );
        }
    }
    
    public void sendScore( ScoreType scoreType, float scoreModifier, Vector3 pt ) {
        if (onScore != null) {
            onScore( scoreType, scoreModifier, pt );
        }
    }

    /// <summary>
    /// Records the crown on the current boss before the listeners run, so handlers see the updated
    /// crown data.
    /// </summary>
    public void sendCrownPicked( int index) {
        currentBoss.PickedCrown(index);
        if ( onCrownPicked != null ) {
            onCrownPicked(index);
        }
    }

    public void sendCredits( int credits) {
        if (onCredits != null) {
            onCredits(credits);
        }
    }

    public void sendAchievementAwarded( Achievement achievement) {
        if ( onAchievementAwarded != null ) {
            onAchievementAwarded(achievement);
        }
    }

    public void sendAchievementDetected( AchievementType achievement, string bossId, float value ) {
        if ( onAchievementDetected != null ) {
            onAchievementDetected( achievement, bossId, value );
        }
    }

    public void sendHealthBonus( int health ) {
        if (onHealthBonus != null) {
            onHealthBonus( health );
        }
    }

    /// <summary>
    /// Keys are credited as Dryers earned in game before listeners are told about the pickup.
    /// </summary>
    public void sendKeysPickup( int keys ) {
        playerData.EarnCredits( CreditsType.Dryers, keys, EarnCreditsMethod.InGame );
        if ( onKeysPickup != null ) {
            onKeysPickup( keys );
        }
    }

    public void sendBalloonsPickup( int balloons ) {
        if ( onBalloonsPickup != null ) {
            onBalloonsPickup( balloons );
        }
    }

    public void sendWaterRefill( int water ) {
        if ( onWaterRefilled != null ) {
            onWaterRefilled( water );
        }
    }

    public void sendDroneRequest(KitDef drone) {
        if ( onDroneRequest != null) {
            onDroneRequest( drone );
        }
    }

    /// <summary>
    /// A null bossman means the boss was beaten: this sends a boss:defeated analytics event and
    /// moves to BOSSDEFEATED. Otherwise it sends boss:enter, using the boss name when currentBoss
    /// is not set. onBossMode is raised in both cases.
    /// </summary>
    public void sendBossMode( Enemy bossman ) {
        if ( bossman == null ) {
            inst.analytics.NewEvent( "boss:defeated:" + inst.currentBoss.id );
            state = GameState.BOSSDEFEATED;
        } else {
            inst.analytics.NewEvent( "boss:enter:" + (inst.currentBoss == null ? bossman.name : inst.currentBoss.id) );
        }
        if ( onBossMode != null) {
            onBossMode( bossman );
        }
    }

    public void sendContinueAfterBoss() {
        state = GameState.RUNNING;
        if ( onContinueAfterBoss != null ) {
            onContinueAfterBoss();
        }
    }

    public void sendIAPResult( String error, IAPDef p) {
        if ( onIAPResult != null ) {
            onIAPResult( error, p );
        }
    }

#endregion
#region INTERFACE PROPERTIES
    /// <summary>
    /// Reads return the committed state, while writes are deferred until the end of the frame by
    /// SwitchState.
    /// </summary>
    public GameState state {
        get {return _state;}
        set {_nextState = value;}
    }

    /// <summary>
    /// Claims the defence or offence slot first and fails if it is already taken. With
    /// consumeStock, a stock of zero frees the slot again and fails; otherwise one item is used up.
    /// Kits in other categories use neither slot. Auto-deactivating kits raise onKitDeactivated
    /// straight after onKitActivated. The id must name a registered kit, because GetKit returns
    /// null for unknown ids.
    /// </summary>
    public bool ActivateKit( string kitId, bool consumeStock ) {
        KitDef kit = inst.GetKit(kitId);
        if ( kit.category == KitCat.DEFENCE ) {
            if ( _activatedDefenceKit != null ) {
                return false;
            }
            _activatedDefenceKit = kit;
        } else if ( kit.category == KitCat.OFFENCE ) {
            if ( _activatedOffenceKit != null ) {
                return false;
            }
            _activatedOffenceKit = kit;
        }
        
        if ( consumeStock ) {
            int stock = playerData.GetGearStock(kitId);

            if ( stock == 0 ) {
                if ( kit.category == KitCat.DEFENCE ) {
                    _activatedDefenceKit = null;
                } else if ( kit.category == KitCat.OFFENCE ) {
                    _activatedOffenceKit = null;
                }
                return false;
            }
            playerData.SetGearStock(kitId, stock-1);
        }

        if (onKitActivated != null) {
            onKitActivated(kit);
        }

        if ( kit.autoDeactivate ) {
            DeactivateKit(kit);
        }
        return true;
    }

    /// <summary>
    /// Hands the reload to the deactivator of the kit's category; it returns false if no
    /// deactivator is registered for that category.
    /// </summary>
    public bool ReloadKit( KitDef kit ) {
        if ( kit.category == KitCat.OFFENCE && _offenceKitDeactivator != null ) {
            return _offenceKitDeactivator.Reload(kit);
        } else if ( kit.category == KitCat.DEFENCE && _defenceKitDeactivator != null ) {
            return _defenceKitDeactivator.Reload(kit);
        }
        return false;
    }

    /// <summary>
    /// Tells listeners before clearing the slot, so handlers can still read activatedDefenceKit or
    /// activatedOffenceKit. Then it stops and destroys the slot's deactivator and forgets it.
    /// </summary>
    public void DeactivateKit( KitDef kit ) {
        if ( kit == null ) {
            return;
        }
        if ( onKitDeactivated != null ) {
            onKitDeactivated( kit );
        }
        if ( kit.category == KitCat.DEFENCE ) {
            _activatedDefenceKit = null;
            if ( defenceKitDeactivator ) {
                defenceKitDeactivator.StopAndDestroy();
            }
            _defenceKitDeactivator = null;            
        } else if ( kit.category == KitCat.OFFENCE ) {
            _activatedOffenceKit = null;
            if ( offenceKitDeactivator ) {
                offenceKitDeactivator.StopAndDestroy();
            }
            _offenceKitDeactivator = null;
        }
    }

    /// <summary>
    /// An empty modId removes whatever is worn at the given placement. A non-empty id replaces the
    /// placement with the modifier's own. The item being replaced always goes back to stock, and
    /// the new one costs one item only when consumeStock is set. Example: swapping hat A for hat B
    /// with B stock 2 leaves B at 1 and raises A by 1. With consumeStock and zero stock, nothing
    /// changes. Listeners receive null when an item is removed.
    /// </summary>
    public void ActivateModifier( string modId, bool consumeStock, CharacterData character, ModifierPlacement placement ) {
        if ( character == null ) {
            character = playerData.character;
        }

        string currentModId = String.Empty;
        ModifierDef mod = null;
        int stock = 0;
        if ( modId.Length > 0 ) {
            stock = playerData.GetGearStock(modId);
            mod = inst.GetModifier(modId);
            placement = mod.placement;
        }

        currentModId = character.GetModifierId(placement);

        // must consume from stock unless modifier is taken off
        if ( !consumeStock || stock > 0 || modId.Length == 0 ) {
            character.SetModifierId( placement, modId );
        } else {
            return;
        }

        if ( null != currentModId && currentModId.Length > 0 ) {
            int currentStock = playerData.GetGearStock(currentModId);
            DebugOnly.Format( "Reverting stock for {0} to {1}", currentModId, currentStock+1 );
            playerData.SetGearStock(currentModId, currentStock+1);
        }

        if ( consumeStock && modId.Length > 0 ) {
            playerData.SetGearStock(modId, stock-1);
        }        

        if (onModifierActivated != null) {
            onModifierActivated(mod);
        }
    }

    /// <summary>
    /// Returns the cache when it already holds items. Otherwise it collects the values that pass
    /// the filter and sorts them by sortKey, then by costFirst. An empty result is not reused, so
    /// an empty category is rebuilt on every call.
    /// </summary>
    private T[] SortedList<T>(Dictionary<string, T> dictionary, T[] cache, SortFilter<T> filter=null) where T:Purchasable {
        if (cache != null && cache.Length > 0 ) {
            return cache;
        }

        List<T> list = new List<T>();
        foreach ( T obj in dictionary.Values ) {
            if ( filter == null || filter(obj) ) {
                list.Add(obj);
            }
        }
        list.Sort( delegate( T t1, T t2) { 
            if ( t1.sortKey < t2.sortKey ) return -1; 
            if ( t1.sortKey > t2.sortKey ) return  1; 
            if ( t1.costFirst < t2.costFirst ) return -1; 
            if ( t1.costFirst > t2.costFirst ) return  1; 
            return  0; });

        return list.ToArray();
    }

    /// <summary>
    /// Boss version sorted by sortKey alone; List.Sort is not stable, so the order of bosses with
    /// equal keys is not fixed.
    /// </summary>
    private BossDef[] SortedList(Dictionary<string, BossDef> dictionary, BossDef[] cache) {
        if (cache != null && cache.Length > 0 ) {
            return cache;
        }

        System.Collections.Generic.List<BossDef> list = new System.Collections.Generic.List<BossDef>(dictionary.Values);
        list.Sort( delegate( BossDef t1, BossDef t2) { 
            if ( t1.sortKey < t2.sortKey ) return -1; 
            if ( t1.sortKey > t2.sortKey ) return  1; 
            return  0; });

        return list.ToArray();
    }

    public CharacterDef[]  characters {
        get {
            _charactersSorted = SortedList<CharacterDef>(_characters, _charactersSorted);
            return _charactersSorted;
        }
    }

    public BossDef[] bosses {
        get {
            _bossesSorted = SortedList(_bosses, _bossesSorted);
            return _bossesSorted;
        }
    }

    /// <summary>
    /// The per-placement array is sized by the number of ModifierPlacement names, so each
    /// placement's integer value must be below that count.
    /// </summary>
    public ModifierDef[] GetModifiers( ModifierPlacement plc ) {
        if ( _modifiersSorted == null ) {
            _modifiersSorted = new ModifierDef[Enum.GetNames(typeof(ModifierPlacement)).Length][];
        }

        _modifiersSorted[(int)plc] = SortedList<ModifierDef>(_modifiers, _modifiersSorted[(int)plc], delegate(ModifierDef mod) { return mod.placement == plc; });
        return _modifiersSorted[(int)plc]; 
    }

    /// <summary>
    /// A modifier with no character filter always passes. Otherwise filterExclude is XORed with
    /// list membership: an include list (false) keeps only the listed characters, and an exclude
    /// list (true) drops them; for example, true with the character listed gives true ^ true =
    /// false.
    /// </summary>
    public ModifierDef[] GetModifiersFiltered( ModifierPlacement plc, string characterId) {
        List<ModifierDef> list = new List<ModifierDef>();

        foreach ( ModifierDef m in GetModifiers(plc) ) {
            if ( m.characterFilter == null || m.characterFilter.Length == 0 || m.filterExclude ^ (Array.IndexOf( m.characterFilter, characterId ) >= 0) ) {
                list.Add(m);
            }
        }

        return list.ToArray();
    }

    /// <summary>
    /// Same per-category caching as GetModifiers; each KitCat value must be below the number of
    /// KitCat names.
    /// </summary>
    public KitDef[] GetKits(KitCat category) {
        if ( _kitsSorted == null ) {
            _kitsSorted = new KitDef[Enum.GetNames(typeof(KitCat)).Length][];
        }

        _kitsSorted[(int)category] = SortedList<KitDef>(_kits, _kitsSorted[(int)category], delegate(KitDef kit) { return kit.category == category; });
        return _kitsSorted[(int)category]; 
    }
    
    public IEnumerable<TimeLootDef> timeloot {
        get {
            return _timeloot.Values;
        }
    }

    public int timelootCount { 
        get {
            return _timeloot.Count;
        }
    }
    
    /// <summary>
    /// Unknown or empty ids return the shared _zeroMod rather than null.
    /// </summary>
    public ModifierDef GetModifier( string id ) {
        ModifierDef mod;
        if ( id != null && id.Length > 0 && _modifiers.TryGetValue( id, out mod ) ) {
            return mod;
        }
        return _zeroMod;
    }

    /// <summary>
    /// Unlike the other lookups, an unknown kit id returns null and is logged.
    /// </summary>
    public KitDef GetKit( string id ) {
        KitDef kit;
        if ( id != null && id.Length > 0 && _kits.TryGetValue( id, out kit ) ) {
            return kit;
        }
        DebugOnly.Format( "No kit for id {0}", id );
        return null;
    }

    public CharacterDef GetCharacter( string id) {
        CharacterDef ch;
        if ( id != null && id.Length > 0 && _characters.TryGetValue( id, out ch ) ) {
            return ch;
        }
        return _zeroCharacter;
    }    

    public TimeLootDef GetTimeLoot( string id) {
        TimeLootDef tl;
        if ( id != null && id.Length > 0 && _timeloot.TryGetValue( id, out tl ) ) {
            return tl;
        }
        return null;
    }    

    /// <summary>
    /// Unknown ids return null; a null id makes Dictionary.TryGetValue throw ArgumentNullException.
    /// </summary>
    public BossDef GetBossDef( string id ) {
        BossDef def = null;
        _bosses.TryGetValue( id, out def );
        return def;
    }

    public BossData currentBoss {
        set { _bossData = value;}
        get { return _bossData;}
    }

    public KitDef activatedOffenceKit {
        get {return _activatedOffenceKit;}
    }

    public KitDef activatedDefenceKit {
        get { return _activatedDefenceKit;}
    }

    public KitDeactivator offenceKitDeactivator {
        get {return _offenceKitDeactivator;}
        set{ _offenceKitDeactivator = value;}
    }

    public KitDeactivator defenceKitDeactivator {
        get { return _defenceKitDeactivator;}
        set { _defenceKitDeactivator = value;}
    }

#endregion
#region CONTENT MANAGMENT

    /// <summary>
    /// Calls onLoaded right away; progress is not reported and the add-on coroutine below is not
    /// started from here.
    /// </summary>
    public void LoadAddOns( ProgressEventDelegate progress, VoidEvent onLoaded ) {
        onLoaded();
    }

    /// <summary>
    /// Each entry must be id:version:crc; malformed entries are logged and skipped but still
    /// counted. Overall progress is (completed + this download's progress) / total; for example,
    /// halfway through the second of four add-ons gives (1 + 0.5) / 4 = 0.375. A false answer from
    /// progress ends loading early, but onLoaded is still called.
    /// </summary>
    private IEnumerator LoadAddOns( string[] addons, ProgressEventDelegate progress, VoidEvent onLoaded ) {
        int completed = 0;
        int total = addons.Length;

        foreach ( string addon in addons ) {
            string[] addonInfo = addon.Split( ':' );
            if ( addonInfo.Length == 3 ) {
                string id = addonInfo[0].Trim();
                int version = int.Parse( addonInfo[1] );
                uint crc = uint.Parse( addonInfo[2] );
                string url = CONTENT_SERVER + "/ios/" + id + ".unity3d";
                
                progress( LoadState.LoadAddOns, 0f );

                // A version missing from the cache means new content, so the shop flag is cleared
                // to open the shop again.
                if ( !Caching.IsVersionCached( url, version ) ) {
                    playerData.hasOpenedShop = false; // make the shop pop up if new add-ons found.
                }
                using ( WWW wwwaddon = WWW.LoadFromCacheOrDownload( url, version, crc ) ) {
                    while ( !wwwaddon.isDone && wwwaddon.error == null ) {
                        if ( !progress( LoadState.LoadAddOns, (completed+wwwaddon.progress)/total ) ) {
                            // The player has given up on the loading and has chosen to continue
                            onLoaded();
                            yield break;
                        }
                        yield return new WaitForSeconds( 0.2f );
                    }

                    // A bad bundle is logged and skipped so that one add-on cannot stop the rest
                    // from loading.
                    if ( wwwaddon.error == null && wwwaddon.assetBundle != null ) {
                        try {
                            RegisterAddOn( ((GameObject)wwwaddon.assetBundle.mainAsset).GetComponent<AddOnContent>() );
                        } catch {
                            DebugOnly.Format( "Exception in add-on: {0}", addon );
                        }
                    }
                }
            } else {
                DebugOnly.Format( "Syntax error in add-on: {0}", addon );
            }
            completed++;
        }

        onLoaded();
    }

    /// <summary>
    /// On mobile platforms every definition is registered. Elsewhere only definitions marked
    /// isInPreview are registered, while time loot is always registered. A later add-on with the
    /// same id replaces the earlier definition, and the sorted caches built before are not rebuilt
    /// here.
    /// </summary>
    private void RegisterAddOn(AddOnContent addon) {
        bool isInEditor = Application.isMobilePlatform == false;

        foreach ( BossDef def in addon.bosses ) {
            if ( !isInEditor || def.isInPreview ) {
                _bosses[def.id] = def;
            }
        }

        foreach ( CharacterDef def in addon.characters ) {
            if ( !isInEditor || def.isInPreview ) {
                _characters[def.id] = def;
            }
        }

        foreach ( KitDef def in addon.kits ) {
            if ( !isInEditor || def.isInPreview ) {
                _kits[def.id] = def;
            }
        }

        foreach ( ModifierDef def in addon.modifiers ) {
            if ( !isInEditor || def.isInPreview ) {
                _modifiers[def.id] = def;
            }
        }

        foreach ( TimeLootDef def in addon.timeLoot ) {
            _timeloot[def.id] = def;
        }
    }

    public void LoadContent( string file, ContentLoadedEvent evt ) {
        StartCoroutine( LoadContentAsync( file, evt ) );
    }

    /// <summary>
    /// The URL is CONTENT_SERVER followed by file with no separator added, so file must supply its
    /// own. evt runs inside the using block, so the WWW is disposed as soon as evt returns.
    /// </summary>
    private IEnumerator LoadContentAsync(string file,  ContentLoadedEvent evt ) {
        string url = CONTENT_SERVER + file;
        using ( WWW www = new WWW( url ) ) {
            yield return www;
            evt( www );
        }
    }

#endregion
    public void RegisterUberScore() {
        _platform.backend.RegisterUberScore( playerData.totalScore );
    }
#region Internal operations
    /// <summary>
    /// Goes through bosses in sorted order and stops at the first reward. It claims a time-loot
    /// prize if one is due, or the one-time all-crowns reward once every crown is picked. It
    /// returns true when a reward screen was opened, which makes ShowIntro skip the intro.
    /// </summary>
    private bool ClaimNextPrize() {
        foreach ( BossDef boss in bosses ) {
            BossData data =  playerData.GetBoss(boss.id);
            if ( data != null ) {
                foreach ( TimeLootDef timeLootDef in timeloot ) {
                    PrizeDef prize = data.ClaimTimeLootPrize( today, timeLootDef );
                    if ( prize != null ) {
                        // The int Random.Range excludes its maximum, hence the +1 that makes the
                        // bounds inclusive.
                        int coins = UnityEngine.Random.Range( prize.coinsMin, prize.coinsMax + 1 );
                        int keys = UnityEngine.Random.Range( prize.keysMin, prize.keysMax + 1 );
                        if ( coins > 0 ) {
                            // Rounds coins down to a multiple of coinsStep; for example, a roll of
                            // 47 with step 25 pays 25. coinsStep must be non-zero whenever coins
                            // can be positive. Keys are not rounded.
                            coins -= coins % prize.coinsStep;
                        }

                        playerData.EarnCredits( CreditsType.Coins, coins, EarnCreditsMethod.Prize );
                        playerData.EarnCredits( CreditsType.Dryers, keys, EarnCreditsMethod.Prize );

                        ShowCutScene( timeLootDef, prize, coins, keys );
                        return true;
                    }
                }

                if ( data.CrownsPicked == boss.crownsTotal && !data.crownsAwarded ) {
                    // The flag is set before the screen opens so that the crown reward is claimed
                    // only once.
                    data.crownsAwarded = true;
                    ShowCrownsCollected( boss, data );
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Function to check if the x and z position is not withing playabale area
    /// </summary>
    /// <param name="pt"> position in world coords </param>

    public bool isOOV( Vector3 pt ) {

        // Quick check for bounds on left and right
        if ( pt.x > worldFarLeft.x ){
            // Points with x beyond the far-left corner or before the near-left corner are out of
            // view at once.
            return true;
        }

        if ( pt.x < worldNearLeft.x ) {
            return true;
        }

        // Get the z value at that x with projection.
        float u = ( pt.x - worldNearLeft.x ) / ( worldFarLeft.x - worldNearLeft.x );
        float z0 = worldNearLeft.z + u * (worldFarLeft.z - worldNearLeft.z);
        float z1 = worldNearRight.z + u * (worldFarRight.z - worldNearRight.z);

        // A point is out of view if it lies on either side of the z0-z1 line;
        if (pt.z < z0){
            return true;
        }
        if (pt.z > z1){
            return true;
        }
     
        
        return false;
    }

    /// <summary>
    /// Runs login, then add-ons, then settings as nested callbacks. The login status is not
    /// checked, so loading goes on after a failed login. Failures in the settings step, including
    /// an empty boss list at bosses[0], are logged, and loading still completes and reports Done.
    /// </summary>
    public void RefreshConnection(ProgressEventDelegate progress) {
        progress(LoadState.Login, 0f);
        _platform.backend.Login( delegate(AuthenticationStatus status) {
            progress(LoadState.LoadAddOns, 0f);
            LoadAddOns( progress, delegate ()  {
                progress(LoadState.LoadSettings, 0f);
                try {
                    // Unlocks the first boss in sorted order so that at least one boss can always
                    // be played.
                    playerData.GetBoss( bosses[0].id ).unlocked = true;
                    _platform.UpdatePlatformSettings();
                    UpdateAudioSettings();
                    _platform.payment.RefreshIAPs();
                } catch( Exception e ) {
                    DebugOnly.Format( "Failed to update setting: {0}", e );
                }

                isLoadingComplete = true;
                if ( onLoadComplete != null ) {
                    onLoadComplete();
                }
        
                progress( LoadState.Done, 0 );
            });
        });
    }

    /// <summary>
    /// Does nothing for unauthenticated players or when the boards are not marked stale. The stale
    /// flag is cleared before the requests go out, and all boards are requested after the friends
    /// list has loaded. Each boss callback captures that loop iteration's bossdata.
    /// </summary>
    public void RefreshLeaderBoards() {
        if ( inst.platform.backend.authenticationStatus == AuthenticationStatus.NotAuthenticated ) {
            return;
        }

        if ( inst.platform.backend.LeaderBoardsStale ) {
            inst.platform.backend.LeaderBoardsStale = false;
            inst.platform.backend.LoadFriends( delegate ( Dictionary<string, PlayerProfile> users ) {
                inst.platform.backend.LoadLeaderBoardUber( 0, 10, true, true, delegate ( List<HighScore> scores ) {
                    leaderBoards.uberScores = scores;
                });
                inst.platform.backend.LoadLeaderBoardDaily( 0, 10, true, true, delegate ( List<HighScore> scores ) {
                    leaderBoards.dailyScores = scores;
                });
                inst.platform.backend.LoadLeaderBoardWeekly( 0, 10, true, true, delegate ( List<HighScore> scores ) {
                    leaderBoards.weeklyScores = scores;
                });
                foreach( BossDef boss in inst.bosses ) {
                    BossData bossdata = inst.playerData.GetBoss( boss.id );
                    inst.platform.backend.LoadLeaderBoardBoss( boss, 0, 10, true, true, delegate ( List<HighScore> highScore ) {
                        bossdata.UpdateHighScores( highScore );
                    });
                }
            });
        }
    }
    
    /// <summary>
    /// Runs every five seconds from Update. Nothing is saved while a purchase is pending or in
    /// gameplay and transition states; menu states, and any state not listed, fall through to the
    /// save. Local data is always saved, but the backend profile is sent only when copying the
    /// character and gear marks it dirty.
    /// </summary>
    private void AutoSavePlayer() {
        if ( platform.payment.HasPendingPurchases() ) {
            return;
        }
        switch( state ) {
            case GameState.LAUNCH:      
            case GameState.RUNNING:
            case GameState.GAME_OVER:
            case GameState.CUTSCENE:
            case GameState.BOSSHIGHSCORE:
            case GameState.BOSSDEFEATED:
            case GameState.CROWNSCOLLECTED:
            case GameState.HIGHSCORE:
            case GameState.MESSAGE:
            case GameState.COMIC:
                return;
            case GameState.INTRO:
            case GameState.SHOP:
            case GameState.PROMO:
            case GameState.PAUSE: 
            case GameState.SETTINGS:
            case GameState.PROFILE:
            case GameState.ACCOUNT:
            case GameState.TASKLIST:
                break;
        }
        playerData.Save();
        PlayerProfile profile = inst.platform.backend.PlayerProfile;
        profile.character = playerData.character.id;
        profile.headGear = playerData.character.GetModifierId( ModifierPlacement.HEAD );
        profile.bodyGear = playerData.character.GetModifierId( ModifierPlacement.TORSO );
        profile.feetGear = playerData.character.GetModifierId( ModifierPlacement.LEGS );
        if ( profile.isDirty ) {
            profile.Save();
            _platform.backend.UpdateProfile( profile, delegate( bool success ) {});
        }
    }

    /// <summary>
    /// Walks the providers round-robin from _adIndex and leaves the index on the first one that can
    /// serve the zone. If none can, it stops after one full cycle with the index back at its start;
    /// for example, starting at 1 of 3, it checks 1, 2, then 0.
    /// </summary>
    public bool CanShowAd( AdZone zone) {
        if ( _adIndex < 0 ) {
            return false;
        }
        int stopIndex = _adIndex;
        do {
            if ( _platform.adProviders[_adIndex].CanShowAd(zone) ) {
                return true;
            }
            _adIndex = (_adIndex + 1) % _platform.adProviders.Count;
        } while ( _adIndex != stopIndex );
        
        return false;
    }

    /// <summary>
    /// Mutes all audio while the ad plays and restores the earlier volume in the completion
    /// callback. The index moves to the next provider as soon as the ad is requested, not when it
    /// finishes.
    /// </summary>
    public void ShowAd( AdZone zone,  AdCompletedEvent evt ) {
        if ( _adIndex < 0 ) {
            evt( false );
            return;
        }

        float orgVolume = AudioListener.volume;
        AudioListener.volume = 0;
        _platform.adProviders[_adIndex].ShowAd( zone, delegate( bool ad_shown ) {
            AudioListener.volume = orgVolume;
            evt( ad_shown );
        } );
        _adIndex = (_adIndex + 1) % _platform.adProviders.Count; 
    }

    /// <summary>
    /// Ads are offered only to players who have never made an in-app purchase and whose playCounter
    /// is not negative; otherwise evt is called with false straight away.
    /// </summary>
    public void MaybeShowAd( AdZone zone,  AdCompletedEvent evt ) {
        if ( !playerData.hasMadeIAP && playerData.playCounter >= 0 && CanShowAd(zone) ) {
            ShowAd(zone, evt );
        } else {
            DebugOnly.Format( "Ad Not Available" );
            evt(false);
        }
    }

    /// <summary>
    /// Reapplies the current clip through PlayMusic so that changes to the music and sound settings
    /// take effect.
    /// </summary>
    public void UpdateAudioSettings() {
        PlayMusic( _music.clip, _music.loop );
    }

    /// <summary>
    /// With music off, the source is paused; with music on, the clip is swapped only when it
    /// differs and playback starts only if nothing is playing. The sound effects setting drives the
    /// global listener volume, so turning it off also silences music.
    /// </summary>
    private void PlayMusic( AudioClip music, bool loop=true ) {
        if (playerData.musicEnabled) {
            if ( _music.clip != music ) {
                _music.clip = music;
            }
            _music.loop = loop;
            if (!_music.isPlaying) {
                _music.Play();
            }
        } else {
            _music.Pause();
        }
        AudioListener.volume = playerData.soundFxEnabled ? 1 : 0;
    }
#endregion
#region CAPTURE SCREEN CONTENT
    public void CaptureScreen( Action<byte[]> captureComplete ) {
        StartCoroutine( AsyncCaptureScreen( captureComplete ) );
    }
    /// <summary>
    /// Waits for the end of the frame so that ReadPixels copies the finished image. It then scales
    /// to 1024 pixels high while keeping the aspect ratio; for example, 1920x1080 becomes
    /// 1024*1920/1080 = 1820 wide with integer division. The texture is encoded to JPG and
    /// destroyed before the callback receives the bytes.
    /// </summary>
    private IEnumerator AsyncCaptureScreen( Action<byte[]> captureComplete ) {
        yield return new WaitForEndOfFrame();
        Texture2D tex = new Texture2D( Screen.width, Screen.height, TextureFormat.RGB24, false );
        tex.ReadPixels( new Rect( 0, 0, Screen.width, Screen.height ), 0, 0 ); 
        DebugOnly.Format( "Read {0}x{1} pixels into a {2}x{3} texture", Screen.width, Screen.height, tex.width, tex.height );

        int h = 1024;
        int w = h * Screen.width / Screen.height;
        TextureScale.Bilinear( tex, w, h);
        DebugOnly.Format( "Scaled to {0}x{1} pixels in a {2}x{3} texture", w, h, tex.width, tex.height );
        byte[] capture = tex.EncodeToJPG();
        DebugOnly.Format( "Encoded texture to {0} bytes", capture.Length );
        Destroy( tex );

        captureComplete( capture );
    }
#endregion
    /// <summary>
    /// Predicate that SortedList uses to decide which definitions go into a filtered array.
    /// </summary>
    private delegate bool SortFilter<T>(T t) where T:Purchasable;
}
