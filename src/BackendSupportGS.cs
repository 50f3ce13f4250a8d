using UnityEngine;
using System.Collections.Generic;
using GameSparks.Api;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using System;
using GameSparks.Core;
using GameSparks.Api.Messages;

/// <summary>
/// Backend support using our own implementation with GameSparks and our own Profile and LeaderBoard test scenes.
/// </summary>
public class BackendSupportGS : BackendSupportNone {

  private Dictionary<string, PlayerProfile> _players = new Dictionary<string, PlayerProfile>();
  private Dictionary<string, PlayerProfile> _friends = new Dictionary<string, PlayerProfile>();
  private AuthenticationStatus _authStatus;
  private bool _leaderBoardsStale = true;


  public BackendSupportGS() {
   	GameSparksSettings.DebugBuild = false;
	GameSparksSettings.PreviewBuild = false;

    GameSparksUnity gs = Game.inst.gameObject.AddComponent<GameSparksUnity>();
    gs.Init();
  }

  public override AuthenticationStatus authenticationStatus {
    get {
      return _authStatus;
    }
  }

  public override bool LeaderBoardsStale {
    get {
      return _leaderBoardsStale;
    }
    set {
      _leaderBoardsStale = value;
    }
  }

  public override void SetPushId(string pushId) {
    if (_authStatus == AuthenticationStatus.NotAuthenticated) {
      return;
    }

    if (pushId == null || pushId.Length == 0) {
      return;
    }

    new PushRegistrationRequest().SetPushId(pushId).Send((obj) => {
        if (obj.HasErrors) {
          Game.inst.playerData.pushToken = null;
        } else {
          Game.inst.playerData.pushRegistration = obj.RegistrationId;
        }

      }
    );
  }


  public override void Login(AuthenticatedEvent onAuthenticationComplete) {
    if (!_isLoaded) {
      // We haven't logged in after game/web site load yet!
      DebugOnly.Format("First login, loading last profile");
      _isLoaded = true;
      try {
        _profile.Load();
        Game.inst.playerData.Load(true); // Pull in highscores from login
      } catch {
        // Could not load profile information (for whatever reason). Not all that important
      }

      GSMessageHandler._AllMessages = (e) => {
        // This listens to all server messages and sets the flag that we need to update leaderboards
        DebugOnly.Format("GS Event {0}",e);
        _leaderBoardsStale = true;
      };
    }

    Login(_profile.authMethod, _profile.uid, _profile.pwd, onAuthenticationComplete);
  }

  /** Authenticate using device authentication and list returned scriptdata */
  private void Login(
    SocialConnectType authMethod, 
    string uid, string pwd, AuthenticatedEvent onDone) {

    DebugOnly.Format("Initiating Login for {0}, using {1}", uid, authMethod);

    SocialConnect sc = null;
    if (!_socialConnections.TryGetValue(authMethod, out sc)) {
      // Unsupported SN - Default to device authentication
      authMethod = SocialConnectType.GSDEVICE;
      sc = new SocialConnectGSDevice();
    }

    sc.GetAccessToken((accessToken, optionalId) => {
      if (accessToken != null) {
        switch (authMethod) {
        case SocialConnectType.GSDEVICE:
          new DeviceAuthenticationRequest ()
            .Send ((objd) => FinishLogin(objd, AuthenticationStatus.Anonymous, uid, pwd, authMethod, onDone));
          break;
        case SocialConnectType.GAMESPARKS:
          DebugOnly.Log("GS AuthenticationRequest");
          new AuthenticationRequest ()
            .SetUserName (uid).SetPassword (pwd)
            .Send ((obj) => FinishLogin(obj, AuthenticationStatus.Registered, uid, pwd, authMethod, onDone));
          break;
        case SocialConnectType.FACEBOOK:
          // Request connection to facebook
          DebugOnly.Format ("FB Login");
          new FacebookConnectRequest().SetAccessToken(accessToken).SetSwitchIfPossible(true)
            .Send ((obj) => FinishLogin (obj, AuthenticationStatus.Registered, uid, pwd, authMethod, onDone));
          break;
        default:
          // We log in with device ID and perform the account linking as a 'LogEvent'
          new DeviceAuthenticationRequest ().Send ((dev) => {
            if (!dev.HasErrors) {
              DebugOnly.Format ("Device authentication succeeded - Social connect for {0}", authMethod);
              GS.GSPlatform.RequestTimeoutSeconds = 10; // Account linking should only take a few seconds
              new LogEventRequest ()
                .SetEventKey ("ConnectSocial")
                .SetEventAttribute ("Token", accessToken)
                .SetEventAttribute ("RemoteId", optionalId)
                .SetEventAttribute ("Method", authMethod.ToString())
                .Send ((obj2) => {
                  GS.GSPlatform.RequestTimeoutSeconds = 4; // Revert back
                  DebugOnly.Format ("Social connect completed ({0})", !obj2.HasErrors);  // Do not respond to output right now - this might not have worked, but who cares?
                // This could have created a new anonymous user if the user ID did not exists. This is NOT what we want - re-connect to the device user!
              });
            } else {
              DebugOnly.Format ("Device authentication failed for {0}", authMethod);
            }
            // Connect using whatever username / password we already had stored
            FinishLogin (dev, (accessToken.Length == 0) ? AuthenticationStatus.Anonymous : AuthenticationStatus.Registered, uid, pwd, authMethod, onDone);
          });
          break;
        }
      } else {
        FinishLogin (null, AuthenticationStatus.NotAuthenticated, uid, pwd, authMethod, onDone);
      }
    });

  }

  /// <summary>
  /// Authenticate device user, if not already done, then call back to do your request request.
  /// This will allow the callback to actually send a requst.
  /// On error, call back with false, so you get a chance to take action.
  /// </summary>
  private void AuthenticateAndCall(System.Action<bool> callback) {
    if (_authStatus==AuthenticationStatus.NotAuthenticated) {
      new DeviceAuthenticationRequest().Send((obj) => callback(!obj.HasErrors));
    } else {
      callback(true);
    }
  }

  /// <summary>
  /// Called when a login attempt completes, successfully or not.
  /// </summary>
  private void FinishLogin(GSTypedResponse obj, AuthenticationStatus status, string uid, string pwd, SocialConnectType authMethod, AuthenticatedEvent onAuthenticationComplete) {
    DebugOnly.Format ("AuthenticationResult: {0} - from event {1}", status, obj);
    if (obj == null || obj.HasErrors) {

      // Check errors
      if (obj != null && obj.Errors != null) {
        DebugOnly.Log (obj.Errors.JSON);
      }

      // Flag not authenticated
      _authStatus = AuthenticationStatus.NotAuthenticated;

    } else {

      // Authentication is ok!
      _authStatus = status;

      // Store new credentials, and authentication method
      _profile.authMethod = authMethod;
      _profile.uid = uid;
      _profile.pwd = pwd;

      // Prepare profile
      PlayerProfile pp = ParseProfileJSON(obj);
      if (pp == null) {
        DebugOnly.Format ("Failed to get profile from JSON: {0}", obj.ScriptData);
        _authStatus = AuthenticationStatus.NotAuthenticated;
      } else {
        DebugOnly.Format ("Finishing Login for {0} ... Authenticated: {1}", pp.id, _authStatus);
        _profile.Synchronize (pp);
        _leaderBoardsStale = true;

        // Ensure SocialConnect is updated with the latest  profile (player name gets anonymized after changing social connection so we need to resync that again)
        SyncAccount((error) => {
          if (error != null) {
            DebugOnly.Format ("Sync after login... failed with {0}", error);
          }
        });

        // Resubmit Highscores (if any) 
        Game.inst.playerData.ResubmitHighscores(_profile.id);
      }
    }

    // Post Login Statistics
    if (GS.Authenticated) {
      new LogEventRequest()
      .SetEventKey("PostLogin")
      .SetEventAttribute("BuildTarget", "" + TargetCustomer.SelriNex_Web)
      .SetEventAttribute("BuildVersion", "1.137")
      .SetEventAttribute("ControllerMethod", (int)Game.inst.playerData.controlScheme)
      .Send((resp) => {
        if (resp.HasErrors) {
          DebugOnly.Format("Failed to register post login : {0}", resp.Errors.JSON);
        } else {
          DebugOnly.Format("Registered post login : OK!");
        }
      });
    }
	
    // This could be nicer to do as an event pattern, but our usage is only for the one scene anyway (the SimpleLogin scene)
    onAuthenticationComplete(_authStatus);
  }

  public override void UpdateAccount(string uid, string pwd, SocialConnectType method, RegistrationEvent onRegistrationCompleted) {

    SocialConnect sc = null;
    if (_socialConnections.TryGetValue(method, out sc)) {
      if (TextUtil.AreEqual(uid,_profile.uid) && TextUtil.AreEqual(pwd,_profile.pwd) && method==_profile.authMethod) {
        DebugOnly.Format("No authentication changes - Just synchronize account {0}", _profile.id);
        SyncAccount(onRegistrationCompleted);
      } else {
        // Change credentials on remote provider and log in with those credentials
        DebugOnly.Format("Will try to update account {1} to authenticate using {2} uid {0}", uid, _profile.id, method);
        sc.UpdateCredentials(uid, pwd, (error) => {
          DebugOnly.Format("Updated account {0} : {1}", _profile.id, error);
          if (error!=null) {
            onRegistrationCompleted(error);
          } else {
            try {
              Login(method, uid, pwd, (status) => {
                if (status!=AuthenticationStatus.NotAuthenticated) {
                  onRegistrationCompleted(null);
                } else {
                  DebugOnly.Format("Failed to login account {0} with {1} after update", _profile.id, uid);
                          onRegistrationCompleted("ACCOUNT.Login_Failed"); // Failed to login with new credentials
                        }
                      });
            } catch (Exception ex) {
              DebugOnly.Log(ex);
                      onRegistrationCompleted("ACCOUNT.Login_Failed"); // Failed to login with new credentials
            }
          }
        });
      }
    } else {
      onRegistrationCompleted("ACCOUNT.Not_Supported");
    }
  }

  private void SyncAccount(RegistrationEvent onRegistrationCompleted) {

    SocialConnect sc = null;
    if (_socialConnections.TryGetValue(_profile.authMethod, out sc)) {
      sc.SyncAccount((error, syncnick, friendNames) => {
        DebugOnly.Format("Synchronized account {0} : {1} friends, current name={2}, synced name={3}",
          _profile.id, (friendNames==null)?0:friendNames.Count, _profile.name, syncnick);

        if (_profile.name==null || _profile.name.Length==0) {
          _profile.name = syncnick;
        }

        // Register any friends returned from sync social account
        if (friendNames!=null && friendNames.Count>0) {
          new LogEventRequest().SetEventKey("RegisterFriends")
            .SetEventAttribute("FriendNames", friendNames)
            .SetEventAttribute("Method", _profile.authMethod.ToString())
            .Send((obj) => {
              if (obj.HasErrors) {
                onRegistrationCompleted("ACCOUNT.Failed_to_add_friends");
              } else {
                // We get data with all the newly connected friends
                List<object> arr = obj.ScriptData.GetObjectList("friends");
                DebugOnly.Format("Parsing {0} friends", arr.Count);
                foreach (object o in arr) {
                  DebugOnly.Format("Friend : {0}", o);
                  PlayerProfile pp = ParseProfileJSON(new GSData(o as Dictionary<string, object>));
                  _friends[pp.id] = pp;
                  pp.friend = true;
                  _leaderBoardsStale = true;
                }
                onRegistrationCompleted(null);
              }
            });
        } else {
          onRegistrationCompleted(null);
        }
      });
    } else {
      onRegistrationCompleted("ACCOUNT.Not_Supported");
    }
  }

  public override void UpdateProfile(PlayerProfile profile, Action<bool> callback) {
    // If we are not connected - then just return 'sorry'
    if (_authStatus==AuthenticationStatus.NotAuthenticated) {
      callback(false);
      return;
    }

    // Sync profile GEAR and AchievementIDs
    GSRequestData gd = new GSRequestData();
    gd.Add("char", profile.character);
    gd.Add("head", profile.headGear);
    gd.Add("body", profile.bodyGear);
    gd.Add("feet", profile.feetGear);
    List<GSData> achievements = new List<GSData>();
    foreach (Achievement ach in profile.achievements) {
      GSRequestData gda = new GSRequestData();
      gda.AddNumber("Type", (int)ach.type);
      gda.AddString("BossId", ach.bossId);
      gda.AddNumber("Level", ach.level);
      achievements.Add(gda);
    }

    GSRequestData scriptdata = new GSRequestData();       
    scriptdata.Add("gear", gd);
    scriptdata.AddObjectList("achievements", achievements);

    new ChangeUserDetailsRequest()
    .SetDisplayName(profile.name)
    .SetScriptData(scriptdata)
    .Send((obj) => {
      if (!obj.HasErrors) {
        callback(true);
      } else {
        callback(false);
      }
    });
  }

  public override void LoadFriends(Action<Dictionary<string,PlayerProfile>> callback) {
    if (_authStatus==AuthenticationStatus.NotAuthenticated) {
      callback(_friends); // Just return old/existing friends
      return;
    }

    // Clear flags from old friends (no more friends)
    foreach (PlayerProfile pp in _friends.Values) {
      pp.friend = false;
    }

    // Clear friends
    _friends.Clear();

    // Fetch new friends
    new ListGameFriendsRequest()
    .Send((obj) => {
      if (obj.HasErrors) {
        callback(new Dictionary<string, PlayerProfile>());
      } else {
        if (!obj.HasErrors) {
          foreach (ListGameFriendsResponse._Player pp in obj.Friends) {
            PlayerProfile p = ParseProfileJSON(pp.BaseData);
            _friends[p.id] = p;
            p.friend = true;
          }
        }
        callback(_friends);
      }
    });
  } 

  public override bool IsFriend(string playerid) {
    return _friends.ContainsKey(playerid);
  }

  public override void LoadProfile(string id, Action<PlayerProfile> callback) {
    // Check for current profile request... For now, relay to cache
    if (id.Equals(_profile.id)) {
      DebugOnly.Log("Asked for current profile - not looking up");
      callback(_profile);
      return;
    }

    PlayerProfile pp = null;
    if (!_players.TryGetValue(id, out pp)) {
      if (_authStatus==AuthenticationStatus.NotAuthenticated) {
        callback(null);
        return;
      }
      new LogEventRequest().SetEventKey("Profile").SetEventAttribute("ProfileId", id).Send( (o) => {
        if (o.HasErrors) {
          callback(null);
        } else {
          callback(ParseProfileJSON(o));
        }
      });
    } else {
      callback(pp);
    }
  }


  public override void Follow(string id, bool unfollow, Action<PlayerProfile> callback) {
    if (_authStatus==AuthenticationStatus.NotAuthenticated) {
      callback(null);
      return;
    }
    new LogEventRequest().SetEventKey("Follow").SetEventAttribute("FollowId", id).SetEventAttribute("Unfollow", unfollow ? 1 : 0).Send((o) => {
      if (o.HasErrors) {
        callback(null);
      } else {
        PlayerProfile pp = ParseProfileJSON(o);

        // Parse profile returned from cloudcode on the "OTHER" node under SIMPLE JSON
        GSData other = o.ScriptData.GetObject("other");
        PlayerProfile pother = ParseProfileJSON(other);
        if (pother!=null) {
          if (unfollow) {
            _friends.Remove(pother.id);
          } else {
            pother.friend = true;
            _friends[pother.id] = pother;
          }
        }

        _leaderBoardsStale = true;
        callback(pp);
      }
    });
  }

  public override void EarnCredits(CreditsType type, int amount, EarnCreditsMethod how) {
    if (amount<=0) {
      return;
    }
    // Add credits for a profile
    new LogEventRequest().SetEventKey("AddCredits")
      .SetEventAttribute("Amount", amount)
      .SetEventAttribute("Type", (int)type)
      .SetEventAttribute("Description", "" + how)
      .Send((resp) => {
      if (resp.HasErrors) {
        DebugOnly.Format("Failed to earn {0} {1} by {2}: {3}", amount , type, how , resp.Errors.JSON);
      }
    });
  }


  public override void SpendCredits(CreditsType type, int amount, string item_id) {
    item_id = item_id.Replace('.', '_');
    if (amount<=0) {
      return;
    }

    // Take credits from a profile
    new LogEventRequest().SetEventKey("AddCredits")
      .SetEventAttribute("Amount", -amount)
      .SetEventAttribute("Type", (int)type)
      .SetEventAttribute("Description", item_id)
      .Send((resp) => {
      if (resp.HasErrors) {
        DebugOnly.Format("Failed to spend {0} {1} on {2}: {3}", amount , type, item_id , resp.Errors.JSON);
      }
    });
  }

  private PlayerProfile ParseProfileJSON(GSTypedResponse o) {
    // Ignore "root" node, just profile parse scriptData under event
    // Some requests (like LogEventRequest) returns a { profile : { } , other : null } 
    // to include the requested profile as part of the response to the 'other'
    GSData profileData = o.ScriptData;
    if (o.ScriptData!=null && o.ScriptData.ContainsKey("profile")) {
      profileData = o.ScriptData.GetObject("profile");
    }
    return ParseProfileJSON(profileData);
  }

  private PlayerProfile ParseProfileJSON(GSData profileJSON) {
    if (profileJSON != null) {
      GSData gear = null;
      long? following = 0, followers = 0;
      string uid, name;
      uid = profileJSON.GetString("id"); // playerID
      name = profileJSON.GetString("displayName");
      GSData scriptData = profileJSON.GetObject("scriptData");
      if (scriptData != null) {
        profileJSON = scriptData;
      }

      if (profileJSON.ContainsKey("gear")) {
        gear = profileJSON.GetObject("gear");
      }

      following = profileJSON.GetInt("following");
      followers = profileJSON.GetInt("followers");

      if (uid==null) {
        uid = profileJSON.GetString("id");
      }
      if (name==null) {
        name = profileJSON.GetString("displayName");
      }
      if (!following.HasValue) {
        following=0;
      }
      if (!followers.HasValue) {
        followers=0;
      }

      // Create profile
      PlayerProfile res = new PlayerProfile();
      res.id       = uid;
      res.name     = name;
      res.followers= (int)followers;
      res.following= (int)following;
      res.character= (gear == null) ? "" : gear.GetString("char");
      res.headGear = (gear == null) ? "" : gear.GetString("head");
      res.bodyGear = (gear == null) ? "" : gear.GetString("body");
      res.feetGear = (gear == null) ? "" : gear.GetString("feet");

      // Achievements are optional
      if (profileJSON.ContainsKey("achievements")) {
        List<object> achievementList = profileJSON.GetObjectList("achievements");
        foreach(Dictionary<string, object> achievementData in achievementList) {
          res.AddAchievement(new Achievement(
            (AchievementType)(int)(double)achievementData["Type"],
            (string)(achievementData["BossId"]),
            (int)(double)achievementData["Level"]));
        }
      }

      // Put in cache
      DebugOnly.Format("Parsed profile for PlayerID:{0} with name {1}", res.id, res.name);
      _players[res.id] = res;

      // Synchronize Game.profile if needbe
      if (res.id.Equals(_profile.id)) {
        _profile.Synchronize(res);
      }

      return res;

    } else {
      DebugOnly.Format("Could not parse profile from null");
    }
    return null;
  }

  public override void LoadLeaderBoardBoss(BossDef boss, int fromRank, int toRank, bool alwaysIncludeFriends, bool ranksAroundMe, BoardLoadedEvent ondone) {
    LoadLeaderBoard("ScoreByBoss.BossId."+boss.id, 
      fromRank, toRank, alwaysIncludeFriends, ranksAroundMe, ondone);
  }

  public override void LoadLeaderBoardUber(int fromRank, int toRank, bool alwaysIncludeFriends, bool ranksAroundMe, BoardLoadedEvent ondone) {
    LoadLeaderBoard("UberScore", 
      fromRank, toRank, alwaysIncludeFriends, ranksAroundMe, ondone);
  }

  public override void LoadLeaderBoardDaily(int fromRank, int toRank, bool alwaysIncludeFriends, bool ranksAroundMe, BoardLoadedEvent ondone) {
    LoadLeaderBoard("UberScoreDaily", 
      fromRank, toRank, alwaysIncludeFriends, ranksAroundMe, ondone);
  }

  public override void LoadLeaderBoardWeekly(int fromRank, int toRank, bool alwaysIncludeFriends, bool ranksAroundMe, BoardLoadedEvent ondone) {
    LoadLeaderBoard("UberScoreWeekly", 
      fromRank, toRank, alwaysIncludeFriends, ranksAroundMe, ondone);
  }

  private void LoadLeaderBoard(string shortcode, 
    int fromRank, int toRank, bool alwaysIncludeFriends, bool ranksAroundMe, 
    BoardLoadedEvent ondone) {
    // If we are not connected - then just output an empty list since if we had been connected we would've had entries in the DB
    if (_authStatus==AuthenticationStatus.NotAuthenticated) {
      ondone(new List<HighScore>());
      return;
    }
    new LogEventRequest()
      .SetEventKey("GetScores")
      .SetEventAttribute("BoardId", shortcode)
      .SetEventAttribute("FromRank", fromRank)
      .SetEventAttribute("ToRank", toRank)
      .SetEventAttribute("Friends", alwaysIncludeFriends ? 100 : 0)
      .SetEventAttribute("AroundMe", ranksAroundMe ? 3 : 0)
      .Send((resp) => {
      DebugOnly.Format("Received score data {0}", resp.JSONString);
      List<HighScore> scores = ExtractHighScores(resp.ScriptData);
      DebugOnly.Format("Extracted {0} highscores",scores.Count);
      ondone(scores);
    });
  }

  private List<HighScore> ExtractHighScores(GSData scriptdata) {
    List<HighScore> res = new List<HighScore>();
    if (scriptdata == null || !scriptdata.ContainsKey("scores")) {
      return res;
    }
    foreach (Dictionary<string, object> score in scriptdata.GetObjectList("scores")) {
      int scoreVal = (int)(double)score["Score"];
      string country = (string)score["country"];
      string userId = (string)score["userId"];
      string userName = (string)score["userName"];
      if (userName.Length==0) {
        if (userId.Equals(_profile.id)) {
          userName = _profile.name;
        } else {
          userName = Localization.Format("INTRO.(Anonymous)");
        }
      }
      int dist = 0;
      object val_dist;
      if (score.TryGetValue("Dist",out val_dist)) {
        dist = (int)(double)val_dist;
      }
      res.Add(new HighScore() {
        name = userName,
        playerid = userId,
        score = scoreVal,
        distance = dist,
        country = country
      });
    }
    return res;
  }


  public override void RegisterBossScore(BossDef def, int score, int dist, int bossKills, int totalKills, int throws, int water, int coins, int continueCost) {
    // If we are not connected - then just return 'sorry'
    if (_authStatus==AuthenticationStatus.NotAuthenticated) {
      return;
    }

    new LogEventRequest()
    .SetEventKey("BossScore")
    .SetEventAttribute("BossId", def.id)
    .SetEventAttribute("Score", score)
    .SetEventAttribute("CC", GetCountryCode())
    .SetEventAttribute("Dist", dist)
    .SetEventAttribute("BKill", bossKills)
    .SetEventAttribute("TKill", totalKills)
    .SetEventAttribute("Thrw", throws)
    .SetEventAttribute("Wtr", water)
    .SetEventAttribute("Coin", coins)
    .SetEventAttribute("Cost", continueCost)
    .Send((obj) => {
      if (!obj.HasErrors) {
        _leaderBoardsStale = true;
        foreach (SocialConnect sc in _socialConnections.Values) {
          sc.RegisterScore(def.name, score);
        }
      }
      DebugOnly.Format("BossScore submitted : {0}", !obj.HasErrors);
    });
  }

  public override void RegisterUberScore(int score) {
    // If we are not connected - then just return 'sorry'
    if (_authStatus==AuthenticationStatus.NotAuthenticated) {
      return;
    }

    new LogEventRequest().SetEventKey("UberScore").SetEventAttribute("Score", score).SetEventAttribute("CC", GetCountryCode()).Send((obj) => {
      if (!obj.HasErrors) {
        _leaderBoardsStale = true;
        foreach (SocialConnect sc in _socialConnections.Values) {
          sc.RegisterScore("UberScore", score);
        }
      }
      DebugOnly.Format("BossScore submitted : {0}", !obj.HasErrors);
    });
  }

  public override List<SocialConnectType> AuthenticationMethods {
    get {
      List<SocialConnectType> res = new List<SocialConnectType>();
      foreach (KeyValuePair<SocialConnectType, SocialConnect> pair in _socialConnections) {
        if (pair.Value.supportsAuthentication) {
          res.Add(pair.Key);
        }
      }
      return res;
    }
  }

  private string GetCountryCode() {
    return "WORLD";
  }
}
