//---------------------------------------------------------------------------------
// Class for managing building blocks,
// eg. blocks that build up the map during running the game
// find their way here with building them in unity
// and setting public fiels with inspector
//----------------------------------------------------------------------------------

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnBlock : MonoBehaviour
{
	public SpawnChance _tutorialBlock;
	[SpawnSetAttribute]
	public SpawnSet _blockSequence;

	int _blockIdx;
	List<Block> _blocks;
	VoidEvent _onRelaunch;
	StartEvent _onGameStarted;

	//initialize game and a few event handlers
	public void OnEnable()
	{
		Game.inst.onRelaunch += _onRelaunch = () => { ResetBlocks(); };

		Game.inst.onGameStarted += _onGameStarted = (startMode, startpt) =>
		{
			if(startMode == StartMode.Continue) {
				transform.parent.position = new Vector3(startpt.x, 0.0f, 0.0f);
			} else {
				ResetBlocks();
			}
		};
	}

	public void OnDisable()
	{
		Game.inst.onRelaunch -= _onRelaunch;
		Game.inst.onGameStarted -= _onGameStarted;
	}

	//reset all blocks
	void ResetBlocks()
	{	
		//destroy all blocks
		if (_blocks != null) {
			foreach(Block block in _blocks) {
				CleanBlock(block);
			}
		}

		_blockIdx = 0;
		transform.parent.position = new Vector3(Game.inst.playerStart.x, 0f, 0f);
		_blocks = new List<Block>();

		//spawn new blocks until after player
		Block lastBlock = null;
		float xStart = -1.0f;
		float delta = 0f;
		while (!lastBlock || (delta = lastBlock.transform.position.x + lastBlock.Length - transform.position.x) < 0f) {
			lastBlock = SpawnNextBlock(delta);
			if (xStart < 0f)
				xStart = -lastBlock.Length;
			lastBlock.transform.position = new Vector3(xStart, 0f, 0f);
			xStart += lastBlock.Length;
		}
	}

	void Update()
	{
		if (Game.inst.state != GameState.RUNNING)
			return;

		if (_blocks.Count > 0) {
			//remove far left block
			Block block = _blocks[0];
			if (block.transform.position.x + block.Length < Game.inst.worldNearLeft.x - 9f) {
				this.CleanBlock(block);
				this._blocks.Remove(block);
			}

			//spawn new block at far right
			block = _blocks[_blocks.Count - 1];
			float x = block.transform.position.x + block.Length - Game.inst.worldFarLeft.x;
			if (x < 0f)
				SpawnNextBlock(x);
		}
	}

	void CleanBlock(Block block) {
		RecursivelyRemovePooledObjects(block.transform);
		Destroy(block.gameObject);
	}

	void RecursivelyRemovePooledObjects(Transform t) {
		for (int i = 0; i < t.childCount; ++i) {
			Transform child = t.GetChild(i);
			PooledObject po = child.gameObject.GetComponent<PooledObject>();
			if (po) {
				po.Destroy(po.gameObject);
				--i;
			}
			else {
				RecursivelyRemovePooledObjects(child);
			}
		}
	}

	//select a random building block
	Block SpawnNextBlock(float delta)
	{
		float rndchance = Random.Range(0, 100);
		int firstUsedIdx = _blockIdx;
		float max = 0;
		do
		{
			SpawnChance spawn = NextSpawnChance();

			Block blockSpawn = spawn.prefab.GetComponent<Block>();
			
			//only use block if game mode is above its definition
			if (blockSpawn._inGameMode <= Game.inst.mode) {
				max += spawn.chance;
				if (rndchance <= spawn.chance) {
					//instantiate the block prefab and create a block program from it
					Block ref_block = null;
					if (_blocks.Count > 0)
						ref_block = _blocks[_blocks.Count - 1];

					float z = 0f;
					float x = 0f;
					if (ref_block != null) {
						z = ref_block.transform.position.z;
						z -= ref_block._roadExitZ;
						x = ref_block.transform.position.x + ref_block.Length;
					}
					z += blockSpawn._roadEntryZ;
					GameObject blockObj = new GameObject();
					blockObj.name = "Copy of " + blockSpawn.name;
					blockObj.transform.position = new Vector3(x, 0, z);
					Block block = blockObj.AddComponent<Block>();
					block.Set(blockSpawn);

					_blocks.Add(block);

					StartCoroutine(ProgressiveSpawn(blockSpawn, block));
					return block;
				}
				rndchance -= spawn.chance;
			}
			//in case we cannot spawn any of the blocks we search for random seed in range
		}
		while (this._blockIdx != firstUsedIdx && max < 100f);
		return null;
	}

	IEnumerator ProgressiveSpawn(Block source, Block target)
	{
		int objectsPerFrame = source.transform.childCount / 20;
		if (objectsPerFrame == 0)
			objectsPerFrame = 1;

		int idx = 0;
		int stopIdx = 0;
		while (stopIdx < source.transform.childCount) {
			//stop if this block has been destroyed
			if (!_blocks.Contains(target))
				yield break;

			stopIdx =  Mathf.Min(source.transform.childCount, stopIdx + objectsPerFrame);
			while (idx < stopIdx) {
				
				Transform prefab = source.transform.GetChild(idx);
				GameObject childBlock = Instantiate(
					prefab.gameObject,
					prefab.transform.position - source.transform.position + target.transform.position,
					prefab.rotation) as GameObject;
				childBlock.transform.parent = target.transform;
				
				++idx;
			}
			yield return new WaitForEndOfFrame();
		}
	}

	//iterate blocks and default blocks 
	SpawnChance NextSpawnChance()
	{
		SpawnChance result;
		if (_blockIdx >= _blockSequence.spawns.Length) {
			//defautl sequence not yet played, let's play introduction blocks
			if (!Game.inst.playerData.HasDoneTutorial(Game.inst.playerData.controlScheme, ControlInput.ALL))
				return _tutorialBlock;

			//default sequence finished, now select boss sequence (with no boss, re-run default sequence)
			if (Game.inst.currentBoss == null) {
				_blockIdx = 0;
				result = _blockSequence.spawns[_blockIdx];
			} else
				result = Game.inst.currentBoss.blockSequence.spawns[_blockIdx - _blockSequence.spawns.Length];
		} else {
			result = _blockSequence.spawns[_blockIdx];
		}

		_blockIdx++;

		//boss sequence finished, re-run default sequence
		int limit = _blockSequence.spawns.Length;
		if (Game.inst.currentBoss != null)
			limit += Game.inst.currentBoss.blockSequence.spawns.Length;
		if (_blockIdx >= limit)
			_blockIdx = _blockSequence.spawns.Length;

		return result;
	}
}
