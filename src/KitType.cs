/*
 * What a kit does. The water gun goes by three names: WaterCannon, Water and filling are one value.
 */
public enum KitType { WaterCannon, Drone, Shield, HealthBoost, Water = WaterCannon, filling = WaterCannon }
