/*
 * Declares the contract a backend service fulfils for sign-in, profiles, friends, leaderboards,
 * score submission and credit accounting, together with the callback delegates it reports through.
 * Most operations return void and hand their result to a delegate, so a caller continues when that
 * delegate fires rather than on return. Social connect handlers are registered per
 * SocialConnectType and later fetched by the same key.
 */
using System.Collections.Generic;
using System;

/// <summary>
/// Receives one of the three AuthenticationStatus values once a login attempt finishes.
/// </summary>
public delegate void AuthenticatedEvent( AuthenticationStatus status );
public enum AuthenticationStatus
{
	NotAuthenticated,
	Anonymous,
	Registered,
}

public delegate void RegistrationEvent( string error );
public delegate void LeaderBoardEvent(string id, float val);
public delegate void BoardLoadedEvent(List<HighScore> highScore);

public interface BackendSupport
{
	List<SocialConnectType> AuthenticationMethods { get; }

	PlayerProfile PlayerProfile { get; }

    void SetPushId(string pushId);
	
	void Login(AuthenticatedEvent onAuthenticationComplete);
	
	// Update user account with login info
	void UpdateAccount(string uid, string pwd, SocialConnectType method, RegistrationEvent onRegistrationCompleted);
	
	// Update using playerprofile
	void UpdateProfile(PlayerProfile playerProfile, Action<bool> callback);
	
	void LoadFriends(Action<Dictionary<string, PlayerProfile>> callback);
	// Load profile from id
	void LoadProfile(string id, Action<PlayerProfile> callback);
	
	// Loads a leaderboard
	void LoadLeaderBoardBoss(BossDef boss, int fromRank, int toRank, bool alwaysIncludeFriends, bool ranksAroundMe, BoardLoadedEvent ondone);
	/// <summary>
	/// The uber, daily and weekly loads share the boss load's paging and friend flags but need no
	/// BossDef.
	/// </summary>
	void LoadLeaderBoardUber(int fromRank, int toRank, bool alwaysIncludeFriends, bool ranksAroundMe, BoardLoadedEvent ondone);
	void LoadLeaderBoardDaily(int fromRank, int toRank, bool alwaysIncludeFriends, bool ranksAroundMe, BoardLoadedEvent ondone);
	void LoadLeaderBoardWeekly(int fromRank, int toRank, bool alwaysIncludeFriends, bool ranksAroundMe, BoardLoadedEvent ondone);
    
	/// <summary>
	/// Submits a boss run's score together with its distance, kill, throw, water, coin and
	/// continue-cost totals.
	/// </summary>
	void RegisterBossScore(BossDef def, int score, int dist, int bossKills, int totalKills, int throws, int water, int coins, int continueCost);
	void RegisterUberScore(int score);

    void EarnCredits(CreditsType type, int amount, EarnCreditsMethod how);
    void SpendCredits(CreditsType type, int amount, string item_id);	
	
    void RegisterSocialConnect(SocialConnectType method, SocialConnect handler);

    SocialConnect GetSocialConnect(SocialConnectType m);

	void UpdateUserSettings();
	
	void Follow(string id, bool unfollow, Action<PlayerProfile> callback);

    bool IsFriend(string playerid);
	
	bool LeaderBoardsStale { get; set; }
	
	AuthenticationStatus authenticationStatus { get; }
}
