/*
 * Serializable per-task settings: reward currency plus base reward and limit, which TaskState
 * scales by level.
 */
using System;

[System.Serializable]
public class TaskDefAttribute : UnityEngine.PropertyAttribute
{	
}

[System.Serializable]
public class TaskDef
{
	public CreditsType	currency;
	public int			baseReward;
	public int			baseLimit;
}
