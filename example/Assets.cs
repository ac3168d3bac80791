// The assets the editor would keep as prefabs and under Resources: the ship's bodies, trails and
// debris, the UI prefabs, the pieces, the achievements and the level prefabs.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Group = LevelsManager.LevelGroup;
using Object = UnityEngine.Object;

public static class Assets
{
    /// <summary>The kinds PlaceablesPanel stacks, in the panel's order.</summary>
    public static readonly string[] PieceKinds = { "AttractorBig", "AttractorSmall", "Repulsor", "Teleport", "Duplicator" };

    private static readonly Dictionary<string, Object> named = new Dictionary<string, Object>();

    public static GameObject DefaultBody { get; private set; }
    public static Sprite DefaultBodyPreview { get; private set; }
    public static GameObject DefaultTrail { get; private set; }
    public static Sprite DefaultTrailPreview { get; private set; }
    public static Transform Debris { get; private set; }
    public static ConnectionLineRenderer ConnectionLine { get; private set; }
    public static NewLevelButton LevelButton { get; private set; }
    public static NewLevelPanel LevelPanel { get; private set; }
    public static Image PiecePreview { get; private set; }
    public static Image CustomisationElement { get; private set; }

    /// <summary>SaveLevelMenu's button: a label and a child Image named "Image".</summary>
    public static Button EditorButton { get; private set; }

    /// <summary>One piece of each kind, for the level editor.</summary>
    public static Placeable[] Pieces { get; private set; }

    /// <summary>The sound of that name (one clip per name).</summary>
    public static AudioClip Clip(string name)
    {
        return Named<AudioClip>(name);
    }

    /// <summary>The picture of that name (one sprite per name).</summary>
    public static Sprite Sprite(string name)
    {
        return Named<Sprite>(name);
    }

    private static T Named<T>(string name) where T : Object, new()
    {
        Object asset;
        if (!named.TryGetValue(typeof(T).Name + "/" + name, out asset))
        {
            asset = new T { name = name };
            named[typeof(T).Name + "/" + name] = asset;
        }
        return (T)asset;
    }

    public static void Register()
    {
        named.Clear();
        DefaultBody = Asset(() => Body("DefaultBody", Color.white)).gameObject;
        DefaultBodyPreview = Sprite("DefaultBodyPreview");
        DefaultTrail = Asset(LineTrail).gameObject;
        DefaultTrailPreview = Sprite("DefaultTrailPreview");
        Debris = Asset(DebrisPrefab);
        ConnectionLine = Asset(() => Ui.Add<ConnectionLineRenderer>("ConnectionLine", null));
        LevelButton = Asset(LevelButtonPrefab);
        LevelPanel = Asset(LevelPanelPrefab);
        PiecePreview = Asset(() => Ui.Image("Preview", null));
        PiecePreview.tag = "PreviewOfPlaceable";
        CustomisationElement = Asset(() => Ui.Image("CustomisationElement", null));
        EditorButton = Asset(EditorButtonPrefab);
        Pieces = Array.ConvertAll(PieceKinds, kind => Asset(() => Piece(null, kind, 0, 0)));

        GameObject goldenBody = Asset(() => Body("GoldenBody", new Color(1, 0.8f, 0.2f))).gameObject;
        Achievement hull = AchievementAsset("Golden Hull", "ACH_GOLDEN_HULL", 1000, goldenBody, null);
        Achievement comet = AchievementAsset("Comet Trail", "ACH_COMET_TRAIL", 1000, null, Asset(ParticleTrail).gameObject);
        Levels(hull, comet);
    }

    // The levels: every mechanic of the flight, every kind of piece, across the four groups.
    private static void Levels(Achievement hull, Achievement comet)
    {
        // Lands straight away; the small attractor is left over.
        Level("Tutorial 1", 0, Group.Tutorials, 16, 9, Stars(1000, 1500, 2000), "TutorialLevel.tutorial1", l =>
        {
            Ship(l, -6, 0, 0, 4);
            Flag(l, 5, 0);
            Piece(l, "AttractorSmall", 0, 3);
        });
        // Misses the planet and crashes into the wall unless the big attractor bends the path.
        Level("Tutorial 2", 1, Group.Tutorials, 16, 9, Stars(600, 1000, 1400), "TutorialLevel.tutorial2", l =>
        {
            Ship(l, -6, -2.5f, 0, 3);
            Flag(l, 5, 1.5f);
            Piece(l, "AttractorBig", -1, -0.5f);
        });
        // A laser blocks the way until a piece is dropped into the marked spot.
        Level("Tutorial 3", 2, Group.Tutorials, 16, 9, Stars(500, 900, 1300), "TutorialLevel.tutorial3", l =>
        {
            Ship(l, -6, 0, 0, 4);
            Flag(l, 5, 0);
            Laser(l, 0, -4.2f, "tutorial laser");
            TriggerForPlaceables spot = Zone<TriggerForPlaceables>(l, "PieceTrigger", -3, 3, 0.7f);
            spot.triggerTag = "tutorial laser";
            spot.tag = "FixedPlaceable";
            Piece(l, "Repulsor", -3, 3);
        });
        // A rock in the way: the repulsor pushes the ship over it.
        Level("Level 1", 3, Group.Group1, 16, 9, Stars(800, 1200, 1500), null, l =>
        {
            Ship(l, -6, 0, 0, 3.5f);
            Rock(l, "Rock", 0, 0, 1);
            Flag(l, 5, 2.5f);
            Piece(l, "Repulsor", -4.5f, -1.5f);
        }, hull);
        // The planet is off the line: a pair of teleports brings the ship to it.
        Level("Level 2", 4, Group.Group1, 16, 9, Stars(600, 900, 1200), null, l =>
        {
            Ship(l, -6, -2, 0, 3);
            Flag(l, 4, 2.5f);
            Piece(l, "Teleport", -2, -2);
            Piece(l, "Teleport", 0.5f, 2.5f);
        }, comet);
        // A long level (the camera follows): an accelerator, then a reflector bounces the ship down.
        Level("Level 1 - easy", 5, Group.Group1, 36, 10, Stars(1500, 2200, 2800), null, l =>
        {
            Ship(l, -13, -1.3f, 15, 3);
            Transform fixedPieces = Ui.Obj("Fixed", l).transform;
            Ui.Set(FixedPiece<Accelerator>(fixedPieces, -8, 0, 2, 1), "accelerationRate", 5f);
            FixedPiece<Reflector>(fixedPieces, 4, 4, 1, 1);
            Flag(l, 11, 1.4f);
            Piece(l, "AttractorSmall", -4, -3.5f);
        });
        // Two planets and a rock between them: the duplicator splits the ship towards both.
        Level("Level 1_1", 6, Group.Group1, 16, 9, Stars(1500, 2000, 2500), null, l =>
        {
            Ship(l, -6, 0, 0, 3);
            Rock(l, "Rock", 5, 0, 0.8f);
            Flag(l, 5, 2.9f);
            Flag(l, 5, -2.9f);
            Piece(l, "Duplicator", 0, 0);
            Piece(l, "Teleport", -4, 3.5f);
        });
        // The ship passes a trigger: the laser goes off, the gate hides and a beacon shows.
        Level("Level 2 - easy", 7, Group.Group2, 16, 9, Stars(1500, 2000, 2300), null, l =>
        {
            Ship(l, -6, 0, 0, 3.5f);
            Zone<Trigger>(l, "Trigger", -3.5f, 0, 0.5f).triggerTag = "gate";
            Laser(l, 0, -4.2f, "gate");
            Receiver(Box(l, "Gate", 2.5f, 0, 0.5f, 3, false).gameObject, null, "gate", true);
            Receiver(Rock(l, "Beacon", 5, -3.3f, 0.3f), "gate", null, false);
            Flag(l, 5.5f, 0);
            Piece(l, "AttractorSmall", 3, 3.5f);
        });
        // Obstacles move and turn around the way.
        Level("Level 3 - Easy to medium", 8, Group.Group2, 16, 9, Stars(1500, 2000, 2400), null, l =>
        {
            Ship(l, -6, 0, 0, 3);
            Translation patrol = Rock(l, "Patrol", -2, 3, 0.6f).AddComponent<Translation>();
            Ui.Set(patrol, "movementSpeed", 2f);
            Ui.Set(patrol, "waypoints", new[] { new Vector3(-4, 3, 0), new Vector3(2, 3, 0) });
            Ui.Set(patrol, "waypointsTraversalType", 1); // back and forth
            GameObject shuttle = Rock(l, "Shuttle", 1, -3, 0.6f);
            Ui.Obj("Waypoint A", shuttle.transform, new Vector3(0, -0.5f, 0));
            Ui.Obj("Waypoint B", shuttle.transform, new Vector3(0, 1.5f, 0));
            SegmentedTranslation segments = shuttle.AddComponent<SegmentedTranslation>();
            Ui.Set(segments, "movementSpeed", 1.5f);
            Ui.Set(segments, "useChildrenAsWaypoints", true);
            Ui.Set(segments, "disableChildrenOnStart", true);
            Ui.Set(segments, "delayBetweenWaypoints", 0.5f);
            RotatorRoutine spinner = Ui.Add<RotatorRoutine>("Spinner", l, new Vector3(-1, -2.5f, 0));
            Ui.Set(spinner, "rotationSpeed", 90f);
            Rock(spinner.transform, "Arm", 1.2f, 0, 0.4f);
            Flag(l, 5, 0);
            Piece(l, "AttractorBig", 3, 3.5f);
        });
        // The force field round the planet runs out 3 s after the launch, before the ship gets there.
        Level("Level 4 - easy to medium", 9, Group.Group3, 16, 9, Stars(1500, 2000, 2500), null, l =>
        {
            Ship(l, -6, 0, 0, 2);
            Flag(l, 5, 0, 3);
            Piece(l, "AttractorSmall", 0, 3.5f);
        });
        // Plain landings that fill Group3 past the free version's 21 levels (the last one is not in it).
        string[] more = { "Level 5 - easy to medium", "Level 5_1", "Level 6 - Medium", "Level 6_1 - Medium",
            "Level 7 - Medium", "Level 8 - Medium", "Level 9 - Medium", "Level 10 - Medium", "Level 11 - Medium",
            "Level 12 - Medium", "Level 13 - Medium to hard", "Level 14 - Hard" };
        for (int i = 0; i < more.Length; i++)
        {
            float y = i % 5 - 2;
            Level(more[i], 10 + i, Group.Group3, 16, 9, Stars(400, 800, 1200), null, l =>
            {
                Ship(l, -6, y, 0, 3);
                Flag(l, 4, y);
            });
        }
    }

    /// <summary>Builds a prefab (what build makes is an asset) and returns its root's T.</summary>
    private static T Asset<T>(Func<T> build) where T : Component
    {
        return EngineHost.BuildAsset(() => build().gameObject).GetComponent<T>();
    }

    private static Vector3 Stars(float one, float two, float three)
    {
        return new Vector3(one, two, three);
    }

    /// <summary>A level prefab registered as "Levels/NAME": its bounding box, walls round it (a
    /// ship that misses crashes), then what content adds.</summary>
    private static void Level(string name, int ordinal, Group group, float width, float height, Vector3 stars,
        string tutorialKey, Action<Transform> content, params Achievement[] achievements)
    {
        Level prefab = Asset(() =>
        {
            GameObject root = new GameObject(name);
            root.tag = "Level";
            Level level = tutorialKey == null ? root.AddComponent<Level>() : root.AddComponent<TutorialLevel>();
            level.levelName = name;
            level.levelOrdinal = ordinal;
            level.levelGroup = group;
            level.levelMusic = Clip(group == Group.Tutorials ? "TutorialMusic" : "LevelMusic" + (int)group);
            Ui.Set(level, "levelAchievements", achievements);
            Ui.Set(level, "oneStarScore", stars.x);
            Ui.Set(level, "twoStarScore", stars.y);
            Ui.Set(level, "threeStarScore", stars.z);
            if (tutorialKey != null)
            {
                Ui.Set(level, "keyToWrite", tutorialKey);
            }
            GameObject box = Ui.Obj("BoundingBox", root.transform);
            box.tag = "BoundingBox";
            box.transform.localScale = new Vector3(width, height, 1);
            Transform walls = Ui.Obj("Walls", root.transform).transform;
            Box(walls, "Top", 0, (height + 0.5f) / 2, width + 1, 0.5f, false);
            Box(walls, "Bottom", 0, -(height + 0.5f) / 2, width + 1, 0.5f, false);
            Box(walls, "Left", -(width + 0.5f) / 2, 0, 0.5f, height + 1, false);
            Box(walls, "Right", (width + 0.5f) / 2, 0, 0.5f, height + 1, false);
            content(root.transform);
            return level;
        });
        EngineHost.RegisterAsset(LevelLoader.GetPrefabResourcePath(name), prefab.gameObject);
    }

    /// <summary>A ship: the level's projectile, or a duplicator's copy.</summary>
    private static Projectile Ship(Transform parent, float x, float y, float angle, float speed)
    {
        GameObject ship = Ui.Obj("Ship", parent, new Vector3(x, y, 0));
        ship.tag = "Player";
        ship.AddComponent<Rigidbody2D>().isKinematic = true;
        Round(ship, 0.25f, false);
        Projectile projectile = ship.AddComponent<Projectile>();
        projectile.directionAngle = angle;
        projectile.speed = speed;
        Ui.Set(projectile, "destructionDebrisPrefab", Debris);
        Ui.Set(ship.AddComponent<ProjectileCustomisationApplicator>(), "projectile", projectile);
        return projectile;
    }

    /// <summary>A target planet: surface, atmosphere and force field; with a timeout, the force field
    /// is up from the start and runs out that many seconds after the launch.</summary>
    private static Flag Flag(Transform level, float x, float y, float timeout = 0)
    {
        GameObject planet = Ui.Obj("Planet", level, new Vector3(x, y, 0));
        planet.tag = "Flag";
        Flag flag = planet.AddComponent<Flag>();
        GameObject field = Ui.Obj("ForceField", planet.transform);
        Round(field, timeout > 0 ? 2.4f : 1, false);
        Ui.Set(flag, "flagId", "Planet " + x + " " + y);
        Ui.Set(flag, "inactiveColor", new Color(0.5f, 0.5f, 0.5f));
        Ui.Set(flag, "activeColor", new Color(0, 1, 0));
        Ui.Set(flag, "forceField", field);
        Ui.Set(flag, "planet", planet.AddComponent<SpriteRenderer>());
        Zone<PlanetSurface>(planet.transform, "Surface", 0, 0, 1).tag = "PlanetSurface";
        PlanetAtmosphere atmosphere = timeout > 0
            ? Zone<PlanetTimedAtmosphere>(planet.transform, "Atmosphere", 0, 0, 1.8f)
            : Zone<PlanetAtmosphere>(planet.transform, "Atmosphere", 0, 0, 1.8f);
        atmosphere.tag = "PlanetAtmosphere";
        if (timeout > 0)
        {
            Ui.Set(atmosphere, "forceFieldTimeout", timeout);
            Ui.Set(atmosphere, "forceFieldCountdownObjectOne", Ui.Add<SpriteRenderer>("Countdown", planet.transform).gameObject);
            Ui.Set(atmosphere, "forceFieldCountdownObjectTwo", Ui.Add<SpriteRenderer>("CountdownGlow", planet.transform).gameObject);
            Ui.Set(atmosphere, "initialSize", 1f);
            Ui.Set(atmosphere, "finalSize", 0f);
        }
        return flag;
    }

    /// <summary>A round collider on go.</summary>
    private static CircleCollider2D Round(GameObject go, float radius, bool trigger)
    {
        CircleCollider2D round = go.AddComponent<CircleCollider2D>();
        round.radius = radius;
        round.isTrigger = trigger;
        return round;
    }

    /// <summary>A round trigger area.</summary>
    private static CircleCollider2D Area(Transform parent, string name, float x, float y, float radius)
    {
        return Round(Ui.Obj(name, parent, new Vector3(x, y, 0)), radius, true);
    }

    /// <summary>A round trigger area carrying T.</summary>
    private static T Zone<T>(Transform parent, string name, float x, float y, float radius) where T : Component
    {
        return Area(parent, name, x, y, radius).gameObject.AddComponent<T>();
    }

    /// <summary>A solid round obstacle.</summary>
    private static GameObject Rock(Transform parent, string name, float x, float y, float radius)
    {
        GameObject rock = Ui.Add<SpriteRenderer>(name, parent, new Vector3(x, y, 0)).gameObject;
        Round(rock, radius, false);
        return rock;
    }

    /// <summary>A piece fixed in the level (not in the panel): under a holder, so the level does not
    /// take it for a placeable.</summary>
    private static T FixedPiece<T>(Transform holder, float x, float y, float width, float height) where T : Placeable
    {
        T piece = Box(holder, typeof(T).Name, x, y, width, height, true).gameObject.AddComponent<T>();
        piece.tag = "FixedPlaceable";
        return piece;
    }

    private static BoxCollider2D Box(Transform parent, string name, float x, float y, float width, float height, bool trigger)
    {
        BoxCollider2D box = Ui.Add<BoxCollider2D>(name, parent, new Vector3(x, y, 0));
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>A laser pointing up, switched off by messages tagged triggerTag.</summary>
    private static void Laser(Transform level, float x, float y, string triggerTag)
    {
        Laser laser = Ui.Add<Laser>("Laser", level, new Vector3(x, y, 0));
        Ui.Set(laser, "triggerTag", triggerTag);
        Ui.Add<ParticleSystem>("LaserEnd", laser.transform);
    }

    private static void Receiver(GameObject target, string showTag, string hideTag, bool enabledOnStart)
    {
        GameObjectDisableReceiver receiver = target.AddComponent<GameObjectDisableReceiver>();
        Ui.Set(receiver, "showTag", showTag ?? "");
        Ui.Set(receiver, "hideTag", hideTag ?? "");
        Ui.Set(receiver, "enabledOnStart", enabledOnStart);
    }

    /// <summary>A piece of the panel: a kinematic body (so its areas meet fixed ones), its part
    /// of the kind, the "Overlap" child with its error mark, and the selectable area on layer 12.</summary>
    private static Placeable Piece(Transform level, string kind, float x, float y)
    {
        GameObject root = Ui.Obj(kind, level, new Vector3(x, y, 0));
        root.tag = "Placeable";
        root.layer = 10;
        root.AddComponent<Rigidbody2D>().isKinematic = true;
        root.AddComponent<Animator>();
        SpriteRenderer image = root.AddComponent<SpriteRenderer>();
        Placeable piece;
        Color tint;
        switch (kind)
        {
            case "Teleport":
                piece = TeleportPart(root, image);
                tint = new Color(0, 1, 1);
                break;
            case "Duplicator":
                piece = DuplicatorPart(root);
                tint = new Color(1, 0, 1);
                break;
            case "Repulsor":
                piece = FieldPart(root, 1.5f, 2.5f, 0.35f);
                tint = new Color(1, 0, 0);
                break;
            case "AttractorBig":
                piece = FieldPart(root, -1.5f, 3, 0.4f);
                tint = new Color(0, 0, 1);
                break;
            default:
                piece = FieldPart(root, -2, 1.8f, 0.3f);
                tint = new Color(0.5f, 0.5f, 1);
                break;
        }
        Ui.Set(piece, "placeableName", kind);
        Ui.Set(piece, "preview", Sprite(kind + "Preview"));
        Ui.Set(piece, "previewTint", tint);

        PlaceableOverlap overlap = Zone<PlaceableOverlap>(root.transform, "Overlap", 0, 0, 0.5f);
        overlap.gameObject.layer = 10;
        GameObject error = Ui.Add<SpriteRenderer>("Error", overlap.transform).gameObject;
        error.AddComponent<ScaleWithCamera>();
        Ui.Set(overlap, "image", error);
        GameObject selectable = Area(root.transform, "SelectableArea", 0, 0, 0.6f).gameObject;
        selectable.layer = 12;
        selectable.tag = "SelectableArea";
        return piece;
    }

    /// <summary>An attractor (force below 0) or repulsor: the effector's field and a solid core.</summary>
    private static Placeable FieldPart(GameObject root, float force, float radius, float core)
    {
        root.AddComponent<PointEffector2D>().forceMagnitude = force;
        Round(root, radius, true).usedByEffector = true;
        Round(Ui.Obj("Core", root.transform), core, false).gameObject.layer = 10;
        return root.AddComponent<Placeable>();
    }

    private static Placeable TeleportPart(GameObject root, SpriteRenderer image)
    {
        Round(root, 0.6f, true);
        Teleport teleport = root.AddComponent<Teleport>();
        Ui.Set(teleport, "teleportActivationDistance", 0.3f);
        Ui.Set(teleport, "maxTeleportDistance", 15f);
        Ui.Set(teleport, "connectionPrefab", ConnectionLine);
        Ui.Set(teleport, "teleportImage", image);
        Ui.Set(teleport, "unpairedRotatorColor", new Color(0.5f, 0.5f, 0.5f));
        Ui.Set(teleport, "teleportSoundEffect", Clip("Teleport"));
        return teleport;
    }

    /// <summary>The duplicator: its catching area, the turning part, the two hidden copies it fires,
    /// and an attractor it does not use.</summary>
    private static Placeable DuplicatorPart(GameObject root)
    {
        Round(root, 0.5f, true);
        Duplicator duplicator = root.AddComponent<Duplicator>();
        for (int i = 1; i <= 2; i++)
        {
            // Hidden copies are not caught by the duplicator's area (they are made solid when fired).
            Projectile copy = Ship(root.transform, 0, 0, 0, 0);
            copy.GetComponent<CircleCollider2D>().enabled = false;
            Ui.Set(duplicator, "projectile" + i, copy);
        }
        Ui.Set(duplicator, "rotatingPart", Ui.Add<SpriteRenderer>("RotatingPart", root.transform).transform);
        PointEffector2D attractor = Ui.Add<PointEffector2D>("Attractor", root.transform);
        attractor.forceMagnitude = -2;
        CircleCollider2D field = Round(attractor.gameObject, 1.5f, true);
        field.usedByEffector = true;
        Ui.Set(duplicator, "attractorCollider", field);
        Ui.Set(duplicator, "useAttractor", false);
        Ui.Set(duplicator, "duplicationSoundEffect", Clip("Duplication"));
        return root.AddComponent<Placeable>();
    }

    private static SpriteRenderer Body(string name, Color color)
    {
        SpriteRenderer body = Ui.Add<SpriteRenderer>(name, null);
        body.color = color;
        AdvancedShipScaler scaler = body.gameObject.AddComponent<AdvancedShipScaler>();
        Ui.Set(scaler, "minCameraSize", 2f);
        Ui.Set(scaler, "minSizeScalingFactor", 0.6f);
        Ui.Set(scaler, "maxCameraSize", 10f);
        Ui.Set(scaler, "maxSizeScalingFactor", 1.6f);
        return body;
    }

    private static TrailRenderer LineTrail()
    {
        TrailRenderer line = Ui.Add<TrailRenderer>("DefaultTrail", null);
        Ui.Set(line.gameObject.AddComponent<TrailRendererTrail>(), "trailRendererRef", line);
        return line;
    }

    private static ParticleSystem ParticleTrail()
    {
        ParticleSystem particles = Ui.Add<ParticleSystem>("CometTrail", null);
        particles.gameObject.AddComponent<ParticleSystemRenderer>();
        Ui.Set(particles.gameObject.AddComponent<ParticleEmitterTrail>(), "particleSystemRef", particles);
        return particles;
    }

    /// <summary>Three shards that fly on from where the ship broke.</summary>
    private static Transform DebrisPrefab()
    {
        Transform debris = new GameObject("Debris").transform;
        for (int i = 0; i < 3; i++)
        {
            GameObject shard = Ui.Add<SpriteRenderer>("Shard", debris, new Vector3(0.2f * (i - 1), 0.15f * (i % 2), 0)).gameObject;
            shard.tag = "Debris";
            shard.layer = 9;
            shard.AddComponent<Rigidbody2D>();
            Round(shard, 0.1f, true);
        }
        return debris;
    }

    /// <summary>An achievement registered as "Achievements/NAME", unlocking a body or a trail.</summary>
    private static Achievement AchievementAsset(string name, string id, float score, GameObject body, GameObject trail)
    {
        Achievement achievement = Asset(() => Ui.Add<Achievement>(name, null));
        Ui.Set(achievement, "unlockName", name);
        Ui.Set(achievement, "androidID", id);
        Ui.Set(achievement, "iosID", "ios." + id.ToLowerInvariant());
        Ui.Set(achievement, "scoreToUnlock", score);
        Ui.Set(achievement, "shipBody", body);
        Ui.Set(achievement, "trailMaterial", trail);
        Ui.Set(achievement, "uiPreview", Sprite(name + " Preview"));
        EngineHost.RegisterAsset(AchievementsManager.ACHIEVEMENTS_RESOURCE_FOLDER + "/" + name, achievement.gameObject);
        return achievement;
    }

    /// <summary>A level button: number, stars, body and trail banners, the full-version banner and
    /// the locked text.</summary>
    private static NewLevelButton LevelButtonPrefab()
    {
        Button button = Ui.Button("LevelButton", null, null, null);
        NewLevelButton levelButton = button.gameObject.AddComponent<NewLevelButton>();
        Text number = Ui.Text("Number", button.transform, "");
        number.gameObject.AddComponent<Outline>();
        StarsGroup stars = Ui.UiObj("Stars", button.transform).AddComponent<StarsGroup>();
        Ui.Set(stars, "stars", new[] { Ui.Image("Star1", stars.transform), Ui.Image("Star2", stars.transform), Ui.Image("Star3", stars.transform) });
        Ui.Set(levelButton, "levelNumberText", number);
        Ui.Set(levelButton, "starsGroup", stars);
        Ui.Set(levelButton, "shipBodyBanner", Banner(button.transform, "ShipBodyBanner", "new ship"));
        Ui.Set(levelButton, "trailBanner", Banner(button.transform, "TrailBanner", "new trail"));
        Ui.Set(levelButton, "fullVersionBanner", Banner(button.transform, "FullVersionBanner", "full version"));
        Text locked = Ui.Text("Locked", button.transform, "");
        locked.gameObject.SetActive(false);
        Ui.Set(levelButton, "lockedBanner", locked);
        Ui.Set(levelButton, "buttonComponent", button);
        return levelButton;
    }

    private static GameObject Banner(Transform parent, string name, string text)
    {
        Image banner = Ui.Image(name, parent);
        Ui.Text("Text", banner.transform, text);
        return banner.gameObject;
    }

    /// <summary>A page of level buttons.</summary>
    private static NewLevelPanel LevelPanelPrefab()
    {
        Animator animator = Ui.Panel("LevelPanel", null, true);
        NewLevelPanel panel = animator.gameObject.AddComponent<NewLevelPanel>();
        Ui.Set(panel, "levelButtonPrefab", LevelButton);
        Ui.Set(panel, "levelPanelAnimator", animator);
        return panel;
    }

    private static Button EditorButtonPrefab()
    {
        Button button = Ui.Button("PieceButton", null, "", null);
        Ui.Image("Image", button.transform);
        return button;
    }
}
