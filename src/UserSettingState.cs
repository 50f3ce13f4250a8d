/*
 * State of a user setting toggle.
 */
public enum UserSettingState { Off, On }
