/*
 * Builds each scene's objects in code and plays the physics between them. Start registers one
 * builder per scene name with Host and loads the start scene; every later Step first runs a
 * pairwise sphere-overlap pass and then one Host frame. A pair of colliders gets its enter message
 * only on the first frame they overlap: contacts keeps the pairs seen overlapping, and a pair
 * leaves it once they part. carParts and the menu objects are rebuilt each time gameScene is
 * built, and Set lets the builders fill inspector fields that are not public.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityStandardAssets.Utility;

/// <summary>
/// The host's part: builds in code the objects the game's scenes hold (scenes are not written), and
/// plays the physics: overlapping sphere colliders get OnTriggerEnter or OnCollisionEnter, as Unity sends them.
/// </summary>
public static class GameScenes
{
	/// <summary>
	/// Start gives these names layers 8 upward, so Monster is 8, Car is 9 and CarColliderSilindir
	/// is 16; Make looks layers up by name, so the table has to be filled before any scene is
	/// built.
	/// </summary>
	public static readonly string[] LayerNames = { "Monster", "Car", "CarColliderLeft", "CarColliderRight", "CarColliderFront", "CarColliderBack", "CarColliderTopuz", "CarColliderSaw", "CarColliderSilindir" };

	/// <summary>
	/// Pairs keyed in the order Physics finds them, with the earlier collider first; a pair stays
	/// here while it overlaps, so Touch fires once per overlap, not once per frame.
	/// </summary>
	static readonly HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

	/// The car's colliders by layer name, and the mace.
	public static readonly Dictionary<string, GameObject> carParts = new Dictionary<string, GameObject>();

	/// Fills the layer table and the build list, then loads the start scene and runs its first frame.
	public static void Start(List<Wave> waves)
	{
		Host.Reset();
		// Pairs left over from an earlier run would stop Touch for objects that overlap again in
		// the new scene.
		contacts.Clear();
		for (int i = 0; i < LayerNames.Length; i++)
			Host.layers[8 + i] = LayerNames[i];
		// The start builder keeps the waves it was given; menuScene is registered with a builder
		// that makes nothing.
		Host.AddScene("startScene", () => BuildStart(waves));
		Host.AddScene("menuScene", () => { });
		Host.AddScene("loadingScene", BuildLoading);
		Host.AddScene("gameScene", BuildGame);
		Host.LoadScene("startScene");
		// One frame right after loading lets the start scene's scripts run once, so
		// MainManager.Start has loaded the saved data before Start returns.
		Host.Frame();
	}

	/// <summary>
	/// The first wave has 2 female zombies, 2 male zombies and 1 archer; the second has 2 male
	/// zombies, 1 fat zombie at level 2 and 1 archer.
	/// </summary>
	public static List<Wave> TwoWaves()
	{
		return new List<Wave>
		{
			new Wave { waveDescription = "They come from the north", femaleZombieCount = 2, maleZombieCount = 2, archerCount = 1 },
			new Wave { maleZombieCount = 2, fatZombieCount = 1, fatZombieLevel = 2, archerCount = 1 },
		};
	}

	/// One frame of physics and scripts.
	public static void Step(float dt = 1 / 60f)
	{
		// Overlaps reached by movement in the previous frame are sent before this frame's scripts
		// run.
		Physics();
		Host.Frame(dt);
	}

	public static void Run(float seconds, Func<bool> until = null)
	{
		// Steps are 1/60 s each, so one second is about 60 steps; until is checked before every
		// step, so it already being true means no step is run.
		for (float t = 0; t < seconds && (until == null || !until()); t += 1 / 60f)
			Step();
	}

	/// Sends what the physics would send when two colliders start touching.
	public static void Touch(GameObject a, GameObject b)
	{
		// Both objects need a Collider. As in Unity, one trigger on either side turns the contact
		// into OnTriggerEnter; otherwise each side gets a Collision built from the other object.
		Collider ca = a.GetComponent<Collider>(), cb = b.GetComponent<Collider>();
		if (ca.isTrigger || cb.isTrigger)
		{
			a.SendMessage("OnTriggerEnter", cb);
			b.SendMessage("OnTriggerEnter", ca);
		}
		else
		{
			a.SendMessage("OnCollisionEnter", new Collision(b));
			b.SendMessage("OnCollisionEnter", new Collision(a));
		}
	}

	static void Physics()
	{
		// Every pair of sphere colliders is tested on each step, so the work grows with the square
		// of their number.
		SphereCollider[] all = UnityEngine.Object.FindObjectsOfType<SphereCollider>();
		for (int i = 0; i < all.Length; i++)
			for (int j = i + 1; j < all.Length; j++)
			{
				SphereCollider a = all[i], b = all[j];
				// Colliders under the same root never pair, so the car body never hits its own
				// side, front, back or mace colliders; a collider whose Rigidbody has
				// detectCollisions off is skipped too.
				if (Root(a) == Root(b) || !Detects(a) || !Detects(b))
					continue;
				// World positions are compared with the plain sum of the radii, and the radii are
				// not scaled: the car (1.2) at the origin and a monster (0.3) at z 1.4 touch,
				// because 1.4 < 1.5.
				bool touching = Vector3.Distance(a.transform.position, b.transform.position) < a.radius + b.radius;
				// Removing a pair once it parts lets the same two colliders fire again when they
				// meet later; Add returns false for a pair that is already in contact.
				if (!touching)
					contacts.Remove((a, b));
				else if (contacts.Add((a, b)))
					Touch(a.gameObject, b.gameObject);
			}
	}

	/// <summary>
	/// A collider with no Rigidbody always takes part in contacts.
	/// </summary>
	static bool Detects(Collider c)
	{
		Rigidbody body = c.GetComponent<Rigidbody>();
		return body == null || body.detectCollisions;
	}

	/// <summary>
	/// Walks up the parent chain to the top transform; Physics uses it to tell whether two
	/// colliders belong to the same object tree.
	/// </summary>
	static Transform Root(Component c)
	{
		Transform t = c.transform;
		while (t.parent != null)
			t = t.parent;
		return t;
	}

	/// <summary>
	/// The parent is set before localPosition, so the position is relative to the parent. A layer
	/// name needs the table filled by Start, and a radius of 0 leaves the object with no collider.
	/// </summary>
	static GameObject Make(string name, Transform parent = null, Vector3 localPos = default, string layer = null, float radius = 0, bool trigger = false)
	{
		GameObject go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent;
		go.transform.localPosition = localPos;
		if (layer != null)
			go.layer = LayerMask.NameToLayer(layer);
		if (radius > 0)
		{
			SphereCollider col = go.AddComponent<SphereCollider>();
			col.radius = radius;
			col.isTrigger = trigger;
		}
		return go;
	}

	/// Sets a field the way the inspector would, private [SerializeField] ones included.
	public static void Set(object target, string field, object value)
	{
		// GetField returns null for a name the type does not have, and SetValue on that null then
		// throws.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	static void BuildStart(List<Wave> waves)
	{
		GameObject main = Make("MainManager");
		// The one owned car has id 1, so selection index 0 maps to car id 1.
		main.AddComponent<MainManager>().waves = waves;
		main.AddComponent<CarManager>().carProperties.Add(new CarProperties { id = 1, isOwned = true });
	}

	static void BuildLoading()
	{
		// The progress slider is its own root object; only its reference is given to SceneLoader.
		Make("SceneLoader").AddComponent<SceneLoader>().sldProgress = Make("Progress").AddComponent<UISlider>();
	}

	/// <summary>
	/// Each effect removes itself through TimedObjectDestructor; the function returns what
	/// Host.MakePrefab returns, not fx itself.
	/// </summary>
	static GameObject Effect(string name)
	{
		GameObject fx = Make(name);
		fx.AddComponent<TimedObjectDestructor>();
		return Host.MakePrefab(fx);
	}

	static void BuildGame()
	{
		// Clearing first keeps parts from an earlier build of the game scene out of the table.
		carParts.Clear();

		// The car, facing +z, with its outline corners, colliders, weapons, mace, shadow and camera.
		GameObject car = Make("Car", null, Vector3.zero, "Car", 1.2f);
		car.AddComponent<Rigidbody>();
		CarHandler handler = car.AddComponent<CarHandler>();
		handler.carController = car.AddComponent<RCCCarControllerV2>();
		handler.carTrans = car.transform;
		// The four corners mark a 2 by 4 rectangle around the car's centre, with the front at +z.
		handler.carFrontLeftCorner = Make("FrontLeft", car.transform, new Vector3(-1, 0, 2)).transform;
		handler.carFrontRightCorner = Make("FrontRight", car.transform, new Vector3(1, 0, 2)).transform;
		handler.carBackLeftCorner = Make("BackLeft", car.transform, new Vector3(-1, 0, -2)).transform;
		handler.carBackRightCorner = Make("BackRight", car.transform, new Vector3(1, 0, -2)).transform;
		// The trigger colliders of radius 0.5 share the car's root, so Physics pairs them only
		// with other objects; the mace sits 3.5 behind the car centre.
		carParts["CarColliderFront"] = Make("ColliderFront", car.transform, new Vector3(0, 0, 1.6f), "CarColliderFront", 0.5f, true);
		carParts["CarColliderBack"] = Make("ColliderBack", car.transform, new Vector3(0, 0, -1.6f), "CarColliderBack", 0.5f, true);
		carParts["CarColliderLeft"] = Make("ColliderLeft", car.transform, new Vector3(-0.8f, 0, 0), "CarColliderLeft", 0.5f, true);
		carParts["CarColliderRight"] = Make("ColliderRight", car.transform, new Vector3(0.8f, 0, 0), "CarColliderRight", 0.5f, true);
		carParts["CarColliderTopuz"] = Make("Topuz", car.transform, new Vector3(0, 0, -3.5f), "CarColliderTopuz", 0.4f, true);
		handler.cannonObj = Make("Cannon", car.transform, new Vector3(0, 1, 0));
		// The cannon and the spike start inactive; CarHandler's ActivateCannon and ActivateSpike
		// turn them on.
		handler.cannonObj.SetActive(false);
		handler.rocketStartTrans = Make("RocketStart", car.transform, new Vector3(0, 0, 2.5f)).transform;
		handler.spikeObj = Make("Spike", car.transform, new Vector3(0, 0, 2.5f));
		handler.spikeObj.SetActive(false);
		handler.mineDropTrans = Make("MineDrop", car.transform, new Vector3(0, 0, -3)).transform;

		// Rockets, mines and arrows are trigger spheres with no layer, each made as a root object
		// and handed to Host.MakePrefab.
		GameObject rocket = Make("Rocket", null, Vector3.zero, null, 0.3f, true);
		rocket.AddComponent<RocketHandler>();
		handler.rocketPrefab = Host.MakePrefab(rocket);
		GameObject mine = Make("Mine", null, Vector3.zero, null, 0.8f, true);
		mine.AddComponent<MineHandler>();
		handler.minePrefab = Host.MakePrefab(mine);

		Make("TopuzManager").AddComponent<TopuzManager>().topuzTrans = carParts["CarColliderTopuz"].transform;
		Make("Shadow", car.transform, new Vector3(0, 0.5f, 0)).AddComponent<ShadowMover>().targetTrans = car.transform;
		// The camera starts above and behind the car, and the target and damping values are set
		// through reflection.
		SmoothFollow follow = Make("Camera", null, new Vector3(0, 5, -10)).AddComponent<SmoothFollow>();
		Set(follow, "target", car.transform);
		Set(follow, "rotationDamping", 3f);
		Set(follow, "heightDamping", 2f);

		// Monsters, their HUD texts and the saw.
		GameManager game = Make("GameManager").AddComponent<GameManager>();
		// Monster gives each prefab the Monster layer, a 0.3 sphere, an Animation and a Rigidbody.
		game.zombiePrefab = Monster("Zombie");
		ZombieMover zombie = game.zombiePrefab.AddComponent<ZombieMover>();
		zombie.rend = game.zombiePrefab.AddComponent<Renderer>();
		zombie.hudParent = Make("HudParent", game.zombiePrefab.transform, new Vector3(0, 2, 0)).transform;
		zombie.hitEffectTrans = Make("HitEffect", game.zombiePrefab.transform, new Vector3(0, 1, 0.5f)).transform;
		game.archerPrefab = Monster("Archer");
		ArcherMover archer = game.archerPrefab.AddComponent<ArcherMover>();
		archer.hudParent = Make("HudParent", game.archerPrefab.transform, new Vector3(0, 2, 0)).transform;
		archer.arrowStartTrans = Make("ArrowStart", game.archerPrefab.transform, new Vector3(0, 1, 0.5f)).transform;
		GameObject arrow = Make("Arrow", null, Vector3.zero, null, 0.2f, true);
		arrow.AddComponent<ArrowHandler>();
		archer.arrowPrefab = Host.MakePrefab(arrow);
		// The zombie and archer prefabs are passed to MakePrefab only after their movers, HUD
		// parents and arrow start are attached.
		Host.MakePrefab(game.zombiePrefab);
		Host.MakePrefab(game.archerPrefab);

		GameObject hud = Make("HUDText");
		HUDText hudText = hud.AddComponent<HUDText>();
		hudText.followTargetScript = hud.AddComponent<UIFollowTarget>();
		hudText.healthBarObj = Make("HealthBar", hud.transform);
		hudText.healthBarSlider = hudText.healthBarObj.AddComponent<UISlider>();
		// The HUD text's health bar starts full, at slider value 1.
		hudText.healthBarSlider.value = 1;
		game.hudTextPrefab = Host.MakePrefab(hud);
		game.hudRoot = Make("HUDRoot").transform;
		game.femaleZombieMaterial = new Material("FemaleZombie");
		game.maleZombieMaterial = new Material("MaleZombie");
		game.fatZombieMaterial = new Material("FatZombie");
		// GameManager takes these spawn points in turn. In the first of TwoWaves, the two female
		// zombies spawn at points 0 and 1, the two male zombies at 2 and 3, and the archer at
		// point 4, each facing the origin where the car starts.
		Vector3[] spawns = { new Vector3(0, 0, 20), new Vector3(1.5f, 0, 21), new Vector3(-12, 0, 0), new Vector3(12, 0, 0), new Vector3(0, 0, 40) };
		game.spawnPoints = new Transform[spawns.Length];
		for (int i = 0; i < spawns.Length; i++)
		{
			game.spawnPoints[i] = Make("Spawn" + i, null, spawns[i]).transform;
			game.spawnPoints[i].LookAt(Vector3.zero);
		}
		// The saw is a trigger sphere of radius 2.5 on its own root, inactive until
		// GameManager.ActivateSaw attaches it to the car.
		game.sawRotator = Make("Saw", null, Vector3.zero, "CarColliderSaw", 2.5f, true).AddComponent<SawRotator>();
		game.sawRotator.gameObject.SetActive(false);
		carParts["CarColliderSaw"] = game.sawRotator.gameObject;

		EffectManager effects = Make("EffectManager").AddComponent<EffectManager>();
		effects.hitEffectPrefab = Effect("HitEffect");
		effects.explosionMineEffectPrefab = Effect("MineExplosion");
		effects.explosionBigEffectPrefab = Effect("BigExplosion");

		AudioManager audio = Make("AudioManager").AddComponent<AudioManager>();
		// Every public AudioClip field gets a clip named after the field without "Clip": arrowClip
		// gets "arrow" and musicClip gets "music".
		foreach (FieldInfo f in typeof(AudioManager).GetFields())
			if (f.FieldType == typeof(AudioClip))
				f.SetValue(audio, new AudioClip(f.Name.Replace("Clip", "")));

		BuildMenu();
	}

	static GameObject Monster(string name)
	{
		GameObject m = Make(name, null, Vector3.zero, "Monster", 0.3f);
		m.AddComponent<Animation>();
		m.AddComponent<Rigidbody>();
		return m;
	}

	/// The in-game UI under a root scaled as NGUI's is (about 2/1080), so panels slide in a fraction of a second.
	static void BuildMenu()
	{
		Transform uiRoot = Make("UIRoot").transform;
		// The scale is 0.002 on every axis.
		uiRoot.localScale = Vector3.one * 0.002f;
		Dictionary<string, GameObject> ui = new Dictionary<string, GameObject>();
		// Returns the object already made for a name, or makes one under uiRoot, so fields that
		// reduce to the same name share one object.
		Func<string, GameObject> node = n => ui.TryGetValue(n, out GameObject g) ? g : ui[n] = Make(n, uiRoot);

		// Each field gets an object named after it; a field ending in Trans, Script or Scaler is a
		// part of the object without that ending.
		IngameMenuManager menu = Make("IngameMenuManager").AddComponent<IngameMenuManager>();
		// DeclaredOnly leaves out public fields inherited from base classes.
		foreach (FieldInfo f in typeof(IngameMenuManager).GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly))
		{
			string n = f.Name;
			// For example, modalBackgroundLevel1Script becomes modalBackgroundLevel1, so it names
			// a part of the same object as the GameObject field modalBackgroundLevel1.
			foreach (string end in new[] { "Trans", "Script", "Scaler" })
				if (n.EndsWith(end) && !n.EndsWith("Tweener"))
					n = n.Substring(0, n.Length - end.Length);
			GameObject go = node(n);
			object value;
			if (f.FieldType == typeof(GameObject))
				value = go;
			else if (f.FieldType == typeof(Transform))
				value = go.transform;
			else if (f.FieldType == typeof(bool))
				continue;
			else
			{
				// Tweener fields get a MenuItemMover that starts outside the screen, and shower
				// fields get a MenuItemAlpha that starts invisible. Scaler fields get a UILabel if
				// they lack one, and then a component of the field's own type is taken if present
				// or added.
				if (f.FieldType == typeof(MenuItemTweener))
					go.AddComponent<MenuItemMover>().startOutside = true;
				if (f.FieldType == typeof(MenuItemShower))
					go.AddComponent<MenuItemAlpha>().startInvisible = true;
				if (f.FieldType == typeof(MenuItemScaler) && go.GetComponent<UILabel>() == null)
					go.AddComponent<UILabel>();
				value = go.GetComponent(f.FieldType) ?? go.AddComponent(f.FieldType);
			}
			f.SetValue(menu, value);
		}
		// Both modal backgrounds start fully transparent and hidden.
		menu.modalBackgroundLevel1Script.color = menu.modalBackgroundLevel2Script.color = new Color(0, 0, 0, 0);
		menu.modalBackgroundLevel1.SetActive(false);
		menu.modalBackgroundLevel2.SetActive(false);

		MenuMessageManager message = Make("MenuMessageManager").AddComponent<MenuMessageManager>();
		message.panelMessageObj = Make("PanelMessage", uiRoot);
		message.lblMessage = Make("lblMessage", message.panelMessageObj.transform).AddComponent<UILabel>();
		message.btnOKObj = Make("btnOK", message.panelMessageObj.transform);
		// The message panel, with its label and OK button, starts hidden.
		message.panelMessageObj.SetActive(false);
		Make("PopupIAPManager").AddComponent<PopupIAPManager>();
	}
}
