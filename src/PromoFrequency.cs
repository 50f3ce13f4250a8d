/*
 * How often a promotion may be taken.
 */
public enum PromoFrequency { Allways, Daily, Once }
