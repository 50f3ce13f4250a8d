/*
 * A setting the player toggles on the settings screen: its title text id, its state and the
 * GUIElement that shows it (made by PlayerBody when first drawn).
 */
public abstract class UserSetting {
	public GUIElement gui;

	public abstract string titleId { get; }
	public abstract UserSettingState state { get; }

	public abstract void ToggleSetting();
}
