/*
 * Stores a task's level and progress, and scales the TaskDef base values in Game.inst._tasks by
 * that level.
 */
using System;

[System.Serializable]
public class TaskState
{
	private		int _level = 1;
	private		int _progress;
	
	
	public TaskState(){}
	
	public TaskState(DataReader dr)
	{
		_level = dr.GetInt(DataKey.Level, 1);
		_progress = dr.GetInt(DataKey.Progress, 0);
	}
	public void Save(DataWriter dw)
	{
		dw.SetInt(DataKey.Level, _level);
		dw.SetInt(DataKey.Progress, _progress);
	}
	

	public int	level
	{
		get { return _level; }
	}
	
	
	public int	progress
	{
		get { return _progress; }
		set { _progress = value; }
	}
	
	public void BumpLevel()
	{
		_level += 1;
		_progress = 0;
	}
	
	public int GetCurrentLimit(TaskType type)
	{
		// The limit grows linearly with level; for example, level 3 with baseLimit 5 gives 15.
		return level * Game.inst._tasks[(int)type].baseLimit;
	}

	public int GetCurrentReward(TaskType type)
	{
		return level * Game.inst._tasks[(int)type].baseReward;
	}
}
