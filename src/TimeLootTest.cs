/*
 * Drives BossData's timed loot logic against a fixed clock and writes the traces through
 * DebugOnly.Log. The first pass handles each TimeLootDef once: it bumps the count up to
 * countNeeded and then claims. The second pass advances one day at a time for 100 days, filling
 * and claiming each day. The same _boss is used throughout, so the second pass starts from the
 * state the first pass left.
 */
using UnityEngine;
using System;

public class TimeLootTest : MonoBehaviour {

	public TimeLootDef[] _timeLoot;
	
	private BossData _boss = new BossData("boss");
	
	void Start () {
		// Pins Game.inst.today so the traces repeat from run to run, and later days are offsets
		// from it.
		Game.inst.today = new System.DateTime(2014, 2, 3, 12, 32, 15);
		
		foreach (TimeLootDef def in _timeLoot) {
			string trace = string.Empty;
			
			trace += "TimeLoot "+def.id+" ["+def.countNeeded+"] "+def.resets+"\n";
			trace += DumpPly("Init", def);
			
			_boss.BumpTimeLootCount(Game.inst.today, def);
			trace += DumpPly("Bump", def);
			
			// Starts at 1 because one bump already happened above, which gives countNeeded bumps
			// in total.
			for (int i = 1; i < def.countNeeded; i++) {
				_boss.BumpTimeLootCount(Game.inst.today, def);
			}
			trace += DumpPly("Done", def);
			
			PrizeDef result = _boss.ClaimTimeLootPrize(Game.inst.today, def);
			trace += "=>" + (result == null ? "NO PRIZE" : result.id );
			trace += DumpPly("Award", def);
			
			DebugOnly.Log(trace);
		}
		
		
		
		
		
		foreach (TimeLootDef def in _timeLoot) {
			string trace = string.Empty;
			
			for (int day = 0; day < 100; day++) {
				Game.inst.today = Game.inst.today.AddDays(1);
				
				for (int i=0; i<def.countNeeded; i++) {
					_boss.BumpTimeLootCount(Game.inst.today, def);
				}

				PrizeDef result = _boss.ClaimTimeLootPrize(Game.inst.today, def);
				if (result == null) {
					trace += "\nDay " + day + " " + Game.inst.today + " - NO PRIZE!";
				} else {
					trace += "\nDay " + day + " " + Game.inst.today + " - " + result.id;
				}				
			}
			
			DebugOnly.Log(trace);
		}
	}
	
	/// <summary>
	/// Gathers three views of _boss for one def: the count, the availability date and the countdown
	/// text.
	/// </summary>
	private string DumpPly(string prefix, TimeLootDef def) {
		string trace = string.Empty;
		trace += "\n" + prefix + " count = " + _boss.GetTimeLootCount(def);
		trace += "\n" + prefix + " avail = " + _boss.GetTimeLootAvailDate(def);
		trace += "\n" + prefix + " cntdn = " + _boss.GetTimeLootCountdownString(def);
		return trace;
	}
	
	void Update () {
	}
}
