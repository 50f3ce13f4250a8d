/*
 * Kinds of promotion that reward credits.
 */
public enum PromoType { Ad, V4VC, Like, Share, Invite, Rate }
