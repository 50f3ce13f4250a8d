/*
 * Enumerates the outcomes a native Android dialog can report back.
 */
using UnityEngine;

public enum AndroidDialogResult
{
	YES,
	NO,
	RATED,
	REMIND,
	DECLINED,
	CLOSED
}
