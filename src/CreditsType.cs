/*
 * The two currencies: coins and dryers (keys). Sent to the server as an int.
 */
public enum CreditsType { Coins, Dryers }
