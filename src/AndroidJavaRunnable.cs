/// <summary>
/// A parameterless callback type with no return value, for work passed as a runnable.
/// </summary>
public delegate void AndroidJavaRunnable();
