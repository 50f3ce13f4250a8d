/*
 * Offline backend that answers every request at once with an empty, null, false or "not supported"
 * result, or by doing nothing. Its only state is a flag set by the first Login, which loads the
 * locally saved profile and player data, and a table of social connections. UpdateUserSettings
 * passes settings changes on to those connections.
 */
using System;
using System.Collections.Generic;

public class BackendSupportNone : BackendSupport
{
	/// <summary>
	/// Set by the first Login and never cleared. It ensures the local load happens once and decides
	/// what authenticationStatus reports.
	/// </summary>
	protected bool _isLoaded;
	protected PlayerProfile _profile = new PlayerProfile();
	protected Dictionary<SocialConnectType, SocialConnect> _socialConnections = new Dictionary<SocialConnectType, SocialConnect>();


	#region PlayerProfile
	public PlayerProfile PlayerProfile { get { return _profile; } }
	#endregion


	#region SocialConnections
	public void RegisterSocialConnect(SocialConnectType method, SocialConnect handler)
	{
		// Indexer assignment replaces a handler already registered for the same type instead of
		// throwing.
		_socialConnections[method] = handler;
	}
	public SocialConnect GetSocialConnect(SocialConnectType m)
	{
		SocialConnect result;
		// TryGetValue leaves result null when nothing is registered for the type, so callers get
		// null.
		_socialConnections.TryGetValue(m, out result);
		return result;
	}
	#endregion

	public void UpdateUserSettings()
	{
		foreach (var v in _socialConnections.Values) {
			v.UserSettingsChanged();
		}
	}

	#region session
	public virtual void SetPushId(string pushId)
	{
	}
	#endregion


	#region Authentication

	public virtual void Login(AuthenticatedEvent onAuthenticationComplete)
	{
		// Only the first call loads; later calls go straight to the callback.
		if (!_isLoaded) {
			DebugOnly.Format("First login, loading last profile");
			// Set before loading, so a load that throws still counts as loaded and is never
			// retried.
			_isLoaded = true;
			// Exceptions from either load are swallowed so the callback below still runs. If the
			// profile load throws, the player data load is skipped.
			try {
				_profile.Load();
				Game.inst.playerData.Load(true);
			}
			catch {
			}
		}
		// Runs synchronously on every call, always reporting Anonymous.
		onAuthenticationComplete(AuthenticationStatus.Anonymous);
	}
	#endregion

	public virtual void UpdateAccount(string uid, string pwd, SocialConnectType method, RegistrationEvent onRegistrationCompleted)
	{
		onRegistrationCompleted("not supported");
	}
	public virtual void UpdateProfile(PlayerProfile playerProfile, Action<bool> callback)
	{
		callback(false);
	}
	public virtual void LoadFriends(Action<Dictionary<string, PlayerProfile>> callback)
	{
		// A new empty dictionary is built on each call.
		callback(new Dictionary<string, PlayerProfile>());
	}
	public virtual void LoadProfile(string id, Action<PlayerProfile> callback)
	{
		callback(null);
	}

	#region scores
	public virtual void LoadLeaderBoardBoss(BossDef boss, int fromRank, int toRank, bool alwaysIncludeFriends, bool ranksAroundMe, BoardLoadedEvent ondone)
	{
		// Every leaderboard query returns a new empty list synchronously.
		ondone(new List<HighScore>());
	}
	public virtual void LoadLeaderBoardUber(int fromRank, int toRank, bool alwaysIncludeFriends, bool ranksAroundMe, BoardLoadedEvent ondone)
	{
		ondone(new List<HighScore>());
	}
	public virtual void LoadLeaderBoardDaily(int fromRank, int toRank, bool alwaysIncludeFriends, bool ranksAroundMe, BoardLoadedEvent ondone)
	{
		ondone(new List<HighScore>());
	}
	public virtual void LoadLeaderBoardWeekly(int fromRank, int toRank, bool alwaysIncludeFriends, bool ranksAroundMe, BoardLoadedEvent ondone)
	{
		ondone(new List<HighScore>());
	}
	public virtual void RegisterBossScore(BossDef def, int score, int dist, int bossKills, int totalKills, int throws, int water, int coins, int continueCost)
	{

	}
	public virtual void RegisterUberScore(int score)
	{
	}
	#endregion

	#region currencies
	public virtual void EarnCredits(CreditsType type, int amount, EarnCreditsMethod how)
	{
	}
	public virtual void SpendCredits(CreditsType type, int amount, string item_id)
	{

	}
	#endregion

	#region social
	/// <summary>
	/// The callback is never invoked.
	/// </summary>
	public virtual void Follow(string id, bool unfollow, Action<PlayerProfile> callback)
	{
	}
	public virtual bool IsFriend(string playerid)
	{
		return false;
	}
	/// <summary>
	/// A new empty list is built on each access.
	/// </summary>
	public virtual List<SocialConnectType> AuthenticationMethods { get { return new List<SocialConnectType>(); } }

	#endregion

	// signaling
	public virtual bool LeaderBoardsStale {
		get {
			return false;
		}
		set {

		}
	}
	public virtual AuthenticationStatus authenticationStatus {
		// Before the first Login this returns NotAuthenticated; after it, Anonymous.
		get { return _isLoaded ? AuthenticationStatus.Anonymous : AuthenticationStatus.NotAuthenticated; }
	}
}
