/*
 * Holds the game's static tables (helmets, unlock conditions, missions, daily challenges) and
 * builds the car and level prefabs in code. Cars and Levels stay null until LoadCarData and
 * LoadLevelData run, and some challenge actions read Cars or player data only when they are
 * called. Each prefab is an inactive root kept across scene loads, filled with child objects,
 * colliders, sprites from Resources "Sprites" and behaviour components. Ids tie the tables
 * together: level 41 is both a mission's level and its reward, and level 96 is unlocked by an
 * achievement condition.
 */
using System.Collections;
using System.Collections.Generic;
using Serializer;
using UnityEngine;
using Utils;

public static class StaticDataObjects
{
	/// <summary>
	/// Pairs a helmet id with the way it is unlocked; ids 1 to 5 are the cars' default helmets.
	/// </summary>
	public class Helmet
	{
		public int id;
		public UnlockedBy unlockedBy;

		public Helmet(int id, UnlockedBy unlockedBy)
		{
			this.id = id;
			this.unlockedBy = unlockedBy;
		}
	}

	public class AchievementCondition
	{
		public int itemToBeUnlockedID;
		public AchievementConditionType achievementConditionType;
		public int itemIDForCondition;
		public int valueToAchieve;

		/// <summary>
		/// The constructor leaves itemIDForCondition at 0.
		/// </summary>
		public AchievementCondition(int itemToBeUnlockedID, AchievementConditionType achievementConditionType, int valueToAchieve)
		{
			this.itemToBeUnlockedID = itemToBeUnlockedID;
			this.achievementConditionType = achievementConditionType;
			this.valueToAchieve = valueToAchieve;
		}
	}

	/// <summary>
	/// Null until LoadCarData or LoadLevelData fills them.
	/// </summary>
	public static CarBehavior[] Cars;
	public static Arena[] Levels;

	/// <summary>
	/// Five points 100 apart at y 60, from x -200 to 200.
	/// </summary>
	public static Dictionary<string, Vector3[]> CollectableLayouts = new Dictionary<string, Vector3[]>
	{
		{ "Collectables/Line", new[] { new Vector3(-200f, 60f, 0f), new Vector3(-100f, 60f, 0f), new Vector3(0f, 60f, 0f), new Vector3(100f, 60f, 0f), new Vector3(200f, 60f, 0f) } }
	};

	public static Helmet[] Helmets =
	{
		new Helmet(1, UnlockedBy.Player),
		new Helmet(2, UnlockedBy.Player),
		new Helmet(3, UnlockedBy.Player),
		new Helmet(4, UnlockedBy.Player),
		new Helmet(5, UnlockedBy.Player),
		new Helmet(25, UnlockedBy.SlotMachine)
	};

	/// <summary>
	/// The two cars and level 96 named here are exactly the entries built with
	/// UnlockedBy.Achievement in LoadCarData and LoadLevelData.
	/// </summary>
	public static AchievementCondition[] achievementConditions =
	{
		new AchievementCondition((int)CarID.monster, AchievementConditionType.FlawlessVictories, 1),
		new AchievementCondition((int)CarID.offroad_sheriff, AchievementConditionType.GamesPlayed1PScore, 3),
		new AchievementCondition(96, AchievementConditionType.MissionsCompleted, 1)
	};

	/// <summary>
	/// In each mission, the description replace string repeats the target count of its end
	/// condition. Mission 2 also sets scoreToEndGame to 5. Missions 101 and 201 are held to levels
	/// 41 and 51, and level 51 is built as a football stadium.
	/// </summary>
	public static Mission[] Missions =
	{
		new Mission
		{
			// Mission 1 fixes both sides' cars: formula for P1 and sportscar for P2.
			id = 1, poolId = MissionPoolType.Classic, gameMode = GameMode.Classic,
			missionName = "mission_first_win", missionDescription = "mission_win_a_game",
			carPoolP1 = new ArrayList { (int)CarID.formula }, carPoolP2 = new ArrayList { (int)CarID.sportscar },
			endConditions = new[] { new Mission.EndCondition(true, Mission.EndConditionType.WinGames, 1) },
			rewards = new[] { new Mission.Reward(Mission.RewardType.Coins, 50, 0) }
		},
		new Mission
		{
			id = 2, poolId = MissionPoolType.Classic, gameMode = GameMode.Koth,
			missionName = "mission_king", missionDescription = "mission_smash_x_helmets", missionDescriptionReplaceStrings = new[] { "5" },
			roundSettingsOverride = RoundSettings.SettingsWithAction(s => s.scoreToEndGame = 5),
			endConditions = new[] { new Mission.EndCondition(true, Mission.EndConditionType.KothScore, 5) },
			rewards = new[] { new Mission.Reward(Mission.RewardType.Coins, 100, 0) }
		},
		new Mission
		{
			id = 101, poolId = MissionPoolType.Aliens, gameMode = GameMode.Classic,
			missionName = "mission_flawless", missionDescription = "mission_win_without_losing_a_round",
			levelPool = new ArrayList { 41 },
			endConditions = new[]
			{
				new Mission.EndCondition(true, Mission.EndConditionType.WinGames, 1),
				new Mission.EndCondition(false, Mission.EndConditionType.LoseRounds, 1)
			},
			rewards = new[] { new Mission.Reward(Mission.RewardType.Level, 41, 0) }
		},
		new Mission
		{
			id = 201, poolId = MissionPoolType.Motordrome, gameMode = GameMode.Football,
			missionName = "mission_goal_getter", missionDescription = "mission_score_x_goals", missionDescriptionReplaceStrings = new[] { "3" },
			levelPool = new ArrayList { 51 },
			endConditions = new[] { new Mission.EndCondition(true, Mission.EndConditionType.FootballGoals, 3) },
			rewards = new[] { new Mission.Reward(Mission.RewardType.UpgradePoints, 5, 4) }
		}
	};

	public static DailySportsChallenge[] DailySportsChallenges =
	{
		DailySportsChallenge.ChallengeWithAction(c =>
		{
			c.descriptionKey = "sports_score_x_goals";
			c.descriptionReplaceStrings = new[] { "5" };
			// The requirement matches both the end condition's count and the replace string.
			c.requirement = 5;
			c.endConditions = new[] { new Mission.EndCondition(true, Mission.EndConditionType.FootballGoals, 5) };
			c.rewards = new[] { new Mission.Reward(Mission.RewardType.UpgradePoints, 3, 4), new Mission.Reward(Mission.RewardType.Coins, 25, 0) };
			// Sets the first reward's characterId to a random index from 0 to Cars.Length - 1,
			// which is 0 to 4 with five cars loaded; LoadCarData must have run before this action
			// is called.
			c.instantiationAction = d => d.rewards[0].characterId = Random.Range(0, Cars.Length);
		}),
		DailySportsChallenge.ChallengeWithAction(c =>
		{
			c.descriptionKey = "sports_win_x_matches";
			c.descriptionReplaceStrings = new[] { "2" };
			c.requirement = 2;
			c.endConditions = new[] { new Mission.EndCondition(true, Mission.EndConditionType.FootballWinMatches, 2) };
			c.rewards = new[] { new Mission.Reward(Mission.RewardType.UpgradePoints, 5, 4), new Mission.Reward(Mission.RewardType.Coins, 40, 0) };
			// As in the first sports challenge, Cars must already be loaded.
			c.instantiationAction = d => d.rewards[0].characterId = Random.Range(0, Cars.Length);
		})
	};

	public static DailyChallenge[] DailyChallenges =
	{
		DailyChallenge.ChallengeWithAction(c =>
		{
			c.descriptionKey = "daily_score_x_goals";
			c.descriptionReplaceStrings = new[] { "5" };
			c.requirement = 5;
			c.endConditions = new[] { new Mission.EndCondition(true, Mission.EndConditionType.FootballGoals, 5) };
			c.rewards = new[] { new Mission.Reward(Mission.RewardType.Coins, 50, 0) };
		}),
		DailyChallenge.ChallengeWithAction(c =>
		{
			c.descriptionKey = "daily_win_x_matches";
			c.descriptionReplaceStrings = new[] { "2" };
			c.requirement = 2;
			c.endConditions = new[] { new Mission.EndCondition(true, Mission.EndConditionType.FootballWinMatches, 2) };
			c.rewards = new[] { new Mission.Reward(Mission.RewardType.Coins, 75, 0) };
		}),
		DailyChallenge.ChallengeWithAction(c =>
		{
			c.descriptionKey = "daily_score_x_goals_without_conceding";
			c.descriptionReplaceStrings = new[] { "3" };
			c.requirement = 3;
			// The second condition, passed false, is on opponent goals, next to the three goals to
			// score.
			c.endConditions = new[]
			{
				new Mission.EndCondition(true, Mission.EndConditionType.FootballGoals, 3),
				new Mission.EndCondition(false, Mission.EndConditionType.FootballOpponentGoals, 1)
			};
			c.rewards = new[] { new Mission.Reward(Mission.RewardType.Coins, 100, 0) };
			// Only this challenge sets completedChallengesRequired.
			c.completedChallengesRequired = 1;
		}),
		DailyChallenge.ChallengeWithAction(c =>
		{
			c.descriptionKey = "daily_win_on_x";
			c.descriptionReplaceStrings = new[] { "stadium_beach" };
			c.requirement = 1;
			// The arena id 95 and the replace string "stadium_beach" both match level 95 in
			// LoadLevelData, and allowed checks that the player has opened that level.
			c.requiredArenaID = 95;
			c.endConditions = new[] { new Mission.EndCondition(true, Mission.EndConditionType.FootballWinMatches, 1) };
			c.rewards = new[] { new Mission.Reward(Mission.RewardType.Coins, 60, 0) };
			c.allowed = () => SingletonBase<GameManager>.Instance.PlayerData.openLevelIds.Contains(95);
		}),
		DailyChallenge.ChallengeWithAction(c =>
		{
			c.descriptionKey = "daily_win_with_x";
			c.requirement = 1;
			c.endConditions = new[] { new Mission.EndCondition(true, Mission.EndConditionType.FootballWinMatches, 1) };
			c.rewards = new[] { new Mission.Reward(Mission.RewardType.Coins, 60, 0) };
			// Offered only when the player owns at least two cars.
			c.allowed = () => SingletonBase<GameManager>.Instance.PlayerData.openCarIds.Count > 1;
			c.instantiationAction = d =>
			{
				// The owned ids are copied into an array so one can be picked at random; the
				// chosen car's localization key, "car_" plus its CarID name, fills the
				// description.
				int[] owned = new int[SingletonBase<GameManager>.Instance.PlayerData.openCarIds.Count];
				SingletonBase<GameManager>.Instance.PlayerData.openCarIds.CopyTo(owned);
				d.requiredP1CarID = owned[Random.Range(0, owned.Length)];
				d.descriptionReplaceStrings = new[] { SingletonBase<GameManager>.Instance.GetCar(d.requiredP1CarID).localizationKey };
			};
		}),
		DailyChallenge.ChallengeWithAction(c =>
		{
			c.descriptionKey = "daily_win_x_classic_games";
			c.descriptionReplaceStrings = new[] { "2" };
			c.requirement = 2;
			c.endConditions = new[] { new Mission.EndCondition(true, Mission.EndConditionType.WinGames, 2) };
			c.rewards = new[] { new Mission.Reward(Mission.RewardType.Coins, 50, 0) };
		})
	};

	public static void LoadCarData()
	{
		// Each car's default helmet, 1 to 5, is one of the Helmets ids and picks the sprite
		// "helmet" plus that number plus "Blue".
		Cars = new[]
		{
			BuildCar(CarID.motocross2, UnlockedBy.SlotMachine, 1),
			BuildCar(CarID.sportscar, UnlockedBy.SlotMachine, 2),
			BuildCar(CarID.monster, UnlockedBy.Achievement, 3),
			BuildCar(CarID.offroad_sheriff, UnlockedBy.Achievement, 4),
			BuildCar(CarID.formula, UnlockedBy.Player, 5)
		};
	}

	public static void LoadLevelData()
	{
		// Only levels 51, 95 and 96 are built as football stadiums with a score counter.
		Levels = new[]
		{
			BuildLevel(1, "arena_classic", UnlockedBy.SlotMachine, GroundType.Stone, false),
			BuildLevel(41, "arena_aliens", UnlockedBy.SlotMachine, GroundType.Sand, false),
			BuildLevel(51, "stadium_classic", UnlockedBy.Player, GroundType.Stone, true),
			BuildLevel(52, "arena_motordrome", UnlockedBy.SlotMachine, GroundType.Stone, false),
			BuildLevel(54, "arena_halloween", UnlockedBy.SlotMachine, GroundType.Sand, false),
			BuildLevel(61, "arena_winter", UnlockedBy.SlotMachine, GroundType.Snow, false),
			BuildLevel(77, "arena_dinosaurs", UnlockedBy.SlotMachine, GroundType.Sand, false),
			BuildLevel(95, "stadium_beach", UnlockedBy.Player, GroundType.Sand, true),
			BuildLevel(96, "stadium_snow", UnlockedBy.Achievement, GroundType.Snow, true)
		};
	}

	private static CarBehavior BuildCar(CarID carId, UnlockedBy unlockedBy, int defaultHelmet)
	{
		int id = (int)carId;
		GameObject root = Prefab("Car" + id);
		root.layer = LayerMask.NameToLayer("Cars");
		// One tyre material per car, shared by both tyres and the helmet.
		PhysicsMaterial2D material = new PhysicsMaterial2D("car" + id + "_tyres");

		// The body collider is a rectangle 60 wide and 20 high, centred on the root.
		Part(root, "Body", "Body", "Cars", Vector2.zero, "car" + id + "_body_blue").AddComponent<PolygonCollider2D>().points = new[]
		{
			new Vector2(-30f, -10f), new Vector2(30f, -10f), new Vector2(30f, 10f), new Vector2(-30f, 10f)
		};

		// x = -20 makes "TyreBack" and x = 20 makes "TyreFront", both at y -15 with radius 10, so
		// their bottoms sit at y -25.
		foreach (float x in new[] { -20f, 20f })
		{
			GameObject tyre = Part(root, x < 0f ? "TyreBack" : "TyreFront", "Tyre", "Cars", new Vector2(x, -15f), "car" + id + "_tyre_blue");
			CircleCollider2D tyreCollider = tyre.AddComponent<CircleCollider2D>();
			tyreCollider.radius = 10f;
			tyreCollider.sharedMaterial = material;
			tyre.AddComponent<TyreBehaviour>();
		}

		GameObject helmet = Part(root, "Helmet", "Helmet", "Helmets", new Vector2(0f, 25f), "helmet" + defaultHelmet + "Blue");
		CircleCollider2D helmetCollider = helmet.AddComponent<CircleCollider2D>();
		helmetCollider.radius = 10f;
		helmetCollider.sharedMaterial = material;
		// The helmet sits 25 above the root, and its jointPosition is an offset of 10 below the
		// helmet.
		helmet.AddComponent<HelmetBehavior>().jointPosition = new Vector2(0f, -10f);

		GameObject jump = Child(root, "JumpController", Vector2.zero);
		JumpController jumpController = jump.AddComponent<JumpController>();
		// Stream builds both streams inactive.
		jumpController.blueStream = Stream(jump, "BlueStream", "jump_stream_blue");
		jumpController.redStream = Stream(jump, "RedStream", "jump_stream_red");

		root.AddComponent<SyncTransform>();
		// Because the prefab root is inactive, adding CarBehavior does not wake it, so the fields
		// set below are in place before any clone wakes.
		CarBehavior car = root.AddComponent<CarBehavior>();
		car.id = id;
		// nameKey is the enum member's name, and localizationKey prefixes it with "car_", as in
		// "car_formula".
		car.nameKey = carId.ToString();
		car.localizationKey = "car_" + carId;
		car.unlockedBy = unlockedBy;
		car.defaultHelmet = defaultHelmet;
		return car;
	}

	private static Arena BuildLevel(int id, string nameKey, UnlockedBy unlockedBy, GroundType groundType, bool football)
	{
		GameObject root = Prefab("Level" + id);

		// The ground is 700 wide and 20 high, centred at y -40, so its top is at y -30.
		GameObject ground = Child(root, "Ground", new Vector2(0f, -40f));
		ground.layer = LayerMask.NameToLayer("Level");
		ground.AddComponent<BoxCollider2D>().size = new Vector2(700f, 20f);
		ground.AddComponent<SpriteRenderer>().sprite = Sprite("level" + id + "_ground");

		// The sudden-death floor starts inactive, 20 above the ground, and is handed to the arena
		// through suddenDeath.
		GameObject suddenDeath = Child(root, "SuddenDeath", new Vector2(0f, -20f));
		suddenDeath.SetActive(false);
		suddenDeath.layer = LayerMask.NameToLayer("Level");
		suddenDeath.AddComponent<BoxCollider2D>().size = new Vector2(700f, 20f);
		suddenDeath.AddComponent<SpriteRenderer>().sprite = Sprite("sudden_death_spikes");

		Arena arena = root.AddComponent<Arena>();
		arena.id = id;
		arena.nameKey = nameKey;
		arena.unlockedBy = unlockedBy;
		arena.groundType = groundType;
		// Players spawn at x -200 and x 200; the free spawn points are at y 150.
		arena.SpawnPositionP1 = new Vector3(-200f, 0f, 0f);
		arena.SpawnPositionP2 = new Vector3(200f, 0f, 0f);
		arena.freeSpawnPositions = new[] { new Vector3(-100f, 150f, 0f), new Vector3(0f, 150f, 0f), new Vector3(100f, 150f, 0f) };
		arena.suddenDeath = suddenDeath;

		// Non-football levels keep the default levelType and get no score counter.
		if (football)
		{
			arena.levelType = Arena.LevelType.Football;
			BuildScoreCounter(root);
		}
		return arena;
	}

	private static void BuildScoreCounter(GameObject level)
	{
		GameObject root = Child(level, "ScoreCounter", Vector2.zero);

		// The launcher sits inside its own container, 200 above the counter, the same height as
		// BallSpawn.
		GameObject launcher = Child(Child(root, "BallLauncherContainer", Vector2.zero), "BallLauncher", new Vector2(0f, 200f));
		launcher.AddComponent<BallLauncher>();

		GameObject gui = Child(root, "ScoreGui", Vector2.zero);
		gui.SetActive(false);

		ScoreCounter scoreCounter = root.AddComponent<ScoreCounter>();
		scoreCounter.ballLauncher = launcher;
		// The red goal is at x 300 with trigger "Goal1", and the blue goal is at x -300 with
		// trigger "Goal2".
		scoreCounter.redGoal = Goal(root, "NewGoalRed", "Goal1", 300f);
		scoreCounter.blueGoal = Goal(root, "NewGoalBlue", "Goal2", -300f);
		// Ball uses Prefab, so every ball is a separate inactive root rather than a child of the
		// level.
		scoreCounter.normalBall = Ball("Football");
		scoreCounter.normalBall.AddComponent<SyncConstant>().observable = scoreCounter.normalBall;
		scoreCounter.suddenDeathBalls = new[] { Ball("SuddenDeathBall1"), Ball("SuddenDeathBall2"), Ball("SuddenDeathBall3") };
		// An empty array rather than null, so there are no special balls.
		scoreCounter.specialBalls = new GameObject[0];
		scoreCounter.ballSpawn = Child(root, "BallSpawn", new Vector2(0f, 200f));
		// 1000 below the counter.
		scoreCounter.ballHiddenPosition = Child(root, "BallHiddenPosition", new Vector2(0f, -1000f));
		scoreCounter.ballRespawnTime = 1.5f;
		scoreCounter.gui = gui;
		// Both score texts sit under gui, which starts inactive.
		scoreCounter.text1 = Child(gui, "Score1", Vector2.zero).AddComponent<GUIText>();
		scoreCounter.text2 = Child(gui, "Score2", Vector2.zero).AddComponent<GUIText>();
	}

	private static GameObject Goal(GameObject scoreCounter, string name, string triggerName, float x)
	{
		GameObject goal = Child(scoreCounter, name, new Vector2(x, 0f));
		goal.AddComponent<Animator>();
		// The trigger's path is name/Goal/triggerName, 20 above the goal object.
		GameObject trigger = Child(Child(goal, "Goal", Vector2.zero), triggerName, new Vector2(0f, 20f));
		BoxCollider2D area = trigger.AddComponent<BoxCollider2D>();
		area.size = new Vector2(40f, 80f);
		// isTrigger makes the 40 by 80 box report overlaps instead of blocking.
		area.isTrigger = true;
		trigger.AddComponent<FootballGoal>();
		return goal;
	}

	private static GameObject Ball(string name)
	{
		GameObject ball = Prefab(name);
		// Both the tag and the layer are named "Football".
		ball.tag = "Football";
		ball.layer = LayerMask.NameToLayer("Football");
		ball.AddComponent<Rigidbody2D>();
		ball.AddComponent<CircleCollider2D>().radius = 15f;
		ball.AddComponent<SpriteRenderer>().sprite = Sprite("football");
		ball.AddComponent<BallExplosion>();
		ball.AddComponent<SyncTransform>();
		return ball;
	}

	private static GameObject Stream(GameObject jump, string name, string sprite)
	{
		GameObject stream = Child(jump, name, new Vector2(0f, -20f));
		stream.SetActive(false);
		stream.AddComponent<SpriteRenderer>().sprite = Sprite(sprite);
		return stream;
	}

	private static GameObject Part(GameObject car, string name, string tag, string layer, Vector2 position, string sprite)
	{
		GameObject part = Child(car, name, position);
		part.tag = tag;
		part.layer = LayerMask.NameToLayer(layer);
		// Each part gets its own Rigidbody2D, so the body, tyres and helmet are separate bodies.
		part.AddComponent<Rigidbody2D>();
		part.AddComponent<SpriteRenderer>().sprite = Sprite(sprite);
		return part;
	}

	// Built inactive and kept across scene loads: nothing awakes until a scene clones and activates it.
	private static GameObject Prefab(string name)
	{
		GameObject root = new GameObject(name);
		root.SetActive(false);
		Object.DontDestroyOnLoad(root);
		return root;
	}

	private static GameObject Child(GameObject parent, string name, Vector2 localPosition)
	{
		GameObject child = new GameObject(name);
		// Assigning parent keeps the world position, but localPosition is set right after, so the
		// given local position wins; a child under an inactive prefab root keeps activeSelf true
		// yet stays inactive in the hierarchy.
		child.transform.parent = parent.transform;
		child.transform.localPosition = localPosition;
		return child;
	}

	private static Sprite Sprite(string name)
	{
		// The same "Sprites" folder that AssetManager.GetSprite reads; a missing sprite loads as
		// null.
		return Resources.Load<Sprite>("Sprites/" + name);
	}
}
