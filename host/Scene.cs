/*
 * Does the scene's part: builds the objects the game's scene would hold, with only what the code
 * dereferences. Missing art is a blank placeholder named after the field it fills. Used by the host
 * and by the tests.
 */
using System;
using System.Reflection;
using UnityEngine;

public static class Scene {

	public static Game Build() {
		Camera cam = new GameObject("Main Camera").AddComponent<Camera>();
		cam.tag = "MainCamera";

		GameObject gameObj = new GameObject("Game");
		gameObj.SetActive(false);
		Game game = gameObj.AddComponent<Game>();
		game._music = gameObj.AddComponent<AudioSource>();
		game._jingles = gameObj.AddComponent<AudioSource>();
		// The intro's music, a blank placeholder clip: the music setting plays or pauses it.
		game._introMusic = new AudioClip();
		game.leaderBoards = gameObj.AddComponent<LeaderBoards>();
		for (int i = 0; i < (int)AchievementType.COUNT; i++) {
			game.leaderBoards._achievementSetup[i] = new AchievementDef();
		}
		game._defaultAddOn = gameObj.AddComponent<AddOnContent>();
		BuildContent(game._defaultAddOn);
		// The tasks: a limit of 2 and a reward of 100 coins a level.
		game._tasks = new TaskDef[8];
		for (int i = 0; i < game._tasks.Length; i++) {
			game._tasks[i] = new TaskDef();
			game._tasks[i].baseLimit = 2;
			game._tasks[i].baseReward = 100;
		}

		GameObject runner = new GameObject("Runner");
		GameObject playerObj = new GameObject("Player");
		playerObj.transform.parent = runner.transform;
		playerObj.SetActive(false);
		playerObj.AddComponent<Rigidbody>();
		playerObj.AddComponent<DragRecognizer>();
		playerObj.AddComponent<FingerDownDetector>();
		PlayerBody player = playerObj.AddComponent<PlayerBody>();
		PlayerController controller = playerObj.AddComponent<PlayerController>();
		controller._player = player;
		// The point the player's kits attach to.
		controller._playerKitAttach = new GameObject("KitAttach").transform;
		controller._playerKitAttach.parent = playerObj.transform;
		// The balloon the player throws.
		controller._waterBalloon = GameObject.CreatePrefab("WaterBalloon").AddComponent<WaterBalloon>();
		controller._waterBalloon.gameObject.AddComponent<Rigidbody>();
		// The effect a kit's activation plays.
		controller._activationFx = new GameObject("ActivationFx").AddComponent<ParticleSystem>();
		game.player = player;
		BuildPlayer(player);
		player._characterRoot = new GameObject("CharacterRoot").transform;
		player._characterRoot.parent = playerObj.transform;
		// The shop's character camera.
		player._texCam = new GameObject("TextureCam").AddComponent<TextureCam>();

		// The supply drone launcher; its default drone is also the drone kit's.
		GameObject launcher = new GameObject("DroneLauncher");
		launcher.transform.parent = runner.transform;
		launcher.SetActive(false);
		SupplyDrone drone = Drone();
		launcher.AddComponent<SupplyDroneLauncher>()._defaultDrone = drone;
		game._defaultAddOn.kits[2].prefab = drone.gameObject;

		GameObject road = new GameObject("Road");
		road.transform.parent = runner.transform;
		road.SetActive(false);
		SpawnBlock spawner = road.AddComponent<SpawnBlock>();
		// A blank placeholder block: a length and no contents but the ground the player steps on
		// (on the Default layer, the one the controller's _collisionLayers holds).
		GameObject block = GameObject.CreatePrefab("Block");
		block.AddComponent<Block>();
		BoxCollider ground = GameObject.CreatePrefab("Ground").AddComponent<BoxCollider>();
		ground.transform.parent = block.transform;
		ground.center = new Vector3(7.5f, -0.5f, 0f);
		ground.size = new Vector3(15f, 1f, 10f);
		controller._collisionLayers = 1;
		spawner._tutorialBlock = new SpawnChance();
		spawner._tutorialBlock.prefab = block;
		spawner._tutorialBlock.chance = 100;
		spawner._blockSequence.spawns = new SpawnChance[] { spawner._tutorialBlock };
		// Each boss's road: the same block.
		foreach (BossDef boss in game._defaultAddOn.bosses) {
			boss.blockSequence = spawner._blockSequence;
		}

		gameObj.SetActive(true);
		playerObj.SetActive(true);
		launcher.SetActive(true);
		road.SetActive(true);
		return game;
	}

	// Two bosses (beating one unlocks the next), one character, the kits a first run stocks and one
	// time-loot def; isInPreview set, because the desktop registers only those.
	static void BuildContent(AddOnContent content) {
		content.bosses = new BossDef[] { Boss("boss1", 0), Boss("boss2", 1) };
		CharacterDef runner = new CharacterDef();
		runner.id = "char1";
		runner.name = "char1";
		runner.isInPreview = true;
		// The balloons it carries.
		runner.baseBalloonCap = 5;
		// Its health and water tank.
		runner.baseHealth = 100;
		runner.baseWaterCap = 100;
		runner.prefab = Body("char1");
		content.characters = new CharacterDef[] { runner };
		content.kits = new KitDef[] {
			Kit("kit_gun1", KitType.WaterCannon, KitCat.OFFENCE),
			Kit("kit_heal1", KitType.HealthBoost, KitCat.DEFENCE),
			Kit("kit_bloon1", KitType.Drone, KitCat.DRONE),
		};
		// The water gun that activating kit_gun1 attaches to the player (the shop's kit list reads its
		// cannon too) and the water it brings.
		content.kits[0].prefab = WaterGun();
		content.kits[0].initValue = 20;
		// The health a heal restores at once, and the balloons the drone kit's drone brings.
		content.kits[1].initValue = 50;
		content.kits[1].autoDeactivate = true;
		content.kits[2].initValue = 10;
		TimeLootDef loot = new TimeLootDef();
		loot.id = "loot1";
		content.timeLoot = new TimeLootDef[] { loot };
	}

	// A character's body: a blank placeholder mesh that is its own root bone.
	public static Transform Body(string id) {
		GameObject body = GameObject.CreatePrefab(id);
		body.AddComponent<SkinnedMeshRenderer>().rootBone = body.transform;
		return body.transform;
	}

	static BossDef Boss(string id, int sortKey) {
		BossDef boss = new BossDef();
		boss.id = id;
		boss.name = id;
		boss.sortKey = sortKey;
		boss.isInPreview = true;
		// The celebration its high score and crowns screens spawn: a blank placeholder.
		boss.celebrationPrefab = GameObject.CreatePrefab(id + "Celebration").transform;
		return boss;
	}

	// A cannon on a child, spraying drops (a blank placeholder mesh) that soak.
	static GameObject WaterGun() {
		GameObject drop = GameObject.CreatePrefab("Drop");
		drop.AddComponent<Rigidbody>();
		drop.AddComponent<SphereCollider>().isTrigger = true;
		drop.AddComponent<MeshRenderer>();
		GameObject gun = GameObject.CreatePrefab("WaterGun");
		WaterCannon cannon = GameObject.CreatePrefab("Cannon").AddComponent<WaterCannon>();
		cannon.transform.parent = gun.transform;
		cannon._drop = drop.AddComponent<Drop>();
		cannon._dropDamage = 1;
		return gun;
	}

	// A drone (a blank placeholder with its animation) carrying balloons on its supplies attachment point.
	static SupplyDrone Drone() {
		GameObject go = GameObject.CreatePrefab("Drone");
		go.AddComponent<Animation>();
		SupplyDrone drone = go.AddComponent<SupplyDrone>();
		drone._suppliesAttachmentPt = GameObject.CreatePrefab("SuppliesAttachmentPt").transform;
		drone._suppliesAttachmentPt.parent = go.transform;
		drone._lootPrefab = NewLoot(GameObject.CreatePrefab("Supplies"));
		return drone;
	}

	// Loot: a trigger with a blank placeholder mesh.
	public static Loot NewLoot(GameObject go) {
		go.AddComponent<SphereCollider>().isTrigger = true;
		go.AddComponent<MeshRenderer>();
		return go.AddComponent<Loot>();
	}

	public static KitDef Kit(string id, KitType type, KitCat category) {
		KitDef kit = new KitDef();
		kit.id = id;
		kit.name = id;
		kit.typeOfKit = type;
		kit.category = category;
		kit.isInPreview = true;
		// A price in coins: the shop sells a kit without one as an in-app purchase.
		kit.costFirst = 100;
		kit.costOther = 100;
		return kit;
	}

	static void BuildPlayer(PlayerBody player) {
		Size(player, "_bossListItemProto", 13);
		Size(player, "_bossScoreItemProto", 3);
		Size(player, "_shopListItemProto", 7);
		Size(player, "_highscoreProto", 3);
		Size(player, "_taskButtonProtos", 5);
		Size(player, "_promoButtonProtos", 2);
		Size(player, "_prizeDeco", 3);
		Size(player, "_bossScoreDeco", 5);
		Size(player, "_bossDefeatedDeco", 6);
		Size(player, "_bossCrownsDeco", 4);
		Size(player, "_hudControlHints", 16);
		Size(player, "_hudKits", 3);
		Size(player, "_textureNoKit", 3);
		Size(player, "_textureRank", 3);
		Size(player, "_texSocial", Enum.GetValues(typeof(SocialConnectType)).Length);
		Size(player, "_textureSettings", 2);
		// More that its screens index at fixed places: the uber score line, a profile row's five parts,
		// a slot per modifier placement and kit category, and one comic page.
		Size(player, "_bossUberScoreBack", 2);
		Size(player, "_profileAchievementProto", 5);
		Size(player, "_shopMods", 3);
		Size(player, "_shopModNews", 3);
		Size(player, "_textureNoMod", 3);
		Size(player, "_shopKits", 3);
		Size(player, "_shopKitNews", 3);
		Size(player, "_comic", 1);
		Font font = new Font();
		font.name = "placeholder";
		foreach (FieldInfo f in typeof(PlayerBody).GetFields()) {
			if (f.FieldType == typeof(GUIElement)) {
				f.SetValue(player, Element((GUIElement)f.GetValue(player), f.Name, font));
			} else if (f.FieldType == typeof(GUIElement[])) {
				GUIElement[] elements = (GUIElement[])f.GetValue(player);
				for (int i = 0; i < elements.Length; i++) {
					elements[i] = Element(elements[i], f.Name + "[" + i + "]", font);
				}
			} else if (f.FieldType == typeof(Texture) || f.FieldType == typeof(Texture2D)) {
				f.SetValue(player, Blank(f.Name));
			} else if (f.FieldType == typeof(Texture[])) {
				Texture[] textures = (Texture[])f.GetValue(player);
				for (int i = 0; i < textures.Length; i++) {
					textures[i] = Blank(f.Name + "[" + i + "]");
				}
			} else if (f.FieldType == typeof(AudioClip)) {
				// Its sounds (Game.DuckAndPlay reads the game over, high score and boss defeated jingles' length).
				AudioClip clip = new AudioClip();
				clip.name = f.Name;
				f.SetValue(player, clip);
			}
		}
		player._digitPrefabs = new ScoreDigit[10];
		for (int i = 0; i < 10; i++) {
			player._digitPrefabs[i] = GameObject.CreatePrefab("digit" + i).AddComponent<ScoreDigit>();
		}
		player._audioSourceCoins = player.gameObject.AddComponent<AudioSource>();
		player._audioSourceOther = player.gameObject.AddComponent<AudioSource>();
	}

	static void Size(PlayerBody player, string field, int length) {
		FieldInfo f = typeof(PlayerBody).GetField(field);
		f.SetValue(player, Array.CreateInstance(f.FieldType.GetElementType(), length));
	}

	static GUIElement Element(GUIElement element, string name, Font font) {
		if (element == null) {
			element = new GUIElement();
		}
		if (element.texture == null) {
			element.texture = Blank(name);
		}
		element.font = font;
		return element;
	}

	static Texture2D Blank(string name) {
		Texture2D texture = new Texture2D(1, 1);
		texture.name = name;
		return texture;
	}
}
