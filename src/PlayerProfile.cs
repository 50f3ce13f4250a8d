/*
 * Holds the local player's profile and stores it in "profile.bin" through DataReader and
 * DataWriter, handling keys in one fixed order. Most setters compare the new value with the
 * current one and set a dirty flag only on a change. Save writes only when that flag is set and
 * then clears it. Achievements are kept one per id, and AddAchievement replaces an entry only with
 * a higher level. Synchronize copies id, name and social counts from another profile without
 * marking this one dirty.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerProfile {
	private string _name = "(anonymous)";
	private string _character = string.Empty;
	private string _headGear = string.Empty;
	private string _bodyGear = string.Empty;
	private string _feetGear = string.Empty;
	private string _uid;
	private string _pwd;
	private string _id = string.Empty;
	private SocialConnectType _authMethod;
	private Dictionary<string, Achievement> _achievements = new Dictionary<string, Achievement>();
	private int _following = 0;
	private int _followers = 0;
	private bool _friend;
	/// <summary>
	/// Set by the change-checking setters and by AddAchievement, and cleared only by Save. The id,
	/// authMethod and friend setters and Synchronize leave it untouched, so changes made only
	/// through them are not written.
	/// </summary>
	private bool _dirty = false;
	private string _filename = "profile.bin";
	
	public void Load () 
	{
		// Keys are read in the same order Save writes them. Achievements follow as a count, then
		// that many groups of type, boss id and level, so Load and Save must stay in step.
		var reader = new DataReader("NoSeed", _filename);
		_id = reader.GetString( DataKey.ID, "0");
		_authMethod = (SocialConnectType)reader.GetInt( DataKey.AuthMethod );
		// With no stored name, the social platform's user name is used, or "(anonymous)" if that
		// is null.
		_name = reader.GetString( DataKey.Name, Social.Active.localUser.userName == null ? "(anonymous)" : Social.Active.localUser.userName);
		_character = reader.GetString( DataKey.ActiveCharacter, string.Empty);
		_headGear = reader.GetString( DataKey.ActiveHeadGear, string.Empty);
		_bodyGear = reader.GetString( DataKey.ActiveBodyGear, string.Empty);
		_feetGear = reader.GetString( DataKey.ActiveLegsGear, string.Empty);
		_uid = reader.GetString( DataKey.BackendUser, string.Empty);
		_pwd  = reader.GetString( DataKey.BackendPassword, string.Empty);
		_following = reader.GetInt ( DataKey.Following );
		_followers = reader.GetInt ( DataKey.Followers );
		// friend is not stored and is always true after loading.
		_friend = true;
		int achievementCount = reader.GetInt ( DataKey.Achievement );
		for ( int i = 0; i < achievementCount; ++i ) {
			Achievement achi = new Achievement ( (AchievementType)reader.GetInt( DataKey.AchievementType ),
			                                     reader.GetString ( DataKey.BossId, string.Empty),
			                                     reader.GetInt ( DataKey.Level ));
			// Entries with the same id overwrite each other, so the last one read wins.
			_achievements[achi.id] = achi;
		}
		DebugOnly.Format ("Loaded profile with ID {0}", _id);
		reader.Close();
	}
	
	public void Save () 
	{
		if ( !_dirty ) return;
		DebugOnly.Format ("Saving profile with ID {0}", _id);
		var writer = new DataWriter("NoSeed", _filename);
		writer.SetString(DataKey.ID, _id);
		writer.SetInt ( DataKey.AuthMethod, (int)_authMethod );
		writer.SetString(DataKey.Name, _name);
		writer.SetString(DataKey.ActiveCharacter, _character);
		writer.SetString(DataKey.ActiveHeadGear, _headGear);
		writer.SetString(DataKey.ActiveBodyGear, _bodyGear);
		writer.SetString(DataKey.ActiveLegsGear, _feetGear);
		writer.SetString(DataKey.BackendUser, _uid);
		writer.SetString (DataKey.BackendPassword, _pwd);
		writer.SetInt( DataKey.Following, _following );
		writer.SetInt( DataKey.Followers, _followers );
		writer.SetInt( DataKey.Achievement, _achievements.Count);
		// Each achievement is written as type, boss id, level, the same order Load reads them in.
		foreach ( var achi in _achievements.Values ) {
			writer.SetInt( DataKey.AchievementType, (int)achi.type );
			writer.SetString( DataKey.BossId, achi.bossId );
			writer.SetInt( DataKey.Level, achi.level );
		}
		writer.ChecksumSet();
		// The flag is cleared only after every value and the checksum step have been written.
		_dirty = false;
	}
	
	public void Synchronize ( PlayerProfile profile )
	{
		// A null profile changes nothing; outfit, login and achievements are never copied.
		if ( profile != null ) {
			DebugOnly.Format ("Synchronizing PlayerID:{0} to {1} ", _id, profile.id);
			_id = profile._id;
			_name = profile.name;
			_followers = profile.followers;
			_following = profile.following;
		}
	}
	
	public string name {
		get { return _name; }
		set { 
			if ( TextUtil.AreEqual ( value, _name ) ) 
				return;
			_name = value;
			_dirty = true; 
		}
	}

	public string character {
		get { return _character; }
		set { 
			if ( TextUtil.AreEqual ( value, _character ) ) 
				return;
			_character = value;
			_dirty = true; 
		}
	}
	public string headGear {
		get { return _headGear; }
		set { 
			if ( TextUtil.AreEqual ( value, _headGear ) ) 
				return;
			_headGear = value;
			_dirty = true; 
		}
	}
	public string bodyGear {
		get { return _bodyGear; }
		set { 
			if ( TextUtil.AreEqual ( value, _bodyGear ) ) 
				return;
			_bodyGear = value;
			_dirty = true; 
		}
	}
	public string feetGear {
		get { return _feetGear; }
		set { 
			if ( TextUtil.AreEqual ( value, _feetGear ) ) 
				return;
			_feetGear = value;
			_dirty = true; 
		}
	}
	public string uid {
		get { return _uid; }
		set { 
			if ( TextUtil.AreEqual ( value, _uid ) ) 
				return;
			_uid = value;
			_dirty = true; 
		}
	}
	public string pwd {
		get { return _pwd; }
		set { 
			if ( TextUtil.AreEqual ( value, _pwd ) ) 
				return;
			_pwd = value;
			_dirty = true; 
		}
	}
	public string id {
		get { return _id; }
		set { _id = value; }
	}
	public SocialConnectType authMethod {
		get { return _authMethod; }
		set { _authMethod = value; }
	}
	public int following {
		get { return _following; }
		set { 
			if ( _following == value )
				return;
			_following = value;
			_dirty = true; 
		}
	}
	public int followers {
		get { return _followers; }
		set { 
			if ( _followers == value ) 
				return;
			_followers = value;
			_dirty = true; 
		}
	}
	public bool friend {
		get { return _friend; }
		set { _friend = value; }
	}
	
	public bool isDirty {
		get { return _dirty; }
	}
	
	/// <summary>
	/// A live view of the stored values: it shows later additions, and adding an achievement while
	/// enumerating it throws.
	/// </summary>
	public Dictionary<string, Achievement>.ValueCollection achievements {
		get {
			return _achievements.Values;
		}
	}
	
	/// <summary>
	/// Never returns null; a missing achievement comes back as a new, unstored level-0 Achievement.
	/// </summary>
	public Achievement GetAchievement ( AchievementType type, string bossId )
	{
		Achievement achi = null;
		if ( !_achievements.TryGetValue( Achievement.MakeId ( type, bossId ), out achi ) ) {
			achi = new Achievement( type, bossId, 0 );
		}
		return achi;
	}
	
	/// <summary>
	/// Returns true only when the entry is stored. For example, with level 2 stored, adding level 2
	/// or 1 returns false, while level 3 replaces it and marks the profile dirty. A new level-0
	/// achievement is never stored, because the placeholder already has level 0.
	/// </summary>
	public bool AddAchievement ( Achievement achievement )
	{
		var oldAchi = GetAchievement( achievement.type, achievement.bossId );
		if ( oldAchi.level >= achievement.level )
			return false;
		_achievements[achievement.id] = achievement;
		_dirty = true;
		return true;
	}
	
	/// <summary>
	/// Fills the localized "SHARE.Profile" text with the player's name and follower count.
	/// </summary>
	public string GetAsShareText ()
	{
		return Localization.Format( "SHARE.Profile", _name, _followers );
	}
}
