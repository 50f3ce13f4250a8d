/*
 * Holds the player's saved progress and settings in memory: currencies, tutorial and hint flags,
 * characters, gear stock, bosses, promotions, tasks, notification days and hidden hints. Load
 * reads everything through a DataReader, verifies a checksum and fills in first-run defaults. Save
 * writes the same fields in the same order through a DataWriter, then sets the checksum. Setters
 * and mutating methods raise a shared dirty flag, and Save does nothing unless that flag is set.
 * Definitions come from Game.inst, such as task limits, boss definitions, characters and promos.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerData 
{
	private		string		_filename = "data.bin";
	private		int			_credits;
	private		int			_keys = 5;
	private		int			_coinMultiplier = 1;
	private		bool		_everyplayEnabled = true;
	private		bool		_facecamEnabled = false;
	private		int			_balloonProduction = 5;
	private		bool		_hasMadeIAP;
	private		bool		_hasOpenedShop;
	private		bool		_hasUsedShop;
	private		bool		_hasSeenComic;
	private		int			_playCounter;
	private		ControlScheme		_controlScheme;
	/// <summary>
	/// Indexed by (int)GameState and sized to the number of GameState values, so each game state
	/// has one slot.
	/// </summary>
	private		float[]				_hintPauseDelay = new float[System.Enum.GetValues(typeof(GameState)).Length];
	/// <summary>
	/// The constructor replaces this with a jagged array of ControlScheme._COUNT rows by
	/// ControlInput._COUNT columns.
	/// </summary>
	private		bool[][]			_hasDoneTutorialCtrlInput = new bool[0][];
	private		bool[]				_hasSeenHintsForState = new bool[System.Enum.GetValues(typeof(GameState)).Length];
	private		bool		_musicEnabled = true;
	private		bool		_soundFxEnabled = true;
	private 	string		_pushToken;
	private 	string		_pushRegistration;
	private		int			_unreadAchievements;
	private 	TaskState[]	_tasks;
	/// <summary>
	/// Holds day numbers for days that already have a notification scheduled. Save drops entries
	/// older than the day before the current Julian day.
	/// </summary>
	private		HashSet<long> _scheduledNotifDays = new HashSet<long>();

	private		HashSet<string> _hiddenHints = new HashSet<string>();

	/// <summary>
	/// Keyed by CharacterData.id; the character getter adds character 0 here when the dictionary is
	/// empty.
	/// </summary>
	private		Dictionary<string,CharacterData>	_unlockedCharacters = new Dictionary<string,CharacterData>();
	/// <summary>
	/// A gear id counts as unlocked when its key is present, even with a stock of 0.
	/// </summary>
	private		Dictionary<string,int>				_stockedGear = new Dictionary<string,int>();
	/// <summary>
	/// The last date each promo id was applied, which GetTodaysPromotions uses for its frequency
	/// rules.
	/// </summary>
	private 	Dictionary<string,System.DateTime>	_promoDates = new Dictionary<string,System.DateTime>();
	private 	Dictionary<string,BossData> 		_bossList = new Dictionary<string, BossData> ();
	private		string 		_activeCharacterId;

		// non-serialized, cache
	private		CharacterData _activeCharacterRef;
	/// <summary>
	/// Set by setters and mutators when a value changes, and cleared by Load and Save; Save returns
	/// early while it is false.
	/// </summary>
	private bool _dirty;

    public PlayerData()
	{
		// Allocates every row so that HasDoneTutorial and SetHasDoneTutorial can index any scheme
		// and input without null checks.
		_hasDoneTutorialCtrlInput = new bool[(int)ControlScheme._COUNT][];
		for (int idx=0; idx<_hasDoneTutorialCtrlInput.Length; idx++)
		{
			_hasDoneTutorialCtrlInput[idx] = new bool[(int)ControlInput._COUNT];
		}
	}

	public bool isDirty
	{
		get { return _dirty; }
	}

	///////////////////////////////////////////////////////////////
	// LOADING / SAVING
	///////////////////////////////////////////////////////////////
	public void Load(bool retryOnCRCFailure=true)
	{
		DebugOnly.Format("Loading persistent data");
		// Fields are read in the same order Save writes them. Keys such as DataKey.ID repeat for
		// every entry, so any change to one method must be mirrored in the other.
		DataReader dr = new DataReader("NoSeed", _filename);
		var now = System.DateTime.Now;
		// The default is the `now` captured above, and the first-run check further down relies on
		// that exact value.
		Game.inst.today = dr.GetDateTime(DataKey.Today, now);
		_playCounter = dr.GetInt(DataKey.PlayCounter, 0);
		_hasMadeIAP = dr.GetBool(DataKey.HasMadeIAP, false);
		_hasUsedShop = dr.GetBool(DataKey.HasUsedShop, false);
		_hasOpenedShop = dr.GetBool(DataKey.HasOpenedShop, false);
		_hasSeenComic = dr.GetBool(DataKey.HasSeenComic, false);
		_balloonProduction = dr.GetInt(DataKey.BalloonProduction, 5);

		_credits = dr.GetInt(DataKey.Credits, 0);
		_keys = dr.GetInt(DataKey.Keys, 5);
		_coinMultiplier = dr.GetInt(DataKey.CoinMultiplier, 1);
		_everyplayEnabled = dr.GetBool(DataKey.EveryplayEnabled, true);
		_facecamEnabled = dr.GetBool(DataKey.FacecamEnabled, false);
		_musicEnabled = dr.GetBool(DataKey.MusicEnabled, true);
		_soundFxEnabled = dr.GetBool(DataKey.SoundFxEnabled, true);
			
		// Assigning through the property walks the value to a scheme the device supports and marks
		// the data dirty; the final `_dirty = false` clears that again.
		controlScheme = (ControlScheme) dr.GetInt(DataKey.ControlScheme, 0);
		// Each stored scheme row carries its own input count, and the values fill the preallocated
		// tutorial array row by row.
		var ctrSchemes = dr.GetInt(DataKey.ControlSchemeCount, 0);
		for (int idx=0; idx<ctrSchemes; idx++)
		{
			var inputCount = dr.GetInt(DataKey.ControlInputCount, 0);
			for (int x=0; x<inputCount; x++)
			{
				_hasDoneTutorialCtrlInput[idx][x] = dr.GetBool(DataKey.HasCompletedTutorial, false);
			}
		}
		
		var statesCount = dr.GetInt(DataKey.HintStateCount, 0);
		
		for (int idx=0; idx<statesCount; idx++)
		{
			// Both hint arrays are read with the same count, because Save writes each of them with
			// its GameState-sized length.
			_hasSeenHintsForState[idx] = dr.GetBool(DataKey.HasSeenHintForState, false);			
		}
		for (int idx=0; idx<statesCount; idx++)
		{
			_hintPauseDelay[idx] = dr.GetFloat(DataKey.HintPauseDelay, 0);			
		}
		
		_pushToken = dr.GetString(DataKey.PushToken, null);
		_pushRegistration = dr.GetString(DataKey.PushRegistration, null);
		_unreadAchievements = dr.GetInt(DataKey.UnreadAchievements, 0);

		// Clearing the id and the cached ref means the `character.id` default read below runs the
		// getter's pick-first-character path.
		_activeCharacterRef = null;
		_activeCharacterId = null;
		_unlockedCharacters = new Dictionary<string, CharacterData>();
		var chars = dr.GetInt(DataKey.UnlockedCharacters, 0);
		for (int x=0; x<chars; x++) 
		{
			// CharacterData reads its own fields from the reader, so it must consume exactly what
			// CharacterData.Save wrote.
			var chr = new CharacterData(dr);
			_unlockedCharacters.Add(chr.id, chr);			
		}
		
		_stockedGear = new Dictionary<string, int>();
		var stockedGearCount = dr.GetInt(DataKey.StockedGear, -1);
		// 0 is a legit value!
		for (int x=0; x< stockedGearCount; x++)
		{
			string id = dr.GetString(DataKey.ID, string.Empty);
			int stock = dr.GetInt(DataKey.StockCount, 0);
			_stockedGear.Add(id, stock);
		}
		
		// Evaluating the default calls the character getter, which can unlock character 0 and set
		// the active id and ref as a side effect.
		_activeCharacterId = dr.GetString(DataKey.ActiveCharacter, character.id);

		_bossList = new Dictionary<string, BossData>();
		int bossNum = dr.GetInt (DataKey.Bosses, 0);
		for (int x=0; x < bossNum; x++) {
			BossData loadedBoss = new BossData(dr);
			DebugOnly.Format("Loaded boss {0}", loadedBoss.id);
			// A saved boss with no current definition is dropped, so the next Save no longer
			// writes it.
			if (Game.inst.GetBossDef (loadedBoss.id) != null)
			{
				_bossList[loadedBoss.id] = loadedBoss;
			}
		}
		
		_promoDates = new Dictionary<string, System.DateTime>();
		var promos = dr.GetInt(DataKey.Promotions, 0);
		for (int x=0; x<promos; x++)
		{
			var promo_id = dr.GetString(DataKey.ID, string.Empty);
			var date_val = dr.GetDateTime (DataKey.PromoDate, Game.inst.today);
			_promoDates[promo_id] = date_val;
		}
		
	   	// All 8 task slots start fresh at level 1 with progress 0, and only the slots present in
	   	// the file are overwritten by their stored index.
	   	_tasks = new TaskState[8];
		int count = _tasks.Length;
		for (int idx=0; idx<count; idx++)
		{
			_tasks[idx] = new TaskState();
		}
		int taskNum = dr.GetInt(DataKey.Tasks, 0);
		for (int idx=0; idx<taskNum; idx++)
		{
			int taskIndex = dr.GetInt(DataKey.TaskType, 0);
			_tasks[taskIndex] = new TaskState(dr);
		}
		
		_scheduledNotifDays.Clear();
		int notifDays = dr.GetInt(DataKey.ScheduledNotificationDays, 0);
		for (int idx=0; idx<notifDays; idx++)
		{
			long day = dr.GetLong (DataKey.Day, 0);
			_scheduledNotifDays.Add(day);
		}

		_hiddenHints.Clear();
		int numHiddenHints = dr.GetInt(DataKey.HiddenHints, 0);
		for (int idx=0; idx<numHiddenHints; idx++)
		{
			string id = dr.GetString (DataKey.HintId, string.Empty);
			_hiddenHints.Add(id);
		}

		// If the checksum fails, all PlayerPrefs are deleted and Load runs once more with retries
		// off, refilling the same fields. After the retry returns, the rest of this call still
		// runs.
		if (!dr.ChecksumOk())
		{
			Game.inst.platform.analytics.NewEvent("plyload:crcfailed");
			DebugOnly.Format("CRC check failed - Deleting all player prefs!");
			PlayerPrefs.DeleteAll();
			if (retryOnCRCFailure)
			{
				Load (false);
			}
			else
			{
				DebugOnly.Format("ERROR: CRC check failed again on cleaned prefs!");
			}
		}

		Game.inst.platform.analytics.NewEvent("plyload:controlscheme:" + controlScheme);

		// Game.inst.today matches `now` only when no date was stored. That marks a first run,
		// which gets 5 of each starter kit, each kit assigned to its slot on the active character.
		if (Game.inst.today.Equals(now))
		{
			Game.inst.platform.analytics.NewEvent("plyload:firstloadcontrolscheme:" + controlScheme);
			DebugOnly.Log("Setting default kits");
			_stockedGear = new Dictionary<string, int>();
			_stockedGear.Add ("kit_gun1", 5);
			_stockedGear.Add ("kit_heal1", 5);
			_stockedGear.Add ("kit_bloon1", 5);
				
			character.SetKitId(KitCat.DEFENCE, "kit_heal1");
			character.SetKitId(KitCat.DRONE, "kit_bloon1");
			character.SetKitId(KitCat.OFFENCE, "kit_gun1");
		}
		
		dr.Close();
		// Values loaded from storage count as saved, and so do the first-run defaults, so Save
		// writes nothing until something changes.
		_dirty = false;
	}

	public void Save()
	{
		if (!_dirty)
		{
			return;
		}

		DebugOnly.Format("Saving Player Data to {0}", _filename);
		DataWriter dw = new DataWriter("NoSeed", _filename);

		// Keep this order identical to Load; each counted collection writes its count first, then
		// its entries.
		dw.SetDateTime(DataKey.Today, Game.inst.today);
		dw.SetInt(DataKey.PlayCounter, _playCounter);
		dw.SetBool(DataKey.HasMadeIAP, _hasMadeIAP);
		dw.SetBool(DataKey.HasUsedShop, _hasUsedShop);
		dw.SetBool(DataKey.HasOpenedShop, _hasOpenedShop);
		dw.SetBool(DataKey.HasSeenComic, _hasSeenComic);
		dw.SetInt(DataKey.BalloonProduction, _balloonProduction);
		dw.SetInt(DataKey.Credits, _credits);
		dw.SetInt(DataKey.Keys, _keys);
		dw.SetInt(DataKey.CoinMultiplier, _coinMultiplier);	
		dw.SetBool(DataKey.EveryplayEnabled, _everyplayEnabled);
		dw.SetBool(DataKey.FacecamEnabled, _facecamEnabled);
		dw.SetBool(DataKey.MusicEnabled, _musicEnabled);
		dw.SetBool(DataKey.SoundFxEnabled, _soundFxEnabled);

		dw.SetInt(DataKey.ControlScheme, (int) controlScheme);
		
		dw.SetInt(DataKey.ControlSchemeCount, _hasDoneTutorialCtrlInput.Length);
		for (int idx=0; idx< _hasDoneTutorialCtrlInput.Length; idx++)
		{
			dw.SetInt(DataKey.ControlInputCount, _hasDoneTutorialCtrlInput[idx].Length);
			for (int x=0; x<_hasDoneTutorialCtrlInput[idx].Length; x++)
			{
				dw.SetBool(DataKey.HasCompletedTutorial , _hasDoneTutorialCtrlInput[idx][x]);
			}
		}
		
		dw.SetInt(DataKey.HintStateCount, _hasSeenHintsForState.Length);
		
		for (int idx=0; idx<_hasSeenHintsForState.Length; idx++)
		{
			dw.SetBool(DataKey.HasSeenHintForState, _hasSeenHintsForState[idx]);			
		}
		for (int idx=0; idx<_hintPauseDelay.Length; idx++)
		{
			dw.SetFloat(DataKey.HintPauseDelay, _hintPauseDelay[idx]);			
		}
		
		dw.SetString(DataKey.PushToken, _pushToken);
		dw.SetString(DataKey.PushRegistration, _pushRegistration);
		dw.SetInt(DataKey.UnreadAchievements, _unreadAchievements);

		dw.SetInt (DataKey.UnlockedCharacters, _unlockedCharacters.Count);
		foreach (var chr in _unlockedCharacters.Values)
		{
			chr.Save(dw);
		}

		dw.SetInt (DataKey.StockedGear, _stockedGear.Count);
		foreach (var kvp in _stockedGear)
		{
			dw.SetString(DataKey.ID, kvp.Key);
			dw.SetInt (DataKey.StockCount, kvp.Value);
		}
		dw.SetString(DataKey.ActiveCharacter, _activeCharacterId);

		dw.SetInt (DataKey.Bosses, _bossList.Count);
		foreach (BossData bossData in _bossList.Values)
		{
			bossData.Save(dw);
		}

		dw.SetInt(DataKey.Promotions, _promoDates.Count);
		foreach (var kvp in _promoDates)
		{
			dw.SetString(DataKey.ID, kvp.Key);
			dw.SetDateTime(DataKey.PromoDate, kvp.Value);
		}

		dw.SetInt(DataKey.Tasks, _tasks.Length);
		for (int idx=0; idx<_tasks.Length; idx++)
		{
			// Each task writes its array index before its state, and Load uses that index to put
			// the state back into the same slot.
			dw.SetInt(DataKey.TaskType, idx);
			_tasks[idx].Save(dw);
		}
		

		// Cleanup the notif. scheduled days
		long yesterday = (long) JulianDate.daysOnly(JulianDate.encode(System.DateTime.Now)) - 1;
// Example: if today's Julian day is 1000, yesterday is 999, so days 999 and later are kept and 998
// and earlier are dropped before writing.
_scheduledNotifDays.RemoveWhere((long day) => day < yesterday);
		
		dw.SetInt(DataKey.ScheduledNotificationDays, _scheduledNotifDays.Count);
		foreach (var day in _scheduledNotifDays)
		{
			dw.SetLong(DataKey.Day, day);
		}

		dw.SetInt(DataKey.HiddenHints, _hiddenHints.Count);
		foreach (var id in _hiddenHints)
		{
			dw.SetString(DataKey.HintId, id);
		}

		// Called last, after every value has been written, because Load checks the checksum only
		// after reading all of them.
		dw.ChecksumSet();
		DebugOnly.Format("Saving Player Data Completed!");
		_dirty = false;
	}

	///////////////////////////////////////////////////////////////
	// GENERAL
	///////////////////////////////////////////////////////////////
	public int credits
	{
		get { return _credits; }
	}
	
	public int keys
	{
		get { return _keys; }
	}

	public int coinMultiplier
	{
		get { return _coinMultiplier; }
		set
		{
			// This setter marks the data dirty only when the value actually changes, and the other
			// simple setters below follow the same pattern.
			if (_coinMultiplier != value)
			{
				_coinMultiplier = value;
				_dirty = true;
			}
		}
	}
	

	public bool everyplayEnabled
	{
		get { return _everyplayEnabled; }
		set
		{
			if (_everyplayEnabled != value)
			{
				_everyplayEnabled = value;
				_dirty = true;
			}
		}
	}
	
	public bool facecamEnabled
	{
		get { return _facecamEnabled; }
		set
		{
			if (_facecamEnabled != value)
			{
				_facecamEnabled = value;
				_dirty = true;
			}
		}
	}
		

	public int balloonProduction
	{
		get { return _balloonProduction; }
		set
		{
			if (_balloonProduction != value)
			{
				_balloonProduction = value;
				_dirty = true;
			}
		}
	}
	
	public bool hasMadeIAP
	{
		get { return _hasMadeIAP; }
		set
		{
			if (_hasMadeIAP != value)
			{
				_hasMadeIAP = value;
				_dirty = true;
			}
		}
	}

	public bool hasOpenedShop
	{
		get { return _hasOpenedShop; }
		set
		{
			if (_hasOpenedShop != value)
			{
				_hasOpenedShop = value;
				_dirty = true;
			}
		}
	}
	
	public bool hasUsedShop
	{
		get { return _hasUsedShop; }
		set
		{
			if (_hasUsedShop != value)
			{
				_hasUsedShop = value;
				_dirty = true;
			}
		}
	}
	
	public bool hasSeenComic
	{
		get { return _hasSeenComic; }
		set
		{
			if (_hasSeenComic != value)
			{
				_hasSeenComic = value;
				_dirty = true;
			}
		}
	}
	
	public int playCounter
	{
		get { return _playCounter; }
		set
		{
			if (_playCounter != value)
			{
				_playCounter = value;
				_dirty = true;
			}
		}
	}

	public bool HasDoneTutorial(ControlScheme method, ControlInput input)
	{
		// Indexed by the enum values directly; both must lie within the sizes allocated in the
		// constructor.
		return _hasDoneTutorialCtrlInput[(int) method][(int) input];
	}
	
	public void SetHasDoneTutorial(ControlScheme method, ControlInput input)
	{
		if (!_hasDoneTutorialCtrlInput[(int) method][(int) input])
		{
			_hasDoneTutorialCtrlInput[(int) method][(int) input] = true;
			_dirty = true;
		}
	}

	public float HintPauseDelay(GameState state)
	{
		// A stored delay counts only after hints for that state have been marked seen; until then
		// this returns 0 whatever was set.
		if (_hasSeenHintsForState[(int)state])
		{
			return _hintPauseDelay[(int)state];
		}
		else
		{
			return 0f;
		}
	}

	public void SetHintPauseDelay(GameState state, float delay)
	{
		if (_hintPauseDelay[(int)state] != delay)
		{
			_hintPauseDelay[(int)state] = delay;
			_dirty = true;
		}
	}

	public bool HasSeenHintsForState(GameState state)
	{
		return _hasSeenHintsForState[(int)state];
	}

	public void SetHasSeenHintsForState(GameState state)
	{
		// Unlike the other setters, this marks the data dirty even when the flag was already true.
		_hasSeenHintsForState[(int)state] = true;
		_dirty = true;
	}
	
	public bool musicEnabled
	{
		get { return _musicEnabled; }
		set
		{
			if (_musicEnabled != value)
			{
				_musicEnabled = value;
				_dirty = true;
			}
		}
	}
	
	public bool soundFxEnabled
	{
		get { return _soundFxEnabled; }
		set
		{
			if (_soundFxEnabled != value)
			{
				_soundFxEnabled = value;
				_dirty = true;
			}
		}
	}
	
	public string pushToken
	{
		get { return _pushToken; }
		set { 
			// Compared with TextUtil.AreEqual rather than ==, so that only a real change of token
			// raises the dirty flag.
			if (!TextUtil.AreEqual (_pushToken, value))
			{
				_pushToken = value;
				_dirty = true;
			}
		}
	}
	

	public string pushRegistration
	{
		get { return _pushRegistration; }
		set { 
			if (!TextUtil.AreEqual (_pushRegistration, value))
			{
				_pushRegistration = value;
				_dirty = true;
			}
		}
	}
	
	public int unreadAchievements
	{
		get
		{
			return _unreadAchievements;
		}
		
		set
		{
			if (_unreadAchievements != value)
			{
				_unreadAchievements = value;
				_dirty = true;
			}
		}
	}
	
	public int unclaimedTasks
	{
		get
		{
			int result = 0;
			// Each array index is cast to TaskType, so slot order must follow TaskType values. For
			// example, level 2 with baseLimit 10 gives a limit of 20, and a progress of 20 or more
			// counts as unclaimed.
			for (int idx=0; idx<_tasks.Length; idx++)
			{
				var ts = _tasks[idx];
				var type = (TaskType) idx;
				if (ts.progress >= ts.GetCurrentLimit(type))
				{
					result++;
				}
			}
			return result;
		}
	}
	
	public int GetCurrentTaskLimit(TaskType type)
	{
		return _tasks[(int)type].GetCurrentLimit(type);	
	}
	
	public int GetCurrentTaskReward(TaskType type)
	{
		return _tasks[(int)type].GetCurrentReward(type);	
	}
	
	public int GetCurrentTaskProgress(TaskType type)
	{
		return _tasks[(int)type].progress;	
	}
	
	public void BumpTaskLevel(TaskType type)
	{
		// Raises the level, which scales both limit and reward, and resets progress to 0.
		_tasks[(int)type].BumpLevel();
		_dirty = true;
	}

	// Note: type cast
	public bool UpdateTaskProgress(TaskType type, float progress = -1)
	{ 
		if ((int)type < _tasks.Length)
		{
			TaskState state = _tasks[(int)type];
			// A task already at its limit ignores updates and returns false, so progress cannot
			// grow past the current level's limit.
			bool atLimit = (state.progress >= GetCurrentTaskLimit(type));
			if (!atLimit)
			{
				// A negative argument (the default) adds 1. Otherwise the value is truncated to an
				// int and set, and an unchanged value returns false without marking dirty.
				if (progress < 0)
				{
					state.progress++;
				}
				else if (progress != state.progress)
				{
					state.progress = (int) progress;
				}
				else  return false;
				
				// The result is clamped to the limit. For example, with a limit of 20, passing 25
				// stores 20 and returns true; going from 19 to 20 by increment also returns true.
				int limit = GetCurrentTaskLimit(type);
				if (state.progress > limit)
				{
					state.progress = limit;
				}

				_dirty = true;
				return (state.progress >= limit);
			}
		}
		return false;
	}
	
	///////////////////////////////////////////////////////////////
	// CONTROL CONFIG
	///////////////////////////////////////////////////////////////
	public ControlScheme controlScheme
	{
		get { return _controlScheme; }
		set 
		{
			// Tries schemes in NextControlScheme order until one suits the device. The loop always
			// ends, because a handheld accepts BUTTONS and any other device accepts KEYBOARD.
			// Example: a desktop without a gyro goes GYRO, BUTTONS, SWIPE, then KEYBOARD.
			_controlScheme = value;
			bool ok = false;
			while (!ok)
			{
				switch (_controlScheme)
				{
					default:
					case ControlScheme.GYRO:
						// Turns the gyro on as it checks; the scheme counts as supported only if
						// the flag reads back as enabled.
						Input.gyro.enabled = true;
						if (Input.gyro.enabled)
						{
							ok = true;
						}
						else
						{
							_controlScheme = NextControlScheme();
						}
						break;
						
					case ControlScheme.BUTTONS:
						if (SystemInfo.deviceType == DeviceType.Handheld)
						{
							ok = true;
						}
						else
						{							
							_controlScheme = NextControlScheme();
						}						
						break;

					case ControlScheme.SWIPE:
						if (SystemInfo.deviceType == DeviceType.Handheld)
						{
							ok = true;
						}
						else
						{							
							_controlScheme = NextControlScheme();
						}						
						break;

					case ControlScheme.KEYBOARD:
						if (SystemInfo.deviceType != DeviceType.Handheld)
						{
							ok = true;
						}
						else
						{							
							_controlScheme = NextControlScheme();
						}						
						break;
				}
			}
			
			// Marks dirty even if the chosen scheme equals the previous one.
			_dirty = true;
		}
	}
	
	public ControlScheme NextControlScheme()
	{
		// Works from the current _controlScheme field, not from an argument, which is why the
		// setter assigns the field before calling it. Unknown values are treated like GYRO.
		switch (_controlScheme)
		{		
			default:
			case ControlScheme.GYRO		: return ControlScheme.BUTTONS;
			case ControlScheme.BUTTONS	: return ControlScheme.SWIPE;
			case ControlScheme.SWIPE	: return ControlScheme.KEYBOARD;
			case ControlScheme.KEYBOARD	: return ControlScheme.GYRO;
		}
	}

	///////////////////////////////////////////////////////////////
	// BOSSES & SCORING
	///////////////////////////////////////////////////////////////

	public int totalScore 
	{
		get {
			int score = 0;
			// Sums the local high scores of stored bosses only; bosses never fetched through
			// GetBoss add nothing.
			foreach (BossData bossData in _bossList.Values)
			{
				score += bossData.localHighScore.score;
			}
			return score;
		}
	}

	public CharacterData character
	{
		get
		{
			// With no active id, this picks the first character in the dictionary's enumeration
			// order, unlocking character 0 from Game.inst.characters if none are unlocked.
			if (_activeCharacterId == null || _activeCharacterId.Length == 0)
			{
				DebugOnly.Log("No active character - picking one!");
				if (null == _unlockedCharacters)
				{
					_unlockedCharacters = new Dictionary<string, CharacterData>();
				}
				if (0 == _unlockedCharacters.Count)
				{
					DebugOnly.Log("No unlocked characters - unlocking character 0!");
					CharacterDef cdef = Game.inst.characters[0];
					_unlockedCharacters.Add (cdef.id, new CharacterData(cdef));
				}
				var et = _unlockedCharacters.Values.GetEnumerator();
				et.MoveNext();
				_activeCharacterId = et.Current.id;
				DebugOnly.Log ("Setting active character to " +  _activeCharacterId);
			}
			
			// The cache is refreshed whenever the id changes, and the id must be a key of
			// _unlockedCharacters or the lookup throws.
			if (_activeCharacterRef == null || !_activeCharacterId.Equals(_activeCharacterRef.id))
			{
				_activeCharacterRef = _unlockedCharacters[_activeCharacterId];
				DebugOnly.Log ("Setting active character ref to " + _activeCharacterRef);
			}
			return _activeCharacterRef;
		}
		
		set
		{
			// Adds or replaces the entry under its id and makes it the active character.
			_unlockedCharacters[value.id] = value;
			_activeCharacterRef = value;
			_activeCharacterId = value.id;
			_dirty = true;
		}
	}
	
	public CharacterData GetCharacterData(CharacterDef def)
	{
		// Reading character first makes sure that at least one character is unlocked before the
		// lookup.
		var c = character;
		if (c == null) {
			DebugOnly.Log ("!! No current character !!");
		}

		CharacterData result;
		// Returns null for characters that have not been unlocked.
		if (_unlockedCharacters.TryGetValue(def.id, out result))
		{
			return result;
		}
		else
		{
			DebugOnly.Log("Character " + def.id + " is locked!");
			return null;
		}
	}

	public bool IsGearUnlocked(string gearId)
	{
		return _stockedGear.ContainsKey(gearId);
	}
	
	public int GetGearStock(string gearId)
	{
		int stock = 0;
		// Guards null, which a Dictionary lookup rejects; null and unknown ids both give a stock
		// of 0.
		if ( gearId != null ) 
		{
			_stockedGear.TryGetValue(gearId, out stock);
		}
		return stock;
	}
	
	public void SetGearStock(string gearId, int stock)
	{
		DebugOnly.Log("Setting gear stock " + gearId + ":" + stock);
		// Adding a key here also unlocks the gear, as far as IsGearUnlocked is concerned.
		_stockedGear[gearId] = stock;
		_dirty = true;
	}

	///////////////////////////////////////////////////////////////
	// BOSSES
	///////////////////////////////////////////////////////////////
	public BossData GetBoss(string id) {
		BossData bossData;
		// A missing boss is created and stored on demand without marking the data dirty, so it is
		// only written when something else triggers a Save.
		if (!_bossList.TryGetValue (id, out bossData))
		{
			bossData = new BossData (id);
			_bossList [id] = bossData;
		}
		return bossData;
	}

	public void ResubmitHighscores(string userId) 
	{
		foreach (var bossData in _bossList.Values) {
			bossData.ResubmitHighscores(userId);		
		}
	}
	
	///////////////////////////////////////////////////////////////
	// PROMOTIONS
	///////////////////////////////////////////////////////////////

	/**
	 * Produces a list of all the promos which meet their enabled criteria
	 */
	public List<PromoDef> GetEnabledPromotions()
	{
		var result = new List<PromoDef>();
		// V4VC promos need the incentive ad zone to be available, and the social types need a
		// connection from the backend. All other types are always included.
		foreach (var promoDef in Game.inst.platform.promos)
		{			
			bool add = true;
			switch (promoDef.type)
			{
			case PromoType.V4VC:
				if (!Game.inst.CanShowAd(AdZone.PromoIncentive))
				{
					add = false;
				}
				break;
			case PromoType.Like:
			case PromoType.Share:
			case PromoType.Invite:
			case PromoType.Rate:
				var social = Game.inst.platform.backend.GetSocialConnect(promoDef.social);
				if (null == social)
				{
					add = false;
				}
				break;
			}
			if (add)
			{
				result.Add(promoDef);
			}
		}
		return result;
	}
	
	/**
	 * Produces a list of all the promos which meet their enabled criteria
	 */
	public List<PromoDef> GetTodaysPromotions()
	{
		// Filters by frequency first, then uses the same availability checks as
		// GetEnabledPromotions. A promo that has never been applied always passes the frequency
		// step.
		System.DateTime yesterday = Game.inst.today.AddDays(-1);
		
		var result = new List<PromoDef>();
		foreach (var promoDef in Game.inst.platform.promos)
		{			
			bool add = true;
			System.DateTime lastApplied;
			if (_promoDates.TryGetValue(promoDef.id, out lastApplied))
			{		
				switch (promoDef.freq)
				{
				case PromoFrequency.Allways:
					// good to go
					break;

				case PromoFrequency.Daily:
					// Excluded if last applied at or after exactly one day before Game.inst.today.
					// With today at day 10, a use on day 9 blocks it and a use on day 8 does not.
					if (lastApplied >= yesterday)
					{
						add = false;
					}
					break;
				
				case PromoFrequency.Once:
					// Once means that any recorded application removes the promo for good.
					add = false;
					break;
				}
			}
			
			if (add)
			{
				switch (promoDef.type)
				{
				case PromoType.V4VC:
					if (!Game.inst.CanShowAd(AdZone.PromoIncentive))
					{
						add = false;
					}
					break;
				case PromoType.Like:
				case PromoType.Share:
				case PromoType.Invite:
				case PromoType.Rate:
					var social = Game.inst.platform.backend.GetSocialConnect(promoDef.social);
					if (null == social)
					{
						add = false;
					}
					break;
				}
			}
			
			if (add)
			{
				result.Add(promoDef);
			}
		}
		return result;
	}

	/**
	 * Marks the promo as used and applies the rewards
	 */
	public void ApplyPromotion(PromoDef def)
	{
		// Records Game.inst.today as the last use for frequency checks. The promo type is cast to
		// EarnCreditsMethod, so the numeric values of the two enums must line up.
		_promoDates[def.id] = Game.inst.today;
		EarnCredits(def.currency, def.amount, (EarnCreditsMethod) def.type);
	}
	
	///////////////////////////////////////////////////////////////
	// CREDIT SYSTEM
	///////////////////////////////////////////////////////////////
	public void EarnCredits(CreditsType currency, int amount, EarnCreditsMethod how)
	{
		// A zero amount changes nothing and is not reported to the backend.
		if (amount == 0)
		{
			return;
		}

		// Coins go to credits and Dryers go to keys; for any other currency only the backend is
		// notified.
		switch (currency)
		{
		case CreditsType.Coins :
			_credits += amount;
			break;

		case CreditsType.Dryers :
			_keys += amount;
			break;
		}
		Game.inst.platform.backend.EarnCredits(currency, amount, how);
		_dirty = true;
	}
	
	public void SpendCredits(CreditsType currency, int amount, string item)
	{
		// Subtracts without checking the balance, so callers must confirm the player can afford
		// the item first.
		switch (currency)
		{
		case CreditsType.Coins :
			_credits -= amount;
			break;
			
		case CreditsType.Dryers :
			_keys -= amount;
			break;
		}
		Game.inst.platform.backend.SpendCredits(currency, amount, item);
		_dirty = true;
	}

	public bool HasScheduledNotification(long targetday)
	{
		return _scheduledNotifDays.Contains(targetday);
	}
	public void SetHasScheduledNotification(long targetday)
	{
		// Adding an existing day is a no-op and leaves the dirty flag unchanged.
		if (!_scheduledNotifDays.Contains(targetday))
		{
			_scheduledNotifDays.Add(targetday);
			_dirty = true;
		}
	}
	
	public void HideHint(string textId)
	{
		// Hidden hint ids are stored once, and hiding an id a second time does not mark dirty.
		if (!_hiddenHints.Contains(textId))
		{
			_hiddenHints.Add(textId);
			_dirty = true;
		}
	}
	
	public bool IsHintHidden(string textId)
	{
		return _hiddenHints.Contains(textId);
	}
}
