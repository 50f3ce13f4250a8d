/*
 * Stands in for the SelriNex ad SDK's SelriNexAPI component. It is initialized but has no ads: each
 * show call answers at once that the game was not paused for an ad, so nothing was shown.
 */
using System;
using UnityEngine;

public class SelriNexAPI : MonoBehaviour {

	public bool isInitialized { get { return true; } }

	public void ShowSpilAd(Action<bool> pauseGame) { pauseGame(false); }
	public void ShowSpilMoreGames(Action<bool> pauseGame) { pauseGame(false); }
	public void ShowGooglePlay(Action<bool> pauseGame) { pauseGame(false); }
	public void ShowAppStore(Action<bool> pauseGame) { pauseGame(false); }
}
