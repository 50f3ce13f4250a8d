/*
 * Runs the player character's per-run bookkeeping and the whole immediate-mode HUD and menu layer.
 * OnEnable subscribes handlers to Game.inst events that update score, coins, balloons, water,
 * health, kill streaks and task progress, and OnDisable removes them. OnGUI keeps a short list of
 * UI states: when Game.inst.state changes, HideGUI animates the old state's elements out, ShowGUI
 * animates the new state's elements in, and DrawGUIForState draws both until a one-second fade
 * ends. Score pops pass through a queue that shows one text at a time while RUNNING. List screens
 * clone prototype GUIElements into rows and redraw them every frame.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// With this attribute Unity also runs the script in the editor outside play mode. That is why most
/// entry points check Application.isPlaying, and why OnGUI then draws _editorUIState using the
/// prototype elements instead of live data.
/// </summary>
[ExecuteInEditMode]
public class PlayerBody : MonoBehaviour
{
    /// <summary>
    /// These counters live in _totals, so they share its lifetime: _totals.Reset() clears them on a
    /// restart and whenever BankPickedCoins banks a positive coin count.
    /// </summary>
    public int totalJumps { get { return _totals.jumps; } set { _totals.jumps = value; } }
    public int totalThrows { get { return _totals.throws; } set { _totals.throws = value; } }
    public int totalWaterUsed { get { return _totals.waterUsed; } set { _totals.waterUsed = value; } }
    /// <summary>
    /// The setter also rewrites the HUD balloon label. Assigning balloons to itself, as ShowGUI
    /// does when entering RUNNING, therefore refreshes the label without changing the value.
    /// </summary>
    public int balloons { get { return _session.balloons; } set { _session.balloons = value; _hudBalloons.Format(_session.balloons); } }
    public float score
    {
        get { return _totals.score; }
        // Writes are accepted only while the game is RUNNING and are dropped in every other state,
        // including the adds that QueuePop and FlushPops make outside a run.
        set { if ( Game.inst.state == GameState.RUNNING ) { _totals.score = value; } }
    }
    /// <summary>
    /// Returns the coins picked up in the current run (already multiplied by the coin multiplier in
    /// the onCredits handler), not the player's banked credits.
    /// </summary>
    public int credits { get { return _totals.pickedCoins; } }
    /// <summary>
    /// Each write reformats the streak label with the new count. Update sets the streak back to 0
    /// once the streak window has run out.
    /// </summary>
    public int killStreak { get { return _session.killStreak; } set { _session.killStreak = value; _hudStreak.Format("SCORE.Streak!_{0}", _session.killStreak); } }
    public Vector3 velocity { get { return _rigidbody.velocity; } set { _rigidbody.velocity = value; } }

    /// <summary>
    /// Write-only. The MESSAGE state's draw calls the handler with MSGBOX_No, MSGBOX_Yes, or the
    /// zero-based index of a clicked content button.
    /// </summary>
    public System.Action<int> msgboxHandler { set { _msgboxHandler = value; } }

    /// <summary>
    /// Write-only switch for physics contacts between this object's layer and the "Cars" and
    /// "Enemy" layers. KillPlayer sets it to true so a dead body passes through traffic; relaunch
    /// and game start set it back to false.
    /// </summary>
    bool ignoreEnemyCollision
    {
        set
        {
            Physics.IgnoreLayerCollision( gameObject.layer, LayerMask.NameToLayer("Cars"), value );
            Physics.IgnoreLayerCollision( gameObject.layer, LayerMask.NameToLayer("Enemy"), value );
        }
    }

    /// <summary>
    /// Number of score rows cloned per boss card. The rows are recycled as the card's score list
    /// scrolls, so this caps how many are drawn at once, not how many scores exist.
    /// </summary>
    private static int MAX_VIS_SCORE_ROWS = 8;
    /// <summary>
    /// Both button codes are negative so that they can never collide with the zero-based option
    /// indices that content buttons pass to the same handler.
    /// </summary>
    public const int MSGBOX_No = -1;
    public const int MSGBOX_Yes = -2;

    public string _instaDieAnimation = "Character_Die_HeadOn";
    public string _dieAnimation = "Character_Die_HeadOn";
    /// <summary>
    /// Coin pickups play _creditSound at _creditPitch, clamped into [_creditPitchMin,
    /// _creditPitchMax], and then raise the pitch by _creditPitchStep. With the defaults, quick
    /// pickups climb 0.75, 0.85, 0.95 and so on, up to 3.
    /// </summary>
    public float _creditPitchMin = 0.75f;
    public float _creditPitchMax = 3f;
    public float _creditPitchStep = 0.1f;
    public float creditPitchResetTime = 1f; //< can collect the coin again before this time elapses

    /// <summary>
    /// The state that OnGUI previews when the application is not playing, so one screen's layout
    /// can be inspected in the editor.
    /// </summary>
    public GameState _editorUIState;
    /* REFERENCES */
    // Launch Screen
    public GUIElement _launchLogo; 
    public GUIElement _launchCancel;
    // HUD
    public GUIElement _hudBalloons;
    /// <summary>
    /// Score label. CountGUIScore counts it up toward _totals.score instead of jumping straight to
    /// the value.
    /// </summary>
    public GUIElement _hudScore;
    public GUIElement _hudCredits;
    public GUIElement _hudStreak;
    /// <summary>
    /// The hitpoint and water bars are drawn by shrinking relativeCrop from the top. Frames and
    /// bars move in and out as pairs.
    /// </summary>
    public GUIElement _hudHitpointsFrame;
    public GUIElement _hudHitpointsBar;
    public GUIElement _hudWaterFrame;
    public GUIElement _hudWaterBar;
    public GUIElement _hudCoin;
    public GUIElement _hudNoBalloons;
    /// <summary>
    /// Supply countdown label. Update reformats it whenever the whole-second value of
    /// _session.supplyTimer changes.
    /// </summary>
    public GUIElement _hudIncoming;
    public GUIElement _hudBossHpBar;
    public GUIElement _hudBossHpFrame;
    public GUIElement _hudBossHpIcon;
    /// <summary>
    /// Shared pop text label. Queued pops are shown on it one at a time, and ShowPopIcons clones it
    /// to build the icon row.
    /// </summary>
    public GUIElement _hudPopText;
    public GUIElement _hudPauseButton;
    /// <summary>
    /// One slot per KitCat, indexed by the enum's integer value. The matching clickable clones are
    /// kept in _hudKitOverlays.
    /// </summary>
    public GUIElement[] _hudKits;
    public GUIElement _hudKitHint;
    /// <summary>
    /// Four hints per control scheme, indexed as scheme * 4 + ControlInput. The array has to hold
    /// four entries for every scheme value that can be selected.
    /// </summary>
    public GUIElement[] _hudControlHints;
    public GUIElement[] _hudTiltMessage;
    // Promotions
    public GUIElement _promoScrollRect;
    /// <summary>
    /// Two prototypes per promotion: [0] shows the amount and currency icon, [1] is the button
    /// whose text is the promotion id.
    /// </summary>
    public GUIElement[] _promoButtonProtos;
    public GUIElement _promoQuit;
    // Tasks
    public GUIElement[] _taskFrame;
    public GUIElement _taskScrollRect;
    /// <summary>
    /// Prototype columns for one task row. ShowGUI uses [0] for the title, [2] for the progress bar
    /// and text, [3] for the claim button and [4] for the reward, and DrawGUIForState treats column
    /// 3 as the button.
    /// </summary>
    public GUIElement[] _taskButtonProtos;
    public GUIElement _taskQuit;
    // Pause
    public GUIElement _pauseHeader;
    public GUIElement _pausePlay;
    public GUIElement _pauseExit;
    public GUIElement _pauseShareProto;
    // Intro
    public GUIElement[] _bossUberScoreBack;
    public GUIElement _bossUberScore;
    public GUIElement _bossUberScoreGoto;
    public GUIElement _bossUnlockedLeft;
    public GUIElement _bossUnlockedThis;
    public GUIElement _bossUnlockedRight;
    public GUIElement _bossScrollRect;
    /// <summary>
    /// Prototype of one boss card, cloned per boss. Indices in use: 0 frame, 1 inner score
    /// scroller, 2 boss icon, 3 play button, 4, 5 multiplier bar, pairs 6+2i and 7+2i time-loot
    /// slots, 10 crowns, 11 coin-reset countdown, 12 coin bar.
    /// </summary>
    public GUIElement[] _bossListItemProto;
    /// <summary>
    /// Columns of one score row: rank, name and score, in the order UpdateScoreItem fills them.
    /// </summary>
    public GUIElement[] _bossScoreItemProto;
    public GUIElement _introCredits;
    public GUIElement _introDryers;
    public GUIElement _introPromo;
    public GUIElement _introAccount;
    public GUIElement _introShop;
    public GUIElement _introTasks;
    public GUIElement _introMoreGames;
    public GUIElement _introAppStore;
    public GUIElement _introGooglePlay;
    public GUIElement _introNewAchievements;
    public GUIElement _introNewTasks;
    public GUIElement _introSettings;
    // Settings
    public GUIElement _settingHead;
    public GUIElement _settingProto;
    public GUIElement _settingExit;
    // Gameover
    public GUIElement _gameOverHiScore;
    public GUIElement _gameOverScore;
    public GUIElement _gameOverCrown;
    public GUIElement _gameOverScoreCoin;
    public GUIElement _gameOverContinue;
    public GUIElement _gameOverContinueCoin;
    public GUIElement _gameOverContinueFree;
    public GUIElement _gameOverRetry;
    public GUIElement _gameOverExit;
    /// <summary>
    /// Prototype for the share buttons on the game-over screen. InitSocialButtons clones it once
    /// per share target.
    /// </summary>
    public GUIElement _gameOverShareProto;
    // Shop
    public GUIElement[] _shopBackgnd;
    public GUIElement _shopScrollRect;
    public GUIElement _shopPlay;
    public GUIElement _shopExit;
    public GUIElement _shopBack;
    public GUIElement _shopCoinsAdd;
    public GUIElement _shopAllIAP;
    public GUIElement _shopKeys;
    public GUIElement _shopWater;
    public GUIElement _shopBalloons;
    public GUIElement _shopHealth;
    public GUIElement _shopDamage;
    /// <summary>
    /// Slots indexed by ModifierPlacement. _shopModNews shows, per slot, the count from
    /// CountAffordableNew, and _shopModOverlays are the clickable clones that carry the worn
    /// modifier's icon.
    /// </summary>
    public GUIElement[] _shopMods;
    public GUIElement[] _shopModNews;
    /// <summary>
    /// Slots indexed by KitCat, handled the same way as the modifier slots above.
    /// </summary>
    public GUIElement[] _shopKits;
    public GUIElement[] _shopKitNews;
    public GUIElement _shopNextChar;
    public GUIElement _shopCharacterSelect;
    public GUIElement _shopCharacterName;
    public GUIElement _shopPrevChar;
    public GUIElement _shopRenderItem;
    /// <summary>
    /// Prototype columns of a shop list row: 0 name, 1 icon, 2 and 3 description lines, 4 buy
    /// button, 5 stock or unlock text, 6 equip toggle.
    /// </summary>
    public GUIElement[] _shopListItemProto;
    // Prize
    public GUIElement[] _prizeDeco;
    public GUIElement _prizeNext;
    // Boss Score
    public GUIElement[] _bossScoreDeco;
    public GUIElement _bossScoreShareProto;
    public GUIElement _bossScoreNext;
    // Boss Defeated
    public GUIElement[] _bossDefeatedDeco;
    public GUIElement _bossDefeatedNext;
    // Boss Crowns
    public GUIElement[] _bossCrownsDeco;
    public GUIElement _bossCrownsNext;
    // Highscore
    public GUIElement[] _highscoreHeader;
    public GUIElement[] _highscoreBackgnd;
    /// <summary>
    /// Prototype of one leaderboard row. Its last column is drawn as a button that opens the
    /// profile of the row's player.
    /// </summary>
    public GUIElement[] _highscoreProto;
    public GUIElement _highscoreExit;
    public GUIElement _highscoreScroll;
    // Profile
    public GUIElement[] _profileBackgnd;
    public GUIElement _profileScrollRect;
    public GUIElement _profileRenderItem;
    public GUIElement _profileWater;
    public GUIElement _profileBalloons;
    public GUIElement _profileHealth;
    public GUIElement _profileDamage;
    public GUIElement _profileName;
    public GUIElement _profileExit;
    public GUIElement _profileFollow;
    public GUIElement _profileShare;
    public GUIElement _profileStats;
    /// <summary>
    /// [0] is the boss icon; [1] to [4] form one achievement line with its icon and three level
    /// markers. The same elements are redrawn at offsets, once per boss and achievement type.
    /// </summary>
    public GUIElement[] _profileAchievementProto;
    public GUIElement _profileUberAchievementProto;
    public GUIElement[] _profileAchievementHeader;
    // Account
    public GUIElement[] _accountBackgnd; // sociallogin/email/password  
    public GUIElement _accountExit;
    public GUIElement _accountSave; // connect - login or create
    public GUIElement _accountUid; // sociallogin/email/password label
    public GUIElement _accountName; // login/email/password label
    public GUIElement _accountPwdNew; // create-account/new-password label
    public GUIElement _accountError;
    public GUIElement _accountSocialProto; // simple button panel where each button is sign in with facebook, ...
    public GUIElement _accountSocialSelect; // the currently selected social sign in button
    // Message
    public GUIElement[] _msgboxContent;
    public GUIElement _msgboxBackgnd;
    public GUIElement _msgboxYes;
    public GUIElement _msgboxNo;
    public GUIElement _msgboxOptionProto;
    // Comic    
    public GUIElement _comicFill;
    /// <summary>
    /// Comic panels are shown one at a time. The comic ends when _comicIdx reaches the array
    /// length.
    /// </summary>
    public GUIElement[] _comic;

    public GUIElement[] _appstorePromo;
    public GUIElement _appstorePromoNext;

    public int _comicIdx = 0;

    /// <summary>
    /// Off-screen camera that renders the character prefabs for the shop and profile screens. It is
    /// active only while one of those screens is showing.
    /// </summary>
    public TextureCam _texCam;

    // Sound FX
    public AudioClip _hudWarningAudio;

    // Scores
    public ScoreDigit[] _digitPrefabs;
    /// <summary>
    /// One pool per digit, indexed by the digit value. SpawnScore draws from them to build floating
    /// score numbers.
    /// </summary>
    ObjectPool<ScoreDigit>[] _digitPool;
    /// <summary>
    /// The own color marks the local player's rows. Boss card lists use _colorScoreOther for
    /// everyone else, and the global leaderboard uses _colorScoreOtherUber.
    /// </summary>
    public Color _colorScoreOwn;
    public Color _colorScoreOther;
    public Color _colorScoreOtherUber;
    public Texture _starTextureOn;
    public Texture _starTextureOff;
    public Texture _textureChkOn;
    public Texture _textureChkOff;
    /// <summary>
    /// Indexed by the integer value of a UserSetting's state.
    /// </summary>
    public Texture[] _textureSettings;
    public Texture _textureMod;
    /// <summary>
    /// Empty-slot textures, indexed by ModifierPlacement for modifiers and by KitCat for kits.
    /// </summary>
    public Texture[] _textureNoMod;
    public Texture _textureKit;
    public Texture[] _textureNoKit;
    public Texture _textureCoinsAdd;
    public Texture _textureCoin;
    public Texture _textureCombos;
    public Texture _textureKeys;
    public Texture _textureCoinMultiplier2;
    public Texture _textureCoinMultiplier3;
    public Texture _textureError;
    public Texture _texturePlay;
    public Texture _textureNoPlay;
    public Texture _textureBuyButton;
    public Texture _textureBuyButtonClean;
    /// <summary>
    /// Medal textures for ranks 0 to 2. Lower ranks get no texture.
    /// </summary>
    public Texture[] _textureRank;

    public Texture _texFriend;

    public Texture _texButtonActive;
    public Texture _texButtonInactive;

    public Texture _texAchieved;
    public Texture _texAchievedNot;

    public Texture _texTask;

    public Texture2D _texShareIcon;

    /// <summary>
    /// Indexed by the integer value of SocialConnectType.
    /// </summary>
    public Texture[] _texSocial;

    // Audio
    public AudioClip _sndfxDeath;
    public AudioClip _sndfxInstantDeath;
    public AudioClip _sndfxHit;
    public AudioClip _sndfxButtonBlip;
    public AudioClip _sndfxButtonBlipFail;
    public AudioClip _sndfxGameOver;
    public AudioClip _sndfxHighscore;
    public AudioClip _sndfxReward;
    public AudioClip _sndfxBuy;
    public AudioClip _sndfxBossDefeated;
    public AudioClip _sndfxAchievement;
    public AudioClip _creditSound;

    /// <summary>
    /// A separate source for coins, so the rising pickup pitch does not alter hit, warning or pop
    /// sounds on _audioSourceOther.
    /// </summary>
    public AudioSource _audioSourceCoins;
    public AudioSource _audioSourceOther;

    /// <summary>
    /// Parent of the in-game character meshes. RebuildCharacter destroys its children and
    /// re-instantiates them from the current character data.
    /// </summary>
    public Transform _characterRoot;

    /* STAT */
    List<GameState> _uiGameStates = new List<GameState>();
    // additional UI
    GUIElement[] _shopKitOverlays;
    GUIElement[] _shopModOverlays;
    GUIElement[] _hudKitOverlays;

    /// <summary>
    /// Screen rects of the four control hints for the current scheme, as returned by the last draw.
    /// GetSoftButtonRect hands them to input code.
    /// </summary>
    Rect[] _softButtonRects = new Rect[4];

    /// <summary>
    /// Icon clones for the pop currently on screen. ShowPopIcons replaces the array on every pop,
    /// with an empty array when the pop has no icons.
    /// </summary>
    GUIElement[] _hudPopIcons;

    /// <summary>
    /// Two elements per active promotion. Pair i, i+1 belongs to _activePromotions[i / 2].
    /// </summary>
    GUIElement[] _promoButtons;
    /// <summary>
    /// Grown only when a boss has more crowns than the array holds, so a later boss with fewer
    /// crowns still lays out the longer array.
    /// </summary>
    GUIElement[] _gameOverCrowns;

    /// <summary>
    /// One row of cloned elements per entry of _shopListItemDefs, at the same index.
    /// </summary>
    GUIElement[][] _shopListItems;

    /// <summary>
    /// Text backing the account edit fields. DrawEditField rewrites it every ACCOUNT frame, and
    /// ShowGUI reloads it from the backend profile.
    /// </summary>
    string _accountUidText = string.Empty;
    string _accountNameText = string.Empty;
    string _accountPwdNewText = string.Empty;

    /// <summary>
    /// Pool of leaderboard rows reused while scrolling. _highscoreItemSources holds, per row, the
    /// score shown there, or null, so a click can open that player's profile.
    /// </summary>
    GUIElement[][] _highscoreItems;

    GUIElement[] _accountSocial; // each element a button with an icon (facebook logo, etc) on it
    /// <summary>
    /// Share or sign-in buttons shared by several screens. InitSocialButtons rebuilds them for
    /// whichever screen is opening.
    /// </summary>
    GUIElement[] _socialButtons;

    GUIElement[] _taskButtons;

    /// <summary>
    /// Callback for the message box. A null value is not checked before it is invoked.
    /// </summary>
    System.Action<int> _msgboxHandler = null;

    public bool _msgboxContentActive = false;

    Purchasable[] _shopListItemDefs;
    int _shopCharacterIndex;
    CharacterData _shopCharacter;
    ListSelectionDelegate _shopListCallback;
    /// <summary>
    /// Id of the item equipped from the open shop list. An empty string means nothing is equipped
    /// after a toggle-off.
    /// </summary>
    string _shopListEquippedItem;
    /// <summary>
    /// _shopAutoEquip equips an item right after a successful buy; _shopAutoClose scrolls the shop
    /// back to the top after equipping.
    /// </summary>
    bool _shopAutoEquip;
    bool _shopAutoClose;
    SocialConnectType _accountAuthMethod;
    PlayerProfile _profileCurrent = null;
    /// <summary>
    /// One-shot request: the next SHOP draw opens the combo pack list and clears the flag. Intro's
    /// shop button and a "yes, buy coins" answer set it.
    /// </summary>
    bool _shopEnterIAP = false;
    /// <summary>
    /// _totals spans a whole run, across continues; _session is reset on restart and only continued
    /// (Continue) after a paid or free continue.
    /// </summary>
    GameTotals _totals = new GameTotals();
    GameSession _session = new GameSession();
    HighScore[] _highscoreItemSources;
    /// <summary>
    /// Selects the leaderboard shown on the highscore screen. SetHighscoreTab sets it.
    /// </summary>
    int _highscoreTable = 0;
    List<PromoDef> _activePromotions;
    /// <summary>
    /// Values currently shown in the counters, stepped toward the real values by Count. A value of
    /// -1 makes Count report a change once, so the label gets formatted even when the target is
    /// zero.
    /// </summary>
    int _guiCredits = -1, _guiScore = -1, _guiKeys = -1;
    float _creditPitch;
    /// <summary>
    /// Counts down after each coin pickup. While it is negative, Update pulls _creditPitch down so
    /// the next pickup starts low again.
    /// </summary>
    float _creditTimer;
    /// <summary>
    /// Water is spent one unit per 0.25 seconds of continuous use. This holds the time left until
    /// the next unit is taken.
    /// </summary>
    float _waterUseTimer;
    /// <summary>
    /// Throttles CountGUIScore and CountShopPurse to one counting step every 0.1 seconds.
    /// </summary>
    float _countTimer;
    float _slowPulseTimer;
    /// <summary>
    /// Time.time of the last enemy death. It decides whether the next kill extends a streak or
    /// counts as a combo.
    /// </summary>
    float _lastEnemyDeath;
    /// <summary>
    /// Distance is scored in samples every Game.inst.runningSpeed seconds; _distanceCountLastPos is
    /// the x position at the previous sample.
    /// </summary>
    float _distanceCountTimer;
    float _distanceCountLastPos;
    /// <summary>
    /// Set to one second by ShowGUI. Next and comic buttons ignore taps until it runs out, so a tap
    /// that changed the state does not also skip the new screen.
    /// </summary>
    float _stateChangeUIDelay;
    /// <summary>
    /// Time left in the cross-fade during which the outgoing UI state is still drawn next to the
    /// incoming one.
    /// </summary>
    float _guiFade;
    /// <summary>
    /// Time.time when the current pop text appeared. 0 means no pop is showing, which lets
    /// ShowNextPop show the next one immediately.
    /// </summary>
    float _lastPopTime;
    /// <summary>
    /// At most one celebration prefab exists at a time. _celebrationState records which UI state it
    /// belongs to, so ShowGUI can destroy it on leaving that state.
    /// </summary>
    Transform _celebration;
    GameState _celebrationState;

    /// <summary>
    /// Cached child renderers and animations. They are set to null after RebuildCharacter and
    /// re-queried when empty or when an entry has been destroyed.
    /// </summary>
    SkinnedMeshRenderer[] _renderers;
    Rigidbody _rigidbody;
    Animation[] _animation;

    /// <summary>
    /// Pending pops, oldest first. ShowNextPop takes from the front.
    /// </summary>
    List<PopScore> _popQueue = new List<PopScore>();

    // the game event handlers, removed when disabled
    VoidEvent _onLoadComplete;
    VoidEvent _onRelaunch;
    BossCrownsCollectedEvent _onShowCrownsCollected;
    CutSceneEvent _onShowCutScene;
    BossHighScoreEvent _onShowBossHighScore;
    StartEvent _onGameStarted;
    VoidEvent _onPlayerDied;
    CreditEvent _onCredits;
    VoidEvent _onBalloonMissed;
    AchievementRewardedEvent _onAchievementAwarded;
    ScoreEvent _onScore;
    HealthEvent _onHealthBonus;
    BalloonEvent _onBalloonsPickup;
    WaterRefillEvent _onWaterRefilled;
    KitActivatedEvent _onKitActivated;
    KitActivatedEvent _onKitDeactivated;
    CrownPickedEvent _onCrownPicked;
    BossModeEvent _onBossMode;
    EnemyDiedEvent _onEnemyDied;
    OnIAPResult _onIAPResult;

    // boss articles
    Texture _texUnlockBossBack;
    /// <summary>
    /// Boss enemy of the current boss fight, or null. The boss HP bar and the HUD delay both read
    /// it.
    /// </summary>
    Enemy _boss;
    /// <summary>
    /// Running coroutine that shows the boss HUD after a delay. It is kept so a new boss or the
    /// player's death can stop it.
    /// </summary>
    IEnumerator _delayedBossHud;

    /// <summary>
    /// _bossListItems is indexed [boss][card element]; _bossScoreItems is indexed
    /// [boss][row][column]. Both are built in the onLoadComplete handler.
    /// </summary>
    GUIElement[][] _bossListItems;
    GUIElement[][][] _bossScoreItems;

    /// <summary>
    /// Pixel distance between neighbouring boss cards in the horizontal scroller. The
    /// onLoadComplete handler sets it to 0.45 × Screen.height.
    /// </summary>
    float _bossItemSpacing;

    /// <summary>
    /// First boss that is unlocked but not yet played, or -1. The arrow and this-card hints point
    /// at it.
    /// </summary>
    int _bossUnlockedIndex;
    /// <summary>
    /// View index at the time the arrows were last laid out. The intro draw calls ShowNewBossArrow
    /// again only when the view index moves away from it.
    /// </summary>
    int _bossUnlockedArrowIndex;

    bool _tiltMessageShowing;
    bool _hudKitHintVisible;

    /// <summary>
    /// Maps the horizontal scroll to a card index and back. For example, with a 720-pixel-high
    /// screen the spacing is 324, so a scroll of 500 gives round(1.54) = 2. Results and assigned
    /// values are clamped to the valid card range.
    /// </summary>
    int bossViewIndex
    {
        get
        {
            int index = Mathf.RoundToInt(_bossScrollRect._scroll.x / _bossItemSpacing);
            if (index < 0)
            {
                return 0;
            }
            else if (index >= _bossListItems.Length)
            {
                return _bossListItems.Length - 1;
            }
            return index;
        }
        set
        {
            if (value<0) { value = 0; }
            if (value>=_bossListItems.Length) { value = _bossListItems.Length -1; }
            // Assigning the property scrolls the view to that card.
            _bossScrollRect.ScrollTo(_bossItemSpacing * value, 0);
        }
    }
    public bool isTiltMessageShowing { get { return _tiltMessageShowing; } }

    /// <summary>
    /// Routes raw finger events to the scroll area of the current screen. On the intro screen the
    /// centered card's inner score scroller ([1]) receives the event before the horizontal card
    /// scroller, so one gesture can feed both.
    /// </summary>
    void HandleOnFingerEvent( FingerEvent eventData )
    {
        switch ( Game.inst.state )
        {
            case GameState.INTRO:
            {
                _bossListItems[bossViewIndex][1].OnFinger(eventData);
                _bossScrollRect.OnFinger(eventData);
            }
            break;
            
            case GameState.SHOP:
            {
                _shopScrollRect.OnFinger(eventData);
            }
            break;
            
            case GameState.PROMO:
            {
                _promoScrollRect.OnFinger( eventData );
            }
            break;
            
            case GameState.TASKLIST:
            {
                _taskScrollRect.OnFinger( eventData );
            }
            break;
            
            case GameState.HIGHSCORE:
            {
                _highscoreScroll.OnFinger( eventData );
            }
            break;
            
            case GameState.PROFILE:
            {
                _profileScrollRect.OnFinger( eventData );
            }
            break;
            default:
            {
            }
            break;
	    }
    }
    
    /// <summary>
    /// Drag gestures follow the same routing as finger events, including the inner scroller of the
    /// centered boss card.
    /// </summary>
    void OnDrag( DragGesture gesture )
    {
        switch ( Game.inst.state )
        {
            case GameState.INTRO:
            {
                _bossListItems[bossViewIndex][1].OnDrag(gesture);
                _bossScrollRect.OnDrag(gesture);
            }
            break;

            case GameState.SHOP:
            {
                _shopScrollRect.OnDrag(gesture);
            }
            break;

            case GameState.PROMO:
            {
                _promoScrollRect.OnDrag(gesture);
            }
            break;

            case GameState.TASKLIST:
            {
                _taskScrollRect.OnDrag(gesture);
            }
            break;

            case GameState.HIGHSCORE:
            {
                _highscoreScroll.OnDrag(gesture);
            }
            break;

            case GameState.PROFILE:
            {
                _profileScrollRect.OnDrag(gesture);
            }
            break;
            default:
            {
            }
            break;
        }
    }

    public void OnEnable()
    {
        // In the editor outside play mode nothing is wired up. The pools, overlays and event
        // handlers exist only at play time, which is why the other methods check isPlaying before
        // using them.
        if ( !Application.isPlaying )
        {
            return;
        }
        // One pool per digit 0 to 9, matching the digit index SpawnScore computes with n % 10.
        _digitPool = new ObjectPool<ScoreDigit>[10];
        for ( int i=0; i<10; i++ )
        {
            _digitPool[i] = new ObjectPool<ScoreDigit>( _digitPrefabs[i] );
        }
        _rigidbody = GetComponent<Rigidbody>();
        // Starts with an empty pop text so nothing shows before the first pop.
        _hudPopText.Format( string.Empty );

        // Boss data exists only after loading, so the cards are built here: each boss gets a clone
        // of every card prototype plus MAX_VIS_SCORE_ROWS score rows. Cards are shifted right by
        // 0.45 relative units per boss, so boss 2's card sits 0.9 to the right of boss 0's.
        Game.inst.onLoadComplete += _onLoadComplete = delegate()
        {
            int count = Game.inst.bosses.Length;
            _bossListItems = new GUIElement[count][];
            _bossScoreItems = new GUIElement[count][][];
            float x = 0;
            for ( int i=0; i<Game.inst.bosses.Length; i++ )
            {
                _bossListItems[i] = new GUIElement[_bossListItemProto.Length];
                for ( int j=0; j<_bossListItemProto.Length; j++ )
                {
                    _bossListItems[i][j] = _bossListItemProto[j].Clone(true);
                    _bossListItems[i][j].relativePos.x += x;
                }
                _bossScoreItems[i] = new GUIElement[MAX_VIS_SCORE_ROWS][];
                for ( int j=0; j<MAX_VIS_SCORE_ROWS; j++ )
                {
                    _bossScoreItems[i][j] = new GUIElement[_bossScoreItemProto.Length];
                    for ( int k=0; k<_bossScoreItemProto.Length; k++ )
                    {
                        _bossScoreItems[i][j][k] = _bossScoreItemProto[k].Clone(false);
                        _bossScoreItems[i][j][k].relativePos.x += x;
                    }
                }
                x += 0.45f;
            }
            // The same 0.45 step converted to pixels. bossViewIndex divides the scroll offset by
            // it to find the centered card.
            _bossItemSpacing = 0.45f * Screen.height;
            RebuildCharacter();
        };

        // Relaunch banks this run's coins and undoes what KillPlayer changed: enemy collisions are
        // restored and the model is made visible again.
        Game.inst.onRelaunch += _onRelaunch = delegate()
        {
            BankPickedCoins();
            ignoreEnemyCollision = false;
            SetRendererEnabled( true );
        };

        // The celebration is tied to CROWNSCOLLECTED, so it survives ShowGUI for that state and is
        // destroyed as soon as another state shows.
        Game.inst.onShowCrownsCollected += _onShowCrownsCollected = delegate( BossDef bossdef, BossData bossdata, Purchasable unlocked )
        {
            SpawnCelebration( bossdef.celebrationPrefab, GameState.CROWNSCOLLECTED );
            _bossCrownsDeco[0].texture = bossdef.icon;
            _bossCrownsDeco[1].Format( "INTRO.x{0}", bossdef.crownsTotal );
            _bossCrownsDeco[2].Format( unlocked.name );
            _bossCrownsDeco[3].texture = unlocked.icon;
        };

        Game.inst.onShowCutScene += _onShowCutScene = delegate( TimeLootDef tld, PrizeDef prize, int coins, int keys )
        {
            SpawnCelebration( prize.celebrationPrefab, GameState.CUTSCENE );
            _prizeDeco[0].Format( tld.title );
            _prizeDeco[0].texture = tld.texture;
            // A zero coin or key reward leaves its label empty, and the CUTSCENE draw skips
            // elements without text, so the line disappears.
            if ( coins > 0 )
            {
                _prizeDeco[1].Format( coins );
            }
            else
            {
                _prizeDeco[1].Format( string.Empty );
            }
            if ( keys > 0 )
            {
                _prizeDeco[2].Format( keys );
            }
            else
            {
                _prizeDeco[2].Format( string.Empty );
            }
        };

        Game.inst.onShowBossHighScore += _onShowBossHighScore = delegate( BossDef boss, int score )
        {
            SpawnCelebration( boss.celebrationPrefab, GameState.BOSSHIGHSCORE );
            _bossScoreDeco[0].texture = boss.icon;
            _bossScoreDeco[1].Format( score );
            // The counter starts at the previous total (total minus this run's score) and the draw
            // counts it up. For example, a total of 12000 with a run score of 3000 starts the
            // display at 9000.
            _guiScore = Game.inst.playerData.totalScore - score;
            _bossScoreDeco[3].Format( _guiScore );
        };

        Game.inst.onGameStarted += _onGameStarted = delegate( StartMode startMode, Vector3 startPt )
        {
            // Restart starts a new run: it banks unbanked coins, resets run and life state, and
            // forces the score display to refresh. A continue keeps the run totals and only
            // resumes the session.
            if ( startMode == StartMode.Restart )
            {
                Game.inst.mode = GameMode.EASY;
                // a retry from game over banks the run's coins, as a relaunch does
                BankPickedCoins();
                _totals.Reset();
                _session.Reset();
                _guiScore = -1;
            }
            else
            {
                _session.Continue();
            }
            // Sets the distance baseline to the spawn position so the first distance sample does
            // not include the jump from the old position.
            _distanceCountLastPos = transform.position.x;
            // Undoes the changes KillPlayer made.
            ignoreEnemyCollision = false;
            SetRendererEnabled( true );
        };

        Game.inst.onPlayerDied += _onPlayerDied = delegate()
        {
            if ( _boss != null )
            {
                Game.inst.analytics.NewEvent( "boss:won:" + Game.inst.currentBoss.id, 0 );
            }
            // Stops a pending boss HUD so it cannot slide in over the game-over screen.
            if ( _delayedBossHud != null ) { StopCoroutine( _delayedBossHud ); }
            // FlushPops runs before the totals are reported, so pending pop scores are offered to
            // score first and the queue is empty for the next run.
            FlushPops();
            Game.inst.analytics.NewGameOver( Game.inst.currentBoss, _totals );
            // Reports this run's score and statistics to the current boss's data, followed by the
            // overall score.
            Game.inst.currentBoss.RegisterHighScore( (int)_totals.score, (int)_totals.coveredDistance, _totals.bossKills, _totals.killedEnemies, _totals.throws, _totals.waterUsed, _totals.pickedCoins, _totals.continueCost );
            Game.inst.RegisterUberScore();
        };

        Game.inst.onCredits += _onCredits = delegate( int credits )
        {
            // Each pickup restarts the pitch-reset window, so quick pickups keep raising the
            // pitch.
            _creditTimer = creditPitchResetTime;
            // The run's coin total gains credits × coinMultiplier. The boss's limited coin supply
            // below only loses the raw amount.
            _totals.pickedCoins += Game.inst.playerData.coinMultiplier * credits;
            int coinsLeft = Game.inst.currentBoss.coinsAvailable;
            if ( coinsLeft > 0 )
            {
                // The boss hands out a limited number of coins. For example, 3 left and a pickup
                // of 5 gives -2, which is clamped to 0 with an out-of-coins pop. A supply already
                // at 0 stays at 0 and shows no new pop.
                coinsLeft -= credits;
                if ( coinsLeft <= 0 )
                {
                    coinsLeft = 0;
                    QueuePop( Vector3.zero, Localization.Format("RUNNING.OutOfCoins"), 0, 0.75f );
                }
            }
            Game.inst.currentBoss.coinsAvailable = coinsLeft;
            BossDef bossdef = Game.inst.GetBossDef( Game.inst.currentBoss.id );
            // Reports the run's coins as a fraction of the boss's maximum for the Millionaire
            // achievement.
            Game.inst.sendAchievementDetected( AchievementType.Millionaire, Game.inst.currentBoss.id, (float)_totals.pickedCoins / (float)bossdef.maxCoins );
            if ( _creditSound )
            {
                // The pitch is clamped before playing and raised after, so the first coin after a
                // reset plays at no less than the minimum.
                if ( _creditPitch < _creditPitchMin ) { _creditPitch = _creditPitchMin; }
                if ( _creditPitch > _creditPitchMax ) { _creditPitch = _creditPitchMax; }
                _audioSourceCoins.pitch = _creditPitch;
                _audioSourceCoins.PlayOneShot( _creditSound );
                _creditPitch += _creditPitchStep;
            }
        };

        Game.inst.onBalloonMissed += _onBalloonMissed = delegate()
        {
            // Achievements are checked before the counter is cleared, so the streak that just
            // ended still counts.
            CheckAchievements();
            _session.consecutiveKills = 0;
        };

        // The achievement's definition is looked up by its integer type value, then shown as a
        // queued pop with its icon and sound.
        Game.inst.onAchievementAwarded += _onAchievementAwarded = delegate( Achievement achievement )
        {
            AchievementDef def = Game.inst.leaderBoards._achievementSetup[(int)achievement.type];
            Game.inst.analytics.NewEvent( "achievement:" + achievement.type + ":" + achievement.level, 0 );
            QueuePop( Vector3.zero, Localization.Format( "ACHIEVEMENT." + achievement.type + "_Level_{0}", achievement.level ), new Texture[] { def.texIcon }, 0, 1, _sndfxAchievement );
        };

        Game.inst.onScore += _onScore = delegate( ScoreType scoreType, float scoreModifier, Vector3 pt )
        {
            switch ( scoreType )
            {
                case ScoreType.AirSplash:
                    QueuePop( pt, Localization.Format("SCORE.Air_Splash!"), Game.inst._scoreAirSplash * scoreModifier, 0.75f );
                    UpdateTaskProgress( TaskType.AirSplash );
                    break;
                case ScoreType.DoubleSoaked:
                    // A double soak counts two kills toward the consecutive-kill count read by the
                    // Marksman check.
                    _session.consecutiveKills += 2;
                    QueuePop( pt, Localization.Format("SCORE.Double_Soak!"), Game.inst._scoreCombo * scoreModifier, 0.75f );
                    break;
                case ScoreType.JumpSoak:
                    _session.consecutiveKills ++;
                    QueuePop( pt, Localization.Format("SCORE.Jump_Soak!"), Game.inst._scoreJumpSoak * scoreModifier, 0.75f );
                    UpdateTaskProgress( TaskType.JumpSoak );
                    break;
                case ScoreType.Soaked:
                    _session.consecutiveKills ++;
                    QueuePop( pt, Localization.Format("SCORE.Soaked!"), Game.inst._scoreSoak * scoreModifier, 0.75f );
                    break;
                case ScoreType.Streak:
                    // The streak pop's base score is multiplied by scoreModifier, and Update
                    // passes the streak length as the modifier, so a streak of 4 pays 4 ×
                    // _scoreStreak before multipliers.
                    QueuePop( pt, Localization.Format("SCORE.Streak!_{0}", killStreak), Game.inst._scoreStreak * scoreModifier, 1 );
                    break;
                case ScoreType.CarSurf:
                    QueuePop( pt, Localization.Format("SCORE.Surf_{0}", scoreModifier), Game.inst._scoreCarSurf * scoreModifier, 1 );
                    UpdateTaskProgress( TaskType.SurfCars );
                    break;
                case ScoreType.Knockout:
                    QueuePop( pt, Localization.Format("SCORE.Knockout!"), Game.inst._scoreKnockout * scoreModifier, 1 );
                    UpdateTaskProgress( TaskType.KnockOut );
                    break;
                case ScoreType.Pickup:
                    QueuePop( pt, Localization.Format("SCORE.Pickup!"), Game.inst._scorePickup * scoreModifier, 0.75f );
                    break;
                // Distance is added straight to the score, without a pop. For example, with a boss
                // multiplier of 2, a character multiplier of 1, _scoreDistance 10 and 3 units run,
                // 90 points are added. Zero distance and a missing boss are skipped.
                case ScoreType.Distance:
                    if ( Game.inst.currentBoss != null && scoreModifier != 0 )
                    {
                        this.score += (Game.inst.currentBoss.multiplier + Game.inst.playerData.character.multiplier) * Game.inst._scoreDistance * scoreModifier;
                        _totals.coveredDistance += scoreModifier;
                        _session.coveredDistanceSinceLastThrow += scoreModifier;
                        UpdateTaskProgress( TaskType.Run, _totals.coveredDistance );
                    }
                    break;
            }
            // Runs for every score type, so Marksman and Runner progress is re-evaluated after
            // each score event.
            CheckAchievements();
        };

        // Health is capped at the character's maximum. A negative bonus is not floored here.
        Game.inst.onHealthBonus += _onHealthBonus = delegate( int health )
        {
            _session.hp += health;
            if ( _session.hp > Game.inst.playerData.character.maxHealth )
            {
                _session.hp = Game.inst.playerData.character.maxHealth;
            }
        };

        // A negative delta is a throw, which resets the distance counted since the last throw. The
        // count is clamped to 0..maxBalloons.
        Game.inst.onBalloonsPickup += _onBalloonsPickup = delegate( int balloondelta )
        {
            if ( balloondelta < 0 )
            {
                _session.coveredDistanceSinceLastThrow = 0;
            }
            _hudBalloons.Pulse();
            balloons += balloondelta;
            // Hitting zero starts the wait for a supply drone. It grows with each drone delivered:
            // with base 5 and step 2, the wait is 5 seconds, then 7, then 9.
            if ( balloons <= 0 )
            {
                balloons = 0;
                _session.supplyTimer = Game.inst.droneDelayBase + _session.supplyCount * Game.inst.droneDelayStep;
            }
            if ( balloons > Game.inst.playerData.character.maxBalloons )
            {
                balloons = Game.inst.playerData.character.maxBalloons;
            }
        };

        // Water is capped at the character's maximum, like health.
        Game.inst.onWaterRefilled += _onWaterRefilled = delegate( int water )
        {
            _session.water += water;
            if ( _session.water > Game.inst.playerData.character.maxWater )
            {
                _session.water = Game.inst.playerData.character.maxWater;
            }
        };

        // Activating or deactivating a kit shows or hides the water gauge, which is visible only
        // while a water offence kit is active and water remains.
        Game.inst.onKitActivated += _onKitActivated = delegate( KitDef kit )
        {
            ShowHUDGun();
        };

        Game.inst.onKitDeactivated += _onKitDeactivated = delegate( KitDef kit )
        {
            ShowHUDGun();
        };

        Game.inst.onCrownPicked += _onCrownPicked = delegate( int crownIndex )
        {
            // Crown indices start at 0, so the pop shows crownIndex + 1.
            QueuePop( Vector3.zero, Localization.Format( "SCORE.Found_Key_#{0}", crownIndex + 1 ), 0, 0.75f );
        };

        // A null boss ends boss mode and counts as a boss kill. The HUD hides the boss bar for
        // null and shows it after a delay otherwise.
        Game.inst.onBossMode += _onBossMode = delegate( Enemy bossman )
        {
            if ( bossman == null )
            {
                _totals.bossKills ++;
            }
            _boss = bossman;
            ShowHUDBoss( bossman );
        };

        // A second kill within _scoreStreakTime starts a streak at 2, and later quick kills add
        // one. A kill within the shorter or longer _scoreComboTime scores a double soak instead of
        // the death-method score.
        Game.inst.onEnemyDied += _onEnemyDied = delegate( Enemy enemy, DeathMethod method )
        {
            _totals.killedEnemies ++;
            if ( Time.time - _lastEnemyDeath < Game.inst._scoreStreakTime )
            {
                if ( killStreak == 0 )
                {
                    killStreak = 2;
                    ShowHUDStreak();
                }
                else
                {
                    killStreak ++;
                    _hudStreak.Pulse();
                }
            }
            BossDef bossdef = Game.inst.GetBossDef( Game.inst.currentBoss.id );
            if ( Time.time - _lastEnemyDeath < Game.inst._scoreComboTime )
            {
                Game.inst.sendScore( ScoreType.DoubleSoaked, bossdef.enemyScoreModifier, enemy.transform.position );
            }
            else
            {
                switch ( method )
                {
                    case DeathMethod.JumpShot:
                        Game.inst.sendScore( ScoreType.JumpSoak, bossdef.enemyScoreModifier, new Vector3( transform.position.x + 5, 1, Camera.main.transform.position.z ) );
                        break;
                    case DeathMethod.Knockout:
                        Game.inst.sendScore( ScoreType.Knockout, bossdef.enemyScoreModifier, new Vector3( transform.position.x + 5, 1, Camera.main.transform.position.z ) );
                        break;
                    default:
                        Game.inst.sendScore( ScoreType.Soaked, bossdef.enemyScoreModifier, enemy.transform.position );
                        break;
                }
            }
            // Updated after both comparisons, so both measure the gap from the previous kill.
            _lastEnemyDeath = Time.time;
            UpdateTaskProgress( enemy._taskType );
        };

        // A successful purchase reshows the current state so balances and buttons reflect the new
        // stock. Errors change nothing here.
        Game.inst.onIAPResult += _onIAPResult = delegate( string error, IAPDef p )
        {
            if ( error == null )
            {
                ShowGUI( Game.inst.state );
            }
        };

        // Gesture input is routed by game state in OnDrag and HandleOnFingerEvent. OnDisable
        // detaches both handlers.
        GetComponent<DragRecognizer>().OnGesture += OnDrag;
        FingerGestures.OnFingerEvent += HandleOnFingerEvent;

        // The overlays are cloned only once and then kept across disable/enable cycles, because
        // the null checks skip them after the first run.
        if ( _shopModOverlays == null )
        {
            _shopModOverlays = new GUIElement[_shopMods.Length];
            for ( int i=0; i<_shopModOverlays.Length; i++ )
            {
                _shopModOverlays[i] = _shopMods[i].Clone(false);
            }
        }
        if ( _shopKitOverlays == null )
        {
            _shopKitOverlays = new GUIElement[_shopKits.Length];
            for ( int i=0; i<_shopKitOverlays.Length; i++ )
            {
                _shopKitOverlays[i] = _shopKits[i].Clone(false);
            }
        }
        if ( _hudKitOverlays == null )
        {
            _hudKitOverlays = new GUIElement[_hudKits.Length];
            for ( int i=0; i<_hudKits.Length; i++ )
            {
                _hudKitOverlays[i] = _hudKits[i].Clone(false);
            }
        }
    }

    // the coins picked in this run go to the player's credits
    void BankPickedCoins()
    {
        // Nothing is banked for an empty run. Otherwise the coins are credited, the run totals are
        // reset, and the coin counter is forced to redraw.
        if ( _totals.pickedCoins > 0 )
        {
            Game.inst.platform.analytics.NewReward( "credits:picked", _totals.pickedCoins );
            Game.inst.playerData.EarnCredits( CreditsType.Coins, _totals.pickedCoins, EarnCreditsMethod.InGame );
            _totals.Reset();
            _guiCredits = -1;
        }
    }

    /// <summary>
    /// Gesture handlers are removed unconditionally, while game events are removed only at play
    /// time, mirroring what OnEnable subscribed.
    /// </summary>
    void OnDisable()
    {
        GetComponent<DragRecognizer>().OnGesture -= OnDrag;
        FingerGestures.OnFingerEvent -= HandleOnFingerEvent;
        if ( Application.isPlaying )
        {
            Game.inst.onLoadComplete -= _onLoadComplete;
            Game.inst.onRelaunch -= _onRelaunch;
            Game.inst.onShowCrownsCollected -= _onShowCrownsCollected;
            Game.inst.onShowCutScene -= _onShowCutScene;
            Game.inst.onShowBossHighScore -= _onShowBossHighScore;
            Game.inst.onGameStarted -= _onGameStarted;
            Game.inst.onPlayerDied -= _onPlayerDied;
            Game.inst.onCredits -= _onCredits;
            Game.inst.onBalloonMissed -= _onBalloonMissed;
            Game.inst.onAchievementAwarded -= _onAchievementAwarded;
            Game.inst.onScore -= _onScore;
            Game.inst.onHealthBonus -= _onHealthBonus;
            Game.inst.onBalloonsPickup -= _onBalloonsPickup;
            Game.inst.onWaterRefilled -= _onWaterRefilled;
            Game.inst.onKitActivated -= _onKitActivated;
            Game.inst.onKitDeactivated -= _onKitDeactivated;
            Game.inst.onCrownPicked -= _onCrownPicked;
            Game.inst.onBossMode -= _onBossMode;
            Game.inst.onEnemyDied -= _onEnemyDied;
            Game.inst.onIAPResult -= _onIAPResult;
        }
    }

    public void Start()
    {
        if ( !Application.isPlaying )
        {
            return;
        }
    }

    /// <summary>
    /// Runs the per-frame timers, advances the scroll areas, and during RUNNING ends kill streaks,
    /// counts down supply drones, samples distance and cools down gear.
    /// </summary>
    public void Update()
    {
        if ( !Application.isPlaying )
        {
            return;
        }
        // Each countdown stops once it reaches zero or below, so readers test for <= 0 rather than
        // for exact zero.
        if ( _stateChangeUIDelay > 0 ) { _stateChangeUIDelay -= Time.deltaTime; }
        if ( _countTimer > 0 ) { _countTimer -= Time.deltaTime; }
        if ( _slowPulseTimer > 0 ) { _slowPulseTimer -= Time.deltaTime; }

        // The scroll areas keep moving with inertia even while their screen is not showing.
        _shopScrollRect.Update();
        _bossScrollRect.Update();
        _promoScrollRect.Update();
        _taskScrollRect.Update();
        _highscoreScroll.Update();
        _profileScrollRect.Update();
        if ( _bossListItems != null )
        {
            for ( int i=0; i<_bossListItems.Length; i++ )
            {
                _bossListItems[i][1].Update();
            }
        }

        if ( _creditTimer < 0 )
        {
            // Once the reset window has passed, the pitch is lowered by _creditPitchMin on every
            // frame. The onCredits handler clamps it back up to the minimum before playing.
            _creditPitch -= _creditPitchMin;
        }
        else
        {
            _creditTimer -= Time.deltaTime;
        }

        if ( _session.immortality > 0 )
        {
            _session.immortality -= Time.deltaTime;
            if ( _session.immortality < 0 )
            {
                SetRendererEnabled( true );
            }
            else
            {
                // Blinks the model during invulnerability: (int)(immortality × 7.5) flips parity
                // every 1/7.5 ≈ 0.13 seconds. When the time runs out the model is left visible.
                SetRendererEnabled( (int)(_session.immortality * 7.5f) % 2 != 0 );
            }
        }

        if ( Game.inst.state == GameState.RUNNING )
        {
            // A streak ends once no enemy has died for _scoreStreakTime. It pays out a Streak
            // score scaled by its length, and the HUD label is hidden.
            if ( Time.time - _lastEnemyDeath > Game.inst._scoreStreakTime && killStreak > 0 )
            {
                Game.inst.sendScore( ScoreType.Streak, killStreak, new Vector3( transform.position.x + 5, 1, transform.position.z ) );
                killStreak = 0;
                ShowHUDStreak();
            }
            if ( _session.supplyTimer > 0 && balloons == 0 && Game.inst.state == GameState.RUNNING )
            {
                // The whole seconds are taken before the decrement, so the label is only rewritten
                // when the count crosses a second boundary.
                int seconds = (int)_session.supplyTimer;
                _session.supplyTimer -= Time.deltaTime;
                // The drone is requested once; supplyCount then lengthens the next wait, and the
                // timer stays at or below zero until the balloons run out again.
                if ( _session.supplyTimer <= 0 )
                {
                    Game.inst.sendDroneRequest( null );
                    _session.supplyCount ++;
                }
                // the warning sounds as the blink turns on; OnGUI draws the blink and the countdown
                if ( (int)(4 * Time.time) % 2 == 0 && (int)(4 * (Time.time - Time.deltaTime)) % 2 != 0 )
                {
                    _audioSourceOther.clip = _hudWarningAudio;
                    _audioSourceOther.Play();
                }
                if ( seconds != (int)_session.supplyTimer )
                {
                    _hudIncoming.Format( seconds );
                }
            }
            _distanceCountTimer -= Time.deltaTime;
            if ( _distanceCountTimer < 0 )
            {
                // Distance is sampled every runningSpeed seconds. The baseline moves even while
                // the tutorial is unfinished, so tutorial running is never scored later.
                _distanceCountTimer = Game.inst.runningSpeed;
                if ( Game.inst.playerData.HasDoneTutorial( Game.inst.playerData.controlScheme, ControlInput.ALL ) )
                {
                    Game.inst.sendScore( ScoreType.Distance, transform.position.x - _distanceCountLastPos, transform.position );
                }
                _distanceCountLastPos = transform.position.x;
            }
            // Gear cooldowns tick only during RUNNING, so they pause while the game is paused or
            // in menus.
            _session.Cooldown( Time.deltaTime );
        }
    }

    /// <summary>
    /// Unity calls OnGUI once per GUI event, which can be several times a frame, so the state
    /// switch and the fade countdown run per event. GUIElement.NewFrame comes first, before any
    /// drawing.
    /// </summary>
    public void OnGUI()
    {
        GUIElement.NewFrame();
        if ( !Application.isPlaying )
        {
            DrawGUIForState( _editorUIState );
            return;
        }
        // A new state is added when the list is empty or when Game.inst.state differs from the
        // newest entry. The oldest entry is told to hide, and the fade restarts only when the
        // previous one has finished.
        if ( _uiGameStates.Count == 0 || Game.inst.state != _uiGameStates[_uiGameStates.Count - 1] )
        {
            if ( _uiGameStates.Count > 0 )
            {
                HideGUI( _uiGameStates[0] );
                if ( _guiFade <= 0 )
                {
                    _guiFade = 1;
                }
            }
            _uiGameStates.Add( Game.inst.state );
            ShowGUI( Game.inst.state );
        }
        // All listed states are drawn, oldest first, so the outgoing screen renders beneath the
        // incoming one during the fade.
        foreach ( GameState uiState in _uiGameStates )
        {
            DrawGUIForState( uiState );
        }
        // When the fade runs out, the oldest state is dropped. Only one entry is removed per pass,
        // so rapid changes are cleared one fade at a time.
        if ( _uiGameStates.Count > 1 )
        {
            _guiFade -= Time.deltaTime;
            if ( _guiFade <= 0 && _uiGameStates.Count > 1 )
            {
                _uiGameStates.RemoveAt( 0 );
            }
        }
    }

    /// <summary>
    /// Packs are shown without auto-equip, with auto-close, and with a callback that does nothing;
    /// Buy handles the payment itself.
    /// </summary>
    void ShopIAP( Purchasable[] items )
    {
        ShowShopList<Purchasable>( _shopScrollRect.window.height, items, string.Empty, false, true,
            delegate(string id) { } );
    }
    void ShopModifier( ModifierDef[] mods, string oldid, ListSelectionDelegate onSelect )
    {        
        // Modifiers equip as soon as they are bought. The selection is logged before the caller's
        // handler applies it.
        ShowShopList<ModifierDef>( _shopScrollRect.window.height, mods, oldid, true, true,
            delegate(string id) { Game.inst.analytics.NewEvent( "equip:mod:" + id, 0 ); onSelect.Invoke( id ); } );
    }
    void ShopKit( KitDef[] kits, string oldid, ListSelectionDelegate onSelect )
    {        
        // A kit bought while the category is empty equips itself; otherwise the player must equip
        // it.
        ShowShopList( _shopScrollRect.window.height, kits, oldid, oldid == null || oldid.Length == 0, false,
            delegate(string id) { Game.inst.analytics.NewEvent("equip:kit:" + id, 0); onSelect.Invoke(id); });
    }

    void ClearShopList()
    {
        _shopListItems = new GUIElement[0][];
        _shopListItemDefs = null;
        _shopScrollRect.Reset();
    }
    /// <summary>
    /// Rebuilds the list with the current items, equipped id, flags and callback, keeping the
    /// current scroll position so a buy or equip does not jump the view.
    /// </summary>
    void RefreshShopList()
    {
        ShowShopList<Purchasable>( _shopScrollRect._scroll.y, _shopListItemDefs, _shopListEquippedItem, _shopAutoEquip, _shopAutoClose, _shopListCallback );
    }
    /// <summary>
    /// Stores the list parameters so RefreshShopList and Equip can rebuild the same list, then
    /// fills one cloned row per item. Rows start 0.075 down and are 0.24 apart, and the view
    /// scrolls to yoffs.
    /// </summary>
    void ShowShopList<T>(float yoffs, T[] items, string currentItem, bool autoEquip, bool autoClose, ListSelectionDelegate cb) where T : Purchasable
    {
        _shopAutoEquip = autoEquip;
        _shopAutoClose = autoClose;
        _shopListEquippedItem = currentItem;
        _shopListItemDefs = items;
        _shopListCallback = cb;

        _shopListItems = new GUIElement[items.Length][];
        float y = 0.075f;
        for ( int i = 0; i < items.Length; i++ )
        {
            Purchasable item = items[i];
            // Stock is read once per row and drives both the buy button and the stock text.
            int stock = Game.inst.playerData.GetGearStock(item.id);

            if (_shopListItems[i] == null)
            {
                _shopListItems[i] = new GUIElement[_shopListItemProto.Length];
                for ( int j = 0; j < _shopListItems[i].Length; j++ )
                {
                    _shopListItems[i][j] = _shopListItemProto[j].Clone(true);
                    _shopListItems[i][j].relativePos.y += y;
                }
            }

            // Locked items show their locked icon, and the text column explains how to unlock
            // them.
            _shopListItems[i][1].texture = item.unlocked ? item.icon : item.iconLocked;
            _shopListItems[i][0].Format( item.name );

            // wrap & display description
            var description = TextUtil.WrapText( item.localizedDescription, 20 );
            // The description is wrapped at 20 characters and only the first two lines are shown.
            _shopListItems[i][2].FormatNoLocale(description.Count > 0 ? description[0] : string.Empty);
            _shopListItems[i][3].FormatNoLocale(description.Count > 1 ? description[1] : string.Empty);

            // The equipped item counts as one filled slot. For example, with maxStock 3, a stock
            // of 2 plus an equipped copy gives 3, so no buy button appears.
            int slotsFilled = item.id.Equals( _shopListEquippedItem ) ? 1 : 0;
            if ( stock + slotsFilled < item.maxStock )
            {
                // A coin cost shows the clean buy button with the amount; a zero coin cost shows
                // the store price tag, with the text offset set differently for each case.
                _shopListItems[i][4].texture = item.cost > 0 ? _textureBuyButton : _textureBuyButtonClean;
                if ( item.cost > 0 )
                {
                    _shopListItems[i][4].Format( item.cost );
                }
                else
                {
                    _shopListItems[i][4].Format( item.pricetag );
                }
                _shopListItems[i][4].textOffset.x = item.cost > 0 ? -0.05f : 0.25f;
            }
            else
            {
                _shopListItems[i][4].Format( string.Empty );
                _shopListItems[i][4].texture = null;
            }
            if ( item.unlocked )
            {
                if ( stock > 0 )
                {
                    _shopListItems[i][5].Format(stock);
                }
                else
                {
                    _shopListItems[i][5].Format(string.Empty);
                    _shopListItems[i][5].texture = null;
                }
                ShowEquipButton( _shopListItems[i][6], item );
            }
            else
            {
                // Locked rows pull the text column to the left edge with no icon. The unlock hint
                // depends on the unlock method, and any other method leaves the text as it was.
                _shopListItems[i][5].relativePos.x = 0;
                _shopListItems[i][5].textOffset.y = 0.4f;
                _shopListItems[i][5].texture = null;

                switch ( item.unlockMethod )
                {
                    case UnlockMethod.PickAllBossCrowns:
                    {
                        BossDef boss = Game.inst.GetBossDef( item.unlockerId );
                        _shopListItems[i][5].Format( "SHOP.{0}_{1}_keys_to_unlock", boss.crownsTotal, Localization.Format(boss.name) );
                    }
                    break;
                    case UnlockMethod.UnlockWithBoss:
                    {
                        BossDef boss = Game.inst.GetBossDef( item.unlockerId );
                        _shopListItems[i][5].Format( "SHOP.Beat_{0}_to_unlock", Localization.Format(boss.name) );
                    }
                    break;
                    case UnlockMethod.UnlockWithGear:
                    {
                        ModifierDef accessory = Game.inst.GetModifier( item.unlockerId );
                        _shopListItems[i][5].Format( "SHOP.Buy_{0}_to_unlock", Localization.Format(accessory.name) );
                    }
                    break;
                }
            }
            y += 0.24f;
        }
        // Scrolling happens after all rows are built.
        _shopScrollRect.ScrollTo(0,yoffs);
    }

    /// <summary>
    /// Looks up m's position among the backend's authentication methods, so the selector can slide
    /// under the matching social button built in ShowGUI in the same order. If m is not in the
    /// list, nothing changes.
    /// </summary>
    private void SetSelectedAuthMethod(SocialConnectType m)
    {
        int i=0;
        foreach ( SocialConnectType authMethod in Game.inst.platform.backend.AuthenticationMethods )
        {
            if ( authMethod == m )
            {
                SocialConnect info = Game.inst.platform.backend.GetSocialConnect( m );
                _accountAuthMethod = m;
                _accountSocialSelect.Format( info.displayName );
                // Each credential field is shown only when the method asks for it, labelled with
                // the name the method provides.
                if ( info.credentialsName1 != null )
                {
                    _accountUid.Format( info.credentialsName1 );
                    _accountUid.MoveInFromLeft();
                }
                else
                {
                    _accountUid.MoveOutRight();
                }
                if ( info.credentialsName2 != null )
                {
                    _accountPwdNew.Format( info.credentialsName2 );
                    _accountPwdNew.MoveInFromLeft();
                }
                else
                {
                    _accountPwdNew.MoveOutRight();
                }
                _accountSocialSelect.AnimateTo( _accountSocial[i].relativePos.x, _accountSocialSelect.relativePos.y, iTween.EaseType.easeOutExpo, 0,0.5f, delegate(GUIElement gui, bool interrupted) {} );
                // An already registered player using this method syncs; any other combination
                // connects.
                if ( Game.inst.platform.backend.authenticationStatus == AuthenticationStatus.Registered && Game.inst.platform.backend.PlayerProfile.authMethod == m )
                {
                    _accountSave.Format( "ACCOUNT.Sync" );
                }
                else
                {
                    _accountSave.Format( "ACCOUNT.Connect" );
                }
                break;
            }
            i++;
        }
    }

	/// <summary>
	/// Recycles a fixed pool of rows over the chosen leaderboard. Rows are 0.04 screen heights
	/// tall, and each frame the pool is positioned from two rows above the scroll position
	/// downward.
	/// </summary>
	void UpdateHighScores()
	{
        float vspace = 0.04f;
        List<HighScore> scores = Game.inst.leaderBoards.uberScores;
        switch ( _highscoreTable )
        {
            case 1:
                scores = Game.inst.leaderBoards.friendScores;
                break;
            case 2:
                scores = Game.inst.leaderBoards.dailyScores;
                break;
            case 3:
                scores = Game.inst.leaderBoards.weeklyScores;
                break;
        }
        // The scroll height covers every score in the table, even though only the pooled rows are
        // drawn.
        _highscoreScroll.SetViewSize(Screen.width, Screen.height * scores.Count * vspace);
        // For example, on a 1000-pixel screen rows are 40 pixels tall, so a scroll of 400 gives
        // row 10, and the pool starts at row 8.
        int topIndex = (int)(_highscoreScroll._scroll.y / (vspace * Screen.height)) - 2;
        // Pool size: the visible rows plus four spare. A relative height of 0.6 gives 15 + 4 = 19
        // rows.
        int bottomIndex = (int)(_highscoreScroll.relativePos.height / vspace) + 4;
        
        // The pool is rebuilt only when its required size changes, for example after a resolution
        // change.
        if (_highscoreItems == null || _highscoreItems.Length != bottomIndex)
        {
            _highscoreItemSources = new HighScore[bottomIndex];
            _highscoreItems = new GUIElement[bottomIndex][];
            for (int i = 0; i < bottomIndex; i++)
            {
                _highscoreItems[i] = new GUIElement[_highscoreProto.Length];
                for ( int j = 0; j < _highscoreProto.Length; j++ )
                {
                    _highscoreItems[i][j] = _highscoreProto[j].Clone(false);
                }
            }
        }
        float y = topIndex * vspace;
        for ( int i = 0; i < _highscoreItems.Length; i++ )
        {
	        for ( int j=0; j < _highscoreItems[i].Length; j++ )
	        {
	            // Each row keeps its own x and takes y from the prototype plus the row offset.
	            _highscoreItems[i][j].currentPos = new Rect(_highscoreItems[i][j].relativePos.x, _highscoreProto[j].relativePos.y + y, _highscoreProto[j].relativePos.width, _highscoreProto[j].relativePos.height);
	        }
            y += vspace;
            int index = topIndex + i;
            HighScore hi = null;
            // Indices outside the table, including the two negative lead-in rows at the top, get a
            // null score and are drawn blank.
            if ( index >= 0 && index < scores.Count )
            {
                hi = scores[index]; 
            }
            _highscoreItemSources[i] = hi; // copy ref so that we can load the profile when clicking scoreitem
            UpdateScoreItem( hi, _highscoreItems[i], index, _colorScoreOwn, _colorScoreOtherUber );
        }
	}

    /// <summary>
    /// Fills one rank/name/score row, or clears it for a null score. rank is zero-based; the text
    /// shows rank + 1, and medals appear for ranks 0 to 2.
    /// </summary>
    private void UpdateScoreItem(HighScore hi, GUIElement[] gui, int rank, Color own, Color other)
    {
        if (hi != null)
        {
            Color col = hi.playerid == Game.inst.platform.backend.PlayerProfile.id ? own : other;
            gui[0].textColor = col;
            gui[0].texture = rank < 3 ? _textureRank[rank] : null;
            gui[0].Format(rank + 1);
            gui[1].textColor = col;
            gui[1].texture = Game.inst.platform.backend.IsFriend(hi.playerid) ? _texFriend : null;
            // The local player's entry with no name shows a localized "You" label instead of a
            // blank.
            if ( hi.playerid == Game.inst.platform.backend.PlayerProfile.id && ( hi.name == null || hi.name.Length == 0 ))
            {
                gui[1].Format( "INTRO.You" );
            }
            else
            {
                gui[1].FormatNoLocale( hi.name );
            }
            gui[2].textColor = col;
            gui[2].Format(hi.score);
        }
        else
        {
            gui[0].Format(string.Empty);
            gui[0].texture = null;
            gui[1].Format(string.Empty);
            gui[1].texture = null;
            gui[2].Format(string.Empty);
        }
    }

    /// <summary>
    /// Updates each boss card's inner score list the same way as the leaderboard pool: the card's
    /// scroller height covers all of its scores plus four spare rows.
    /// </summary>
    void UpdateBossScores()
    {
        float vspace = 0.035f; // height of each highscore entry in screenheight portions
        int i = 0;
        // For all bosses..
        foreach (BossDef bossDef in Game.inst.bosses)
        {
            // ..get the boss data with stored highscores..
            BossData bossData = Game.inst.playerData.GetBoss(bossDef.id);
            // ..set the scroll range of the raw highscore list..
            _bossListItems[i][1].SetViewSize(Screen.width, Screen.height * (bossData.GetHighScoreCount() + 4) * vspace);
            // ..calculate the current scrolling (excluding external scrolling)
            int topIndex = (int)(_bossListItems[i][1]._scroll.y / (vspace * Screen.height)) - 2;
            // ..for all renderable scores..
            float y = topIndex * vspace;
            // Every boss's rows are repositioned each call, although the intro draw shows only the
            // card in view and its neighbours.
            for (int j = 0; j < _bossScoreItems[i].Length; j++)
            {
                for (int k = 0; k < _bossScoreItems[i][j].Length; k++)
                {
                    // ..set the y translation of the items so they'll show at the current scroll..
                    _bossScoreItems[i][j][k].currentPos = new Rect(_bossScoreItems[i][j][k].relativePos.x, _bossScoreItemProto[k].relativePos.y + y, _bossScoreItemProto[k].relativePos.width, _bossScoreItemProto[k].relativePos.height);
                }
                y += vspace;
                // ..and if there's a score; update the written data
                int index = topIndex + j;
                HighScore hi = bossData.GetHighScore(index);
                UpdateScoreItem(hi, _bossScoreItems[i][j], index, _colorScoreOwn, _colorScoreOther);
            }
            i++;
        }
    }

    /// <summary>
    /// Refreshes each boss card: icon, play/locked texture, multiplier bar, time-loot counts,
    /// crowns and coin supply. It also records the first unlocked boss that has not been played.
    /// </summary>
    void UpdateBossViews()
    {
        // go through all bosses to update visuals
        int i = 0;
        _bossUnlockedIndex = -1;
        foreach ( BossDef bossDef in Game.inst.bosses )
        {
            BossData bossData = Game.inst.playerData.GetBoss(bossDef.id);
            // set textures
            float progress = bossData.multiplierProgress;
            _bossListItems[i][2].texture = bossDef.icon;
            _bossListItems[i][3].texture = bossData.unlocked ? _texturePlay : _textureNoPlay;
            _bossListItems[i][5].Format( "INTRO.x{0}", bossData.multiplier );
            // The bar is never empty: 0.2 + 0.6 × progress, so no progress shows 0.2 and half
            // progress shows 0.5.
            _bossListItems[i][5].relativeCrop.width = Mathf.Clamp(0.2f + progress * 0.6f, 0, 1);
            // set lootcounts
            int lootIdx = 7;
            // Time-loot slots take every second element starting at 7, and the loop stops before
            // passing the end of the card.
            foreach ( TimeLootDef lootDef in Game.inst.timeloot )
            {
                int count = bossData.GetTimeLootCount( lootDef );
                _bossListItems[i][lootIdx].texture = lootDef.texture;
                // A completed loot count shows a countdown string from the boss data instead of
                // the count.
                if ( count == lootDef.countNeeded )
                {
                    _bossListItems[i][lootIdx].FormatNoLocale( bossData.GetTimeLootCountdownString(lootDef) );
                }
                else
                {
                    _bossListItems[i][lootIdx].Format( "INTRO.{0}/{1}", count, lootDef.countNeeded );
                }
                lootIdx += 2;
                if (lootIdx >= _bossListItems[i].Length)
                {
                    break;
                }
            }
            // track new unlock
            if ( _bossUnlockedIndex == -1 && bossData.unlocked && !bossData.played )
            {
                _bossUnlockedIndex = i;
            }
            // set crowns picked
            _bossListItems[i][10].Format( "INTRO.{0}/{1}", bossData.CrownsPicked, bossDef.crownsTotal );
            // set refunds
            float c = (float)bossData.coinsAvailable/(float)bossDef.maxCoins;
            // An exhausted coin supply shows hours and minutes until coinsReset, measured from
            // Game.inst.today.
            if ( c <= 0 )
            {
                TimeSpan dt =  bossData.coinsReset - Game.inst.today;
                _bossListItems[i][11].FormatNoLocale( Localization.Format( "INTRO.{0,2:D2}:{1,2:D2}",dt.Hours,dt.Minutes ) );
            }
            else
            {
                _bossListItems[i][11].FormatNoLocale( string.Empty );
            }
            // The coin bar keeps a minimum of 0.16 and reaches 0.83 at full supply. Half supply
            // gives 0.16 + 0.335 = 0.495.
            _bossListItems[i][12].relativeCrop.width = Mathf.Clamp((0.16f + c * 0.67f), 0, 1);
            i++;
        }        
    }

    /// <summary>
    /// Points the player at _bossUnlockedIndex. A left or right arrow appears when that boss is off
    /// to one side of the centered card, a marker when it is centered, and everything hides when
    /// the index is -1.
    /// </summary>
    void ShowNewBossArrow()
    {
        if ( _bossUnlockedIndex == -1 )
        {
            _bossUnlockedLeft.MoveOutLeft( 0, iTween.EaseType.easeInQuint );
            _bossUnlockedThis.MoveOutTop( 0, iTween.EaseType.easeOutCubic );
            _bossUnlockedRight.MoveOutRight( 0, iTween.EaseType.easeInQuint );
            return;
        }
        else if ( _bossUnlockedIndex < bossViewIndex )
        {
            _bossUnlockedLeft.MoveInFromRight(0, iTween.EaseType.easeOutBounce);
            _bossUnlockedThis.MoveOutTop( 0, iTween.EaseType.easeOutCubic );
            _bossUnlockedRight.MoveOutRight( 0, iTween.EaseType.easeInQuint );
        }
        else if ( _bossUnlockedIndex == bossViewIndex )
        {
            _bossUnlockedLeft.MoveOutLeft( 0, iTween.EaseType.easeInQuint );
            _bossUnlockedThis.MoveInFromTop(0.25f, iTween.EaseType.easeOutBounce);
            _bossUnlockedRight.MoveOutRight( 0, iTween.EaseType.easeInQuint );
        }
        else if ( _bossUnlockedIndex > bossViewIndex )
        {
            _bossUnlockedLeft.MoveOutLeft( 0, iTween.EaseType.easeInQuint );
            _bossUnlockedThis.MoveOutTop( 0, iTween.EaseType.easeOutCubic );
            _bossUnlockedRight.MoveInFromLeft(0, iTween.EaseType.easeOutBounce);
        }
        // Remembering the view index lets the intro draw call this only when the centered card
        // changes. The -1 branch returns before this line, so the index is not updated there.
        _bossUnlockedArrowIndex = bossViewIndex;
    }

    void HideAppStoreButtons()
    {
        // On mobile platforms these buttons are never shown, so there is nothing to hide.
        if ( !Application.isMobilePlatform )
        {
            _introAppStore.MoveOutBottom(0,iTween.EaseType.easeOutExpo);
            _introGooglePlay.MoveOutBottom(0,iTween.EaseType.easeOutExpo);
        }
    }
    void DrawAppStoreButtons()
    {
        // show appstore buttons only when not on a mobile platform
        if (!Application.isMobilePlatform)
        {
            if (_introAppStore.DrawButton())
            {
                Game.inst.ShowAd( AdZone.AppStore, delegate(bool ad_shown) {} );
            }
            if (_introGooglePlay.DrawButton())
            {
                Game.inst.ShowAd( AdZone.GooglePlay, delegate(bool ad_shown) {} );
            }
        }
    }
    void ShowAppStoreButtonsAlt()
    {
        ShowAppStoreButtons( 0.08f, 0.4f, 0.3f );
    }
    void ShowAppStoreButtons()
    {
        ShowAppStoreButtons( 0.01f, 0.25f, 0.24f );
    }

    /// <summary>
    /// Mirrors the two buttons around the center at ±x, with height half the width.
    /// </summary>
    void ShowAppStoreButtons(float x,float y,float size)
    {
        if ( !Application.isMobilePlatform )
        {
            _introAppStore.relativePos.x = x;
            _introGooglePlay.relativePos.x = -x;
            _introAppStore.relativePos.y = y;
            _introGooglePlay.relativePos.y = y;
            _introAppStore.relativePos.width = size;
            _introGooglePlay.relativePos.width = size;
            _introAppStore.relativePos.height = size / 2;
            _introGooglePlay.relativePos.height = size / 2;
            _introAppStore.MoveInFromLeft();
            _introGooglePlay.MoveInFromRight();
        }
        else
        {
            _introAppStore.MoveOutLeft();
            _introGooglePlay.MoveOutRight();
        }
    }

    /// <summary>
    /// Does nothing until loading is complete. It then collects only the bottom buttons that apply
    /// (account, promotions, shop, tasks, more games), hides the rest, and spaces the collected
    /// ones evenly around the center.
    /// </summary>
    void ShowPlayerInfo()
    {
        if ( Game.inst.isLoadingComplete )
        {
            _introCredits.MoveInFromBottom(0, iTween.EaseType.easeOutElastic);
            _introDryers.MoveInFromBottom(0, iTween.EaseType.easeOutElastic);
            _introCredits.Format( Game.inst.playerData.credits );
            _introDryers.Format( Game.inst.playerData.keys );

            List<GUIElement> buttons = new List<GUIElement>();

            ShowAppStoreButtons();

            // register/login
            if ( Game.inst.platform.backend.AuthenticationMethods.Count > 0 )
            {
                buttons.Add( _introAccount );
            }
            else
            {
                _introAccount.MoveOutBottom(0, iTween.EaseType.easeOutExpo);
            }
            
            // promotions
            if ( Game.inst.playerData.GetEnabledPromotions().Count > 0 )
            {
                buttons.Add( _introPromo );
            }
            else
            {
                _introPromo.hint = null;
                _introPromo.MoveOutBottom(0, iTween.EaseType.easeOutExpo);
            }
            
            // shop
            if ( Game.inst.platform.payment.IsAvailable() )
            {
                buttons.Add( _introShop );
            }
            else
            {
                _introShop.MoveOutBottom(0, iTween.EaseType.easeOutExpo);
            }

            // tasks
            buttons.Add( _introTasks );

            // More Games
            if ( Game.inst.CanShowAd( AdZone.MoreGames ) )
            {
                buttons.Add( _introMoreGames );
            }
            else
            {
                _introMoreGames.MoveOutBottom(0, iTween.EaseType.easeOutExpo);
            }

            float s = 0.1f;
            // Centers the row: five buttons sit at -0.2, -0.1, 0, 0.1 and 0.2.
            float x = s * ( 0 - (buttons.Count-1) / 2f );
            foreach ( GUIElement gui in buttons )
            {
                gui.relativePos.x = x;
                gui.MoveInFromBottom(0, iTween.EaseType.easeOutElastic);
                x += s;
            }
            if ( Game.inst.platform.backend.AuthenticationMethods.Count > 0 )
            {
                // The badges are placed 0.03 to the right of their buttons, so this must run after
                // the loop above has positioned them.
                _introNewAchievements.relativePos.x = _introAccount.relativePos.x + 0.03f;
                _introNewAchievements.MoveInFromBottom(0, iTween.EaseType.easeOutElastic);
                _introNewAchievements.Format( Game.inst.playerData.unreadAchievements );
            }
            _introNewTasks.relativePos.x = _introTasks.relativePos.x + 0.03f;
            _introNewTasks.MoveInFromBottom(0, iTween.EaseType.easeOutElastic);
            _introNewTasks.Format( Game.inst.playerData.unclaimedTasks );
            for (int i = 0; i < _bossListItems.Length; i++)
            {
                for (int j = 0; j < _bossListItems[i].Length; j++)
                {
                    _bossListItems[i][j].MoveInFromTop(0, iTween.EaseType.easeOutElastic);
                }
            }
        }
    }
    public void ShowTiltMessage()
    {
		if ( !Application.isPlaying )
		{
			return;
		}
        // Elements drop in one after another, 0.15 seconds apart.
        _tiltMessageShowing = true;
        for (int i = 0; i < _hudTiltMessage.Length; i++)
        {
            _hudTiltMessage[i].MoveInFromTop(0.15f * i );
        }
    }
    public void HideTiltMessage()
    {
		if ( !Application.isPlaying )
		{
			return;
		}
        // When the message is not showing, the elements are snapped two units above their
        // positions instead of animated, so they start hidden.
        if ( _tiltMessageShowing == false )
        {
            for ( int i = 0; i < _hudTiltMessage.Length; i++ )
            {
                _hudTiltMessage[i].currentPos = new Rect( _hudTiltMessage[i].relativePos.x, _hudTiltMessage[i].relativePos.y-2,
                                                _hudTiltMessage[i].relativePos.width, _hudTiltMessage[i].relativePos.height );
            }
        }
        else
        {
            _tiltMessageShowing = false;
            for (int i = 0; i < _hudTiltMessage.Length; i++)
            {
                _hudTiltMessage[i].MoveOutTop(0.15f * i);
            }
        }
    }
    void ShowHUDGun()
    {
        // The water gauge is visible only with an active water offence kit and water left.
        if ( Game.inst.activatedOffenceKit!=null && Game.inst.activatedOffenceKit.typeOfKit == KitType.Water && _session.water > 0 )
        {
            _hudWaterFrame.MoveInFromLeft();
            _hudWaterBar.MoveInFromLeft();
        }
        else
        {
            _hudWaterFrame.MoveOutLeft();
            _hudWaterBar.MoveOutLeft();
        }
    }

    void ShowHUDKits()
    {
        for ( int i=0;i<_hudKits.Length;i++ )
        {
            // Slot i is taken to be KitCat i. A slot is shown only when the character's kit for
            // that category is in stock.
            KitCat category = (KitCat)i;
            string kitId = Game.inst.playerData.character.GetKitId( category );
            if (Game.inst.playerData.GetGearStock(kitId) > 0)
            {
                _hudKits[i].MoveInFromRight();
                _hudKitOverlays[i].MoveInFromRight();
                SetCharacterKit(_hudKits[i],_hudKitOverlays[i],kitId,_textureNoKit[i]);
            }
            else
            {
                _hudKits[i].MoveOutRight();
                _hudKitOverlays[i].MoveOutRight();
            }
        }
    }
    void ShowHUDBoss(Enemy bossman)
    {
        // Unity's implicit bool check on a destroyed object treats it as absent. Any pending show
        // is restarted so only one coroutine runs.
        if ( bossman )
        {
            if ( _delayedBossHud != null ) { StopCoroutine( _delayedBossHud ); }
            _delayedBossHud = DelayedBossHUD(bossman);
            StartCoroutine( _delayedBossHud );
        }
        else
        {
            _hudBossHpBar.MoveOutTop();
            _hudBossHpFrame.MoveOutTop();
            _hudBossHpIcon.MoveOutTop();
        }
    }

    IEnumerator DelayedBossHUD(Enemy bossman)
    {
        // The wait grows with the boss's lead: 20 units ahead gives 20 × 0.2 - 1.5 = 2.5 seconds.
        // It reads _boss, which the onBossMode handler assigns before calling ShowHUDBoss.
        float delay = (_boss.transform.position.x - transform.position.x) * 0.2f - 1.5f;
        yield return new WaitForSeconds(delay);
        // The boss may have died or been cleared during the wait, so it is checked again before
        // the bar slides in.
        if ( _boss )
        {
            BossDef bossdef = Game.inst.GetBossDef(Game.inst.currentBoss.id);
            _hudBossHpIcon.texture = bossdef.icon;
            _hudBossHpBar.MoveInFromTop();
            _hudBossHpFrame.MoveInFromTop();
            _hudBossHpIcon.MoveInFromTop();
        }
    }

    void ShowHUDStreak()
    {
        if ( killStreak > 0 )
        {
            _hudStreak.MoveInFromRight();
        }
        else
        {
            _hudStreak.MoveOutRight();
        }
    }
    /// <summary>
    /// Replaces any existing celebration, places the new one three units in front of the main
    /// camera, and parents it to the camera so it moves with the view.
    /// </summary>
    void SpawnCelebration(Transform celeb, GameState state)
    {
        if ( _celebration )
        {
            Destroy(_celebration.gameObject);
        }
        _celebration = (Transform)Instantiate(celeb);
        _celebration.position = Camera.main.transform.position + Camera.main.transform.forward*3;
        _celebration.parent = Camera.main.transform;
        // ShowGUI destroys the celebration as soon as any other state is shown.
        _celebrationState = state;
    }

    /// <summary>
    /// Animates out every element of the given state. The calls only start movements, so the
    /// elements remain drawable while OnGUI keeps the state in its list during the fade.
    /// </summary>
    void HideGUI(GameState state)
    {
        if ( !Application.isPlaying )
        {
            return;
        }
        switch (state)
        {
        case GameState.LAUNCH:
            _launchLogo.MoveOutTop();
            _launchCancel.MoveOutTop();
            break;
        case GameState.RUNNING:
            _hudBalloons.MoveOutLeft();
            _hudScore.MoveOutRight();
            _hudCredits.MoveOutRight();
            _hudHitpointsBar.MoveOutLeft();
            _hudHitpointsFrame.MoveOutLeft();
            _hudWaterBar.MoveOutLeft();
            _hudWaterFrame.MoveOutLeft();
            ShowHUDBoss( null );
            _hudCoin.MoveOutRight();
            _hudStreak.MoveOutRight();
            _hudPauseButton.MoveOutRight();
            for ( int i=0; i<_hudKits.Length; i++ )
            {
                _hudKits[i].MoveOutRight();
                _hudKitOverlays[i].MoveOutRight();
            }
            _hudKitHint.MoveOutRight();
            int scheme = (int)Game.inst.playerData.controlScheme;
            // Only the four hints of the current control scheme are hidden, matching the ones
            // ShowGUI showed.
            for ( int i=0; i<4; i++ )
            {
                _hudControlHints[scheme*4+i].MoveOutBottom();
            }
            HideTiltMessage();
            // The screen may dim again once the run's HUD goes away; ShowGUI disables sleep for
            // RUNNING.
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            break;
        case GameState.PROMO:
            _promoScrollRect.MoveOutTop();
            for ( int i=0; i<_promoButtons.Length; i++ )
            {
                _promoButtons[i].MoveOutTop( 0, iTween.EaseType.easeInQuint );
            }
            _promoQuit.MoveOutTop();
            break;
        case GameState.TASKLIST:
            _taskScrollRect.MoveOutTop();
            foreach ( GUIElement gui in _taskFrame )
            {
                gui.MoveOutTop();
            }
            for ( int i=0; i<_taskButtons.Length; i++ )
            {
                _taskButtons[i].MoveOutTop( 0, iTween.EaseType.easeInQuint );
            }
            _taskQuit.MoveOutTop();
            break;
        case GameState.CUTSCENE:
            for ( int i=0; i<_prizeDeco.Length; i++ )
            {
                _prizeDeco[i].MoveOutTop( 0, iTween.EaseType.easeInQuint );
            }
            _prizeNext.MoveOutRight( 0, iTween.EaseType.easeInQuint );
            break;
        case GameState.BOSSHIGHSCORE:
            for ( int i=0; i<_bossScoreDeco.Length; i++ )
            {
                _bossScoreDeco[i].MoveOutTop( 0, iTween.EaseType.easeInQuint );
            }
            HideSocialButtons();
            HideAppStoreButtons();
            _bossScoreNext.MoveOutRight( 0, iTween.EaseType.easeInQuint );
            break;
        case GameState.BOSSDEFEATED:
            for ( int i=0; i<_bossDefeatedDeco.Length; i++ )
            {
                _bossDefeatedDeco[i].MoveOutTop( 0, iTween.EaseType.easeInQuint );
            }
            _bossDefeatedNext.MoveOutRight( 0, iTween.EaseType.easeInQuint );
            HideAppStoreButtons();
            break;
        case GameState.CROWNSCOLLECTED:
            for ( int i=0; i<_bossCrownsDeco.Length; i++ )
            {
                _bossCrownsDeco[i].MoveOutTop( 0, iTween.EaseType.easeInQuint );
            }
            _bossCrownsNext.MoveOutRight( 0, iTween.EaseType.easeInQuint );
            HideAppStoreButtons();
            break;
        case GameState.PAUSE:
            _pauseHeader.MoveOutTop();
            _pausePlay.MoveOutTop();
            _pauseExit.MoveOutBottom();
            HideSocialButtons();
            HideAppStoreButtons();
            break;
        case GameState.GAME_OVER:
            _gameOverHiScore.MoveOutTop();
            _gameOverScore.MoveOutLeft();
            foreach ( GUIElement crown in _gameOverCrowns )
            {
                crown.MoveOutTop();
            }
            _gameOverScoreCoin.MoveOutLeft();
            _gameOverExit.MoveOutRight();
            _gameOverRetry.MoveOutLeft();
            _gameOverContinue.MoveOutLeft();
            _gameOverContinueFree.MoveOutRight();
            _gameOverContinueCoin.MoveOutLeft();
            HideSocialButtons();
            HideAppStoreButtons();
            break;
        case GameState.INTRO:
            List<HighScore> uberScores = Game.inst.leaderBoards.uberScores;
            if ( uberScores != null && uberScores.Count > 0 )
            {
                _bossUberScore.MoveOutTop();
                for ( int i=0; i<_bossUberScoreBack.Length; i++ )
                {
                    _bossUberScoreBack[i].MoveOutTop();
                }
            }
            _introCredits.MoveOutBottom();
            _introDryers.MoveOutBottom();
            _introPromo.MoveOutBottom();
            _introNewAchievements.MoveOutBottom();
            _introNewTasks.MoveOutBottom();
            _introTasks.MoveOutBottom();
            _introMoreGames.MoveOutBottom();
            HideAppStoreButtons();
            _introAccount.MoveOutBottom();
            _introShop.MoveOutBottom();
            if ( _bossListItems != null )
            {
                for ( int i=0; i<_bossListItems.Length; i++ )
                {
                    for ( int j=0; j<_bossListItems[i].Length; j++ )
                    {
                        _bossListItems[i][j].MoveOutBottom();
                    }
                }
            }
            // Clearing the unlocked index before ShowNewBossArrow makes it hide all three arrow
            // hints.
            _bossUnlockedIndex = -1;
            ShowNewBossArrow();
            _introSettings.MoveOutTop();
            break;
        case GameState.SETTINGS:
            _settingHead.MoveOutTop();
            foreach ( UserSetting setting in Game.inst.platform.settings )
            {
                setting.gui.MoveOutRight();
            }
            _settingExit.MoveOutRight();
            // Leaving the settings screen applies the toggled settings to the platform.
            Game.inst.platform.UpdatePlatformSettings();
            break;
        case GameState.SHOP:
            for ( int i=0; i<_shopBackgnd.Length; i++ )
            {
                _shopBackgnd[i].MoveOutBottom();
            }
            _shopPlay.MoveOutBottom();
            _shopExit.MoveOutBottom();
            _shopCoinsAdd.MoveOutBottom();
            _shopAllIAP.MoveOutBottom();
            _shopKeys.MoveOutBottom();
            _shopWater.MoveOutBottom();
            _shopBalloons.MoveOutBottom();
            _shopHealth.MoveOutBottom();
            _shopDamage.MoveOutBottom();
            foreach (var itm in _shopMods)
            {
                itm.MoveOutBottom();
            }
            foreach (var itm in _shopModNews)
            {
                itm.MoveOutBottom();
            }
            foreach (var itm in _shopModOverlays)
            {
                itm.MoveOutBottom();
            }
            foreach (var itm in _shopKits)
            {
                itm.MoveOutBottom();
            }
            foreach (var itm in _shopKitNews)
            {
                itm.MoveOutBottom();
            }
            foreach (var itm in _shopKitOverlays)
            {
                itm.MoveOutBottom();
            }
            _shopNextChar.MoveOutBottom();
            _shopCharacterName.MoveOutBottom();
            _shopCharacterName.MoveOutBottom();
            _shopPrevChar.MoveOutBottom();
            _shopRenderItem.MoveOutBottom();
            _shopCharacterSelect.MoveOutBottom();
            _shopScrollRect.Reset();
            // The preview camera is turned off and emptied whenever the shop closes. The profile
            // screen does the same.
            _texCam.gameObject.SetActive(false);
            _texCam.ClearPrefabs();
            break;
        case GameState.PROFILE:
            for ( int i=0; i<_profileBackgnd.Length; i++ )
            {
                _profileBackgnd[i].MoveOutBottom();
            }
            _profileExit.MoveOutBottom();
            _profileShare.MoveOutBottom();
            _profileFollow.MoveOutBottom();
            _profileWater.MoveOutBottom();
            _profileBalloons.MoveOutBottom();
            _profileHealth.MoveOutBottom();
            _profileDamage.MoveOutBottom();
            _profileName.MoveOutBottom();
            _profileStats.MoveOutBottom();
            _profileRenderItem.MoveOutBottom();
            _profileScrollRect.Reset();
            _texCam.gameObject.SetActive(false);
            _texCam.ClearPrefabs();
            break;
        case GameState.ACCOUNT:
            for ( int i=0; i<_accountBackgnd.Length; i++ )
            {
                _accountBackgnd[i].MoveOutBottom();
            }
            for ( int i=0; i<_accountSocial.Length; i++ )
            {
                _accountSocial[i].MoveOutBottom();
            }
            _accountSocialSelect.MoveOutBottom();
            _accountExit.MoveOutBottom();
            _accountSave.MoveOutBottom();
            _accountUid.MoveOutBottom();
            _accountName.MoveOutBottom();
            _accountPwdNew.MoveOutBottom();
            break;
        case GameState.HIGHSCORE:
            for ( int i=0; i<_highscoreHeader.Length; i++ )
            {
                _highscoreHeader[i].MoveOutTop( 0, iTween.EaseType.easeOutBounce );
            }
            for ( int i=0; i<_highscoreBackgnd.Length; i++ )
            {
                _highscoreBackgnd[i].MoveOutTop( 0, iTween.EaseType.easeOutBounce );
            }
            _highscoreScroll.MoveOutTop( 0, iTween.EaseType.easeOutBounce );
            _highscoreExit.MoveOutRight( 0.1f, iTween.EaseType.easeOutBounce );
            break;
        case GameState.MESSAGE:
            _msgboxBackgnd.MoveOutTop();
            _msgboxNo.MoveOutTop();
            _msgboxYes.MoveOutTop();
            // The content rows are optional, so the null check keeps plain yes/no boxes working.
            if ( _msgboxContent != null )
            {
                foreach ( GUIElement gui in _msgboxContent )
                {
                    gui.MoveOutTop();
                }
            }
            break;
        case GameState.APPSTORE_PROMO:
            for ( int i=0; i<_appstorePromo.Length; i++ )
            {
                _appstorePromo[i].MoveOutTop( 0, iTween.EaseType.easeOutBounce );
            }
            _appstorePromoNext.MoveOutLeft( 0, iTween.EaseType.easeOutBounce );
            HideAppStoreButtons();
            break;
        }
    }

    /// <summary>
    /// Prepares and animates in the elements of the given state. It also runs again for the current
    /// state after IAP results, claimed tasks and completed promotions to refresh their data.
    /// </summary>
    void ShowGUI(GameState state)
    {
		if ( !Application.isPlaying )
		{
			return;
		}
        // A celebration belongs to one state and is destroyed when any other state appears.
        if ( _celebration && state != _celebrationState )
        {
            Destroy( _celebration.gameObject );
            _celebration = null;
        }
        // Starts the one-second window during which the new screen's next buttons ignore taps.
        _stateChangeUIDelay = 1.0f;
        GUIElement.ResetDrag();
        switch (state)
        {
        case GameState.LAUNCH:
            // The logo is placed directly, without animation.
            _launchLogo.relativePos.y = 0;
            _launchCancel.MoveOutBottom();
            break;
        case GameState.COMIC:
            NextComic(0);
            break;
        case GameState.PROMO:
            _activePromotions = Game.inst.playerData.GetTodaysPromotions();
            // Two elements per promotion. When there are none, the player is told to come back and
            // is returned to the intro.
            _promoButtons = new GUIElement[_activePromotions.Count * 2];
            if ( _activePromotions.Count > 0 )
            {
                int buttonIndex = 0;
                float rowSpacing = 0.06f;
                foreach ( PromoDef def in _activePromotions )
                {
                    _promoButtons[buttonIndex] = _promoButtonProtos[0].Clone(false);
                    _promoButtons[buttonIndex+1] = _promoButtonProtos[1].Clone(true);
                    // The offset uses buttonIndex, which grows by 2 per promotion, so rows end up
                    // 0.12 apart, not 0.06.
                    _promoButtons[buttonIndex].relativePos.y += buttonIndex * rowSpacing;
                    _promoButtons[buttonIndex+1].relativePos.y += buttonIndex * rowSpacing;
                    
                    _promoButtons[buttonIndex].Format( "PROMO.Get_{0}", def.amount );
                    _promoButtons[buttonIndex].texture = def.currency == CreditsType.Coins ? _textureCoinsAdd : _textureKeys;
                    _promoButtons[buttonIndex+1].Format( def.id );
                    _promoButtons[buttonIndex].MoveInFromBottom( 0.05f * buttonIndex, iTween.EaseType.easeOutBounce );
                    _promoButtons[buttonIndex+1].MoveInFromBottom( 0.05f * buttonIndex, iTween.EaseType.easeOutBounce );
                    buttonIndex += 2;
                }
                // The quit button sits 2.5 × 0.06 below the last promotion's row.
                _promoQuit.relativePos.y = _promoButtons[buttonIndex-2].relativePos.y + 2.5f*rowSpacing;
                _promoQuit.MoveInFromBottom( 0.05f * buttonIndex, iTween.EaseType.easeOutBounce );
            
                _promoScrollRect.Reset();
                _promoScrollRect.SetViewSize( Screen.width, Screen.height * (buttonIndex + 3.5f) * rowSpacing );
                _promoScrollRect.MoveInFromBottom( 0, iTween.EaseType.easeOutElastic );
            }
            else
            {
                _promoQuit.MoveOutBottom();
                Game.inst.ShowMessage("PROMO.Come_back_tomorrow.", string.Empty, "PROMO.Ok", null, false, delegate(int idx) { Game.inst.ShowIntro(); } );
            }
            break;
        case GameState.TASKLIST:
            // Room for eight task rows. The row index j is also used as the TaskType, so the order
            // of the task definitions must match the enum.
            _taskButtons = new GUIElement[_taskButtonProtos.Length * 8];
            int j=0;
            float taskRowSpacing = 0.12f;
            foreach (TaskDef def in Game.inst._tasks)
            {
                int offs = j*_taskButtonProtos.Length;
                for ( int i=0; i<_taskButtonProtos.Length; i++ )
                {
                    _taskButtons[offs+i] = _taskButtonProtos[i].Clone(true);
                    _taskButtons[offs+i].relativePos.y += j * taskRowSpacing;
                    _taskButtons[offs+i].MoveInFromBottom( 0.05f * j, iTween.EaseType.easeOutBounce );
                }
                TaskType type = (TaskType)j;
                int limit = Game.inst.playerData.GetCurrentTaskLimit(type);
                int progress = Game.inst.playerData.GetCurrentTaskProgress(type);
                int reward = Game.inst.playerData.GetCurrentTaskReward(type);
                _taskButtons[offs + 0].Format( "TASKS.Task"+type );
                _taskButtons[offs + 2].Format( "{0}/{1}", progress, limit );
                // The progress bar spans 0.05 to 0.95: 3 of 10 gives 0.05 + 0.27 = 0.32.
                _taskButtons[offs + 2].relativeCrop.width = Mathf.Clamp( (0.05f + 0.90f * (float)progress/(float)limit), 0.0f, 1.0f);
                // The claim button shows the active texture once progress reaches the limit;
                // DrawGUIForState enables it under the same test.
                _taskButtons[offs + 3].texture = progress >= limit ? _texButtonActive : _texButtonInactive;
                _taskButtons[offs + 4].texture = def.currency == CreditsType.Coins ? _textureCoinsAdd : _textureKeys;
                _taskButtons[offs + 4].Format( "{0}", reward );
                j += 1;
            }

            _taskQuit.MoveInFromBottom( 0.05f * j, iTween.EaseType.easeOutBounce );

            foreach (GUIElement gui in _taskFrame)
            {
                gui.MoveInFromBottom( 0, iTween.EaseType.easeOutElastic );
            }
            _taskScrollRect.Reset();
            _taskScrollRect.SetViewSize( Screen.width, Screen.height * (j + 0.5f) * taskRowSpacing );
            _taskScrollRect.MoveInFromBottom( 0, iTween.EaseType.easeOutElastic );
            break;
        case GameState.CUTSCENE:
			Game.inst.DuckAndPlay( _sndfxReward );
            for ( int i=0;i < _prizeDeco.Length;i++ )
            {
                _prizeDeco[i].MoveInFromTop( 0.1f*i, iTween.EaseType.easeOutBounce );
            }
            // The next button arrives just after the last decoration, 0.1 seconds per element.
            _prizeNext.MoveInFromRight( 0.1f*_prizeDeco.Length, iTween.EaseType.easeOutBounce );
            break;
        case GameState.BOSSHIGHSCORE:
			Game.inst.DuckAndPlay( _sndfxHighscore );
            for ( int i=0;i < _bossScoreDeco.Length;i++ )
            {
                _bossScoreDeco[i].MoveInFromTop( 0.1f*i, iTween.EaseType.easeOutBounce );
            }
            _bossScoreNext.MoveInFromRight( 0.1f*_bossScoreDeco.Length, iTween.EaseType.easeOutBounce );
            // Share buttons are cloned from this screen's prototype, one per platform share
            // target.
            InitSocialButtons( Game.inst.platform.shares, _bossScoreShareProto );
            ShowAppStoreButtons();
            break;
        case GameState.CROWNSCOLLECTED:
			Game.inst.DuckAndPlay( _sndfxHighscore );
            for ( int i=0;i < _bossCrownsDeco.Length;i++ )
            {
                _bossCrownsDeco[i].MoveInFromTop( 0.1f*i, iTween.EaseType.easeOutBounce );
            }
            _bossCrownsNext.MoveInFromRight( 0.1f*_bossCrownsDeco.Length, iTween.EaseType.easeOutBounce );
            ShowAppStoreButtonsAlt();
            break;
        case GameState.HIGHSCORE:
            Game.inst.RefreshLeaderBoards();
            for ( int i=0;i < _highscoreHeader.Length;i++ )
            {
                _highscoreHeader[i].MoveInFromTop( 0, iTween.EaseType.easeOutBounce );
            }
            for ( int i=0;i < _highscoreBackgnd.Length;i++ )
            {
                _highscoreBackgnd[i].MoveInFromTop( 0, iTween.EaseType.easeOutBounce );
            }
            _highscoreScroll.MoveInFromTop( 0, iTween.EaseType.easeOutBounce );            
            _highscoreExit.MoveInFromRight( 0.5f, iTween.EaseType.easeOutBounce );
            break;
        case GameState.BOSSDEFEATED:
			Game.inst.DuckAndPlay( _sndfxBossDefeated );
            for ( int i=0;i < _bossDefeatedDeco.Length;i++ )
            {
                _bossDefeatedDeco[i].MoveInFromTop( 0.1f*i, iTween.EaseType.easeOutBounce );
            }
            _bossDefeatedNext.MoveInFromRight( 0.1f*_bossDefeatedDeco.Length, iTween.EaseType.easeOutBounce );
            // Saves the backdrop before it may be cleared, so a later defeat that does unlock a
            // boss can restore it.
            _texUnlockBossBack = _bossDefeatedDeco[2].texture;

            // increase game mode if something defeated
            if ( Game.inst.mode < GameMode.HARD )
            {
                // Each defeat raises the difficulty one step, stopping at HARD.
                Game.inst.mode ++;
            }
            // if a new boss has been unlocked by this boss, activate it                                        
            BossData unlockedBoss = null;
            BossDef currentBossDef = Game.inst.GetBossDef( Game.inst.currentBoss.id );
            // Finds the current boss in the ordered list and unlocks the next one if it is still
            // locked. An already unlocked or missing next boss leaves unlockedBoss null, so
            // nothing is announced.
            for ( int i=0; i<Game.inst.bosses.Length; i++ )
            {
                if ( Game.inst.bosses[i].id.Equals( Game.inst.currentBoss.id ) )
                {
                    i ++;
                    if ( i < Game.inst.bosses.Length )
                    {
                        unlockedBoss = Game.inst.playerData.GetBoss( Game.inst.bosses[i].id );
                        if ( !unlockedBoss.unlocked ) { unlockedBoss.unlocked = true; }
                        else { unlockedBoss = null; }
                    }
                }
            }
            if (unlockedBoss == null)
            {
                _bossDefeatedDeco[3].texture = null;
                _bossDefeatedDeco[3].Format(string.Empty);
                _bossDefeatedDeco[2].texture = null;
            }
            else
            {
                BossDef bossDef = Game.inst.GetBossDef( unlockedBoss.id );
                _bossDefeatedDeco[3].texture = bossDef.icon;
                _bossDefeatedDeco[3].Format( "BOSSDEFEATED.unlocked" );
                _bossDefeatedDeco[2].texture = _texUnlockBossBack;
            }
            // The multiplier is read before and after the kill counter is incremented, so the
            // screen can show what this defeat earned.
            int prevmult = Game.inst.currentBoss.multiplier;
            float prevmultprogress = Game.inst.currentBoss.multiplierProgress;
            Game.inst.currentBoss.killed ++;
            int currentmult = Game.inst.currentBoss.multiplier;
            float currentmultprogress = Game.inst.currentBoss.multiplierProgress;

            _bossDefeatedDeco[0].texture = currentBossDef.icon;
            _bossDefeatedDeco[1].Format( "x{0}", currentmult );
            _bossDefeatedDeco[4].relativeCrop.width = Mathf.Clamp( (0.2f + currentmultprogress * 0.6f), 0.0f, 1.0f);
            // A whole step shows "+1"; otherwise the progress gain is shown as a percentage. For
            // example, going from 0.25 to 0.5 shows "+25%".
            if ( currentmult > prevmult )            
            {
                _bossDefeatedDeco[5].Format( "+1" );
            }
            else
            {
                _bossDefeatedDeco[5].Format( "+{0}%", (int)((currentmultprogress - prevmultprogress) * 100) );   
            }
            ShowAppStoreButtonsAlt();
            break;
        case GameState.RUNNING:
            // The run's coin counter starts at 0 on the HUD. CountGUIScore then counts up to
            // _totals.pickedCoins.
            _guiCredits = 0;
            _hudCredits.Format(0);
            // Keeps the device awake during a run; HideGUI restores the system setting.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Game.inst.analytics.NewGame( Game.inst.currentBoss );
            // A self-assignment whose only effect is to reformat the balloon label through the
            // setter.
            balloons = balloons;
            _hudBalloons.MoveInFromLeft();
            _hudScore.MoveInFromRight();
            _hudCredits.MoveInFromRight();
            _hudHitpointsBar.MoveInFromLeft();
            _hudHitpointsFrame.MoveInFromLeft();
            _hudCoin.MoveInFromRight();
            _hudPauseButton.MoveInFromRight();
            _hudKitHint.MoveOutRight();
            // The kit slots, water gauge, boss bar and streak label are shown according to the
            // current state of the run, so re-entering RUNNING after a pause restores them.
            ShowHUDKits();
            ShowHUDGun();
            ShowHUDBoss( _boss );
            ShowHUDStreak();
            HideTiltMessage();
            RebuildCharacter();
            // Shows the four hints of the active control scheme; HideGUI hides the same four.
            int scheme = (int)Game.inst.playerData.controlScheme;
            for ( int i=0; i<4; i++ )
            {
                _hudControlHints[scheme*4+i].MoveInFromBottom(0, iTween.EaseType.easeOutElastic);
            }
            if ( Game.inst.mode == GameMode.NORMAL )
            {
                QueuePop(Vector3.zero, Localization.Format("RUNNING.Go_Faster!"), 0, 0.75f );
            }
            else if ( Game.inst.mode == GameMode.HARD )
            {
                QueuePop(Vector3.zero, Localization.Format("RUNNING.Go_Harder!"), 0, 0.75f );
            }

            // The gyroscope is enabled only for the gyro scheme.
            Input.gyro.enabled = Game.inst.playerData.controlScheme==ControlScheme.GYRO;
            break;
        case GameState.PAUSE:
            _pauseHeader.MoveInFromTop();
            _pausePlay.MoveInFromTop();
            _pauseExit.MoveInFromBottom();
            InitSocialButtons( Game.inst.platform.shares, _pauseShareProto );
            ShowAppStoreButtonsAlt();
            break;
        case GameState.GAME_OVER:
			Game.inst.DuckAndPlay( _sndfxGameOver );
            // Reaching the stored local high score, including a tie, counts as a new high score.
            if ( _totals.score >= Game.inst.currentBoss.localHighScore.score )
            {
                _gameOverHiScore.Format( "GAME_OVER.New_Highscore!" );
            }
            else
            {
                _gameOverHiScore.Format( "GAME_OVER.Soaked!" );
            }

            BossDef bossdef = Game.inst.GetBossDef(Game.inst.currentBoss.id);
            // The crown array only grows, so it is long enough for the boss with the most crowns
            // seen so far.
            if ( _gameOverCrowns == null || bossdef.crownsTotal > _gameOverCrowns.Length )
            {
                _gameOverCrowns = new GUIElement[bossdef.crownsTotal];
                for ( int i=0; i<_gameOverCrowns.Length; i++ )
                {
                    _gameOverCrowns[i] = _gameOverCrown.Clone(false);
                }
            }
            for ( int i=0; i<_gameOverCrowns.Length; i++ )
            {
                // Crowns are centered 0.05 apart: three crowns sit at -0.05, 0 and 0.05.
                _gameOverCrowns[i].relativePos.x = 0.05f * (i - (_gameOverCrowns.Length - 1) / 2.0f);
                _gameOverCrowns[i].texture = Game.inst.currentBoss.HasPickedCrown(i) ? _starTextureOn : _starTextureOff;
                _gameOverCrowns[i].MoveInFromTop( 0.1f*i, iTween.EaseType.easeOutBounce );
            }

            _gameOverScore.Format( string.Empty );
            _gameOverScoreCoin.Format( string.Empty );
            _gameOverHiScore.MoveInFromTop();
            _gameOverScore.MoveInFromLeft();
            _gameOverScoreCoin.MoveInFromLeft();
            _gameOverExit.MoveInFromRight( 2.0f );
            // Continuing is offered when purchases are possible or the player already has enough
            // keys; otherwise only retry is shown.
            if ( Game.inst.platform.payment.IsAvailable() || Game.inst.playerData.keys >= _totals.continueCost )
            {
                _gameOverRetry.MoveOutRight();
                _gameOverContinue.MoveInFromLeft( 1.5f );
                _gameOverContinueCoin.MoveInFromLeft( 1.5f );

                Purchasable cheapestPack = Game.inst.platform.payment.keyPackCheapest;
                // With enough keys, or with no key pack to sell, the button shows the key cost and
                // balance; otherwise it advertises the cheapest key pack and its price.
                if ( _totals.continueCost <= Game.inst.playerData.keys
                    || Game.inst.platform.payment.keyPacks.Count == 0
                    || cheapestPack == null )
                {
                    _gameOverContinue.Format("GAME_OVER.Dry_Me");
                    _gameOverContinueCoin.Format("GAME_OVER.{0}__({1} left)", _totals.continueCost, Game.inst.playerData.keys);
                }
                else
                {
                    _gameOverContinue.Format(cheapestPack.name);
                    _gameOverContinueCoin.Format(cheapestPack.pricetag);
                }
            }
            else
            {
                _gameOverContinue.MoveOutRight();
                _gameOverContinueCoin.MoveOutRight();
                _gameOverRetry.MoveInFromLeft( 1.5f );
            }
            InitSocialButtons( Game.inst.platform.shares, _gameOverShareProto );
            ShowAppStoreButtonsAlt();
            // The free continue by ad is offered only when the next continue would cost exactly
            // one key.
            if ( _totals.continueCost == 1 && Game.inst.CanShowAd( AdZone.FreeContinue ) )
            {
                _gameOverContinueFree.MoveInFromRight( 2.5f );
            }
            else
            {
                _gameOverContinueFree.MoveOutRight();
            }
            _guiCredits = -1; // init these two on new gameover
            _guiScore = -1;     
            // A short pause before the score and coin counters start.
            _countTimer = 0.5f;
            break;
        case GameState.INTRO:
            Game.inst.RefreshLeaderBoards();
            _bossUberScore.MoveInFromTop();
            for ( int i=0;i < _bossUberScoreBack.Length;i++ )
            {
                _bossUberScoreBack[i].MoveInFromTop();
            }
            ShowPlayerInfo();
            // The content width fits every card: the spacing times the number of bosses minus one,
            // plus one screen width.
            _bossScrollRect.SetViewSize( _bossItemSpacing*(Game.inst.bosses.Length-1) + Screen.width, Screen.height );
            UpdateBossViews();
            ShowNewBossArrow();
            // When a boss is newly unlocked, the scroller jumps to its card.
            if ( _bossUnlockedIndex != -1 )
            {
                bossViewIndex = _bossUnlockedIndex;
            }
            _introSettings.MoveInFromTop();
            RebuildCharacter();
            break;
        case GameState.SETTINGS:
            UpdateSettingsGUI();
            _settingHead.MoveInFromTop();
            foreach (UserSetting setting in Game.inst.platform.settings)
            {
                setting.gui.MoveInFromLeft();
            }
            _settingExit.MoveInFromLeft();
            _settingExit.Format( "V{0}", "1.137" );
            break;
        case GameState.SHOP:
            Game.inst.platform.payment.RefreshIAPs();
            // Passing 100 credits sets hasOpenedShop on entering the shop.
            if ( Game.inst.playerData.credits > 100 ) // don't show the persuasion message after enough credits have been earned
            {
                Game.inst.playerData.hasOpenedShop = true;
            }
            // The preview camera is emptied and activated; SetCharacterShop then loads the current
            // character into it.
            _texCam.ClearPrefabs();
            _texCam.gameObject.SetActive(true);
            Game.inst.analytics.NewEvent("shop_enter",0);
            for ( int i=0;i < _shopBackgnd.Length;i++ )
            {
                _shopBackgnd[i].MoveInFromBottom();
            }
            _shopPlay.MoveInFromBottom();
            _shopExit.MoveInFromBottom();
            _shopCoinsAdd.MoveInFromBottom();
            if ( Game.inst.platform.payment.IsAvailable() )
            {
                _shopCoinsAdd.texture = _textureCoinsAdd;
                _shopAllIAP.MoveInFromBottom();
                _shopKeys.MoveInFromBottom();
            }
            else
            {
                _shopCoinsAdd.texture = _textureCoin;
                _shopAllIAP.MoveOutTop();
                _shopKeys.MoveOutTop();
            }
            _shopWater.MoveInFromBottom();
            _shopBalloons.MoveInFromBottom();
            _shopHealth.MoveInFromBottom();
            _shopDamage.MoveInFromBottom();
            _shopScrollRect.MoveInFromBottom();
            foreach (var itm in _shopMods)
            {
                itm.MoveInFromBottom();
            }
            foreach (var itm in _shopModNews)
            {
                itm.MoveInFromBottom();
            }
            foreach (var itm in _shopModOverlays)
            {
                itm.MoveInFromBottom();
            }
            foreach (var itm in _shopKits)
            {
                itm.MoveInFromBottom();
            }
            foreach (var itm in _shopKitNews)
            {
                itm.MoveInFromBottom();
            }
            foreach (var itm in _shopKitOverlays)
            {
                itm.MoveInFromBottom();
            }
            _shopNextChar.MoveInFromBottom();
            _shopCharacterName.MoveInFromBottom();
            _shopPrevChar.MoveInFromBottom();
            _shopRenderItem.MoveInFromBottom();

            // The shop opens on the player's current character.
            SetCharacterShop(Array.IndexOf(Game.inst.characters, Game.inst.GetCharacter(Game.inst.playerData.character.id)));

            // Starting one below the real balances makes Count step once and format the labels on
            // the first draw.
            _guiCredits = Game.inst.playerData.credits-1;   
            _guiKeys = Game.inst.playerData.keys-1;            
            _shopScrollRect.Reset();

            break;
        case GameState.PROFILE:
            _texCam.ClearPrefabs();
            _texCam.gameObject.SetActive(true);
            for ( int i=0;i < _profileBackgnd.Length;i++ )
            {
                _profileBackgnd[i].MoveInFromBottom();
            }
            _profileExit.MoveInFromBottom();
            _profileWater.MoveInFromBottom();
            _profileBalloons.MoveInFromBottom();
            _profileHealth.MoveInFromBottom();
            _profileDamage.MoveInFromBottom();
            _profileName.MoveInFromBottom();
            _profileStats.MoveInFromBottom();
            _profileRenderItem.MoveInFromBottom();
            _profileScrollRect.MoveInFromBottom();
            // Loads the profile selected elsewhere; the asynchronous result fills the screen
            // later.
            SetCharacterProfile(Game.inst.viewedProfile);
            break;
        case GameState.ACCOUNT:
            // The edit fields start from the backend profile, with an empty new-password field.
            _accountNameText = Game.inst.platform.backend.PlayerProfile.name;
            _accountUidText = Game.inst.platform.backend.PlayerProfile.uid;
            _accountPwdNewText = string.Empty;
            ICollection<SocialConnectType> methods = Game.inst.platform.backend.AuthenticationMethods;
            _accountSocial = new GUIElement[methods.Count];
            int socialIndex=0;
            foreach ( SocialConnectType method in methods )
            {
                _accountSocial[socialIndex] = _accountSocialProto.Clone(false);
                _accountSocial[socialIndex].texture = _texSocial[(int)method];
                // Sign-in buttons are centered 0.11 apart, in the same order as the backend's
                // methods, so index i maps back to method i when clicked.
                _accountSocial[socialIndex].relativePos.x = (socialIndex - (methods.Count-1)/2.0f) * 0.11f;
                _accountSocial[socialIndex].MoveInFromBottom();
                socialIndex ++;
            }
            // Selecting the profile's current method sets up the selector, the credential labels
            // and the sync/connect text.
            SetSelectedAuthMethod(Game.inst.platform.backend.PlayerProfile.authMethod);
            _accountError.Format(string.Empty);
            _accountError.MoveOutLeft();
            for ( int k=0;k < _accountBackgnd.Length;k++ )
            {
                _accountBackgnd[k].MoveInFromBottom();
            }
            for (int k = 0; k < _accountSocial.Length; k++)
            {
                _accountSocial[k].MoveInFromBottom();
            }
            _accountExit.MoveInFromBottom();
            _accountSave.MoveInFromBottom();
            _accountName.MoveInFromBottom();
            break;
        case GameState.MESSAGE:
            _msgboxBackgnd.MoveInFromTop();
            _msgboxYes.MoveInFromTop();
            _msgboxNo.MoveInFromTop();
            if (_msgboxContent != null)
            {
                foreach ( GUIElement gui in _msgboxContent)
                {
                    gui.MoveInFromTop();
                }
            }
            break;
        case GameState.APPSTORE_PROMO:            
            for ( int i=0;i < _appstorePromo.Length;i++ )
            {
                _appstorePromo[i].MoveInFromTop(0, iTween.EaseType.easeOutBounce);
            }            
            _appstorePromoNext.MoveInFromRight(0.1f, iTween.EaseType.easeOutBounce );
            ShowAppStoreButtons(0.08f,0.25f,0.3f);
            break;
        }
    }   

    /// <summary>
    /// Draws one UI state and handles its buttons. It runs for both the incoming and the outgoing
    /// state during a fade; many actions check Game.inst.state or the isPlaying flag for that
    /// reason.
    /// </summary>
    void DrawGUIForState(GameState state)
    {
        // Hints are recorded only for the current state, not for a state that is fading out.
        GUIHint.recordTarget = state == Game.inst.state;
        switch (state)
        {
        case GameState.LAUNCH:
            _launchLogo.Draw();
            if ( _launchCancel.DrawButton() )
            {
                Game.inst.CancelLoad();
            }
            break;
        case GameState.COMIC:
            if ( _comicIdx < _comic.Length )
            {
                _comicFill.Draw();
                // Taps advance the comic only after the state-change delay. Past the last panel,
                // the comic is marked as seen and the game returns to the intro.
                if ( _stateChangeUIDelay <= 0 && Application.isPlaying && _comic[_comicIdx].DrawButton() )
                {
                    NextComic( _comicIdx + 1 );
                }
                else
                {
                    _comic[_comicIdx].Draw();
                }
            }
            else
            {
                Game.inst.playerData.hasSeenComic = true;
                Game.inst.ShowIntro();
            }
            break;
        case GameState.RUNNING:
            if ( Application.isPlaying )
            {
                // Counts the score and coin labels toward the run totals, pulsing the coin icon on
                // each coin step.
                CountGUIScore( _hudCoin );
                // Bars use 0.05 + 0.625 × fraction. Each frame the crop moves by the difference
                // times deltaTime, so it eases toward its target instead of jumping.
                float crop = 0.05f + 0.625f * _session.hp / Game.inst.playerData.character.maxHealth;
                _hudHitpointsBar.relativeCrop.height += (crop - _hudHitpointsBar.relativeCrop.height) * Time.deltaTime;
                _hudHitpointsBar.relativeCrop.y = 1 - _hudHitpointsBar.relativeCrop.height;
                crop = 0.05f + 0.625f * _session.water / Game.inst.playerData.character.maxWater;
                _hudWaterBar.relativeCrop.height += (crop - _hudWaterBar.relativeCrop.height) * Time.deltaTime;
                _hudWaterBar.relativeCrop.y = 1 - _hudWaterBar.relativeCrop.height;
                if ( _boss )
                {
                    // The boss bar shrinks from full as hits accumulate against the boss's hit
                    // points, with its left edge fixed at 0.325.
                    crop = 0.05f + 0.625f * (1 - _boss.hits / _boss._hp);
                    _hudBossHpBar.relativeCrop.width += (crop - _hudBossHpBar.relativeCrop.width) * Time.deltaTime;
                    _hudBossHpBar.relativeCrop.x = 0.325f;
                }
            }
            _hudBalloons.Draw();
            _hudScore.Draw();
            _hudCredits.Draw();
            _hudStreak.Draw();
            _hudHitpointsBar.Draw();
            _hudHitpointsFrame.Draw();
            _hudWaterBar.Draw();
            _hudWaterFrame.Draw();
            _hudBossHpBar.Draw();
            _hudBossHpFrame.Draw();
            _hudBossHpIcon.Draw();
            _hudCoin.Draw();
            // While waiting for a supply drone, the no-balloons warning blinks at two on/off
            // cycles per second and the countdown is shown. In the editor both are always drawn.
            if ( (_session.supplyTimer > 0 && balloons == 0) || !Application.isPlaying )
            {
                if ( (int)(4 * Time.time) % 2 == 0 )
                {
                    _hudNoBalloons.Draw();
                }
                _hudIncoming.Draw();
            }
            _hudPopText.Draw();
            if ( _hudPopIcons != null )
            {
                foreach ( GUIElement icon in _hudPopIcons )
                {
                    icon.Draw();
                }
            }
            if ( _hudPauseButton.DrawButton() )
            {
                Game.inst.PauseGame();
            }
            if ( Application.isPlaying )
            {
                ControlScheme controlScheme = Game.inst.playerData.controlScheme;
                bool allDone = true;
                // Hints are handled in order. The first one whose tutorial step is not done pulses
                // with an opacity between 0.3 and 0.9, and the loop stops there, so later hints
                // stay undrawn until the earlier steps are done.
                for ( int i=0; i<4; i++ )
                {
                    int hint = (int)controlScheme * 4 + i;
                    if ( !Game.inst.playerData.HasDoneTutorial( controlScheme, (ControlInput)i ) )
                    {
                        if ( !_hudControlHints[hint].isAnimating )
                        {
                            _hudControlHints[hint].Pulse();
                        }
                        _softButtonRects[i] = _hudControlHints[hint].Draw( 0.3f + 0.3f * (1 + Mathf.Sin( 10 * Time.time )) );
                        allDone = false;
                        break;
                    }
                    // Finished hints lose their text but are still drawn, so their rects stay
                    // available to GetSoftButtonRect.
                    _hudControlHints[hint].Format( string.Empty );
                    _softButtonRects[i] = _hudControlHints[hint].Draw();
                }
                // The first frame all four steps are done, the whole tutorial is marked complete
                // and the completion texts are queued as pops.
                if ( allDone && !Game.inst.playerData.HasDoneTutorial( controlScheme, ControlInput.ALL ) )
                {
                    Game.inst.playerData.SetHasDoneTutorial( controlScheme, ControlInput.ALL );
                    for ( int i=0; i<Game.inst.tutCompleteText.Length; i++ )
                    {
                        QueuePop( Vector3.zero, Localization.Format( Game.inst.tutCompleteText[i] ), 0, 0.75f );
                    }
                }
            }
            else
            {
                int schemeIndex = (int)Game.inst.playerData.controlScheme;
                for ( int i=0; i<4; i++ )
                {
                    _hudControlHints[schemeIndex*4+i].Draw();
                }
            }
            for ( int i=0; i<_hudKits.Length; i++ )
            {
                if ( !Application.isPlaying )
                {
                    _hudKits[i].Draw();
                }
                else
                {
                    KitCat category = (KitCat)i;
                    string kitId = Game.inst.playerData.character.GetKitId( category );
                    // A kit slot is drawn at full opacity when ready and faded while cooling down.
                    // The overlay button works only when CanActivateKit allows it.
                    float opacity = GetCoolDownOpacity( kitId );
                    _hudKits[i].Draw( opacity );
                    if ( _hudKitOverlays[i] != null )
                    {
                        bool canActivate = CanActivateKit( kitId );
                        if ( _hudKitOverlays[i].DrawButton( canActivate, false ) )
                        {
                            ActivateKit( category );
                        }
                        // One shared hint suggests the defence kit below half health and the drone
                        // kit below three balloons. HandleKitHint makes sure one category's hint
                        // is not hidden by the other's test.
                        if ( category == KitCat.DEFENCE )
                        {
                            HandleKitHint( opacity == 1 && canActivate && _session.hp < Game.inst.playerData.character.maxHealth * 0.5f, "RUNNING.Dry_now", _hudKitOverlays[i] );
                        }
                        if ( category == KitCat.DRONE )
                        {
                            HandleKitHint( opacity == 1 && canActivate && balloons < 3, "RUNNING.Instant_refill", _hudKitOverlays[i] );
                        }
                    }
                }
            }
            _hudKitHint.Draw();
            for ( int i=0; i<_hudTiltMessage.Length; i++ )
            {
                _hudTiltMessage[i].Draw();
            }
            break;
        case GameState.PROMO:
            _promoScrollRect.BeginScrollView();
            if ( !Application.isPlaying )
            {
                for ( int i=0; i<_promoButtonProtos.Length; i++ )
                {
                    _promoButtonProtos[i].Draw();
                }
            }
            else
            {
                // Every second element is a button, and pair i maps to promotion i / 2.
                for ( int i=0; i<_promoButtons.Length; i+=2 )
                {
                    _promoButtons[i].Draw();
                    if ( _promoButtons[i+1].DrawButton() )
                    {
                        PromoDef promo = _activePromotions[i/2];
                        HandlePromotion( promo );
                    }
                }
            }
            if ( _promoQuit.DrawButton() )
            {
                Game.inst.ShowIntro();
            }
            _promoScrollRect.EndScrollView();
            break;
        case GameState.TASKLIST:
            foreach ( GUIElement frame in _taskFrame )
            {
                frame.Draw();
            }
            _taskScrollRect.BeginScrollView();
            if ( !Application.isPlaying )
            {
                for ( int i=0; i<_taskButtonProtos.Length; i++ )
                {
                    _taskButtonProtos[i].Draw();
                }
            }
            else
            {
                for ( int i=0; i<_taskButtons.Length; i++ )
                {
                    // Column 3 of each row is the claim button, enabled once progress reaches the
                    // limit. The row number gives the TaskType, as in ShowGUI.
                    if ( i % _taskButtonProtos.Length == 3 )
                    {
                        TaskType type = (TaskType)(i / _taskButtonProtos.Length);
                        TaskDef task = Game.inst._tasks[(int)type];
                        int progress = Game.inst.playerData.GetCurrentTaskProgress( type );
                        if ( _taskButtons[i].DrawButton( progress >= Game.inst.playerData.GetCurrentTaskLimit( type ), true ) )
                        {
                            _audioSourceOther.PlayOneShot( _sndfxBuy );
                            int reward = Game.inst.playerData.GetCurrentTaskReward( type );
                            // A claim pays the reward in the task's currency and moves the task to
                            // its next level. ShowGUI then rebuilds the rows, so the loop goes on
                            // over the new array.
                            Game.inst.playerData.EarnCredits( task.currency, reward, EarnCreditsMethod.Task );
                            Game.inst.playerData.BumpTaskLevel( type );
                            ShowGUI( GameState.TASKLIST );
                        }
                    }
                    else
                    {
                        _taskButtons[i].Draw();
                    }
                }
            }
            _taskScrollRect.EndScrollView();
            if ( _taskQuit.DrawButton() )
            {
                Game.inst.ShowIntro();
            }
            break;
        case GameState.CUTSCENE:
            for ( int i=0; i<_prizeDeco.Length; i++ )
            {
                // Only elements with text are drawn, which hides zero rewards.
                if ( _prizeDeco[i].hasText() )
                {
                    _prizeDeco[i].Draw();
                }
            }
            // DrawButton is evaluated first, so the button still reacts visually during the delay,
            // but the intro is shown only after the delay.
            if ( _prizeNext.DrawButton() && _stateChangeUIDelay <= 0 )
            {
                Game.inst.ShowIntro();
            }
            break;
        case GameState.BOSSHIGHSCORE:
            for ( int i=0; i<_bossScoreDeco.Length; i++ )
            {
                _bossScoreDeco[i].Draw();
            }
            // Sharing hides element [4] of the decorations.
            if ( DrawSocialButtons( _bossScoreShareProto, _totals, null ) )
            {
                _bossScoreDeco[4].MoveOutBottom();
            }
            DrawAppStoreButtons();
            if ( _bossScoreNext.DrawButton() && _stateChangeUIDelay <= 0 )
            {
                Game.inst.sendRelaunch();
            }
            int totalScore = Game.inst.playerData.totalScore;
            if ( totalScore != _guiScore )
            {
                // The counter catches up by 40 percent of the remaining gap per second, at least 1
                // per call. For example, a gap of 3000 at 60 frames per second gives steps of
                // about 20.
                int step = (int)((totalScore - _guiScore) * Time.deltaTime * 0.4f);
                if ( step < 1 )
                {
                    step = 1;
                }
                _guiScore += step;
                _bossScoreDeco[3].Format( _guiScore );
            }
            break;
        case GameState.CROWNSCOLLECTED:
            for ( int i=0; i<_bossCrownsDeco.Length; i++ )
            {
                _bossCrownsDeco[i].Draw();
            }
            DrawAppStoreButtons();
            if ( _bossCrownsNext.DrawButton() && _stateChangeUIDelay <= 0 )
            {
                Game.inst.ShowIntro();
            }
            break;
        case GameState.BOSSDEFEATED:
            for ( int i=0; i<_bossDefeatedDeco.Length; i++ )
            {
                _bossDefeatedDeco[i].Draw();
            }
            DrawAppStoreButtons();
            if ( _bossDefeatedNext.DrawButton() && _stateChangeUIDelay <= 0 )
            {
                // Endless bosses continue the run after the victory screen; other bosses relaunch.
                if ( Game.inst.GetBossDef( Game.inst.currentBoss.id ).endless )
                {
                    Game.inst.sendContinueAfterBoss();
                }
                else
                {
                    Game.inst.sendRelaunch();
                }
            }
            // The gain text keeps pulsing for as long as the screen shows.
            if ( !_bossDefeatedDeco[5].isAnimating )
            {
                _bossDefeatedDeco[5].Pulse();
            }
            break;
        case GameState.PAUSE:
            _pauseHeader.Draw();
            if ( _pausePlay.DrawButton() )
            {
                Game.inst.ResumeGame();
            }
            if ( _pauseExit.DrawButton() )
            {
                Game.inst.sendRelaunch();
            }
            DrawSocialButtons( _pauseShareProto, _totals, null );
            DrawAppStoreButtons();
            break;
        case GameState.GAME_OVER:
            _gameOverHiScore.Draw();
            _gameOverScore.Draw();
            if ( Application.isPlaying )
            {
                // Plays the coin sound at normal pitch on every coin counting step.
                if ( CountGUIScore( _gameOverScoreCoin ) )
                {
                    _audioSourceCoins.pitch = 1;
                    _audioSourceCoins.PlayOneShot( _creditSound );
                }
                foreach ( GUIElement crown in _gameOverCrowns )
                {
                    crown.Draw();
                }
            }
            else
            {
                _gameOverCrown.Draw();
            }
            _gameOverScoreCoin.Draw();
            if ( _gameOverExit.DrawButton() && Application.isPlaying )
            {
                Game.inst.analytics.NewEvent( "game_over:restart", _totals.continueCost );
                // A new high score first offers anonymous players a sign-in, then reports the high
                // score. Ordinary exits relaunch.
                if ( _totals.score >= Game.inst.currentBoss.localHighScore.score )
                {
                    List<SocialConnectType> connectMethods = new List<SocialConnectType>( Game.inst.platform.backend.AuthenticationMethods );
                    // The device method is removed from the list of methods offered.
                    connectMethods.Remove( SocialConnectType.GSDEVICE );
                    if ( Game.inst.platform.backend.authenticationStatus == AuthenticationStatus.Anonymous && connectMethods.Count > 0 )
                    {
                        InitSocialButtons( connectMethods, _msgboxOptionProto, false );
                        Game.inst.PushState();
                        // With a single method, a Yes button stands for it; with several, the
                        // methods are shown as clickable content rows.
                        Game.inst.ShowMessage( "NAG.Play_with_friends?", connectMethods.Count == 1 ? "NAG.Yes" : string.Empty, "NAG.No", _socialButtons, connectMethods.Count > 1, delegate(int idx)
                        {
                            // Yes is mapped to method 0, the only one offered in that case.
                            if ( idx == MSGBOX_Yes )
                            {
                                idx = 0;
                            }
                            if ( idx >= 0 && idx < connectMethods.Count )
                            {
                                // The high score is reported whether the connection succeeds or
                                // fails, after the success or error handling.
                                Game.inst.platform.backend.UpdateAccount( string.Empty, string.Empty, connectMethods[idx], delegate(string error)
                                {
                                    if ( error == null )
                                    {
                                        Game.inst.ExitState();
                                    }
                                    else
                                    {
                                        Game.inst.ShowMessage( "ACCOUNT.Connect", error, string.Empty, "Ok", delegate(int button) { Game.inst.ExitState(); } );
                                    }
                                    Game.inst.sendBossHighscoreBeaten( Game.inst.GetBossDef( Game.inst.currentBoss.id ), (int)_totals.score );
                                } );
                            }
                            else
                            {
                                Game.inst.sendBossHighscoreBeaten( Game.inst.GetBossDef( Game.inst.currentBoss.id ), (int)_totals.score );
                            }
                        } );
                    }
                    else
                    {
                        Game.inst.sendBossHighscoreBeaten( Game.inst.GetBossDef( Game.inst.currentBoss.id ), (int)_totals.score );
                    }
                }
                else
                {
                    Game.inst.sendRelaunch();
                }
            }
            if ( _gameOverRetry.DrawButton() )
            {
                Game.inst.analytics.NewEvent( "game_over:retry", 0 );
                Game.inst.sendStartGame( StartMode.Restart, Vector3.zero );
            }
            if ( _gameOverContinue.DrawButton() && Application.isPlaying )
            {
                // Without enough keys, the cheapest key pack is put up for sale. The continue
                // itself waits for the player to press again after buying.
                if ( Game.inst.playerData.keys < _totals.continueCost )
                {
                    IAPDef keyPack = Game.inst.platform.payment.keyPackCheapest;
                    if ( keyPack != null )
                    {
                        Game.inst.analytics.NewEvent( "game_over:continue:buykeys", _totals.continueCost );
                        Game.inst.platform.payment.BuyItem( keyPack );
                    }
                }
                else
                {
                    Game.inst.analytics.NewEvent( "game_over:continue:", _totals.continueCost );
                    // Spends the keys and doubles the next continue's cost: 1, 2, 4 and so on. A
                    // free continue (cost 0) is followed by a cost of 2.
                    Game.inst.playerData.SpendCredits( CreditsType.Dryers, _totals.continueCost, "continue" );
                    if ( _totals.continueCost == 0 )
                    {
                        _totals.continueCost = 2;
                    }
                    else
                    {
                        _totals.continueCost *= 2;
                    }
                    // The run resumes at the nearest spawn point behind the player.
                    Game.inst.sendStartGame( StartMode.Continue, FindClosestSpawnPoint() );
                }
            }
            // Available only while the next continue costs at most one key. A watched ad makes
            // that continue free by setting the cost to 0.
            if ( _totals.continueCost <= 1 && _gameOverContinueFree.DrawButton() && Application.isPlaying )
            {
                Game.inst.ShowAd( AdZone.FreeContinue, delegate(bool ad_shown)
                {
                    if ( ad_shown )
                    {
                        _gameOverContinueFree.MoveOutRight();
                        _gameOverContinue.Format( "GAME_OVER.Continue" );
                        _gameOverContinueCoin.Format( "GAME_OVER.Free" );
                        _totals.continueCost = 0;
                    }
                } );
            }
            _gameOverContinueCoin.Draw();
            DrawSocialButtons( _gameOverShareProto, _totals, null );
            DrawAppStoreButtons();
            break;
        case GameState.INTRO:
            DateTime now = DateTime.Now;
            // A clock earlier than the last recorded time is logged. The recorded time is then
            // updated either way.
            if ( now < Game.inst.today )
            {
                Game.inst.analytics.NewEvent( "cheat:time_changed", 0 );
            }
            Game.inst.today = now;
            if ( Game.inst.isLoadingComplete || !Application.isPlaying )
            {
                _bossUberScore.Format( "INTRO.You_{0}", Game.inst.playerData.totalScore );
                List<HighScore> uberScores = Game.inst.leaderBoards.uberScores;
                if ( uberScores != null && uberScores.Count > 0 )
                {
                    // The leader's name and score share 20 characters. For example, a 6-digit
                    // score leaves 14, so the name keeps 12 characters followed by "... ". If 5 or
                    // fewer characters remain, the name is dropped.
                    string leaderName = uberScores[0].name + " ";
                    string leaderScore = uberScores[0].score.ToString();
                    if ( leaderScore.Length + leaderName.Length > 20 )
                    {
                        int maxNameLength = 20 - leaderScore.Length;
                        if ( maxNameLength > 5 )
                        {
                            leaderName = leaderName.Substring( 0, maxNameLength - 2 ) + "... ";
                        }
                        else
                        {
                            leaderName = string.Empty;
                        }
                    }
                    _bossUberScoreBack[1].Format( "{0}{1}", leaderName, leaderScore );
                }
                else
                {
                    _bossUberScoreBack[1].Format( "INTRO.UberScore" );
                }
                for ( int i=0; i<_bossUberScoreBack.Length; i++ )
                {
                    _bossUberScoreBack[i].Draw();
                }
                _bossUberScore.Draw();
                // The leaderboard button is shown only on mobile platforms, and in the editor.
                if ( !Application.isPlaying || Application.isMobilePlatform )
                {
                    if ( _bossUberScoreGoto.DrawButton( true, false ) )
                    {
                        Game.inst.ShowHighscores();
                    }
                }
                // The cards are refreshed every frame so countdown timers and counts stay current.
                UpdateBossViews();
                if ( bossViewIndex != _bossUnlockedArrowIndex )
                {
                    ShowNewBossArrow();
                }
            }
            _bossScrollRect.BeginScrollView();
            if ( !Application.isPlaying )
            {
                foreach ( GUIElement gui in _bossListItemProto )
                {
                    gui.BeginScrollView();
                    gui.EndScrollView();
                }
                foreach ( GUIElement gui in _bossScoreItemProto )
                {
                    gui.BeginScrollView();
                    gui.EndScrollView();
                }
            }
            else
            {
                // Only the centered card and its two neighbours are drawn; earlier cards are
                // skipped and the loop stops after view + 1.
                UpdateBossScores();
                int bossIndex = 0;
                int viewIndex = bossViewIndex;
                foreach ( BossDef bossDef in Game.inst.bosses )
                {
                    if ( bossIndex < viewIndex - 1 )
                    {
                        bossIndex ++;
                    }
                    else
                    {
                        if ( bossIndex > viewIndex + 1 )
                        {
                            break;
                        }
                        BossData bossData = Game.inst.playerData.GetBoss( bossDef.id );
                        _bossListItems[bossIndex][2].texture = bossData.unlocked ? bossDef.icon : bossDef.iconLocked;
                        // Draws the time-loot pairs for as many loot kinds as the card has slots
                        // for.
                        for ( int i=0; i<Game.inst.timelootCount && 2*i + 7 < _bossListItems[bossIndex].Length; i++ )
                        {
                            _bossListItems[bossIndex][6 + 2*i].Draw();
                            _bossListItems[bossIndex][7 + 2*i].Draw();
                        }
                        _bossListItems[bossIndex][10].Draw();
                        _bossListItems[bossIndex][0].Draw();
                        // Each card's score rows are drawn inside the card's own scroller.
                        _bossListItems[bossIndex][1].BeginScrollView();
                        for ( int i=0; i<_bossScoreItems[bossIndex].Length; i++ )
                        {
                            for ( int j=0; j<_bossScoreItemProto.Length; j++ )
                            {
                                _bossScoreItems[bossIndex][i][j].Draw();
                            }
                        }
                        _bossListItems[bossIndex][1].EndScrollView();
                        _bossListItems[bossIndex][2].Draw();
                        // Only the centered card's play button acts. It makes that boss current,
                        // counts a play, and opens the shop.
                        if ( _bossListItems[bossIndex][3].DrawButton( bossData.unlocked, true ) && bossIndex == viewIndex )
                        {
                            Game.inst.currentBoss = bossData;
                            Game.inst.playerData.playCounter ++;
                            Game.inst.ShowShop();
                        }
                        _bossListItems[bossIndex][4].Draw();
                        _bossListItems[bossIndex][5].Draw();
                        _bossListItems[bossIndex][11].Draw();
                        _bossListItems[bossIndex][12].Draw();
                        bossIndex ++;
                    }
                }
            }
            _bossScrollRect.EndScrollView();
            if ( _introSettings.DrawButton() )
            {
                Game.inst.ShowSettings();
            }
            if ( _introPromo.DrawButton() )
            {
                Game.inst.ShowPromotions();
            }
            if ( _introAccount.DrawButton() )
            {
                // Opening the player's own profile marks achievements as read.
                Game.inst.playerData.unreadAchievements = 0;
                Game.inst.ShowProfile( Game.inst.platform.backend.PlayerProfile.id );
            }
            if ( _introShop.DrawButton() )
            {
                // The shop opens directly on the combo pack list.
                _shopEnterIAP = true;
                Game.inst.ShowShop();
            }
            if ( _introMoreGames.DrawButton() )
            {
                Game.inst.ShowAd( AdZone.MoreGames, delegate(bool ad_shown) {} );
            }
            DrawAppStoreButtons();
            if ( _introTasks.DrawButton() )
            {
                Game.inst.ShowTaskList();
            }
            // The badges show only with something to report, and pulse while visible.
            if ( !Application.isPlaying || (Game.inst.playerData.unreadAchievements > 0 && Game.inst.platform.backend.AuthenticationMethods.Count > 0) )
            {
                _introNewAchievements.Draw();
                if ( !_introNewAchievements.isAnimating )
                {
                    _introNewAchievements.Pulse();
                }
            }
            if ( !Application.isPlaying || Game.inst.playerData.unclaimedTasks > 0 )
            {
                _introNewTasks.Draw();
                if ( !_introNewTasks.isAnimating )
                {
                    _introNewTasks.Pulse();
                }
            }
            _introCredits.Draw();
            _introDryers.Draw();
            // The arrows step the card view one position at a time. The bossViewIndex setter
            // clamps to the valid range.
            if ( _bossUnlockedLeft.DrawButton( true, false ) )
            {
                bossViewIndex --;
            }
            _bossUnlockedThis.Draw();
            if ( _bossUnlockedRight.DrawButton( true, false ) )
            {
                bossViewIndex ++;
            }
            // Time is split into half-second slots in a 2.5-second cycle; slots 1 to 4 each pulse
            // one hint, so they take turns instead of pulsing together.
            switch ( (int)(Time.time * 2) % 5 )
            {
                case 1:
                    if ( _bossUnlockedIndex >= 0 && _bossUnlockedIndex < bossViewIndex && !_bossUnlockedLeft.isAnimating )
                    {
                        _bossUnlockedLeft.Pulse();
                    }
                    break;
                case 2:
                    if ( _bossUnlockedIndex == bossViewIndex && !_bossUnlockedThis.isAnimating )
                    {
                        _bossUnlockedThis.Pulse();
                    }
                    break;
                case 3:
                    if ( _bossUnlockedIndex > bossViewIndex && !_bossUnlockedRight.isAnimating )
                    {
                        _bossUnlockedRight.Pulse();
                    }
                    break;
                case 4:
                    if ( !_bossUberScoreGoto.isAnimating )
                    {
                        _bossUberScoreGoto.Pulse();
                    }
                    break;
            }
            break;
        case GameState.SETTINGS:
            _settingHead.Draw();
            // Each setting button toggles its setting, and the labels are reformatted every frame
            // so they follow the new state.
            if ( Application.isPlaying )
            {
                for ( int i=0; i<Game.inst.platform.settings.Count; i++ )
                {
                    UserSetting setting = Game.inst.platform.settings[i];
                    if ( setting.gui.DrawButton() )
                    {
                        setting.ToggleSetting();
                    }
                }
                UpdateSettingsGUI();
            }
            else
            {
                _settingProto.Draw();
            }
            if ( _settingExit.DrawButton() )
            {
                Game.inst.ShowIntro();
            }
            break;
        case GameState.SHOP:
            // Counts the coin and key labels toward the real balances.
            CountShopPurse();
            for ( int i=0; i<_shopBackgnd.Length; i++ )
            {
                _shopBackgnd[i].Draw();
            }
            // The back button appears only when the view has been scrolled more than 5 pixels, and
            // returns it to the top.
            if ( _shopScrollRect._scroll.y > 5 && _shopBack.DrawButton() )
            {
                _shopScrollRect.ScrollTo( 0, 0 );
            }
            if ( _shopExit.DrawButton() )
            {
                Game.inst.ShowIntro();
            }
            // Play is offered only once a boss has been chosen from the intro.
            if ( Game.inst.currentBoss != null || !Application.isPlaying )
            {
                if ( _shopPlay.DrawButton() )
                {
                    Game.inst.sendStartGame( StartMode.Restart, Vector3.zero );
                }
            }
            _shopScrollRect.BeginScrollView();
            _shopRenderItem.Draw();
            _shopCharacterName.Draw();
            // The arrows cycle through the characters with wrap-around, and the open item list is
            // closed because it belonged to the previous character.
            if ( _shopNextChar.DrawButton() )
            {
                SetCharacterShop( _shopCharacterIndex + 1 );
                ClearShopList();
            }
            if ( _shopPrevChar.DrawButton() )
            {
                SetCharacterShop( _shopCharacterIndex - 1 );
                ClearShopList();
            }
            _shopBalloons.Draw();
            _shopWater.Draw();
            _shopHealth.Draw();
            _shopDamage.Draw();
            // Slots are drawn only for characters the player owns; _shopCharacter is null for
            // characters not yet bought.
            if ( _shopCharacter != null || !Application.isPlaying )
            {
                foreach ( GUIElement gui in _shopMods )
                {
                    gui.Draw();
                }
                if ( !Application.isPlaying )
                {
                    foreach ( GUIElement gui in _shopModNews )
                    {
                        gui.Draw();
                    }
                }
                if ( _shopModOverlays != null )
                {
                    for ( int i=0; i<_shopModOverlays.Length; i++ )
                    {
                        if ( _shopModOverlays[i].DrawButton() )
                        {
                            // Slot i is taken to be ModifierPlacement i. The list offers modifiers
                            // filtered for this character, and the chosen id is applied to the
                            // previewed character, not necessarily the active one.
                            ModifierPlacement plc = (ModifierPlacement)i;
                            ShopModifier( Game.inst.GetModifiersFiltered( plc, _shopCharacter.id ), _shopCharacter.GetModifierId( plc ), delegate(string id)
                            {
                                Game.inst.ActivateModifier( id, true, _shopCharacter, plc );
                            } );
                        }
                        if ( _shopModNews[i].hasText() )
                        {
                            _shopModNews[i].Draw();
                            if ( !_shopModNews[i].isAnimating )
                            {
                                _shopModNews[i].Pulse();
                            }
                        }
                    }
                }
                foreach ( GUIElement gui in _shopKits )
                {
                    gui.Draw();
                }
                if ( !Application.isPlaying )
                {
                    foreach ( GUIElement gui in _shopKitNews )
                    {
                        gui.Draw();
                    }
                }
                if ( _shopKitOverlays != null )
                {
                    for ( int i=0; i<_shopKitOverlays.Length; i++ )
                    {
                        if ( _shopKitOverlays[i].DrawButton() )
                        {
                            KitCat cat = (KitCat)i;
                            ShopKit( Game.inst.GetKits( cat ), _shopCharacter.GetKitId( cat ), delegate(string id)
                            {
                                _shopCharacter.SetKitId( cat, id );
                            } );
                            // The loop stops after a click, so the rest of the kit slots and
                            // badges are skipped for that pass.
                            break;
                        }
                        if ( _shopKitNews[i].hasText() )
                        {
                            _shopKitNews[i].Draw();
                            if ( !_shopKitNews[i].isAnimating )
                            {
                                _shopKitNews[i].Pulse();
                            }
                        }
                    }
                }
            }
            if ( !Application.isPlaying )
            {
                foreach ( GUIElement gui in _shopListItemProto )
                {
                    gui.Draw();
                }
                _shopScrollRect.SetViewSize( Screen.width, 2 * Screen.height );
            }
            else if ( _shopListItemDefs != null )
            {
                // The scroll height follows the lowest text column drawn, with a minimum of two
                // window heights.
                float viewHeight = 0;
                for ( int i=0; i<_shopListItemDefs.Length; i++ )
                {
                    Purchasable item = _shopListItemDefs[i];
                    _shopListItems[i][0].Draw();
                    _shopListItems[i][1].Draw();
                    // Rows with an empty id draw only their name and icon, with no buttons.
                    if ( _shopListItemDefs[i].id.Length != 0 )
                    {
                        _shopListItems[i][2].Draw();
                        _shopListItems[i][3].Draw();
                        if ( item.unlocked && _shopListItems[i][4].DrawButton() )
                        {
                            if ( Buy( item ) )
                            {
                                // When the list has auto-equip on, a new purchase is equipped
                                // right away, unless it is already the equipped item.
                                if ( _shopAutoEquip && !item.id.Equals( _shopListEquippedItem ) )
                                {
                                    Equip( item );
                                }
                            }
                            else
                            {
                                ButtonBlipFail();
                            }
                        }
                        // The rect returned by Draw is used to work out how far the list extends.
                        Rect rect = _shopListItems[i][5].Draw();
                        if ( rect.y + rect.height > viewHeight )
                        {
                            viewHeight = rect.y + rect.height;
                        }
                    }
                    if ( viewHeight < 2 * _shopScrollRect.window.height )
                    {
                        viewHeight = 2 * _shopScrollRect.window.height;
                    }
                    _shopScrollRect.SetViewSize( Screen.width, viewHeight );
                    // The equip toggle buys a first copy when none is owned, then equips it.
                    // Pressing it on the equipped item unequips it, and nothing happens when no
                    // copy exists and buying fails.
                    if ( item.unlocked && _shopListItems[i][6].texture != null && _shopListItems[i][6].DrawButton() )
                    {
                        int stock = Game.inst.playerData.GetGearStock( item.id );
                        if ( stock == 0 && !item.id.Equals( _shopListEquippedItem ) )
                        {
                            Buy( item );
                        }
                        stock = Game.inst.playerData.GetGearStock( item.id );
                        if ( stock > 0 || item.id.Equals( _shopListEquippedItem ) )
                        {
                            Equip( item );
                        }
                        else
                        {
                            ButtonBlipFail();
                        }
                    }
                }
            }
            if ( _shopCharacterSelect.DrawButton() )
            {
                // The select button buys a character the player does not own yet; otherwise it
                // makes the previewed character the active one.
                if ( _shopCharacter == null )
                {
                    CharacterDef chardef = Game.inst.characters[_shopCharacterIndex];
                    BuyCharacter( chardef );
                }
                else
                {
                    Game.inst.playerData.character = _shopCharacter;
                    SetCharacterShop( _shopCharacterIndex );
                }
            }
            _shopScrollRect.EndScrollView();
            // The combo list opens either on request or when the button is pressed. The flag is
            // cleared so it opens only once.
            if ( _shopEnterIAP || _shopAllIAP.DrawButton() )
            {
                _shopEnterIAP = false;
                ShopIAP( Game.inst.platform.payment.comboPacks.ToArray() );
            }
            if ( _shopCoinsAdd.DrawButton( true, false ) )
            {
                ShopIAP( Game.inst.platform.payment.coinPacks.ToArray() );
            }
            if ( _shopKeys.DrawButton( true, false ) )
            {
                ShopIAP( Game.inst.platform.payment.keyPacks.ToArray() );
            }
            break;
        case GameState.PROFILE:
            for ( int i=0; i<_profileBackgnd.Length; i++ )
            {
                _profileBackgnd[i].Draw();
            }
            _profileScrollRect.BeginScrollView();
            _profileWater.Draw();
            _profileBalloons.Draw();
            _profileHealth.Draw();
            _profileDamage.Draw();
            _profileRenderItem.Draw();
            if ( Application.isPlaying )
            {
                // The grid is drawn only once the profile has loaded and only for the current
                // state, not while the screen fades out.
                if ( _profileCurrent != null && Game.inst.state == GameState.PROFILE )
                {
                    float y = 0.15f;
                    // Per-type sums of achievement levels over all bosses, shown in the summary
                    // row.
                    int[] levels = new int[(int)AchievementType.COUNT];
                    for ( int i=0; i<Game.inst.bosses.Length; i++ )
                    {
                        BossDef bossDef = Game.inst.bosses[i];
                        // Each boss block starts with the boss icon, locked or unlocked according
                        // to the local player's data, followed by one line per achievement type.
                        _profileAchievementProto[0].texture = Game.inst.playerData.GetBoss( bossDef.id ).unlocked ? bossDef.icon : bossDef.iconLocked;
                        _profileAchievementProto[0].DrawOffset( 0, y );
                        float x = 0;
                        for ( int j=0; j<(int)AchievementType.COUNT; j++ )
                        {
                            AchievementDef def = Game.inst.leaderBoards._achievementSetup[j];
                            Achievement achievement = _profileCurrent.GetAchievement( (AchievementType)j, bossDef.id );
                            levels[j] += achievement.level;
                            // Up to three level markers light up for levels 1 to 3, each labelled
                            // with its boss-specific threshold.
                            _profileAchievementProto[1].texture = achievement.level == 0 ? def.texIconNone : def.texIcon;
                            _profileAchievementProto[2].texture = achievement.level > 0 ? _texAchieved : _texAchievedNot;
                            _profileAchievementProto[3].texture = achievement.level > 1 ? _texAchieved : _texAchievedNot;
                            _profileAchievementProto[4].texture = achievement.level > 2 ? _texAchieved : _texAchievedNot;
                            _profileAchievementProto[1].Format( "PROFILE.Achievement_" + achievement.type );
                            _profileAchievementProto[2].Format( "PROFILE.AchievementLvl_" + achievement.type, bossDef.achievementThresholds[j].thresholds[0] );
                            _profileAchievementProto[3].Format( "PROFILE.AchievementLvl_" + achievement.type, bossDef.achievementThresholds[j].thresholds[1] );
                            _profileAchievementProto[4].Format( "PROFILE.AchievementLvl_" + achievement.type, bossDef.achievementThresholds[j].thresholds[2] );
                            for ( int k=1; k<_profileAchievementProto.Length; k++ )
                            {
                                _profileAchievementProto[k].DrawOffset( x, y );
                            }
                            y += 0.13f;
                        }
                        y += 0.06f;
                    }
                    // The content height is derived from where the last line ended, plus one
                    // window height so the end can be scrolled into view.
                    float viewHeight = (y - 0.12f) * Screen.height + _profileScrollRect.window.height;
                    _profileScrollRect.SetViewSize( Screen.width, viewHeight );
                    y = 0.15f;
                    for ( int i=0; i<_profileAchievementHeader.Length; i++ )
                    {
                        _profileAchievementHeader[i].DrawOffset( 0, y );
                    }
                    // The summary row runs left to right from -0.15 in steps of 0.1.
                    float uberX = -0.15f;
                    for ( int i=0; i<(int)AchievementType.COUNT; i++ )
                    {
                        AchievementDef def = Game.inst.leaderBoards._achievementSetup[i];
                        _profileUberAchievementProto.texture = levels[i] == 0 ? def.texIconNone : def.texIcon;
                        _profileUberAchievementProto.Format( "PROFILE.UberAchievement_" + (AchievementType)i, levels[i] );
                        _profileUberAchievementProto.DrawOffset( uberX, y );
                        uberX += 0.1f;
                    }
                }
            }
            else
            {
                _profileUberAchievementProto.Draw();
                for ( int i=0; i<_profileAchievementProto.Length; i++ )
                {
                    _profileAchievementProto[i].Draw();
                }
                _profileScrollRect.SetViewSize( Screen.width, 2 * Screen.height );
                for ( int i=0; i<_profileAchievementHeader.Length; i++ )
                {
                    _profileAchievementHeader[i].Draw();
                }
            }
            _profileScrollRect.EndScrollView();
            _profileName.Draw();
            _profileStats.Draw();
            if ( _profileExit.DrawButton() )
            {
                Game.inst.ExitState();
            }
            if ( !Application.isPlaying || Game.inst.platform.shares.Count > 0 )
            {
                if ( _profileShare.DrawButton() )
                {
                    _profileShare.MoveOutBottom();
                    // Shares a screenshot. With one share target it goes straight there; with
                    // several, a message box lists the targets by index.
                    Game.inst.CaptureScreen( delegate(byte[] capture)
                    {
                        if ( Game.inst.platform.shares.Count == 1 )
                        {
                            Game.inst.platform.backend.GetSocialConnect( Game.inst.platform.shares[0] ).ShareProfile( _texShareIcon, capture, _profileCurrent, delegate(int r) {} );
                        }
                        else
                        {
                            InitSocialButtons( Game.inst.platform.shares, _msgboxOptionProto, false );
                            Game.inst.PushState();
                            Game.inst.ShowMessage( "PROFILE.ShareUsing", _socialButtons, "PROFILE.Close", delegate(int idx)
                            {
                                Game.inst.ExitState();
                                if ( idx >= 0 && idx < Game.inst.platform.shares.Count )
                                {
                                    Game.inst.platform.backend.GetSocialConnect( Game.inst.platform.shares[idx] ).ShareProfile( _texShareIcon, capture, _profileCurrent, delegate(int r) {} );
                                }
                            } );
                        }
                    } );
                }
            }
            if ( _profileFollow.DrawButton() )
            {
                // The follow button does four jobs: no profile reconnects and reloads, the
                // player's own profile opens the account screen, and another player's profile is
                // followed or unfollowed based on its friend flag, then the leaderboard is shown.
                if ( _profileCurrent == null )
                {
                    _profileFollow.MoveOutBottom();
                    Game.inst.RefreshConnection( delegate(LoadState loadstate, float progress)
                    {
                        _profileName.FormatNoLocale( GetProgressText( loadstate, progress ) );
                        if ( loadstate == LoadState.Done )
                        {
                            _profileFollow.MoveInFromBottom();
                            SetCharacterProfile( Game.inst.platform.backend.PlayerProfile.id );
                        }
                        // Returning true is passed back to RefreshConnection on every progress
                        // report.
                        return true;
                    } );
                }
                else if ( _profileCurrent.id == Game.inst.platform.backend.PlayerProfile.id )
                {
                    Game.inst.ShowAccount();
                }
                else
                {
                    Game.inst.platform.backend.LoadProfile( Game.inst.viewedProfile, delegate(PlayerProfile profile)
                    {
                        Game.inst.platform.backend.Follow( Game.inst.viewedProfile, profile.friend, delegate(PlayerProfile profile2)
                        {
                            Game.inst.ShowHighscores();
                        } );
                    } );
                }
            }
            break;
        case GameState.ACCOUNT:
            for ( int i=0; i<_accountBackgnd.Length; i++ )
            {
                _accountBackgnd[i].Draw();
            }
            if ( _accountExit.DrawButton() )
            {
                Game.inst.ExitState();
            }
            _accountSocialSelect.Draw();
            if ( Application.isPlaying )
            {
                for ( int i=0; i<_accountSocial.Length; i++ )
                {
                    if ( _accountSocial[i].DrawButton() )
                    {
                        // Button i maps to authentication method i, the order ShowGUI built them
                        // in. The name field is pre-filled only when the selected method is the
                        // profile's own.
                        SetSelectedAuthMethod( Game.inst.platform.backend.AuthenticationMethods[i] );
                        if ( _accountAuthMethod == _profileCurrent.authMethod )
                        {
                            _accountNameText = _profileCurrent.name;
                        }
                        else
                        {
                            _accountNameText = string.Empty;
                        }
                    }
                }
            }
            else
            {
                _accountSocialProto.Draw();
            }
            if ( _accountSave.DrawButton() )
            {
                // The save button hides while the request runs and returns with the error text on
                // failure. On success a non-empty name is written to the loaded profile.
                _accountSave.MoveOutLeft();
                _accountError.Format( "ACCOUNT.Please_Wait" );
                _accountError.MoveInFromRight();
                Game.inst.platform.backend.UpdateAccount( _accountUidText, _accountPwdNewText, _accountAuthMethod, delegate(string error)
                {
                    if ( error == null )
                    {
                        if ( _accountNameText != null && _accountNameText.Length > 0 )
                        {
                            _profileCurrent.name = _accountNameText;
                        }
                        _accountError.Format( string.Empty );
                        Game.inst.ExitState();
                    }
                    else
                    {
                        _accountSave.MoveInFromRight();
                        _accountError.Format( error );
                        _accountError.MoveInFromLeft();
                    }
                } );
            }
            // The edit fields are drawn every frame and store their returned text.
            _accountNameText = _accountName.DrawEditField( _accountNameText );
            _accountUidText = _accountUid.DrawEditField( _accountUidText );
            _accountPwdNewText = _accountPwdNew.DrawEditField( _accountPwdNewText );
            _accountError.Draw();
            break;
        case GameState.HIGHSCORE:
            for ( int i=0; i<_highscoreHeader.Length; i++ )
            {
                if ( _highscoreHeader[i].DrawButton() )
                {
                    // A tab click switches the table and scrolls back to the top.
                    SetHighscoreTab( i );
                }
            }
            for ( int i=0; i<_highscoreBackgnd.Length; i++ )
            {
                _highscoreBackgnd[i].Draw();
            }
            // The row pool is positioned before the scroll view is drawn.
            UpdateHighScores();
            _highscoreScroll.BeginScrollView();
            if ( Application.isPlaying )
            {
                for ( int i=0; i<_highscoreItems.Length; i++ )
                {
                    for ( int j=0; j<_highscoreItems[i].Length; j++ )
                    {
                        // All columns are plain except the last, which opens the row's player
                        // profile when the row holds a score.
                        if ( j < _highscoreItems[i].Length - 1 )
                        {
                            _highscoreItems[i][j].Draw();
                        }
                        else if ( _highscoreItems[i][j].DrawButton() && _highscoreItemSources[i] != null )
                        {
                            Game.inst.ShowProfile( _highscoreItemSources[i].playerid );
                        }
                    }
                }
            }
            else
            {
                for ( int i=0; i<_highscoreProto.Length; i++ )
                {
                    _highscoreProto[i].Draw();
                }
            }
            _highscoreScroll.EndScrollView();
            if ( _highscoreExit.DrawButton() )
            {
                Game.inst.ShowIntro();
            }
            break;
        case GameState.MESSAGE:
            _msgboxBackgnd.Draw();
            // Yes and no buttons appear only when they have a text id, so a message can have
            // either, both, or neither.
            if ( _msgboxNo.textid.Length > 0 && _msgboxNo.DrawButton() )
            {
                _msgboxHandler.Invoke( MSGBOX_No );
            }
            if ( _msgboxYes.textid.Length > 0 && _msgboxYes.DrawButton() )
            {
                _msgboxHandler.Invoke( MSGBOX_Yes );
            }
            if ( _msgboxContent != null )
            {
                int option = 0;
                foreach ( GUIElement gui in _msgboxContent )
                {
                    // Content rows are plain labels unless _msgboxContentActive is set; then each
                    // row reports its zero-based index.
                    if ( !_msgboxContentActive )
                    {
                        gui.Draw();
                    }
                    else if ( gui.DrawButton() )
                    {
                        _msgboxHandler.Invoke( option );
                    }
                    option ++;
                }
            }
            if ( !Application.isPlaying )
            {
                _msgboxOptionProto.Draw();
            }
            break;
        case GameState.APPSTORE_PROMO:
            for ( int i=0; i<_appstorePromo.Length; i++ )
            {
                _appstorePromo[i].Draw();
            }
            if ( _appstorePromoNext.DrawButton() )
            {
                Game.inst.ShowIntro();
            }
            DrawAppStoreButtons();
            break;
        }
    }

    /// <summary>
    /// Slides the previous panel out and panel i in. An index past the end slides nothing in, and
    /// the next COMIC draw ends the comic.
    /// </summary>
    private void NextComic( int i )
    {
        if ( i - 1 >= 0 )
        {
            _comic[i-1].MoveOutLeft();
        }
        if ( i < _comic.Length )
        {
            _comic[i].MoveInFromRight();
        }
        _comicIdx = i;
    }

    /// <summary>
    /// Highlights the chosen tab, switches the table and scrolls to the top.
    /// </summary>
    private void SetHighscoreTab( int selected )
    {
        for ( int i=0; i<_highscoreHeader.Length;i++ )
        {
            _highscoreHeader[i].texture = i == selected ? _texButtonActive : _texButtonInactive;
        }
        _highscoreTable = selected;
        _highscoreScroll.ScrollTo( 0, 0 );
    }

    /// <summary>
    /// Builds one button per entry of list, centered and spaced one button width plus 0.025 apart.
    /// The array is reused when its length already matches, but every element is re-cloned.
    /// </summary>
    void InitSocialButtons( List<SocialConnectType> list, GUIElement proto, bool animate=true )
    {
        if ( _socialButtons == null || (_socialButtons.Length != list.Count))
        {
            _socialButtons = new GUIElement[list.Count];
        }
        
        float xoffs = proto.relativePos.width+0.025f;
        
        for ( int i=0; i<_socialButtons.Length;i++ )
        {
            _socialButtons[i] = proto.Clone(false);
            // For example, three buttons sit at -1, 0 and +1 spacing units.
            _socialButtons[i].relativePos.x = (-(_socialButtons.Length-1)/2.0f + i)*xoffs;
            _socialButtons[i].texture = _texSocial[(int)list[i]];
            if ( animate ) { _socialButtons[i].MoveInFromTop(); }
        }
    }
    /// <summary>
    /// Draws the social buttons and starts a share for the clicked one, choosing a high score share
    /// when totals is given, else a profile screenshot, else a game link. Button i uses
    /// platform.shares[i], so the buttons must be built from that list.
    /// </summary>
    bool DrawSocialButtons(GUIElement proto, GameTotals totals, PlayerProfile profile)
    {
        bool shared = false;
        if ( !UnityEngine.Application.isPlaying )
        {
            proto.Draw();
        }
        else
        {
            for ( int i=0; i<_socialButtons.Length;i++ )
            {
                if ( _socialButtons[i].DrawButton() )
                {
                    // Any click sends all the buttons away.
                    for ( int j=0; j<_socialButtons.Length;j++ )
                    {
                        _socialButtons[j].MoveOutBottom();
                    }

                    if ( totals != null )
                    {
                        Game.inst.platform.backend.GetSocialConnect( Game.inst.platform.shares[i] ).ShareHighscore( _texShareIcon, totals, delegate(int r){} );
                    }
                    else if ( profile != null )
                    {
                        Game.inst.CaptureScreen( delegate(byte[] capture)
                        {
                            Game.inst.platform.backend.GetSocialConnect( Game.inst.platform.shares[i] ).ShareProfile( _texShareIcon, capture, profile, delegate(int r){} );
                        } );
                    }
                    else
                    {
                        Game.inst.platform.backend.GetSocialConnect( Game.inst.platform.shares[i] ).ShareGameLink( _texShareIcon, delegate(int r){} );
                    }
                    shared = true;
                }
            }
        }
        // True only in the frame a share starts; the boss score screen uses it to hide a label.
        return shared;
    }
    void HideSocialButtons()
    {
        for ( int i=0; i<_socialButtons.Length; i ++ )
        {
            _socialButtons[i].MoveOutBottom();
        }
    }

    /// <summary>
    /// Drives the single shared kit hint for several kit slots. The hint moves in beside a target
    /// when its condition holds and fades out slowly, by 0.1 alpha per second, while it stays true.
    /// </summary>
    void HandleKitHint(bool shouldBeVisible, string textid, GUIElement target)
    {
        if (shouldBeVisible)
        {
            if (!target.isAnimating)
            {
                target.Pulse();
            }
            if (!_hudKitHint.isAnimating && !_hudKitHintVisible)
            {
                _hudKitHint.relativePos.y = target.relativePos.y;
                _hudKitHint.Format(textid);
                _hudKitHint.MoveInFromLeft();
                _hudKitHintVisible = true;
                _hudKitHint.textColor.a = 1;
            }
            else if ( _hudKitHint.textColor.a > 0 )
            {
                _hudKitHint.textColor.a -= Time.deltaTime * 0.1f;
            }
        }
        else if (_hudKitHintVisible && (_hudKitHint.relativePos.y == target.relativePos.y))
        {
            // The hint is hidden only by the slot it was placed for (same y), so one slot's false
            // condition does not hide another slot's hint.
            _hudKitHint.MoveOutRight();
            _hudKitHintVisible = false;
        }
    }

    /// <summary>
    /// Ready gear draws fully opaque. During cooldown the opacity runs from 0.1 at the start to 0.8
    /// near the end, so readiness shows as a visible jump; halfway gives 0.45.
    /// </summary>
    float GetCoolDownOpacity(string gearId)
    {
        float remcooldown = _session.GetGearCooldown(gearId);
        if (remcooldown == 0)
        {
            return 1;
        }
        KitDef kit = Game.inst.GetKit(gearId);
        return 0.8f-0.7f*remcooldown/kit.cooldown;
    }

    void UpdateSettingsGUI()
    {
        // settings (gui may be null because platform.settings are initialized during Awake but GUI is not created until OnEnable)
        int j = 0;
        foreach ( UserSetting setting in Game.inst.platform.settings )
        {
            // Rows are created once, lazily, 0.1 apart starting at 0.2.
            if ( setting.gui == null )
            {
                setting.gui = _settingProto.Clone(false);
                setting.gui.relativePos.y = 0.2f + j * 0.1f;
            }
            setting.gui.Format( setting.titleId );
            // The setting's state selects its texture by integer value.
            setting.gui.texture = _textureSettings[(int)setting.state];
            j ++;
        }
    }
    
    /// <summary>
    /// A kit can be activated with stock, no cooldown, and, for a health boost, health below 95
    /// percent of the maximum.
    /// </summary>
    bool CanActivateKit(string kitId)
    {
        int stock = Game.inst.playerData.GetGearStock(kitId);
        if (stock > 0)
        {
            float remcooldown = _session.GetGearCooldown(kitId);
            if ( remcooldown == 0 )
            {
                KitDef kit = Game.inst.GetKit(kitId);
                if (!(kit.typeOfKit == KitType.HealthBoost && _session.hp >= 0.95f * Game.inst.playerData.character.maxHealth))
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void ActivateKit(KitCat category)
    {
        string gearId = Game.inst.playerData.character.GetKitId( category );
        // The same checks as the HUD button guard activations that come from other callers.
        if ( CanActivateKit(gearId) )
        {
            Game.inst.ActivateKit(gearId, true);
            KitDef kit = Game.inst.GetKit(gearId);
            // The cooldown starts at the kit's full duration. GetCoolDownOpacity and
            // CanActivateKit read it back.
            _session.SetGearCooldown(gearId, kit.cooldown);
            Game.inst.analytics.NewUse( "kit_activated:manual:" + gearId );
            // Refreshes the kit slots, which show the stock count.
            ShowHUDKits();
            if (!_hudKitOverlays[(int)category].isAnimating)
            {
                _hudKitOverlays[(int)category].Pulse();
            }
        }
    }

    /// <summary>
    /// Three states: the equipped item shows a checked box; an owned item shows "Equip" with an
    /// empty box; an item not owned shows nothing.
    /// </summary>
    void ShowEquipButton(GUIElement gui, Purchasable p)
    {
        if ( p.id.Equals( _shopListEquippedItem ) )
        {
            gui.Format( string.Empty );
            gui.texture = _textureChkOn;
        }
        else if ( Game.inst.playerData.GetGearStock( p.id ) > 0 )
        {
            gui.Format( "SHOP.Equip" );
            gui.texture = _textureChkOff;
        }
        else
        {
            gui.Format( null );
            gui.texture = null;
        }
    }

    void Equip( Purchasable p )
    {
        if ( _shopListCallback != null )
        {
            // Pressing equip on the equipped item sends an empty id, which unequips it. Any other
            // item replaces it.
            string n = p.id.Equals( _shopListEquippedItem ) ? string.Empty : p.id;
            _shopListCallback.Invoke(n);
            _shopListEquippedItem = n;
            // Refreshes the character preview and slots, then rebuilds the list so the checkmarks
            // move.
            SetCharacterShop(_shopCharacterIndex);
        }
        RefreshShopList();
        if ( _shopAutoClose )
        {
            _shopScrollRect.ScrollTo(0,0);
        }
    }

    bool BuyCharacter(CharacterDef p)
    {
        // A zero first-time cost marks a store purchase, which goes through Buy and the payment
        // provider.
        if ( p.costFirst == 0 )
        {
            Buy(p);
            return true;
        }
        // A coin purchase replaces the active character with new data for this character. Too few
        // coins offers a coin purchase when payment is available; otherwise it just fails.
        if ( Game.inst.playerData.credits >= p.cost )
        {
            Game.inst.analytics.NewPurchase( "shop:" + p.id, p.cost );
            Game.inst.playerData.hasUsedShop = true;
            Game.inst.playerData.SpendCredits(CreditsType.Coins, p.cost, p.id);
            Game.inst.playerData.character = new CharacterData(p);
            Game.inst.Play(_sndfxBuy);
            SetCharacterShop(_shopCharacterIndex);
            return true;
        }
        else if ( Game.inst.platform.payment.IsAvailable() )
        {
            Game.inst.PushState();
            Game.inst.ShowMessage("SHOP.Not_Enough_Coins", "SHOP.Like_to_buy_some?", "NAG.Yes", "NAG.No", delegate(int res)
            {
                if ( res == MSGBOX_Yes )
                {
                    Game.inst.analytics.NewEvent( "shop:nocoins:willbuy", 0 );
                    // Answering yes opens the combo pack list the next time the shop is drawn.
                    _shopEnterIAP = true;
                }
                else
                {
                    Game.inst.analytics.NewEvent("shop:nocoins:wontbuy",0);
                }
                Game.inst.ExitState();
            } );
            return false;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Returns true when a purchase was made or started. Store items (zero first-time cost) go to
    /// the payment provider; coin items need the price and a free slot, with the equipped copy
    /// counted against maxStock.
    /// </summary>
    bool Buy(Purchasable p)
    {
        if ( p.costFirst == 0 )
        {
            DebugOnly.Format( "Buying IAP:{0}", p.id );
            Game.inst.platform.payment.BuyItem((IAPDef)p);
            Game.inst.Play(_sndfxBuy);
            return true;
        }
        if ( Game.inst.playerData.credits >= p.cost )
        {
            int stock = Game.inst.playerData.GetGearStock(p.id);
            int slotsFilled = p.id.Equals(_shopListEquippedItem) ? 1 : 0;
            // For example, with maxStock 1 an item that is equipped but has no stock left cannot
            // be bought again.
            if ( stock + slotsFilled < p.maxStock )
            {
                Game.inst.analytics.NewPurchase( "shop:" + p.id, p.cost );
                Game.inst.playerData.hasUsedShop = true;
                Game.inst.playerData.SpendCredits(CreditsType.Coins, p.cost, p.id);                
                Game.inst.playerData.SetGearStock(p.id, stock+1);
                RefreshShopList();
                SetCharacterShop(_shopCharacterIndex);
                Game.inst.Play(_sndfxBuy);
                return true;
            }
            else 
            {
                // A full stock fails silently; the caller plays the failure blip.
                return false;
            }
        }
        else if ( Game.inst.platform.payment.IsAvailable() )
        {
            Game.inst.PushState();
            Game.inst.ShowMessage("SHOP.Not_Enough_Coins", "SHOP.Like_to_buy_some?", "NAG.Yes", "NAG.No", delegate(int res)
            {
                if ( res == MSGBOX_Yes )
                {
                    Game.inst.analytics.NewEvent( "shop:nocoins:willbuy", 0 );
                    _shopEnterIAP = true;
                }
                else
                {
                    Game.inst.analytics.NewEvent("shop:nocoins:wontbuy",0);
                }
                Game.inst.ExitState();
            } );
            return false;
        }
        else
        {
            return false;
        }
    }
    /// <summary>
    /// Shows placeholders, then loads the profile. The callback fills the screen only if the player
    /// is still on PROFILE; otherwise a null profile shows a load error with a reload button.
    /// </summary>
    void SetCharacterProfile( string profileId )
    {
        _profileName.Format( "PROFILE.Loading" );
        _profileStats.Format( string.Empty );
        _profileBalloons.FormatNoLocale( "-" );
        _profileHealth.FormatNoLocale( "-" );
        _profileDamage.FormatNoLocale( "-" );
        _profileWater.FormatNoLocale( "-" );
        Game.inst.platform.backend.LoadProfile( profileId, delegate( PlayerProfile profile )
        {
            _profileCurrent = profile;
            
            if ( profile != null && Game.inst.state == GameState.PROFILE )
            {
                DebugOnly.Format("Setting player {4} profile to show {0} with gear {1}, {2}, {3}...",profile.character,profile.headGear,profile.bodyGear,profile.feetGear,profile.name);
                CharacterDef charDef = Game.inst.GetCharacter( profile.character );
                // A character id that is not recognised falls back to the first character, so the
                // preview still shows a model.
                if ( charDef.id == null )
                {
                   charDef = Game.inst.characters[0];
                }
                CharacterData charData = new CharacterData( charDef );
                charData.SetModifierId( ModifierPlacement.HEAD, profile.headGear );
                charData.SetModifierId( ModifierPlacement.LEGS, profile.feetGear );
                charData.SetModifierId( ModifierPlacement.TORSO, profile.bodyGear );

                _profileName.Format( profile.name );
                _profileStats.Format( "PROFILE.Following_{0},_{1}_followers.", profile.following, profile.followers );

                // Another player's profile shows follow or unfollow. The player's own profile
                // shows edit, or register if still on the device method.
                if ( profile.id != Game.inst.platform.backend.PlayerProfile.id )
                {
                    _profileFollow.Format(profile.friend ? "PROFILE.Unfollow" : "PROFILE.Follow");
                }
                else if ( Game.inst.platform.backend.PlayerProfile.authMethod != SocialConnectType.GSDEVICE )
                {
                    _profileFollow.Format( "PROFILE.Edit" );
                }
                else
                {
                    _profileFollow.Format( "PROFILE.Register" );
                }
                _profileFollow.MoveInFromBottom();
                _profileShare.MoveInFromBottom();
                SetRenderCharacter( charDef, charData, 0 );
                if ( charData != null )
                {
                    _profileBalloons.Format(charData.maxBalloons);
                    _profileHealth.Format(charData.maxHealth);
                    _profileDamage.Format(charData.balloonDamage);
                    _profileWater.Format(charData.maxWater);
                }
            }
            else
            {
                _profileName.Format( "PROFILE.LoadError" );
                _profileFollow.Format( "PROFILE.Reload" );
                _profileFollow.MoveInFromBottom();
            }
        } );
    }
    /// <summary>
    /// Wraps the index, so -1 goes to the last character and a value past the end goes to 0. It
    /// then previews that character, with owned characters showing their real stats and slots and
    /// others their base stats and price.
    /// </summary>
    private void SetCharacterShop( int idx )
    {
        if ( idx < 0 )
        {
            idx = Game.inst.characters.Length-1;
        }
        else if ( idx >= Game.inst.characters.Length )
        {
            idx = 0;
        }
        
        CharacterDef def = Game.inst.characters[idx];
        _shopCharacterName.FormatNoLocale( def.name );
        _shopCharacterIndex = idx;
        // Null means the player does not own this character.
        _shopCharacter = Game.inst.playerData.GetCharacterData(def);

        SetRenderCharacter( def, _shopCharacter, idx );
        
        if ( _shopCharacter != null )
        {
            _shopBalloons.Format(_shopCharacter.maxBalloons);
            _shopHealth.Format(_shopCharacter.maxHealth);
            _shopDamage.Format(_shopCharacter.balloonDamage);
            _shopWater.Format(_shopCharacter.maxWater);
            SetCharacterMod( ModifierPlacement.HEAD, _shopCharacter );
            SetCharacterMod( ModifierPlacement.TORSO, _shopCharacter );
            SetCharacterMod( ModifierPlacement.LEGS, _shopCharacter );
            SetCharacterKit( KitCat.OFFENCE, _shopCharacter );
            SetCharacterKit( KitCat.DEFENCE, _shopCharacter );
            SetCharacterKit( KitCat.DRONE, _shopCharacter );
            
            // The select button hides when this character is already active, checked by reference.
            if ( ReferenceEquals(_shopCharacter, Game.inst.playerData.character) )
            {
                _shopCharacterSelect.MoveOutRight();
            }
            else
            {
                _shopCharacterSelect.texture = _textureBuyButtonClean;
                _shopCharacterSelect.Format( "SHOP.Select" );
                _shopCharacterSelect.MoveInFromLeft();
            }
        }
        else
        {
            _shopBalloons.Format(def.baseBalloonCap);
            _shopHealth.Format(def.baseHealth);
            _shopDamage.Format(def.baseBalloonDamage);
            _shopWater.Format(def.baseWaterCap);
            if ( def.costFirst == 0 )
            {
                _shopCharacterSelect.Format( def.pricetag );
            }
            else
            {
                _shopCharacterSelect.Format( def.costFirst );
            }
            _shopCharacterSelect.texture = _textureBuyButton;
            _shopCharacterSelect.MoveInFromLeft();
        }
    }

    void SetRenderCharacter(CharacterDef chardef, CharacterData chardat, int idx)
    {
        List<Transform> transforms = new List<Transform>();
        transforms.Add(chardef.prefab);
        // The head shows the equipped head modifier, or the character's default hair when none is
        // equipped or the character is not owned. Torso and legs are added only when equipped.
        transforms.Add(chardat==null || chardat.modHead.prefab == null ? chardef.prefabHair : chardat.modHead.prefab);
        if ( chardat != null && chardat.modTorso.prefab != null ) { transforms.Add(chardat.modTorso.prefab); }
        if ( chardat != null && chardat.modLegs.prefab != null ) { transforms.Add(chardat.modLegs.prefab); }
        _texCam.ShowPrefab( transforms.ToArray(), idx );
    }

    /// <summary>
    /// Counts items worth a badge: not worn in any modifier slot of the active character, not
    /// owned, unlocked, and costing strictly less than the current credits.
    /// </summary>
    int CountAffordableNew<T>( T[] purchasable ) where T : Purchasable
    {
        int count = 0;
        foreach ( T def in purchasable )
        {
            Purchasable p = def;
            if ( !TextUtil.AreEqual( Game.inst.playerData.character.GetModifier( ModifierPlacement.HEAD ).id, p.id ) &&
                 !TextUtil.AreEqual( Game.inst.playerData.character.GetModifier( ModifierPlacement.LEGS ).id, p.id ) &&
                 !TextUtil.AreEqual( Game.inst.playerData.character.GetModifier( ModifierPlacement.TORSO ).id, p.id ) &&
                 Game.inst.playerData.GetGearStock( p.id ) == 0 &&
                     p.unlocked &&
                     p.cost < Game.inst.playerData.credits )
            {
                count ++;
            }
        }
        return count;
    }

    void SetCharacterMod( ModifierPlacement plc, CharacterData character )
    {
        int idx = (int)plc;
        string currentGear = character.GetModifierId( plc );

        // The badge counts affordable new modifiers for this placement.
        int countNew = CountAffordableNew( Game.inst.GetModifiersFiltered( plc, character.id ) );
        // anyone costing less than or equal credits amount?
        if ( countNew > 0 )
        {
            _shopModNews[idx].Format( countNew );
        }
        else
        {
            _shopModNews[idx].Format( string.Empty );
        }

        // A slot with a known modifier shows the filled background and the modifier's icon;
        // otherwise it shows the empty texture for that placement.
        if ( currentGear != null && currentGear.Length > 0 )
        {
            ModifierDef mod = Game.inst.GetModifier( currentGear );
            if ( mod != null )
            {
                _shopMods[idx].texture = _textureMod;
                _shopModOverlays[idx].texture = mod.icon;
                return;
            }
        }
        _shopMods[idx].texture = _textureNoMod[idx];
        _shopModOverlays[idx].texture = null;
    }
    
    void SetCharacterKit( KitCat cat, CharacterData character )
    {
        DebugOnly.Log("Updating kit count");
        int countNew = CountAffordableNew( Game.inst.GetKits( cat ) );
        // anyone costing less than or equal credits amount?
        if ( countNew > 0 )
        {
            _shopKitNews[(int)cat].Format( countNew );   
        }
        else
        {
            _shopKitNews[(int)cat].Format( string.Empty );
        }

        // The slot shows the kit's icon and stock, or the empty texture for the category.
        SetCharacterKit(_shopKits[(int)cat], _shopKitOverlays[(int)cat], character.GetKitId( cat ), _textureNoKit[(int)cat]);
    }
    void SetCharacterKit(GUIElement back, GUIElement front, string kitId, Texture noneback)
    {
        // Unknown or empty kit ids leave the slot empty.
        if ( kitId != null && kitId.Length > 0 )
        {
            KitDef kit = Game.inst.GetKit( kitId );
            if ( kit != null )
            {
                back.texture = _textureKit;
                front.Format( Game.inst.playerData.GetGearStock(kitId) );
                front.texture = kit.icon;
                return;
            }
        }
        back.texture = noneback;
        front.Format( string.Empty );
        front.texture = null;
    }
    /// <summary>
    /// Starts the action for the promotion's type. The reward is granted only when the callback
    /// reports success, and a missing social connection does nothing.
    /// </summary>
    void HandlePromotion( PromoDef promo )
    {
        switch ( promo.type )
        {
            case PromoType.Invite:
            {   
                SocialConnect social = Game.inst.platform.backend.GetSocialConnect( promo.social );
                if ( social != null )
                {
                    social.SendInvite( _texShareIcon, delegate( int numberOfFriends )
                    { 
                        if ( numberOfFriends > 0 )
                        {
                            CompletePromotion( promo );
                        }
                    } );
                }
            } break;
            case PromoType.Share:
            {   
                SocialConnect social = Game.inst.platform.backend.GetSocialConnect( promo.social );
                if ( social != null )
                {
                    social.ShareGameLink( _texShareIcon, delegate( int count )
                    { 
                        if ( count > 0 )
                        {
                            CompletePromotion( promo );
                        }
                    } );
                }
            } break;
            case PromoType.Like:
            {   
                SocialConnect social = Game.inst.platform.backend.GetSocialConnect( promo.social );
                if ( social != null )
                {
                    social.Like( _texShareIcon, delegate( int count )
                    { 
                        if ( count > 0 )
                        {
                            CompletePromotion( promo );
                        }
                    } );
                }
            } break;
            case PromoType.Rate:
            {
                Game.inst.platform.RateApp( delegate( bool success )
                {
                    if ( success )
                    {
                        CompletePromotion( promo );
                    }
                } );
            }
            break;
            case PromoType.V4VC:
            {
                Game.inst.ShowAd( AdZone.PromoIncentive, delegate(bool ad_shown)
                {
                    if ( ad_shown )
                    {
                        CompletePromotion( promo );
                    }
                } );

            } break;
        }
    }

    /// <summary>
    /// Grants the promotion, logs it, and reshows the current screen so spent promotions disappear.
    /// </summary>
    void CompletePromotion( PromoDef promo )
    {
        Game.inst.playerData.ApplyPromotion( promo );
        Game.inst.analytics.NewReward( promo );
        ShowGUI( Game.inst.state );   
    }

    void CheckAchievements()
    {
        // Only runs of two or more kills, and more than five units run without throwing, are
        // reported.
        if ( _session.consecutiveKills > 1 )
        {
            Game.inst.sendAchievementDetected(AchievementType.Marksman, Game.inst.currentBoss.id, _session.consecutiveKills);
        }
        if ( _session.coveredDistanceSinceLastThrow > 5.0f )
        {
            Game.inst.sendAchievementDetected(AchievementType.Runner, Game.inst.currentBoss.id, _session.coveredDistanceSinceLastThrow);
        }
    }

    void UpdateTaskProgress(TaskType type, float progress = -1)
    {
        // Progress defaults to -1. PlayerData decides what that means, and a true result announces
        // a completed task.
        if ( Game.inst.playerData.UpdateTaskProgress(type, progress) )
        {
            QueuePop(Vector3.zero, Localization.Format(string.Format("TASKS.{0}_Completed", type)), new Texture[] { _texTask }, 0, 1, _sndfxAchievement );
        }
    }
    
    /// <summary>
    /// One counting step for score and coins every 0.1 seconds. Returns true only when the coin
    /// counter moved, which is when the game-over screen plays its coin sound.
    /// </summary>
    private bool CountGUIScore( GUIElement pulseElem )
    {
        bool changed = false;
        if ( _countTimer <= 0 )
        {
            _countTimer = 0.1f;
            if ( Count( _guiScore, (int)_totals.score, out _guiScore ) )
            {
                _hudScore.Format( _guiScore );
                _gameOverScore.Format( _guiScore );
            }
            if ( Count( _guiCredits, _totals.pickedCoins, out _guiCredits ) )
            {
                _hudCredits.Format( _guiCredits );
                _gameOverScoreCoin.Format( _guiCredits );
                pulseElem.Pulse();
                changed = true;
            }
        }
        return changed;
    }
    private void CountShopPurse()
    {
        // The SHOP draw also runs while the shop is fading out, so counting stops once the state
        // has moved on.
        if ( Game.inst.state != GameState.SHOP ) { return; }

        if ( _countTimer <= 0 )
        {
            _countTimer = 0.1f;
            if ( Count( _guiCredits, Game.inst.playerData.credits, out _guiCredits ) )
            {
                _shopCoinsAdd.Format( _guiCredits );
                _shopCoinsAdd.Pulse();
            }
            if ( Game.inst.platform.payment.IsAvailable() && Count( _guiKeys, Game.inst.playerData.keys, out _guiKeys ) )
            {
                _shopKeys.Format( _guiKeys );
                _shopKeys.Pulse();
            }
        }
        // With payments available, the coin button pulses every 4.1 seconds as a reminder.
        if ( Game.inst.platform.payment.IsAvailable() && _slowPulseTimer <= 0 )
        {
            _slowPulseTimer = 4.1f;
            _shopCoinsAdd.Pulse();
        }
    }

    /// <summary>
    /// Moves current one step toward target in the lowest decimal place where they differ. For
    /// example, 0 to 250 runs 10, 20, 30, 40, 50, 150, 250, so larger gaps move in larger steps.
    /// </summary>
    private bool Count( int current, int target, out int result )
    {
        if ( target != current )
        {
            // The loop scans each decimal place of either number; i is the place value.
            for ( int i=1; (i<=target)||(i<=current) ; i*=10 )
            {
                int diff = ( target / i % 10 ) - ( current / i % 10 );
                
                if ( diff != 0 )
                {
                    result = current + ( current>target ? -i : i );
                    return true;
                }
            }
        }
        // Equal values, or an empty scan, land on the target. The return is true only when
        // starting from the -1 sentinel, so the first call always reports a change.
        result = target;
        return current == -1;
    }

    public void SoftButtonActive( ControlInput ci )
    {
        int s = (int)Game.inst.playerData.controlScheme;
        // The same scheme * 4 + input indexing as the hint array.
        int i= s*4 + (int)ci;
        _hudControlHints[i].Pulse();
    }

    public Rect GetSoftButtonRect(ControlInput ci)
    {
        return _softButtonRects[(int)ci];
    }

    /// <summary>
    /// Returns true while water remains, taking one unit per 0.25 seconds of use. One second of
    /// spraying uses four units and adds four to the run's water total.
    /// </summary>
    public bool UseWater( float dt )
    {
        if ( _session.water > 0 )
        {
            _waterUseTimer -= dt;
            if ( _waterUseTimer < 0 ) { _waterUseTimer = 0.25f; _session.water --; _totals.waterUsed ++; }
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Picks the spawn point tagged "Respawn" that lies behind the player (smaller x) and is
    /// nearest. When none exists, the player is placed at the world's near-left edge at height 1.
    /// </summary>
    Vector3 FindClosestSpawnPoint()
    {
        GameObject[] respawns = GameObject.FindGameObjectsWithTag("Respawn");
        float mindist = float.MaxValue;
        GameObject spawn = null;
        foreach ( GameObject respawn in respawns )
        {
            if ( respawn.transform.position.x < transform.position.x )
            {
                // Squared distance is enough for comparing.
                float dist = (respawn.transform.position - transform.position).sqrMagnitude;
                if ( dist < mindist )
                {
                    mindist = dist;
                    spawn = respawn;
                }
            }
        }
        if ( spawn != null )
        {
            return spawn.transform.position;
        }
        else
        {
            return new Vector3( Game.inst.worldNearLeft.x, 1, transform.position.z );
        }
    }

    void QueuePop(Vector3 pt, string text, float score, float time=0.75f, AudioClip fx=null)
    {
        QueuePop( pt, text, null, score, time, fx );
    }

    /// <summary>
    /// Outside a run, the score is handed to the score setter and no pop is made. Empty text spawns
    /// floating digits right away; any other text, even a single space, is queued.
    /// </summary>
    void QueuePop(Vector3 pt, string text, Texture[] icons, float score, float time=0.75f, AudioClip fx=null)
    {
        if ( Game.inst.state != GameState.RUNNING )
        {
            this.score += score;
            return;
        }

        if (text == null || text.Length == 0)
        {
            SpawnScore(pt, score, false);
        }
        else
        {
            _popQueue.Add(new PopScore(text, icons, score, time, fx));
            ShowNextPop();
        }
    }

    /// <summary>
    /// Hands pending pop scores to the score setter and empties the queue.
    /// </summary>
    void FlushPops()
    {
        DebugOnly.Format("Clearing pop texts");
        foreach ( PopScore pop in _popQueue )
        {
            this.score += pop.score;
        }
        _popQueue.Clear();
    }

    /// <summary>
    /// Shows the front pop unless one appeared less than four seconds ago. The pop-text callbacks
    /// reset _lastPopTime to 0 when a pop leaves, so the next one can follow at once.
    /// </summary>
    void ShowNextPop()
    {
        if ( _lastPopTime != 0 && ( Time.time - _lastPopTime ) < 4 )
        {
            return;
        }

        if ( Game.inst.state != GameState.RUNNING )
        {
            return;
        }

        if ( _popQueue.Count == 0 )
        {
            return;
        }
        _lastPopTime = 0;
        PopScore newscore = _popQueue[0];
        _popQueue.RemoveAt(0);
        // Queued pops always spawn their digits at a fixed spot relative to the camera, not where
        // the event happened.
        SpawnScore( new Vector3( Camera.main.transform.position.x + 7, 2, Camera.main.transform.position.z ), newscore.score, true );
        ShowPopText( newscore.text, newscore.time );
        ShowPopIcons(newscore.icons, newscore.time);
        if ( newscore.fx != null )
        {
            _audioSourceOther.PlayOneShot(newscore.fx);
        }
    }

    /// <summary>
    /// Applies the boss and character multipliers, adds the result to the score, and spawns up to
    /// six pooled digits. A score below 1 spawns none.
    /// </summary>
    void SpawnScore(Vector3 pt, float score, bool sticky)
    {
        DebugOnly.Log("Spawning score");
        
        score *= (Game.inst.currentBoss.multiplier + Game.inst.playerData.character.multiplier);
        this.score += score;
        
        ScoreDigit[] digits = new ScoreDigit[6];
        int i = 0;
        // Digits are pulled lowest first and appear 0.15 seconds apart. Only the last six digits
        // are shown.
        for ( int n=(int)score; n>0 && i < digits.Length; n/=10 )
        {
            int digit = n % 10;
            digits[i] = _digitPool[digit].Instantiate();
            digits[i].startDelay = i * 0.15f;
            digits[i].sticky = sticky;
            i ++;
        }
        for ( int j=0; j<i; j++ )
        {
            // Lays the digits out along z with the highest digit first. For example, 345 places 3
            // at +0.3, 4 at 0 and 5 at -0.3.
            digits[i-1-j].startPos = pt + new Vector3(0, 1.5f, ((i-1)/2f-j) * 0.3f);
            digits[i-1-j].transform.localScale = new Vector3(0,0,0);
        }
    }

    void ShowPopText(string text, float time)
    {
        DebugOnly.Format("Show pop text {0}", text);
        // Recording the time makes ShowNextPop hold further pops for four seconds.
        _lastPopTime = Time.time;
        _hudPopText.FormatNoLocale( text );
        // The text springs in over 0.4 seconds, waits `time`, then slides out to x = -2 over 0.35
        // seconds. If the entry is interrupted, it is snapped off-screen instead.
        _hudPopText.AnimateTo( _hudPopText.relativePos.x, _hudPopText.relativePos.y, iTween.EaseType.easeOutElastic, 0.0f, 0.4f,
                                delegate(GUIElement gui, bool interrupted)
                                {
                                    // Either way the pop ends by clearing the text and resetting
                                    // the timer, so the queue continues.
                                    if (interrupted)
                                    {
                                        DebugOnly.Format("Hide pop text {0} - interrupted", text);
                                        var r = _hudPopText.relativePos;
                                        r.x = -2;
                                        _hudPopText.currentPos = r;
                                        _lastPopTime = 0;
                                        _hudPopText.Format(string.Empty);
                                        ShowNextPop();
                                    }
                                    else
                                    {
                                        DebugOnly.Format("Hiding pop text {0}", text);
                                        _hudPopText.AnimateTo( -2, _hudPopText.relativePos.y, iTween.EaseType.easeInExpo, time, 0.35f,
                                                                delegate(GUIElement gui2, bool interrupted2)
                                                                {
                                                                    DebugOnly.Format("Hidden pop text {0}", text);
                                                                    _lastPopTime = 0;
                                                                    _hudPopText.Format(string.Empty);
                                                                    ShowNextPop();
                                                                } );
                                    }
                                } );
    }

    void ShowPopIcons(Texture[] icons, float time)
    {
        // A pop without icons still replaces the previous icon array with an empty one.
        if ( icons == null )
        {
            _hudPopIcons = new GUIElement[0]; 
            return;
        }
        _hudPopIcons = new GUIElement[icons.Length];
        for ( int i=0; i < icons.Length; i++ )
        {
            // Icons start just off the right edge (x = 2) and fly to slots centered 0.08 apart
            // around the text, one after another.
            Rect start = new Rect( 2, _hudPopText.relativePos.y, _hudPopText.relativePos.width, _hudPopText.relativePos.height );
            float posx = _hudPopText.relativePos.x + 0.08f * (i - (icons.Length- 1) / 2.0f);
            _hudPopIcons[i] = _hudPopText.Clone(false);
            _hudPopIcons[i].texture = icons[i];
            _hudPopIcons[i].Format(string.Empty);
            _hudPopIcons[i].currentPos = start;
            _hudPopIcons[i].AnimateTo( posx, _hudPopText.relativePos.y, iTween.EaseType.easeOutElastic, 0.05f*i, 0.05f*(icons.Length+4), delegate(GUIElement gui, bool interrupted) 
                {
                    if ( !interrupted )
                    {
                        // After `time`, each icon leaves to the left and its texture is cleared.
                        gui.AnimateTo( -2, _hudPopText.relativePos.y, iTween.EaseType.easeInExpo, time, 0.35f, delegate(GUIElement gui2, bool interrupted2) 
                            {
                                gui2.texture = null;
                            } );     
                    }
                } );
        }
    }

    /// <summary>
    /// Rebuilds the in-game model from the player's current character: the old children are
    /// destroyed, then the body, the head or hair, and the torso and leg modifiers are attached.
    /// Unity defers Destroy until after the current update, so the loop over childCount still
    /// reaches every child.
    /// </summary>
    void RebuildCharacter()
    {
        CharacterDef chardef = Game.inst.GetCharacter( Game.inst.playerData.character.id );
        // destroy body/head
        for ( int i=0; i<_characterRoot.childCount; i++ ) { Destroy(_characterRoot.GetChild(i).gameObject); }

        // attach body
        Transform body = AttachCharacterMesh( chardef.prefab, null );
        
        // find rootbone to attach attachments to
        Transform rootbone = body.GetComponentInChildren<SkinnedMeshRenderer>().rootBone;
        
        // attach hair/head/attachments
        CharacterData chardat = Game.inst.playerData.character;
        // No head modifier means the character's default hair.
        AttachCharacterMesh( chardat.modHead.prefab == null ? chardef.prefabHair : chardat.modHead.prefab, rootbone );
        AttachCharacterMesh( chardat.modTorso.prefab, rootbone );
        AttachCharacterMesh( chardat.modLegs.prefab, rootbone );

        // Clearing the caches makes PlayAnimation and SetRendererEnabled query the new meshes.
        _renderers = null;
        _animation = null;
    }

    /// <summary>
    /// Instantiates the prefab under _characterRoot at zero offset. A null prefab returns null, so
    /// missing torso or leg modifiers are skipped.
    /// </summary>
    Transform AttachCharacterMesh(Transform prefab, Transform rootbone)
    {
        if ( prefab )
        {
            Transform parent = _characterRoot;
            Transform part = (Transform)Instantiate(prefab);
            part.parent = parent;
            part.localPosition = Vector3.zero;
            part.localRotation = Quaternion.identity;
            return part;            
        }
        else
        {
            return null;
        }
    }

    void KillPlayer(string anim, AudioClip sndfx)
    {
        // PlayAnimation does nothing at zero health, so health is set to 1 just long enough for
        // the death animation to start.
        _session.hp = 1;      
        PlayAnimation(anim, false, WrapMode.Once);
        _session.hp = 0;        
        _audioSourceOther.PlayOneShot(sndfx);
        // Active kits are switched off before the death is announced.
        Game.inst.DeactivateKit(Game.inst.activatedDefenceKit);
        Game.inst.DeactivateKit(Game.inst.activatedOffenceKit);
        Game.inst.sendPlayerDied();
        // The body stops colliding with cars and enemies until relaunch or the next start.
        ignoreEnemyCollision = true;
    }

    public void PlayAnimation( string anim, bool crossfade = false, WrapMode mode = WrapMode.Loop )
    {
        // No animation changes once health is at zero or below.
        if ( _session.hp <= 0 ) { return; }
        
        // Re-queried when missing or when any cached component has been destroyed, for example
        // after RebuildCharacter.
        if ( ( _animation == null ) || ( Array.IndexOf( _animation, null ) >= 0 ) )
        {
            _animation = GetComponentsInChildren<Animation>();
        }
        foreach ( Animation anm in _animation )
        {
            // Clips that are already playing are left alone, so calling this every frame does not
            // restart them.
            if ( !anm.IsPlaying( anim ) )
            {
                anm.wrapMode = mode;
                if ( crossfade )
                {
                    anm.CrossFade( anim );
                }
                else
                {
                    anm.Play( anim );
                }
            }
        }
    }

    public void SetRendererEnabled( bool value )
    {
        // Inactive children are included, and the cache is refreshed under the same conditions as
        // in PlayAnimation.
        if ( ( _renderers == null ) || ( _renderers.Length == 0 ) || ( Array.IndexOf( _renderers, null ) >= 0 ) )
        {
            _renderers = GetComponentsInChildren<SkinnedMeshRenderer>(true);
        }
        for ( int i = 0; i < _renderers.Length; i++ )
        {
            _renderers[i].enabled = value;
        }
    }

    public void ButtonBlip()
    {
        _audioSourceOther.PlayOneShot(_sndfxButtonBlip);
    }
    public void ButtonBlipFail()
    {
        _audioSourceOther.PlayOneShot(_sndfxButtonBlipFail);
    }

    // change charactor state
    public void OnCollisionEnter( Collision col )
    {
        // Solid collisions take the same path as triggers.
        OnTriggerEnter( col.collider );
    }

    public void OnTriggerEnter( Collider col )
    {
        // Pickups and damage apply only during a run.
        if ( Game.inst.state != GameState.RUNNING ) { return; }
        Loot picked = col.collider.GetComponent<Loot>();
        if ( picked )
        {
            // Time-loot pickups show their progress. Fewer than six needed shows one icon per item
            // with the collected ones lit, counting the current pickup; more shows a count such as
            // "3/8".
            if ( picked.timeLootId != null )
            {
                TimeLootDef timeloot = Game.inst.currentBoss.GetActiveTimeLoot();
                if ( timeloot != null )
                {
                    int havepicked = Game.inst.currentBoss.GetTimeLootCount( timeloot );
                    if ( timeloot.countNeeded < 6 )
                    {
                        Texture[] lootedTextures = new Texture[timeloot.countNeeded];
                        for ( int i=0; i < lootedTextures.Length; i ++ )
                        {
                            // For example, with 4 needed and 1 already held, icons 0 and 1 are
                            // lit.
                            lootedTextures[i] = i <= havepicked ? timeloot.texture : timeloot.textureOff;
                        }
                        QueuePop( Vector3.zero, " ", lootedTextures, 0, 0.75f );
                    }
                    else
                    {
                        QueuePop(Vector3.zero, string.Format("{0}/{1}", 1 + havepicked, timeloot.countNeeded), new Texture[] {timeloot.texture}, 0, 0.75f);
                    }
                }
            }
            if ( picked._pickupSound )
            {
                _audioSourceOther.PlayOneShot(picked._pickupSound);
            }
            // The sound plays before Pickup runs.
            picked.Pickup();
        }
        HurtPlayer hurt = col.collider.GetComponent<HurtPlayer>();
        if ( hurt != null )
        {
            // Instant death ignores invulnerability and shields.
            if ( hurt._instaDeath )
            {
                KillPlayer( _instaDieAnimation, _sndfxInstantDeath );
            }    
            else if ( _session.immortality <= 0 )
            {
                // An active shield blocks all damage. Otherwise damage is scaled by the boss's
                // modifier and kills at zero health.
                if ( Game.inst.activatedDefenceKit == null || Game.inst.activatedDefenceKit.typeOfKit != KitType.Shield )
                {
                    _session.hp -= hurt._damage * Game.inst.GetBossDef( Game.inst.currentBoss.id ).enemyDamageModifier;
                    if ( _session.hp <= 0 )
                    {
                        KillPlayer(_dieAnimation,_sndfxDeath);
                    }
                    else if ( !_audioSourceOther.isPlaying )
                    {  
                        // The hit sound is skipped while that source is already playing, so rapid
                        // hits do not stack.
                        _audioSourceOther.PlayOneShot(_sndfxHit);
                    }
                }
            }
        }
        // Compares the collider's top, less 0.1, with the player's y. A collider whose top is
        // below the player's position counts as a stomp from above and knocks the enemy out.
        if ( ( col.transform.position.y + col.bounds.extents.y - 0.1f ) < transform.position.y )
        {
            // hit from top
            Enemy enemy = col.gameObject.GetComponent<Enemy>();
            if ( enemy )
            {
                enemy.SetDeath(DeathMethod.Knockout,enemy._animDead);
            }
        }
    }

    /// <summary>
    /// Builds a localized stage label, appending a percentage when progress is above zero; for
    /// example, 0.42 gives " ... 42%".
    /// </summary>
    private string GetProgressText(LoadState state, float progress)
    {
        string loadtxt = Localization.Format( string.Format( "PROGRESS.{0}", state) );
        if ( progress == 0 ) { DebugOnly.Log( loadtxt ); }
        else { loadtxt += " ... " + (int)(100*progress) + "%"; }
        return loadtxt;
    }
}
