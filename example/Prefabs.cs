/*
 * Builds, in code, the template objects that the game clones or points at: projectiles, cave
 * mouth, tomb, ring, coin groups, pickups and dragon objects. Go, Box, Ball, Body, Rend, Snd and
 * Effect are shared helpers, and Scene uses them too. Build fills the public static fields, which
 * stay null until it runs, so it must run before Scene.Build reads them. Objects made with Asset
 * go through Engine.MakeAsset, and some are also registered by name through
 * Engine.RegisterResource.
 */
using UnityEngine;

// The prefabs and Resources the scripts instantiate, built in code as the project's prefab files held
// them, with blank placeholder art (coloured materials, sprite names, silent clips of plausible length).
public static class Prefabs
{
	/// <summary>
	/// Templates that Scene.Build wires into ObstacleCreator, EnvrionmentCreator, KTPlayer and the
	/// ship, mostly by their components.
	/// </summary>
	public static GameObject banana, cannonBall, caveStart, tomb, ring, coinGroup, letter, magnet;

	public static GameObject Go(string name, GameObject parent = null, float x = 0f, float y = 0f, float z = 0f, bool active = true, string tag = null, int layer = 0)
	{
		GameObject go = new GameObject(name);
		// The parent is attached before the position is set, so x, y and z are relative to the
		// parent when one is given.
		if (parent) go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, z);
		// A null tag leaves the default tag; layer 0 is the default layer.
		if (tag != null) go.tag = tag;
		go.layer = layer;
		go.SetActive(active);
		return go;
	}

	public static BoxCollider Box(GameObject go, Vector3 center, Vector3 size, bool trigger = false)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
		box.isTrigger = trigger;
		return box;
	}

	public static SphereCollider Ball(GameObject go, float radius, bool trigger = false)
	{
		SphereCollider ball = go.AddComponent<SphereCollider>();
		ball.radius = radius;
		ball.isTrigger = trigger;
		return ball;
	}

	public static Rigidbody Body(GameObject go, bool gravity = true)
	{
		Rigidbody body = go.AddComponent<Rigidbody>();
		body.useGravity = gravity;
		return body;
	}

	public static Material Mat(string name, float r, float g, float b)
	{
		Material mat = new Material();
		mat.name = name;
		mat.color = new Color(r, g, b);
		return mat;
	}

	/// <summary>
	/// Each renderer gets a new material named after its object, so changing one object's colour
	/// never affects another.
	/// </summary>
	public static Renderer Rend(GameObject go, float r, float g, float b)
	{
		Renderer rend = go.AddComponent<Renderer>();
		rend.material = Mat(go.name, r, g, b);
		return rend;
	}

	public static AudioSource Snd(GameObject go, string clip, float seconds)
	{
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = new AudioClip(clip, seconds);
		// With playOnAwake off, these sounds play only when scripts call Play on them.
		source.playOnAwake = false;
		return source;
	}

	/// <summary>
	/// Effects start inactive unless asked, so scripts switch them on when needed.
	/// </summary>
	public static GameObject Effect(string name, GameObject parent, bool active = false)
	{
		GameObject go = Go(name, parent, 0f, 0f, 0f, active);
		go.AddComponent<ParticleSystem>();
		return go;
	}

	static GameObject Asset(string name, string tag = null, int layer = 0)
	{
		GameObject go = Go(name, null, 0f, 0f, 0f, true, tag, layer);
		Engine.MakeAsset(go);
		return go;
	}

	/// <summary>
	/// The sphere is a trigger of radius 0.5, so Coin.OnTriggerEnter fires when the player touches
	/// it instead of the player being blocked.
	/// </summary>
	static GameObject AddCoin(GameObject parent, float x, float y, float z)
	{
		GameObject go = Go("coin", parent, x, y, z);
		go.AddComponent<Coin>();
		Ball(go, 0.5f, true);
		Rend(go, 1f, 0.84f, 0f);
		go.AddComponent<RotateN>().rotY = 4f;
		return go;
	}

	static GameObject AddArrow(GameObject parent, float y)
	{
		GameObject go = Go("Arrow", parent, 0f, y, 0f);
		go.AddComponent<UISprite>().spriteName = "Arrow";
		go.AddComponent<TweenPosition>().to = new Vector3(0f, y, 0f);
		go.AddComponent<Arrow>();
		return go;
	}

	/// <summary>
	/// Passing a null arrowParent skips the arrow; Combo does this because it puts the arrow on the
	/// combo root itself.
	/// </summary>
	static Dragon AddDragon(GameObject go, GameObject arrowParent)
	{
		Dragon dragon = go.AddComponent<Dragon>();
		Snd(go, "dragonHit", 0.8f);
		dragon.dragonRenderer = Rend(Go("DragonBody", go), 0.9f, 0.8f, 0.1f);
		dragon.effect = Effect("DragonEffect", go);
		if (arrowParent) AddArrow(arrowParent, 2.5f);
		return dragon;
	}

	/// <summary>
	/// The combo root is tagged DragonPirate on layer 8, the layer in KTPlayer.bananaCheckLayer (1
	/// &lt;&lt; 8). kDragon gets a Pirate child and kBottle gets a Bottle child, so only kDragon
	/// combos have a pirate to dereference.
	/// </summary>
	static GameObject Combo(string name, DragonPirate.Type type)
	{
		GameObject go = Asset(name, "DragonPirate", 8);
		DragonPirate combo = go.AddComponent<DragonPirate>();
		combo.type = type;
		Box(go, Vector3.zero, new Vector3(2f, 2f, 2f));
		Snd(go, "comboHit", 1f);
		combo.dragon = AddDragon(Go("Dragon", go, 0f, 0.5f, 0f), null);
		// DragonPirate.Update reads pirate.isActivated for kDragon combos, so this branch must set
		// combo.pirate.
		if (type == DragonPirate.Type.kDragon)
		{
			GameObject pirate = Go("Pirate", go, 0f, -0.8f, 0f);
			combo.pirate = pirate.AddComponent<Pirate>();
			pirate.AddComponent<Animation>();
			Rend(pirate, 0.6f, 0.3f, 0.1f);
			combo.pirate.effect = Effect("PirateSmoke", pirate);
			combo.pirate.effect.AddComponent<smoky_explosion>();
			// The smoke effect gets a rigidbody without gravity.
			Body(combo.pirate.effect, false);
		}
		else
		{
			GameObject bottle = Go("botle", go, 0f, -0.8f, 0f);
			bottle.AddComponent<Bottle>();
			Rend(bottle, 0.2f, 0.8f, 0.3f);
		}
		Effect("DragonLightEffect", go);
		combo.effect = Effect("ComboEffect", go);
		combo.effect.AddComponent<DestroyEffect>();
		GameObject body = Go("Body", go);
		Rend(body, 0.5f, 0.5f, 0.5f);
		// DestroyCheck is given the combo root as its parentObject, not the Body child it sits on.
		body.AddComponent<DestroyCheck>().parentObject = go;
		AddArrow(go, 2.5f);
		Engine.RegisterResource(name, go);
		return go;
	}

	public static void Build()
	{
		// One explosion template is shared by Banana and CannonBall through their explosionPrefab
		// fields.
		GameObject explosion = Asset("Explosion");
		explosion.AddComponent<ParticleSystem>();
		explosion.AddComponent<DestroyEffect>();

		banana = Asset("Banana");
		banana.AddComponent<Banana>().explosionPrefab = explosion;
		Snd(banana, "bananaHit", 0.5f);
		Ball(banana, 0.3f);
		Body(banana, false);
		Rend(banana, 1f, 0.9f, 0.2f);

		cannonBall = Asset("CannonBall");
		cannonBall.AddComponent<CannonBall>().explosionPrefab = explosion;
		Snd(cannonBall, "cannonHit", 1.2f);
		Rend(cannonBall, 0.1f, 0.1f, 0.1f);
		Body(cannonBall, false);
		Box(cannonBall, Vector3.zero, new Vector3(0.6f, 0.6f, 0.6f));

		// The three CaveMouth boxes frame an opening: the ceiling box is centred 16 up and the
		// walls 15 to each side, each 20 wide.
		caveStart = Asset("CaveStart", "CaveStart");
		caveStart.AddComponent<CaveStart>();
		Rend(caveStart, 0.3f, 0.25f, 0.2f);
		Box(Go("Ceiling", caveStart, 0f, 0f, 0f, true, "CaveMouth"), new Vector3(0f, 16f, 0f), new Vector3(40f, 20f, 2f));
		Box(Go("LeftWall", caveStart, 0f, 0f, 0f, true, "CaveMouth"), new Vector3(-15f, 5f, 0f), new Vector3(20f, 40f, 2f));
		Box(Go("RightWall", caveStart, 0f, 0f, 0f, true, "CaveMouth"), new Vector3(15f, 5f, 0f), new Vector3(20f, 40f, 2f));

		// The fireball is on layer 8 like the dragons and skull. It is built first so
		// Tomb.fireballPrefab can refer to its Fireball component.
		GameObject fireball = Asset("Fireball", "Fireball", 8);
		Ball(fireball, 0.5f);
		Rend(fireball, 1f, 0.4f, 0f);

		tomb = Asset("Tomb");
		Tomb t = tomb.AddComponent<Tomb>();
		Snd(tomb, "totemFall", 1.2f);
		t.fireballPrefab = fireball.AddComponent<Fireball>();
		// Worked geometry: TombUp sits at y 5 with a 20-tall box centred 10 above it, filling y 5
		// to 25. TombDown sits at y -1 with a 24-tall box centred 12 below it, filling y -25 to
		// -1. That leaves a gap from y -1 to 5, where the coin and BallCreator sit at y 2.
		GameObject up = Go("TombUp", tomb, 0f, 5f, 0f, true, "TombObstacle");
		Box(up, new Vector3(0f, 10f, 0f), new Vector3(2f, 20f, 1f));
		t.topRenderer = Rend(Go("TotemTop", up, 0f, 10f, 0f), 0.5f, 0.35f, 0.2f);
		// The totem renderer is scaled to the same size as its collider, so what is drawn matches
		// what blocks the player.
		t.topRenderer.transform.localScale = new Vector3(2f, 20f, 1f);
		GameObject down = Go("TombDown", tomb, 0f, -1f, 0f, true, "TombObstacle");
		Box(down, new Vector3(0f, -12f, 0f), new Vector3(2f, 24f, 1f));
		t.bottomRenderer = Rend(Go("TotemBottom", down, 0f, -12f, 0f), 0.5f, 0.35f, 0.2f);
		t.bottomRenderer.transform.localScale = new Vector3(2f, 24f, 1f);
		AddCoin(tomb, 0f, 2f, 0f);
		t.ballCreator = Go("BallCreator", tomb, 0f, 2f, 2f).transform;

		// The main box spans x -2 to 2 and y -1 to 5. The four rims at x ±2.2 and y 5.2 and -1.2
		// frame it, and the coin, skull and web sit in the centre at y 2.
		ring = Asset("Ring", "RingObstacle");
		Ring r = ring.AddComponent<Ring>();
		Box(ring, new Vector3(0f, 2f, 0f), new Vector3(4f, 6f, 0.5f));
		Snd(ring, "fireRing", 1f);
		Rend(ring, 1f, 0.3f, 0f);
		Box(Go("RimTop", ring, 0f, 5.2f, 0f, true, "RingObstacle"), Vector3.zero, new Vector3(4.8f, 0.4f, 0.5f));
		Box(Go("RimBottom", ring, 0f, -1.2f, 0f, true, "RingObstacle"), Vector3.zero, new Vector3(4.8f, 0.4f, 0.5f));
		Box(Go("RimLeft", ring, -2.2f, 2f, 0f, true, "RingObstacle"), Vector3.zero, new Vector3(0.4f, 6.4f, 0.5f));
		Box(Go("RimRight", ring, 2.2f, 2f, 0f, true, "RingObstacle"), Vector3.zero, new Vector3(0.4f, 6.4f, 0.5f));
		AddCoin(ring, 0f, 2f, 0f);
		// The skull is tagged Skeleton and put on layer 8 so banana checks against layer 8 can hit
		// it.
		r.skull = Go("Skull", ring, 0f, 2f, 0f, true, "Skeleton", 8);
		Box(r.skull, Vector3.zero, new Vector3(1.5f, 1.5f, 0.5f));
		Rend(r.skull, 0.9f, 0.9f, 0.85f);
		r.web = Go("Web", ring, 0f, 2f, 0.1f);
		Rend(r.web, 0.8f, 0.8f, 0.8f);
		r.particleEffect = Effect("ParticleEffect", ring);

		coinGroup = Asset("CoinGroup");
		coinGroup.AddComponent<CoinGroup>();
		// Five coins at z 0, 2.5, 5, 7.5 and 10.
		for (int i = 0; i < 5; i++) AddCoin(coinGroup, 0f, 2f, i * 2.5f);
		// CoinEnd's local z of 14 is read by ObstacleCreator as the length of the group. Its large
		// trigger box spans the play area.
		Box(Go("CoinEnd", coinGroup, 0f, 0f, 14f, true, "CoinEnd"), new Vector3(0f, 7f, 0f), new Vector3(20f, 30f, 1f), true);

		letter = Asset("Letter");
		letter.AddComponent<Letter>();
		Rend(letter, 0.2f, 0.6f, 1f);
		Ball(letter, 0.6f, true);
		Snd(letter, "letter", 1f);

		magnet = Asset("Magnet");
		magnet.AddComponent<Magnet>();
		Ball(magnet, 0.6f, true);
		Rend(magnet, 0.8f, 0.1f, 0.1f);

		GameObject bonusCoins = Asset("BonusCoins");
		// There are 20 rows of 3 lanes, which makes 60 coins. Lanes are at x -3, 0 and 3, matching
		// ObstacleCreator's 3-unit lane spacing, and rows run from z 0 to 95 in steps of 5.
		for (int i = 0; i < 20; i++)
			for (int lane = -1; lane <= 1; lane++) AddCoin(bonusCoins, lane * 3f, 2f, i * 5f);
		Engine.RegisterResource("BonusCoins", bonusCoins);

		// The standalone dragon gets its arrow as a direct child, which is where
		// Dragon.RemoveArrow looks for it with FindChild("Arrow").
		GameObject dragon = Asset("Dragon", "Dragon", 8);
		Box(dragon, Vector3.zero, new Vector3(2f, 2f, 2f));
		AddDragon(dragon, dragon);
		Engine.RegisterResource("Dragon", dragon);

		// Builds one combo of each DragonPirate type, each registered under its own name.
		Combo("DragonAndPirateCombo", DragonPirate.Type.kDragon);
		Combo("DragonAndBottle", DragonPirate.Type.kBottle);

		GameObject light = Asset("DragonLightEffect");
		light.AddComponent<ParticleSystem>();
		light.AddComponent<DestroyEffect>();
		Engine.RegisterResource("DragonLightEffect", light);
	}
}
