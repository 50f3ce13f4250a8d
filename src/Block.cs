/*
 * Stores a block's length and road entry and exit Z values; Set copies those three, not
 * _inGameMode.
 */
using UnityEngine;

public class Block : MonoBehaviour
{
	public GameMode _inGameMode;

	public float _roadEntryZ;
	public float _roadExitZ;
	public float _length = 15;

	public float Length { get { return _length; } }

	public void Set(Block source)
	{
		_length = source._length;
		_roadExitZ = source._roadExitZ;
		_roadEntryZ = source._roadEntryZ;
	}
}
