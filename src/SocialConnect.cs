/*
 * Contract of a social platform that can sign in, share, invite and post scores, with the callbacks
 * it reports through. A share callback gets SocialConnectShare.Success (above 0) or Cancelled (0).
 */
using System.Collections.Generic;
using UnityEngine;

public delegate void SocialConnectTokenEvent(string accessToken, string optionalId);
public delegate void SocialConnectUpdateEvent(string error);
public delegate void SocialConnectSyncEvent(string error, string nick, List<string> friendIds);
public delegate void SocialConnectShareEvent(int result);

public class SocialConnectShare {
	public const int Cancelled = 0;
	public const int Success = 1;
}

public interface SocialConnect {
	string displayName { get; }
	string credentialsName1 { get; }
	string credentialsName2 { get; }
	bool supportsAuthentication { get; }

	void UserSettingsChanged();
	void GetAccessToken(SocialConnectTokenEvent onDone);
	void UpdateCredentials(string uid, string pwd, SocialConnectUpdateEvent onDone);
	void SyncAccount(SocialConnectSyncEvent onDone);
	void SendInvite(Texture2D icon, SocialConnectShareEvent onDone);
	void ShareGameLink(Texture2D icon, SocialConnectShareEvent onDone);
	void ShareHighscore(Texture2D icon, GameTotals totals, SocialConnectShareEvent onDone);
	void ShareProfile(Texture2D icon, byte[] capture, PlayerProfile profile, SocialConnectShareEvent onDone);
	void Like(Texture2D icon, SocialConnectShareEvent onDone);
	void RegisterScore(string boardid, int score);
}
