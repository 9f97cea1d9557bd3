// The bosses of levels 24/49/74/99, built with their named parts in the plain level layout.
using System;
using System.IO;
using UnityEngine;
using Xunit;
using static Scenes;

/// <summary>
/// Exercises each of the four boss controllers in a level built for it: the lambda handed to
/// addToLevel creates the boss, its named child parts and the prefabs it spawns, then the test
/// starts that level, runs it step by step and calls bossHit for the sides the player would strike.
/// Four of the five tests then wait for the goal to reach the place the defeated boss moves it to
/// and read the achievement file written under the data folder. body and defeatParticles build the
/// shared pieces, and startBoss4 sets up both boss 4 tests.
/// </summary>
public class BossTests : GameTest
{

    /// <summary>
    /// Builds a new defeat-particles prefab on each call, with a ParticleSystem on the root and on
    /// a child named SubEmitterDeath, so every boss test gets its own.
    /// </summary>
    static GameObject defeatParticles()
    {
        return Engine.Prefab(() =>
        {
            GameObject g = Make("bossDefeatParticles", typeof(ParticleSystem));
            Child(g.transform, "SubEmitterDeath", typeof(ParticleSystem));
            return g;
        });
    }

    /// <summary>The boss body on the level layer, 2x2, with its sprite home and four shield triangles.</summary>
    static T body<T>(float y) where T : Component
    {
        // The object is named after the controller type and also carries an Animator and a
        // BoxCollider2D; boss 3's test later moves it off LevelLayer.
        GameObject boss = Make(typeof(T).Name, typeof(T), typeof(Animator), typeof(BoxCollider2D));
        boss.layer = LevelLayer;
        boss.transform.position = new Vector3(0, y, 0);
        boss.transform.localScale = new Vector3(2, 2, 1);
        Transform home = Child(boss.transform, "bossSpriteHome").transform;
        // The triangles get the names shieldTriangle_Top, _Left, _Bottom and _Right, which the
        // tests later pass to GameObject.Find.
        foreach (string side in new[] { "Top", "Left", "Bottom", "Right" })
            Child(home, "shieldTriangle_" + side, typeof(SpriteRenderer));
        return boss.GetComponent<T>();
    }

    string steamAchievement(string key)
    {
        // Reads the whole ACH_<key>.achievement file under dataPath/steam/remote; if it was never
        // written, File.ReadAllText throws, so the test fails with an exception rather than an
        // unequal string.
        return File.ReadAllText(Path.Combine(dataPath, "steam", "remote", "ACH_" + key + ".achievement"));
    }

    [Fact]
    public void boss1SlamsOntoTheMatchingEdgeTakesFourHitsDiesAndLowersTheGoal()
    {
        // The lambda puts the boss at x 0, six units up in level 24, with every prefab field the
        // controller spawns from filled in.
        addToLevel(24, () =>
        {
            Boss1Controller boss = body<Boss1Controller>(6);
            boss.topColor = Boss1Controller.EnemyColor.blue;
            boss.rightColor = Boss1Controller.EnemyColor.yellow;
            boss.bottomColor = Boss1Controller.EnemyColor.red;  // the player's top edge
            boss.leftColor = Boss1Controller.EnemyColor.green;
            boss.bossHitParticles = prefab("bossHitParticles", typeof(MeshRenderer));
            boss.bossStompParticles = prefab("bossStompParticles");
            boss.bossChargeParticles = prefab("bossChargeParticles");
            boss.bossShockwaveAttack = prefab("bossShockwave");
            boss.bossDefeatParticles = defeatParticles();
            boss.goalShine = prefab("goalShine");
        });
        startLevel(24);
        Boss1Controller boss = UnityEngine.Object.FindObjectOfType<Boss1Controller>();
        // body makes one bottom triangle, so the name finds this boss's.
        SpriteRenderer bottom = GameObject.Find("shieldTriangle_Bottom").GetComponent<SpriteRenderer>();

        // it follows the player, leaps and stomps down onto it: the red top edge meets the red bottom
        runUntil(() => !bottom.enabled, 600);
        // After the stomp the level is still running, the struck side has turned black and the
        // boss has come down from y 6 to below 3.
        Assert.True(level.gameActive);
        Assert.Equal(Boss1Controller.EnemyColor.black, boss.bottomColor);
        Assert.True(boss.transform.position.y < 3);
        // A clone of the charge prefab exists, so the charge effect was spawned before the leap.
        Assert.True(GameObject.Find("bossChargeParticles(Clone)"));

        // The three remaining sides are hit 40 steps apart, which with the stomp makes the four
        // hits; bossHit takes the side name in lower case.
        foreach (string side in new[] { "top", "left", "right" })
        {
            run(40);
            boss.bossHit(side);                                // as the player's matching edges would
        }
        Transform goal = GameObject.Find("PlayerGoal").transform;
        // Exact equality with 0, the boss's x, means the goal must end on that value, not merely
        // near it.
        runUntil(() => goal.position.x == 0, 300);            // the goal comes down where the boss was
        // Defeat writes CRUSHED as "1", switches to the calm boss music and removes
        // bossSpriteHome.
        Assert.Equal("1", steamAchievement("CRUSHED"));
        Assert.Same(_AC.instance.bossMusicCalm, _AC.instance.currentMusic());
        Assert.False(GameObject.Find("bossSpriteHome"));
        // A positive recorded time for level 24 and a MaxLevel of 25 show that the player reached
        // the lowered goal and won.
        runUntil(() => gc.playerStatsManager.getLevelTime(24) > 0, 300);   // and onto the player: won
        Assert.Equal(25, stats.MaxLevel);
    }

    [Fact]
    public void boss2TurnsItsColoursFiresBeamsHidesTheHitShieldAndDies()
    {
        // Assigned inside the setup lambda so the test can watch the downward beam once the level
        // is built.
        GameObject beamDown = null;
        addToLevel(49, () =>
        {
            Boss2Controller boss = body<Boss2Controller>(3.5f);
            boss.topColor = Boss2Controller.EnemyColor.red;
            boss.rightColor = Boss2Controller.EnemyColor.blue;
            boss.bottomColor = Boss2Controller.EnemyColor.yellow;
            boss.leftColor = Boss2Controller.EnemyColor.green;
            // Only the downward beam is kept; the left and right beams are made under their names
            // and not read again.
            beamDown = Make("blackBeamDown");
            Make("blackBeamLeft");
            Make("blackBeamRight");
            boss.bossHitParticles = prefab("bossHitParticles", typeof(MeshRenderer));
            boss.bossChargeParticles = prefab("bossChargeParticles");
            boss.bossDefeatParticles = defeatParticles();
            boss.goalShine = prefab("goalShine");
        });
        startLevel(49);
        run(27, KeyCode.RightArrow);                           // out from under it
        Boss2Controller boss = UnityEngine.Object.FindObjectOfType<Boss2Controller>();

        runUntil(() => beamDown.activeSelf, 600);              // turned a quarter, beams down
        // The sides started red top, blue right, yellow bottom and green left; one clockwise
        // quarter moves left to top and top to right, giving green and red.
        Assert.Equal(Boss2Controller.EnemyColor.green, boss.topColor);
        Assert.Equal(Boss2Controller.EnemyColor.red, boss.rightColor);
        // The height at the first beam is the bar that the second attack's height must reach.
        float rise = boss.transform.position.y;
        // Waits, with no step limit given, for the beam to go off before waiting for the next
        // attack.
        runUntil(() => !beamDown.activeSelf);
        runUntil(() => beamDown.activeSelf, 600);              // the next attack, another quarter
        Assert.True(boss.transform.position.y >= rise);        // it rises as high again
        // A second quarter brings the original bottom colour, yellow, to the top.
        Assert.Equal(Boss2Controller.EnemyColor.yellow, boss.topColor);
        // Hitting the top during the beam attack turns the beam off at once, with no step run in
        // between, and blacks out that side.
        boss.bossHit("top");
        Assert.False(beamDown.activeSelf);
        Assert.Equal(Boss2Controller.EnemyColor.black, boss.topColor);
        Assert.False(GameObject.Find("shieldTriangle_Bottom").GetComponent<SpriteRenderer>().enabled);  // was at the bottom, now on top
        Assert.True(GameObject.Find("shieldTriangle_Top").GetComponent<SpriteRenderer>().enabled);

        // The other three sides follow, 40 steps apart.
        foreach (string side in new[] { "left", "bottom", "right" })
        {
            run(40);
            boss.bossHit(side);
        }
        Transform goal = GameObject.Find("PlayerGoal").transform;
        // Defeat lowers the goal to y -6.5 at x 0, allowed up to 800 steps.
        runUntil(() => goal.position.y == -6.5f, 800);
        Assert.Equal(0f, goal.position.x);
        Assert.Equal("1", steamAchievement("PUMMELED"));
        Assert.True(level.gameActive);
    }

    /// <summary>Starts level 99 with boss 4, its walls, drop-away ground and prefabs; returns the left ground.</summary>
    GameObject startBoss4()
    {
        // Captured from the setup lambda and returned so the caller can check the ground drop.
        GameObject groundLeft = null;
        addToLevel(99, () =>
        {
            // Built by hand rather than with body: no sprite home, no shield triangles, no
            // scaling, and eight units up.
            GameObject g = Make("Boss4", typeof(Boss4Controller), typeof(Animator), typeof(BoxCollider2D));
            g.layer = LevelLayer;
            g.transform.position = new Vector3(0, 8, 0);
            Boss4Controller boss = g.GetComponent<Boss4Controller>();
            boss.leftBlackWall = Make("leftBlackWall");
            boss.rightBlackWall = Make("rightBlackWall");
            boss.bottomBlackWall = Make("bottomBlackWall");
            // The chained assignment gives the boss's field and the captured local the same
            // object.
            boss.phase1GroundLeft = groundLeft = Make("phase1GroundLeft");
            boss.phase1GroundRight = Make("phase1GroundRight");
            boss.bossColorShield = prefab("bossColorShield", typeof(MeshRenderer));
            boss.bossHitParticles = prefab("bossHitParticles", typeof(MeshRenderer));
            boss.bossStompParticles = prefab("bossStompParticles");
            boss.shockwaveSpawner = prefab("shockwaveSpawner");
            boss.bossChargeParticles = prefab("bossChargeParticles");
            boss.bossDefeatParticles = defeatParticles();
            boss.goalShine = prefab("goalShine");
        });
        startLevel(99);
        return groundLeft;
    }

    [Fact]
    public void boss4StompsAndLosesAHealthEveryFiveShieldLayersThenDies()
    {
        GameObject groundLeft = startBoss4();
        Boss4Controller boss = UnityEngine.Object.FindObjectOfType<Boss4Controller>();
        // The boss spawns its colour shield first; the first clone found marks the start.
        runUntil(() => GameObject.Find("bossColorShield(Clone)"), 200);
        // The first shield has one colour on all four sides.
        Assert.True(boss.topColor == boss.leftColor && boss.leftColor == boss.bottomColor && boss.bottomColor == boss.rightColor);
        runUntil(() => GameObject.Find("bossChargeParticles(Clone)"), 600);   // it has followed the player, now it leaps
        run(25, KeyCode.LeftArrow);                            // out from under the stomp
        runUntil(() => GameObject.Find("bossStompParticles(Clone)"), 100);
        // The stomp brings it below y -6, more than 14 units down from its start at 8.
        Assert.True(boss.transform.position.y < -6);

        // Three health, five shield layers each: fifteen top hits in all, 12 steps apart.
        for (int health = 3; health > 0; health--)
        {
            for (int layer = 0; layer < 5; layer++)
            {
                Boss4Controller.EnemyColor before = boss.topColor;
                boss.bossHit("top");
                run(12);
                // Only the first four hits of each shield are checked for a new top colour; after
                // the fifth the test does not pin the colour.
                if (layer < 4) Assert.NotEqual(before, boss.topColor);   // the next layer's colour
            }
            run(10);                                           // a new shield of five layers
            // The drop is checked only after the first shield, in phase 1.
            if (health == 3) Assert.True(groundLeft.transform.position.y < 0);   // phase 1: the ground drops
            Assert.True(level.gameActive);
        }
        Transform goal = GameObject.Find("PlayerGoal").transform;
        runUntil(() => goal.position.x == 0, 400);
        Assert.Equal("1", steamAchievement("TRIUMPH"));
        // After death the left black wall sits at (100, 100, 0).
        Assert.Equal(new Vector3(100, 100, 0), GameObject.Find("leftBlackWall").transform.position);
    }

    [Fact]
    public void boss4HitDuringItsEnrageEndsTheEnrage()
    {
        startBoss4();
        Boss4Controller boss = UnityEngine.Object.FindObjectOfType<Boss4Controller>();
        runUntil(() => GameObject.Find("bossColorShield(Clone)"), 200);
        // The first top hit; the following 110 steps bring the shield back and the enrage under
        // way.
        boss.bossHit("top");
        run(110);                                              // its shield back, the enrage has begun
        // A second hit lands during the enrage, and two steps later the position is taken as the
        // reference.
        boss.bossHit("top");
        run(2);
        Vector3 still = boss.transform.position;
        run(55);                                               // the enrage would have crushed on by now
        // The boss has not moved at all in the 55 steps since, so the hit ended the enrage.
        Assert.Equal(still, boss.transform.position);
    }

    [Fact]
    public void boss3TurretsFireHomingShotsAJumpHitsItsMatchingBottomAndItDies()
    {
        addToLevel(74, () =>
        {
            Boss3Controller boss = body<Boss3Controller>(4);  // low enough for a jump to reach
            boss.gameObject.layer = ShotLayer;                 // met by the player, passed through by the shots
            boss.topColor = Boss3Controller.EnemyColor.red;
            boss.rightColor = Boss3Controller.EnemyColor.blue;
            boss.bottomColor = Boss3Controller.EnemyColor.green;  // the player's top after a jump
            boss.leftColor = Boss3Controller.EnemyColor.yellow;
            // One sprite prefab serves all four colours.
            boss.redSprite = boss.blueSprite = boss.yellowSprite = boss.greenSprite = prefab("bossSide", typeof(SpriteRenderer));
            // An extra bossBlackSquare child that body does not make.
            Child(boss.transform, "bossBlackSquare", typeof(SpriteRenderer));
            boss.bossHitParticles = prefab("bossHitParticles", typeof(MeshRenderer));
            boss.bossChargeParticles = prefab("bossChargeParticles");
            boss.bossDefeatParticles = defeatParticles();
            boss.goalShine = prefab("goalShine");
            // The shot prefab is built once and shared by all three turrets.
            GameObject shot = Engine.Prefab(() =>
            {
                GameObject s = Make("Shot", typeof(ProjectileController));
                Child(s.transform, "ShotSprite", typeof(ParticleSystem), typeof(MeshRenderer));
                GameObject hit = Child(s.transform, "ShotCollider", typeof(CircleCollider2D));
                hit.tag = "Projectile";
                hit.layer = ShotLayer;
                ProjectileController p = s.GetComponent<ProjectileController>();
                p.maxSpeed = 0.2f;
                p.accelleration = 0.02f;
                // Shots collide only with LevelLayer, and the boss sits on ShotLayer, outside that
                // mask.
                p.collisionMask = 1 << LevelLayer;
                p.projectileExplosion = prefab("Explosion", typeof(ParticleSystem), typeof(MeshRenderer));
                return s;
            });
            GameObject[] turrets = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                TurretController t = Child(boss.transform, "turret" + i, typeof(TurretController), typeof(Animator)).GetComponent<TurretController>();
                // i 0 gives (-4, 4), i 1 gives (4, 4) and i 2 gives (0, 7), set in world space
                // after parenting to the boss.
                t.transform.position = new Vector3(i == 2 ? 0 : 8 * i - 4, i == 2 ? 7 : 4, 0);   // left, right, top
                t.projectileObject = shot;
                t.fireInterval = 10;
                turrets[i] = t.gameObject;
            }
            boss.turretLeft = turrets[0]; boss.turretRight = turrets[1]; boss.turretTop = turrets[2];
        });
        startLevel(74);
        Boss3Controller boss = UnityEngine.Object.FindObjectOfType<Boss3Controller>();
        run(180);                                              // it has come alive above the player
        // A jump from under the boss; its bottom side must turn black within the next 40 steps.
        press(KeyCode.Space, 0);
        runUntil(() => boss.bottomColor == Boss3Controller.EnemyColor.black, 40);   // green top meets green bottom
        Assert.False(GameObject.Find("shieldTriangle_Bottom").GetComponent<SpriteRenderer>().enabled);
        Assert.True(level.gameActive);

        // it chases, rises and its three turrets each fire a shot that homes in on the player
        ProjectileController[] shots = null;
        // The array from the last check is kept, so once exactly three shots exist those three are
        // measured.
        runUntil(() => (shots = UnityEngine.Object.FindObjectsOfType<ProjectileController>()).Length == 3, 300);
        float[] before = Array.ConvertAll(shots, s => Vector3.Distance(s.transform.position, player.transform.position));
        // Eight steps later each shot must be nearer the player than before, so all three home in.
        run(8);
        for (int i = 0; i < 3; i++)
            Assert.True(Vector3.Distance(shots[i].transform.position, player.transform.position) < before[i]);

        boss.bossHit("top");                                   // a hit clears the shots
        // Each of the earlier shots has its child collider disabled by the hit.
        Assert.All(shots, s => Assert.False(s.GetComponentInChildren<CircleCollider2D>().enabled));
        // Left and right follow, so with the jump's bottom hit and the top hit above, all four
        // sides have been struck.
        foreach (string side in new[] { "left", "right" })
        {
            run(40);
            boss.bossHit(side);
        }
        Transform goal = GameObject.Find("PlayerGoal").transform;
        // Defeat sets the goal at (0, 3.5, 0).
        runUntil(() => goal.position == new Vector3(0, 3.5f, 0), 600);
        Assert.Equal("1", steamAchievement("SNIPED"));
        Assert.True(level.gameActive);
        // The top turret, placed at y 7, has been moved to y 40 by the end.
        Assert.Equal(40, boss.turretTop.transform.position.y);
    }
}
