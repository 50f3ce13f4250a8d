/*
 * How credits were earned. The first members line up with PromoType, since a promo type is cast to it.
 */
public enum EarnCreditsMethod { Ad, V4VC, Like, Share, Invite, Rate, InGame, Prize, Purchased, Task }
