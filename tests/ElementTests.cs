// Level elements and the achievement trackers, each built into a plain level with the
// objects, children and fields its script looks up.
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static UnityEngine.KeyCode;
using Ach = _ACH.AchievementKey;
using Side = EnemyController.EnemyColor;

/// <summary>
/// Tests one level mechanic or achievement tracker per fact: the lambda passed to addToLevel builds
/// the pieces into the level, then the test starts it, runs steps with keys held or pressed, and
/// checks positions, whether the game is active, stored stats and achievement flags. The static
/// helpers build each part with the fields and named children its script needs, and startLevelAt
/// places the player before play starts. Tests that end in a death wait for, or assert, an inactive
/// game and then expect a DeathTotal of 1.
/// </summary>
public class ElementTests : GameTest
{

    static bool unlocked(Ach key) { return _ACH.instance.AchievementList[key].Unlocked; }
    /// <summary>
    /// Sets the position with z 0 and returns the same object so that calls can be chained.
    /// </summary>
    static GameObject at(GameObject g, float x, float y) { g.transform.position = new Vector3(x, y, 0); return g; }
    static T make<T>(string name, float x, float y, params Type[] more) where T : Component
    {
        // Prepend puts T first in the component list, ahead of the extra types, and the T
        // component is what comes back.
        return at(Scenes.Make(name, more.Prepend(typeof(T)).ToArray()), x, y).GetComponent<T>();
    }
    /// <summary>Starts the level with the player moved to (x, y) before play begins.</summary>
    void startLevelAt(int index, float x, float y)
    {
        boot();
        gc.loadLevel(index);
        // The level must exist before its player can be moved; only after the move does the test
        // wait for play to begin.
        runUntil(() => level);
        at(level.player, x, y);
        runUntil(() => level.gameActive);
    }
    /// <summary>
    /// Returns null when no object has the name, where reading g.transform would otherwise fail.
    /// </summary>
    static Transform find(string name) { GameObject g = GameObject.Find(name); return g ? g.transform : null; }
    /// <summary>
    /// Fails if there is no PlayerGoal, since find then gives null.
    /// </summary>
    static Vector3 goal { get { return find("PlayerGoal").position; } }

    /// <summary>A still enemy of that size: the given colour on every side, then the sides set by the caller.</summary>
    static EnemyController enemy(string name, float x, float y, float size = 1)
    {
        EnemyController e = make<EnemyController>(name, x, y, typeof(BoxCollider2D));
        e.tag = "Enemy";
        e.transform.localScale = new Vector3(size, size, 1);
        e.collisionMask = 1 << Scenes.LevelLayer;
        // Zero speed and gravity keep it where it was placed.
        e.enemySpeed = e.gravity = 0;
        e.topColor = e.rightColor = e.bottomColor = e.leftColor = Side.black;
        GameObject sprite = prefab("enemySide", typeof(SpriteRenderer));
        // One sprite prefab fills every colour and colourblind sprite slot.
        e.redSprite = e.blueSprite = e.yellowSprite = e.greenSprite = e.blackSprite = e.whiteSprite = sprite;
        e.CBredSprite = e.CBblueSprite = e.CByellowSprite = e.CBgreenSprite = sprite;
        e.deathParticleSystem = prefab("enemyParticles", typeof(ParticleSystem), typeof(MeshRenderer));
        return e;
    }

    /// <summary>A shot: the script on the root, a visual with particles, a collider tagged Projectile on its own layer.</summary>
    static GameObject shot(Type script, Type collider)
    {
        return Engine.Prefab(() =>
        {
            GameObject s = Scenes.Make("Shot", script);
            Scenes.Child(s.transform, "ProjectileSprite", typeof(ParticleSystem), typeof(MeshRenderer));
            GameObject hit = Scenes.Child(s.transform, "ShotCollider", collider);
            hit.tag = "Projectile";
            hit.layer = Scenes.ShotLayer;
            return s;
        });
    }

    [Fact]
    public void enemyDiesOnItsMatchingSideAndOpensTheGoalOtherwiseKills()
    {
        // One enemy at x 3 with a blue left side.
        addToLevel(0, () => enemy("EnemyWalker", 3, 0).leftColor = Side.blue);
        startLevel(0);
        GoalController gate = find("PlayerGoal").GetComponent<GoalController>();
        Assert.False(gate.gateOpen);
        run(25, RightArrow);                // the blue right edge meets the blue left side
        Assert.True(level.gameActive);
        // Killing it drops the enemy count to 0, opens the goal gate and removes the enemy's
        // collider while its object remains.
        Assert.Equal(0, EnemyController.enemyCount);
        Assert.True(gate.gateOpen);
        Assert.Null(find("EnemyWalker").GetComponent<BoxCollider2D>());

        // After R, once a level is active again, its gate is closed.
        press(R);
        runUntil(() => level && level.gameActive);
        Assert.False(find("PlayerGoal").GetComponent<GoalController>().gateOpen);
        press(Space, 40);                   // now red on the right
        // Holding right, the player dies within 30 steps on the mismatched side, and that is
        // counted as the first death.
        runUntil(() => !level.gameActive, 30, RightArrow);
        Assert.Equal(1, stats.DeathTotal);
    }

    [Fact]
    public void walkingEnemyTurnsAtAWallBeforeItsFace()
    {
        addToLevel(0, () =>
        {
            // The walker starts at x 16.05 with enemySpeed 0.1, beside a gray wall block at x 19.
            enemy("EnemyWalker", 16.05f, 0).enemySpeed = 0.1f;
            Scenes.Block("Wall", HazardBlock.HazardColor.gray, 19, 0);
        });
        startLevel(0);
        Transform walker = find("EnemyWalker");
        float reach = 0;
        for (int i = 0; i < 60; i++)
        {
            run(1);
            // For the default size of 1 its right face is x + 0.5, and the largest value over the
            // 60 steps is kept.
            reach = Math.Max(reach, walker.position.x + 0.5f);
        }
        Assert.InRange(reach, 18.4f, 18.5f);                // never into the wall's face at 18.5
        Assert.True(walker.position.x < 17.5f);             // and back the other way
    }

    static KeyController key(string name, int keyInt, float x, float y)
    {
        KeyController k = make<KeyController>(name, x, y, typeof(BoxCollider2D));
        k.keyInt = keyInt;
        // The key needs KeySprite and KeyGlow children, the glow with particles.
        Scenes.Child(k.transform, "KeySprite", typeof(SpriteRenderer));
        Scenes.Child(k.transform, "KeyGlow", typeof(SpriteRenderer), typeof(ParticleSystem));
        return k;
    }

    static void lockBlock(string name, int lockInt, float x, float y)
    {
        GameObject g = Scenes.Block(name, HazardBlock.HazardColor.gray, x, y).gameObject;
        // The gray block becomes the lock with this lockInt, with a whiteSquare child.
        g.AddComponent<LockController>().lockInt = lockInt;
        Scenes.Child(g.transform, "whiteSquare", typeof(SpriteRenderer));
    }

    [Fact]
    public void keyOpensItsLockAndAKeyLeftUnusedGivesLockdown()
    {
        addToLevel(0, () =>
        {
            key("KeyOne", 1, 2, 0.22f).transform.localScale = new Vector3(0.4f, 0.4f, 1);   // small, off the edge's middle
            lockBlock("LockOne", 1, -3, 0);
            // KeyTwo at (-8, 5) is never reached, so lock 2 keeps an unused key.
            key("KeyTwo", 2, -8, 5);
            lockBlock("LockTwo", 2, -6, 0);
        });
        startLevel(0);
        // Walking right for 15 steps takes key 1; over 40 idle steps LockOne goes, while LockTwo,
        // whose key was not taken, remains.
        run(15, RightArrow);
        run(40);
        Assert.Null(find("LockOne"));
        Assert.NotNull(find("LockTwo"));
        // LOCKDOWN stays locked until winLevel, which grants it with key 2 still unused.
        Assert.False(unlocked(Ach.LOCKDOWN));
        level.winLevel();
        Assert.True(unlocked(Ach.LOCKDOWN));
    }

    [Fact]
    public void collectibleTouchedIsRecordedWhenTheLevelIsWon()
    {
        addToLevel(0, () =>
        {
            // The near one at x 2 has index 3, the far one at x 20 index 5.
            foreach (var (name, x, index) in new[] { ("CollectibleFar", 20, 5), ("Collectible", 2, 3) })
            {
                CollectibleController c = make<CollectibleController>(name, x, 0, typeof(BoxCollider2D), typeof(Animator));
                c.collectIndex = index;
                Transform visual = Scenes.Child(c.transform, "Visual").transform;
                Scenes.Child(visual, "collectGlow", typeof(SpriteRenderer), typeof(ParticleSystem));
                Scenes.Child(visual, "collectGlowRotate", typeof(SpriteRenderer), typeof(ParticleSystem));
                Scenes.Child(visual, "QuadHolder");
            }
        });
        startLevel(0);
        run(15, RightArrow);
        run(90);                                            // the touched one's glow shrinks away, the other's stays
        Assert.Null(find("Collectible/Visual/collectGlow"));
        Assert.Null(find("Collectible/Visual/QuadHolder"));
        Assert.NotNull(find("CollectibleFar/Visual/collectGlow"));
        Assert.NotNull(find("CollectibleFar/Visual/QuadHolder"));
        // Touching alone records nothing; the win sets character 3 of the thirteen-digit string to
        // 1, while index 5, never touched, stays 0.
        Assert.Equal("0000000000000", stats.Collectibles);
        level.winLevel();
        Assert.Equal("0001000000000", stats.Collectibles);
        Assert.True(unlocked(Ach.OH_A_PIECE_OF_CANDY));
    }

    [Fact]
    public void teleporterMovesThePlayerToItsDestination()
    {
        addToLevel(0, () =>
        {
            teleporterController a = make<teleporterController>("TeleporterA", 2, 0, typeof(BoxCollider2D));
            teleporterController b = make<teleporterController>("TeleporterB", 9, 0, typeof(BoxCollider2D));
            // Chained: B gets index 1 and A is sent to destination 1, which pairs them.
            a.teleportDestination = b.teleportIndex = 1;
        });
        startLevel(0);
        runUntil(() => player.transform.position.x > 8, 20, RightArrow);   // past the red block it could not cross
        Assert.True(level.gameActive);
    }

    static BeamController beam(string name, BeamController.BeamColor color, float x, float y)
    {
        BeamController b = make<BeamController>(name, x, y);
        b.beamColor = color;
        b.beamDirection = BeamController.BeamDirection.down;
        // Every beam points down, with a mask of the level and player layers.
        b.layerMask = (1 << Scenes.LevelLayer) | (1 << Scenes.PlayerLayer);
        b.beamObject = prefab("beamWave", typeof(MeshRenderer), typeof(MeshFilter), typeof(WaveController));
        b.beamParticleStart = b.beamParticleMiddle = b.beamParticleEnd = prefab("beamParticles", typeof(ParticleSystem), typeof(MeshRenderer));
        b.beamTileBG = prefab("beamTile", typeof(MeshRenderer));
        // The overlay is a child MeshRenderer whose material scale the beam test checks.
        b.beamColorblindOverlay = Scenes.Child(b.transform, "beamOverlay", typeof(MeshRenderer));
        return b;
    }

    [Fact]
    public void beamOfTheEdgeColourIsSafeAnotherKillsThroughSeeThroughBlocks()
    {
        // Colourblind mode is saved before the level starts, so the overlay is in use from the
        // start.
        PlayerPrefs.SetInt("ColorblindBool", 1);
        PlayerPrefs.Save();
        addToLevel(0, () =>
        {
            beam("BeamRed", BeamController.BeamColor.red, 0, 6);
            beam("BeamBlue", BeamController.BeamColor.blue, 3, 6);
            // A yellow block at half alpha under the blue beam, which the test expects the beam to
            // pass through.
            Scenes.Block("GlassBlock", HazardBlock.HazardColor.yellow, 3, 3).GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.5f);
            beam("BeamOnLid", BeamController.BeamColor.red, -4, 6);
            // The gray lid under BeamOnLid cuts that beam's wave to about 1 long.
            Scenes.Block("Lid", HazardBlock.HazardColor.gray, -4, 4);
            beam("BeamOffEdge", BeamController.BeamColor.red, 30, 6);   // one ray meets the floor's end, one passes it
        });
        startLevel(0);
        run(20);                            // red beam on the red top edge
        Assert.InRange(find("BeamOnLid/beamWave(Clone)").GetComponent<WaveController>().beamLength, 0.95f, 1.05f);
        Assert.InRange(find("BeamOffEdge/beamWave(Clone)").GetComponent<WaveController>().beamLength, 5.95f, 6.05f);
        Assert.True(level.gameActive);
        // Standing under the red beam sets hittingBeam but does not end the game.
        Assert.True(player.hittingBeam);
        Assert.Equal(Vector2.one, gc.CB_redTexture.mainTextureScale);   // the overlay scales its own copy, not the red blocks'
        Assert.NotEqual(Vector2.one, find("BeamRed/beamOverlay").GetComponent<MeshRenderer>().material.mainTextureScale);
        // Walking right, the player dies within 30 steps between x 2 and 3, under the blue beam at
        // x 3 that shines through the yellow block.
        runUntil(() => !level.gameActive, 30, RightArrow);
        Assert.InRange(player.transform.position.x, 2, 3);
        Assert.Equal(1, stats.DeathTotal);
    }

    [Fact]
    public void beamHalfOverThePlayerStillMeetsIt()
    {
        // A red beam at x 4, y 0.6, pointing left, so it is only partly level with the player.
        addToLevel(0, () => beam("BeamSide", BeamController.BeamColor.red, 4, 0.6f).beamDirection = BeamController.BeamDirection.left);
        startLevel(0);
        runUntil(() => !level.gameActive, 5);   // the lower ray meets the blue right edge, the upper passes over
        Assert.Equal(1, stats.DeathTotal);
    }

    [Fact]
    public void homingTurretShotKillsThePlayer()
    {
        addToLevel(0, () =>
        {
            TurretController t = make<TurretController>("Turret", 0, 6, typeof(Animator));
            t.fireInterval = 2;
            t.awareDistance = 20;
            t.collisionMask = (1 << Scenes.LevelLayer) | (1 << Scenes.PlayerLayer);
            t.projectileObject = shot(typeof(ProjectileController), typeof(CircleCollider2D));
            // The shot's settings are written onto the prefab, so each clone the turret fires has
            // them.
            ProjectileController p = t.projectileObject.GetComponent<ProjectileController>();
            p.maxSpeed = 0.2f;
            p.accelleration = 0.02f;
            p.collisionMask = 1 << Scenes.LevelLayer;
            p.projectileExplosion = prefab("Explosion", typeof(ParticleSystem), typeof(MeshRenderer));
        });
        startLevel(0);
        runUntil(() => find("Shot(Clone)"));
        // Five steps after the shot appears the player is still alive; the death must follow
        // within 100 steps.
        run(5);
        Assert.True(level.gameActive);
        runUntil(() => !level.gameActive, 100);
        Assert.Equal(1, stats.DeathTotal);
    }

    [Fact]
    public void homingShotThatTimesOutBurstsOnceAndStops()
    {
        GameObject homing = shot(typeof(ProjectileController), typeof(CircleCollider2D));
        ProjectileController p = homing.GetComponent<ProjectileController>();
        p.maxSpeed = 0.05f;
        p.accelleration = 0.01f;
        p.seekTimeout = 0.1f;
        p.collisionMask = 1 << Scenes.LevelLayer;
        p.projectileExplosion = prefab("Explosion", typeof(ParticleSystem), typeof(MeshRenderer));
        addToLevel(0, () => Scenes.Block("Ceiling", HazardBlock.HazardColor.gray, -4, 2, 30, 1));
        startLevel(0);
        // The shot is instantiated directly at (-10, 10), above the ceiling at y 2.
        Transform s = UnityEngine.Object.Instantiate(homing, new Vector3(-10, 10, 0), Quaternion.identity).transform;
        runUntil(() => find("Explosion(Clone)"), 200);      // three seconds after it stopped seeking
        Vector3 burst = s.position;
        run(60);                                            // on its old course it would meet the ceiling
        // It has not moved in the 60 steps since, and only one explosion clone exists, so it burst
        // once.
        Assert.Equal(burst, s.position);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<ParticleSystem>(), ps => ps.name == "Explosion(Clone)");
    }

    [Fact]
    public void fixedTurretShootsStraightAndTheShotKills()
    {
        addToLevel(0, () =>
        {
            DumbTurretController t = make<DumbTurretController>("DumbTurret", -4, 0, typeof(Animator));
            t.shootDir = DumbTurretController.ShootDirection.right;
            t.fireInterval = 2;
            t.projectileObject = shot(typeof(DumbProjectileController), typeof(BoxCollider2D));
            DumbProjectileController p = t.projectileObject.GetComponent<DumbProjectileController>();
            p.bulletSpeed = 0.1f;
            p.collisionMask = 1 << Scenes.LevelLayer;
            p.projectileExplosion = prefab("Explosion", typeof(ParticleSystem), typeof(MeshRenderer));
        });
        startLevel(0);
        runUntil(() => find("Shot(Clone)"), 200);
        Transform s = find("Shot(Clone)");
        // A straight shot stays at y 0, the height of the turret.
        Assert.Equal(0f, s.position.y);
        runUntil(() => !level.gameActive, 100);
        // It is between x -1.5 and -0.5 when the player dies.
        Assert.InRange(s.position.x, -1.5f, -0.5f);
        Assert.Equal(1, stats.DeathTotal);
    }

    [Fact]
    public void jumpLimiterCountsDownAndKillsAtZero()
    {
        addToLevel(0, () =>
        {
            jumpLimiter j = Scenes.Make("JumpLimit", typeof(jumpLimiter)).GetComponent<jumpLimiter>();
            // Two jumps are allowed: the first leaves a countdown of 1, and the second ends the
            // game at once, with no step run between.
            j.jumpLimit = 2;
            j.countdownAlert = prefab("jumpCountdown", typeof(TextMesh), typeof(MeshRenderer));
        });
        startLevel(0);
        press(Space, 1);
        Assert.Equal("1", text("jumpCountdown(Clone)"));
        run(40);
        Assert.True(level.gameActive);
        press(Space, 1);
        Assert.False(level.gameActive);
        Assert.Equal(1, stats.DeathTotal);
    }

    [Fact]
    public void gravityFlipsOnJumpAndTurnsCanGoCounterClockwise()
    {
        addToLevel(0, () =>
        {
            Scenes.Make("GravityFlip", typeof(gravityFlipOnJump));
            Scenes.Make("CounterClockwise", typeof(setCounterClockwise));
            Scenes.Block("Ceiling", HazardBlock.HazardColor.gray, 0, 4, 10, 1);
        });
        startLevel(0);
        press(Space, 60);
        // y 3 is one unit below the ceiling block's centre at 4.
        Assert.Equal(3f, player.transform.position.y, 2);     // fell up to the ceiling
        var e = player.edgeColors;
        // After one counter-clockwise turn the edges are blue top, yellow right, green bottom and
        // red left.
        Assert.Equal(new[] { "blue", "yellow", "green", "red" }, new[] { e.top, e.right, e.bottom, e.left });
        Assert.True(level.gameActive);
        press(Space, 60);
        Assert.Equal(0f, player.transform.position.y, 2);
        // The second jump brings the player back to y 0 with yellow on top.
        Assert.Equal("yellow", player.edgeColors.top);
    }

    /// <summary>A gray block moving right by 0.05 a step.</summary>
    static HazardBlock movingBlock(float x, float y, float width, float height)
    {
        HazardBlock b = Scenes.Block("MovingBlock", HazardBlock.HazardColor.gray, x, y, width, height);
        b.isMoving = true;
        b.currentVelocity = new Vector3(0.05f, 0, 0);
        return b;
    }

    [Fact]
    public void movingBlockCarriesThePlayerAndWrapsAround()
    {
        addToLevel(0, () =>
        {
            // The test expects the block, once past maxX 2, to reappear near x -2, shifted 4 to
            // the left as transformX -4 gives.
            movingPlatformScript wrap = movingBlock(0, 1, 2, 1).gameObject.AddComponent<movingPlatformScript>();
            wrap.maxX = 2;
            wrap.transformX = -4;
        });
        startLevelAt(0, 0, 2);
        // Twenty steps at 0.05 carry the player from x 0 to 1 while it stays at y 2 on the block.
        run(20);
        Assert.Equal(1f, player.transform.position.x, 1);
        Assert.Equal(2f, player.transform.position.y, 2);
        runUntil(() => find("MovingBlock").position.x < 0, 40);
        Assert.InRange(find("MovingBlock").position.x, -2.1f, -1.9f);
    }

    [Fact]
    public void movingBlockStopsItsRiderAtAWallThenSlidesAway()
    {
        addToLevel(2, () =>
        {
            // A 2-wide block moving right, with the player standing on it from (2.5, 1.75).
            movingBlock(2.5f, 1, 2, 0.5f);
            Scenes.Block("Wall", HazardBlock.HazardColor.gray, 6.5f, 2.6f, 1, 1.6f);
        });
        startLevelAt(2, 2.5f, 1.75f);
        runUntil(() => player.transform.position.x > 5.4f, 80);
        run(10);
        Assert.Equal(5.5f, player.transform.position.x, 2);   // its right side at the wall's face
        // The block slides on until the player is no longer on it and falls, still held at x 5.5
        // and now below y 1.5.
        runUntil(() => player.playerAirborne, 80);
        run(10);
        Assert.Equal(5.5f, player.transform.position.x, 2);
        Assert.True(player.transform.position.y < 1.5f);
    }

    [Fact]
    public void followerAndBlinderTrackThePlayer()
    {
        addToLevel(0, () =>
        {
            itFollowsController f = make<itFollowsController>("Follower", -5, 3);
            // x is clamped between -10 and 1, so after 25 steps right the follower sits exactly on
            // the upper limit.
            f.xClampMin = -10;
            f.xClampMax = 1;
            make<blindersController>("Blinder", 0, 0, typeof(Animator));
        });
        startLevel(0);
        run(25, RightArrow);
        Assert.Equal(1f, find("Follower").position.x);
        Transform blinder = find("Blinder");
        Assert.Equal(player.transform.position, blinder.position);
        // The blinder's Animator bool is false on the ground and true five steps into a jump,
        // while its position stays on the player's.
        Assert.False(blinder.GetComponent<Animator>().GetBool("blinder"));
        press(Space, 5);
        Assert.True(blinder.GetComponent<Animator>().GetBool("blinder"));
        Assert.Equal(player.transform.position, blinder.position);
    }

    [Fact]
    public void endlessParkourLaysChunksAndMovesTheGoalToTheirEnd()
    {
        addToLevel(0, () =>
        {
            infiniteParkour p = Scenes.Make("Parkour", typeof(infiniteParkour)).GetComponent<infiniteParkour>();
            // Three chunks drawn from two prefabs, each a 10 by 1 collider on layer 2.
            p.chunkTotal = 3;
            p.chunkHolder = Scenes.Make("ChunkHolder");
            p.levelChunks = new[] { "ChunkA", "ChunkB" }.Select(n => Engine.Prefab(() =>
            {
                GameObject c = Scenes.Make(n, typeof(BoxCollider2D));
                c.layer = 2;
                c.GetComponent<BoxCollider2D>().size = new Vector2(10, 1);
                return c;
            })).ToArray();
            p.levelEnd = Engine.Prefab(() =>
            {
                GameObject end = Scenes.Make("LevelEnd");
                at(Scenes.Child(end.transform, "GoalLocation"), 3, 1);
                return end;
            });
        });
        startLevel(0);
        // The goal lands at 3 × 9.99 + 3 = 32.97 in x, the GoalLocation offset of 3 past the three
        // chunks, and at y 2.5.
        Assert.Equal(3 * 9.99f + 3, goal.x, 3);
        Assert.Equal(2.5f, goal.y, 3);
        string[] chunks = find("ChunkHolder").Cast<Transform>().Select(t => t.name).ToArray();
        // The holder has four children, and among the first three no chunk repeats its neighbour's
        // prefab name.
        Assert.Equal(4, chunks.Length);
        Assert.True(chunks[0] != chunks[1] && chunks[1] != chunks[2], string.Join(",", chunks));
    }

    [Fact]
    public void levelThirtyGoalComesToThePlayer()
    {
        startLevel(30);
        // The goal mover is added to level 30's existing goal only after the level has started.
        find("PlayerGoal").gameObject.AddComponent<L30GoalMove>();
        run(20);
        Assert.True(goal.x < 10);
        // The goal comes to the player, which is still at x 0 when the game stops, and
        // CurrentLevel moves on to 31.
        runUntil(() => !level.gameActive, 80);
        Assert.Equal(0f, player.transform.position.x);
        Assert.Equal(31, stats.CurrentLevel);
    }

    [Fact]
    public void cheesedCountsFramesOnTheCheeseTileAndLandingSpoilsNoGround()
    {
        addToLevel(0, () =>
        {
            // A gray block named beamTileCheese at (0, 0.5), with the player placed on it at y
            // 1.5.
            Scenes.Block("beamTileCheese", HazardBlock.HazardColor.gray, 0, 0.5f);
            Scenes.Make("Trackers", typeof(AchievementCheesed), typeof(AchievementNoGround));
        });
        startLevelAt(0, 0, 1.5f);
        run(150);
        // CHEESED is still locked after 150 steps and unlocked by 210.
        Assert.False(unlocked(Ach.CHEESED));
        run(60);
        Assert.True(unlocked(Ach.CHEESED));
        level.winLevel();
        // The player stood on the tile, so the no-ground achievement is not given at the win.
        Assert.False(unlocked(Ach.GRAVITY_WONT_KEEP_US_DOWN));
    }

    [Fact]
    public void painbowForFourEnemiesInOneAirtimeAndNoGroundForAWinWithoutLanding()
    {
        addToLevel(0, () =>
        {
            foreach (float y in new[] { 2.7f, 3.3f })
            {
                // Four enemies of size 0.4 at x ±0.71, their near faces at ±0.51, at y 2.7 and
                // 3.3: blue left sides on the right, green right sides on the left.
                enemy("EnemyPainbow", 0.71f, y, 0.4f).leftColor = Side.blue;
                enemy("EnemyPainbow", -0.71f, y, 0.4f).rightColor = Side.green;
            }
            Scenes.Make("Trackers", typeof(AchievementPainbow), typeof(AchievementNoGround));
        });
        // The player starts in the air at (0, 3), between the four.
        startLevelAt(0, 0, 3);
        run(2);
        // Two steps kill all four, giving PAINBOW and opening the gate while the player is still
        // airborne; a win then, without landing, grants GRAVITY_WONT_KEEP_US_DOWN.
        Assert.True(unlocked(Ach.PAINBOW));
        Assert.True(find("PlayerGoal").GetComponent<GoalController>().gateOpen);
        Assert.True(player.playerAirborne);
        level.winLevel();
        Assert.True(unlocked(Ach.GRAVITY_WONT_KEEP_US_DOWN));
    }
}
