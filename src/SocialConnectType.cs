/*
 * Ways to sign in and share; GSDEVICE (0) is a new profile's default, and the name is sent to the server.
 */
public enum SocialConnectType { GSDEVICE, GAMESPARKS, FACEBOOK }
