/*
 * The build target reported to the backend after login.
 */
public enum TargetCustomer { SelriNex_Web }
