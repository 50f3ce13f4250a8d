/*
 * Kinds of tasks; task slots are cast from their index and the names feed the "TASKS.Task..." texts.
 */
public enum TaskType { Run, SoakBlooners, AirSplash, JumpSoak, SurfCars, KnockOut }
