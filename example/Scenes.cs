// The host's scenes, built in code: the objects, components and values the scripts look up or read.
using System.Collections.Generic;
using Pathfinding;
using TMPro;
using UnityEngine;
using UnityEngine.Experimental.Rendering.Universal;
using UnityEngine.Tilemaps;
using UnityEngine.UI;

public static class Scenes
{
    public const int WallsLayer = 8, PlayerLayer = 9, MachineLayer = 10;

    public static void Register()
    {
        Host.AddScene("StartMenu", StartMenu);
        Host.AddScene("Credit", Credit);
        Host.AddScene("Map", Map);
    }

    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, string tag = "Untagged", int layer = 0)
    {
        var g = new GameObject(name) { tag = tag, layer = layer };
        g.transform.SetParent(parent);
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    static GameObject Prefab(string name, string tag = "Untagged") => Host.Prefab(Make(name, tag: tag));

    static T Add<T>(GameObject g, params (string field, object value)[] fields) where T : Component
    {
        var c = g.AddComponent<T>();
        foreach (var (field, value) in fields) Host.Set(c, field, value);
        return c;
    }

    static void Audio(params string[] names)
    {
        var sounds = new List<Sound>();
        foreach (var n in names)
            sounds.Add(new Sound { name = n, clip = new AudioClip { name = n }, volume = 1, pitch = 1, isLooping = n == "Music" });
        Add<AudioManager>(Make("AudioManager"), ("sounds", sounds.ToArray()));
    }

    static void Button(Transform canvas, string label)
    {
        var button = Make(label, canvas);
        Add<MenuButton>(button, ("theText", Add<Text>(Make("Text", button.transform), ("text", label))));
    }

    static GameObject Drop()
    {
        var drop = Prefab("Drop");
        Add<SpriteRenderer>(drop, ("color", new Color(0.6f, 0.7f, 1, 0)));
        Add<DropFromTheTop>(drop);
        return drop;
    }

    static readonly Color Day = new Color(1, 0.95f, 0.85f), Night = new Color(0.15f, 0.2f, 0.4f);

    static void StartMenu()
    {
        var canvas = Make("Canvas");
        Add<Ui>(canvas);
        foreach (var label in new[] { "Start", "Credits", "Quit" }) Button(canvas.transform, label);
        Audio("Music");
        var cam = Add<Camera>(Make("Main Camera", tag: "MainCamera"), ("orthographic", true));
        cam.transform.localPosition = new Vector3(0, 0, -10);
        var light = Make("Global Light");
        Add<Light2D>(light);
        Add<DayNight>(light, ("dayTime", 10f), ("maxDayColor", Day), ("maxNightColor", Night));
        Add<Rain>(Make("Rain"), ("objectToSpawn", Drop()), ("cam", cam), ("timeToSpawn", 0.2f), ("numberToSpawn", 3));
    }

    static void Credit()
    {
        var canvas = Make("Canvas");
        Add<Ui>(canvas);
        Button(canvas.transform, "Back");
    }

    static T Tile<T>(string name, float life = 0) where T : Tile, new()
    {
        var tile = ScriptableObject.CreateInstance<T>();
        tile.name = name;
        if (tile is DestroyableTile) Host.Set(tile, "life", life);
        return tile;
    }

    static HealthBar Bar(string name, Transform parent, float y = 0)
    {
        var bar = Make(name, parent, 0, y);
        return Add<HealthBar>(bar, ("slider", Add<Slider>(bar)));
    }

    /// <summary>An enemy prefab: Rigidbody2D, collider, Seeker and animator on its tagged root, a HealthBar child, and its AI with the shared fields.</summary>
    static T Enemy<T>(string name, string tag, float radius, Dictionary<string, GameObject> boxes) where T : MonoBehaviour
    {
        var enemy = Prefab(name, tag);
        Add<Rigidbody2D>(enemy);
        Add<CircleCollider2D>(enemy, ("radius", radius));
        Add<Seeker>(enemy);
        return Add<T>(enemy, ("animator", Add<Animator>(enemy)), ("healthBar", Bar("HealthBar", enemy.transform, 1)),
            ("ammoBox", boxes["AmmoBox"]), ("medkitBox", boxes["MedkitBox"]));
    }

    static Transform Point(string name, Component parent, float y) => Make(name, parent.transform, 0, y).transform;

    static void Map()
    {
        LayerMask playerLayer = 1 << PlayerLayer, machineLayer = 1 << MachineLayer;
        Audio("Music", "Boom2", "Boom4", "Defeat", "Victory", "Pickup", "Hit", "Gunshot", "Reload", "Laser");

        // Prefabs
        var blood = Prefab("Blood");
        Add<ParticleSystem>(blood);
        var bullet = Prefab("Bullet", "Bullet");
        Add<Rigidbody2D>(bullet);
        Add<CircleCollider2D>(bullet, ("radius", 0.1f));
        Add<Bullet>(bullet, ("BloodParticleSystem", blood));
        var boxes = new Dictionary<string, GameObject>();
        foreach (var name in new[] { "AmmoBox", "MedkitBox", "TimeItem" })
        {
            boxes[name] = Prefab(name, name);
            Add<CircleCollider2D>(boxes[name], ("radius", 0.3f), ("isTrigger", true));
            Add<Pickable>(boxes[name]);
        }
        var spawnPoint = Prefab("SpawnPoint");
        Add<ParticleSystem>(spawnPoint);
        var turret = Prefab("Turret");
        Add<Rigidbody2D>(turret);
        var turretLight = Add<Light2D>(turret);
        Add<AudioSource>(turret, ("clip", new AudioClip { name = "Turret" }));
        var turretAnimator = Add<Animator>(turret);
        turretAnimator.OnTrigger("Activated", 0.5f, "ActivateTurret");
        turretAnimator.OnTrigger("Deactivated", 0.5f, "DeactivateTurret");
        Add<EventCaller>(turret, ("turret", turret));
        var crab = Enemy<EnemyAI>("Crab", "Enemy", 0.4f, boxes);
        var sniper = Enemy<RangeEnemyAI>("Sniper", "Enemy1", 0.4f, boxes);
        var tank = Enemy<TankEnemy>("Tank", "Enemy2", 0.7f, boxes);
        Host.Set(crab, "attackPoint", Point("AttackPoint", crab, -0.5f));
        Host.Set(crab, "playerLayer", playerLayer);
        Host.Set(crab, "timeMachineLayer", machineLayer);
        Host.Set(crab, "timeObject", boxes["TimeItem"]);
        Host.Set(sniper, "firePoint", Point("FirePoint", sniper, -0.7f));
        Host.Set(sniper, "bullet", bullet.GetComponent<Bullet>());
        Host.Set(sniper, "playerLayer", playerLayer);
        Host.Set(tank, "attackPoint", Point("AttackPoint", tank, -1));
        Host.Set(tank, "machineLayer", machineLayer);
        tank.animator.WhileBool("IsAttacking", 1, "AttackMachine");
        var shadowCaster = Prefab("ShadowCaster");
        var drop = Drop();

        // Tiles
        var border = Tile<Tile>("border");
        var barrier = Tile<DestroyableTile>("wall", 3);
        var worn = new Tile[] { Tile<DestroyableTile>("wall broken", 1), Tile<DestroyableTile>("wall cracked", 2) };

        // Canvas: the HUD and the panels; PauseMenu is created before StartGameMenu, so the first Escape resumes
        var canvas = Make("Canvas");
        var timer = Add<TextMeshProUGUI>(Make("Timer", canvas.transform));
        var objective = Add<TextMeshProUGUI>(Make("Objective", canvas.transform));
        var ammo = Make("Ammo", canvas.transform);
        var playerBar = Bar("PlayerHealth", canvas.transform);
        var machineBar = Bar("MachineHealth", canvas.transform);
        var panels = new Dictionary<string, GameObject>();
        foreach (var name in new[] { "StartMenuUI", "PauseMenuUI", "LostMenuUI", "WinMenuUI" }) panels[name] = Make(name, canvas.transform);
        Add<ResumeScript>(Make("Resume", panels["PauseMenuUI"].transform));
        Add<PauseMenu>(canvas, ("pauseMenuUI", panels["PauseMenuUI"]));
        Add<LostMenu>(canvas, ("lostMenuUI", panels["LostMenuUI"]));
        Add<WinMenu>(canvas, ("winMenuUI", panels["WinMenuUI"]));
        Add<StartGameMenu>(panels["StartMenuUI"], ("startMenuUI", panels["StartMenuUI"]));

        // The world: Map with Ground and Walls, the pathfinding grid, shadow casters, worn walls
        var map = Make("Map");
        Add<Map>(map);
        var ground = Make("Ground", map.transform);
        Add<Tilemap>(ground);
        Add<TerrainGenerator>(ground, ("grassTiles", new List<Tile> { Tile<Tile>("grass") }),
            ("transitionGrassToFutureTiles", new List<Tile> { Tile<Tile>("transition") }), ("futureTiles", new List<Tile> { Tile<Tile>("future") }));
        var walls = Make("Walls", map.transform, tag: "ShadowCaster", layer: WallsLayer);
        Add<Tilemap>(walls);
        Add<TilemapCollider2D>(walls);
        var astar = Add<AstarPath>(Make("AstarPath"), ("width", 100), ("depth", 100), ("obstacles", (LayerMask)(1 << WallsLayer)));
        var shadows = Make("ShadowCasterCollider");
        var casters = Add<ShadowCasterCollider>(shadows, ("shadowCasterPrefab", shadowCaster), ("shadowCastersContainer", Make("ShadowCasters", shadows.transform).transform));
        var tileSet = Add<TileSet>(Make("TileSet"), ("Walltiles", worn));
        Add<CollidingForegroundGenerator>(walls, ("Barrier", barrier), ("ShadowCollider", casters), ("undestructableTile", border),
            ("turret", Add<TurrelShooter>(turret, ("animator", turretAnimator), ("light", turretLight))), ("bullet", bullet),
            ("timeObject", boxes["TimeItem"]), ("spawnPoint", Add<SpawnPoint>(spawnPoint)), ("astar", astar));
        Add<Destructible>(walls, ("tileSet", tileSet), ("collider", casters), ("indestructableTiles", new List<Tile> { border }));

        // The time machine at the centre
        var machine = Make("TimeMachine", layer: MachineLayer);
        Add<CircleCollider2D>(machine, ("radius", 1.5f));
        Add<Light2D>(machine, ("color", new Color(0, 1, 1)));
        Add<TimeMachineManager>(machine, ("healthBar", machineBar), ("progressAnimator", Add<Animator>(Make("Progress", machine.transform))),
            ("healthAnimator", Add<Animator>(Make("Health", machine.transform))));

        // The player, with the Main Camera over it
        var player = Make("Player", null, 0, -4, "Player");
        Add<Rigidbody2D>(player);
        var sprite = Make("PlayerSprite", player.transform, tag: "Player", layer: PlayerLayer);
        Add<CircleCollider2D>(sprite, ("radius", 0.4f));
        var gun = Make("Gun", player.transform);
        var firePoint = Make("FirePoint", player.transform, 0, 0.6f);
        Make("Target", player.transform);
        var light = Make("PlayerLight", player.transform);
        Add<Light2D>(light);
        Add<PlayerLight>(light);
        Add<NoRotate>(light);
        var cam = Add<Camera>(Make("Main Camera", player.transform, tag: "MainCamera"));
        cam.transform.localPosition = new Vector3(0, 0, -10);
        Add<CameraController>(cam.gameObject, ("player", player));
        var movement = Add<PlayerMovement>(player, ("firePoint", firePoint.transform), ("bullet", bullet), ("cam", cam),
            ("playerAnimator", Add<Animator>(sprite)), ("gunAnimator", Add<Animator>(gun)), ("healthBar", playerBar));
        Add<HUD>(ammo, ("player", movement), ("text", Add<TextMeshProUGUI>(ammo)));

        Add<GameManager>(Make("GameManager"), ("timer", timer), ("objective", objective));
        Add<Spawner>(Make("Spawner"), ("objectsToSpawn", new List<GameObject> { crab.gameObject, sniper.gameObject, tank.gameObject }));
        foreach (var (x, y) in new[] { (6, 6), (-7, 5), (5, -10) })
        {
            var mine = Make("Mine", null, x, y);
            Add<CircleCollider2D>(mine, ("radius", 0.5f), ("isTrigger", true));
            Add<Mine>(mine, ("range", 3f), ("damage", 30), ("light", Add<Light2D>(mine)));
        }
        var globalLight = Make("Global Light");
        Add<Light2D>(globalLight);
        Add<Meteo>(globalLight, ("minNumberOfStrikes", 1), ("maxNumberOfStrikes", 4), ("dayTime", 30f), ("maxDayColor", Day), ("maxNightColor", Night),
            ("objectToSpawn", drop), ("cam", cam), ("timeToSpawn", 0.2f), ("numberToSpawn", 3));
    }
}
