/*
 * What a supply drone delivers.
 */
public enum SupplyType { Balloons }
