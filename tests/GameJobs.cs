/*
 * Plays level 1 through the GameTest helpers and checks each mechanic by its numbers: moving,
 * health drain, attacks, pickups, hatching, chasers, breaking buildings, traffic, the helicopter,
 * death and reviving, pausing and the score display. Most tests start from Game(), whose result is
 * the player, then set transforms directly to put the player on a crate, worm, water or car.
 * Checks follow after a count of frames or seconds, and UnityEngine.Random is seeded before any
 * step whose outcome rests on random choices.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

// What a player does in the game, level 1.
public class GameJobs : GameTest {
    [Fact]
    public void TheFirstRunPausesOnceForTheTutorialAndShowsTheBalance() {
        PlayerPrefs.SetInt("money", 42);
        Load(1);
        Frames(1);
        Assert.True(GameController.Instance.tutorScreen.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("42", TextOf("Money"));
        // On this second load the tutorial counts as already seen, so it stays hidden and time
        // runs at scale 1, where the first load stopped time at scale 0.
        Load(1);
        Frames(1);
        Assert.False(GameController.Instance.tutorScreen.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void MovingTurnsJumpsCountsDistanceAndDrainsHealth() {
        var pl = Game();
        pl.transform.position = Vector3.zero;
        pl.MoveAndRotate(0, 10);
        Frames(60);
        // Input 10 held for 60 frames is expected to carry the player 1.4 along z, and the
        // distance stat counts that as 1.4 / 3.1, about 0.45, so one distance unit is 3.1 world
        // units.
        Assert.Equal(1.4f, pl.transform.position.z, 2);
        Assert.Equal(1.4f / 3.1f, GameController.Instance.levelStats.distance, 2);
        // Input -9 takes the player back only 0.42 in 60 frames, leaving z at 0.98.
        pl.MoveAndRotate(0, -9);
        Frames(60);
        Assert.Equal(1.4f - 0.42f, pl.transform.position.z, 2);
        // A second of turn input 100 is expected to leave the heading in a loose band around a
        // quarter turn.
        pl.MoveAndRotate(100, 0);
        Frames(60);
        Assert.InRange(pl.transform.eulerAngles.y, 60, 120);
        pl.Jump();
        Frames(10);
        Assert.True(pl.transform.position.y > 0.5f);
        // Exact equality with 0 holds because the stub CharacterController snaps y to 0 on any
        // move that ends at or below the ground.
        Frames(60);
        Assert.Equal(0, pl.transform.position.y);
        // The expected drain, 251/60 or about 4.18, is 251 frames at one health per 60 frames, one
        // frame more than this test steps itself.
        Assert.Equal(100 - 251 / 60f, pl.Health, 2);
        Assert.Equal("Flock size : 0 vampire's\nDistance : 1 meters", pl.txtPauseInfo.text);

        // The health icon beats faster as health falls: at half health it swells 5 times a second,
        // so 0.1 s from the bottom of a beat it is halfway up.
        var heart = Obj("Heart").transform;
        pl.Health = 50;
        // Stepping stops at the first frame the scale is back to 1 or below, and the 30-frame cap
        // keeps a stuck icon from hanging the test.
        for (int i = 0; i < 30 && heart.localScale.x > 1; i++) Frames(1);
        Frames(6);
        // Halfway up is taken as 1.1, so the band 1.08 to 1.12 implies a full swell to about 1.2.
        Assert.InRange(heart.localScale.x, 1.08f, 1.12f);

        // A bounce off a wall ahead, at force 2, pushes back twice the run and fades over 1 s.
        pl.MoveAndRotate(0, 10);
        Frames(60);
        var at = pl.transform.position;
        pl.Bounce(new ContactPoint { normal = -pl.transform.forward }, 2);
        Frames(60);
        // Still running, the player would gain 1.4 this second; a push at twice that speed fading
        // evenly to nothing averages 1.4 backwards, so the net move stays under 0.2.
        Assert.True((pl.transform.position - at).magnitude < 0.2f);
    }

    [Fact]
    public void AnAttackHurtsTheEnemyInReachPropsTumbleWormsHealAndWaterDrowns() {
        var pl = Game();
        pl.transform.position = Vector3.zero;
        var enemy = Spawn(new Vector3(0, 0, 0.5f)).GetComponent<aiChaser>();
        Frames(1);
        pl.Attack();
        // The hit lands between 0.5 and 0.65 s after the attack: health is still 100 at 0.5 s and
        // 90, a 10-point hit, 0.15 s later.
        Seconds(0.5f);
        Assert.Equal(100, enemy.Health);
        Seconds(0.15f);
        Assert.Equal(90, enemy.Health);

        pl.transform.position = Obj("Crate").transform.position;
        pl.Attack();
        Frames(2);
        Assert.Equal(1, GameController.Instance.objectsDestroyed);
        Frames(10);
        Assert.True(Obj("Crate").transform.position.y > 0.5f);

        // Starting at half health makes the heal visible: the worm brings health above 99, fills
        // the egg to eggMax and is gone.
        pl.Health = 50;
        pl.transform.position = Obj("Worm").transform.position;
        Frames(2);
        Assert.Null(Obj("Worm"));
        Assert.True(pl.Health > 99);
        Assert.Equal(pl.eggMax, pl.Egg);

        pl.transform.position = Obj("Water").transform.position;
        Frames(1);
        Assert.False(pl.enabled);
        Assert.Equal("drown", pl.Condition);
    }

    [Fact]
    public void AFullEggHatchesAChickThatJoinsTheFlockAndBitesAnAttacker() {
        var pl = Game();
        pl.transform.position = Vector3.zero;
        // 15.5 s of play fills the egg far enough to show its button, and pressing it empties the
        // egg to 0.
        Seconds(15.5f);
        Assert.True(pl.btnEgg.activeSelf);
        pl.BtnEgg();
        Assert.Equal(0, pl.Egg);
        Assert.Equal("summon", pl.summonSound.lastPlayed.name);
        Random.InitState(1);
        var enemy = Spawn(new Vector3(0, 0, 6)).GetComponent<aiChaser>();
        Frames(20);
        var chick = Assert.Single(pl.chicksin);
        Assert.True(enemy.wantFight);
        Assert.Same(enemy.gameObject, chick.TargetAttack);
        Assert.Equal(" :  1", pl.txtChicks.text);
        Seconds(1);
        Assert.True(enemy.Health < 100);
    }

    [Fact]
    public void FightersRunAtThePlayerHitItAndDieWithAScreamGivingEgg() {
        var pl = Game();
        pl.transform.position = Vector3.zero;
        Random.InitState(1);
        var c = Spawn(new Vector3(0, 0, 8)).GetComponent<aiChaser>();
        Seconds(1);
        Assert.True(c.wantFight);
        Assert.InRange(c.transform.position.z, 3.5f, 4.5f);

        float before = pl.Health;
        // Single frames, up to 120, until one frame's loss reaches 1; before then holds the health
        // at the start of the hit frame.
        for (int i = 0; i < 120 && before - pl.Health < 1; i++) {
            before = pl.Health;
            Frames(1);
        }
        // The hit frame loses 5 from the blow plus 1/60 of ordinary drain.
        Assert.Equal(before - 5 - 1 / 60f, pl.Health, 3);
        Assert.True(UIController.Instance.damageScreen.activeSelf);

        // Zeroing the egg isolates the kill's reward: 200 damage exceeds full health and gives
        // exactly 25.
        pl.Egg = 0;
        c.Health -= 200;
        Assert.Equal(25, pl.Egg);
        Assert.Equal("scream", SoundSrc.Instance.GetComponent<AudioSource>().lastPlayed.name);
        Assert.Equal(2, Count("Particles(Clone)"));
        Assert.False(c.enabled || c.GetComponent<Collider>().enabled);
        // c == null passes only once the fighter is destroyed, which must happen within 10.1 s of
        // its death.
        Seconds(10.1f);
        Assert.True(c == null);
    }

    [Fact]
    public void ABrokenBuildingSinksLeavesItsRuinAndGivesScoreAndChasersOrCoins() {
        Game();
        var gc = GameController.Instance;
        var b = Obj("Building").GetComponent<build>();
        Random.InitState(1);
        b.Damage(3);
        Assert.Equal(250, gc.score);
        Assert.Equal(1, gc.levelStats.buildings);
        Assert.Equal(1, Count("Ruin(Clone)"));
        Assert.Equal(3, gc.chasersList.Count);
        Assert.Equal("crash", gc.soundSouce.lastPlayed.name);
        // It wobbles by a tenth of a degree as it sinks.
        float wobble = 0;
        // The stub's eulerAngles reads 0 to 360, so a turn to -0.1 degrees would read 359.9 and
        // break the band; the check thus expects the yaw to stay between 0 and about 0.11.
        for (int i = 0; i < 60; i++, Frames(1)) wobble = System.Math.Max(wobble, b.transform.eulerAngles.y);
        Assert.InRange(wobble, 0.05f, 0.11f);
        Assert.InRange(b.transform.position.y, -16, -14);
        Seconds(6);
        Assert.True(b == null);

        // A prop falls, and this time a coin drops and spins.
        var prop = Obj("Prop").GetComponent<build>();
        Random.InitState(2);
        prop.Damage(1);
        Assert.Equal(500, gc.score);
        Assert.Equal(RigidbodyConstraints.None, prop.GetComponent<Rigidbody>().constraints);
        // Single fails unless exactly one coin lies within 2.5 of the prop.
        var dropped = Object.FindObjectsOfType<coin>().Single(k => (k.transform.position - prop.transform.position).magnitude < 2.5f);
        Seconds(1);
        // Precision 0 compares whole degrees: the coin is expected at 80 degrees of yaw after a
        // second.
        Assert.Equal(80, dropped.transform.eulerAngles.y, 0);
        Seconds(2);
        Assert.True(prop == null);
    }

    [Fact]
    public void TrafficDrivesAndACopNearThePlayerChasesItAndRamsBuildings() {
        var pl = Game();
        Frames(2);
        Assert.Equal(2, Find<GenerationBlock>().spawnedCars);
        var cars = Object.FindObjectsOfType<aiPasiveCar>();
        float z = cars[0].transform.position.z;
        Seconds(1);
        // The first car is expected 10 further along z after one second, to whole units.
        Assert.Equal(10, cars[0].transform.position.z - z, 0);

        // A waypoint car hits the player for 20.
        float health = pl.Health;
        pl.transform.position = Obj("PatrolCar").transform.position;
        Frames(1);
        Assert.Equal(health - 20, pl.Health, 0);

        var cop = cars.First(c => c.isCop);
        // With the player 25 ahead, the chase starts within two frames; three seconds later the
        // cop is within 1 of the player and has taken more than 5 health.
        pl.transform.position = cop.transform.position + new Vector3(0, 0, 25);
        Frames(2);
        var chaser = cop.GetComponent<aiChaser>();
        Assert.True(cop.inChase && chaser.wantFight);
        health = pl.Health;
        Seconds(3);
        Assert.True((cop.transform.position - pl.transform.position).magnitude < 1);
        Assert.True(pl.Health < health - 5);

        var building = Obj("Building").GetComponent<build>();
        cop.transform.position = building.transform.position;
        Frames(1);
        Assert.True(building.isDestroyed);
    }

    [Fact]
    public void TheHelicopterTurnsToThePlayerFiresRocketsAndLeavesWhenFar() {
        var pl = Game();
        var heli = Find<AiHelicopter>();
        var toPlayer = pl.transform.position - heli.transform.position;
        toPlayer.y = 0;
        Assert.True((heli.transform.forward - toPlayer.normalized).magnitude < 0.01f);
        Frames(1);
        // 2000 / 60 * 2 is about 66.67 degrees, compared to whole degrees.
        Assert.Equal(2000 / 60f * 2, Obj("Rotor").transform.localEulerAngles.y, 0);
        Seconds(2);
        var rocket = Find<heliBullet>().transform;
        var at = rocket.position;
        Frames(6);
        // Six frames carry the rocket 10, about 100 units per second at 60 frames a second.
        Assert.Equal(10, (rocket.position - at).magnitude, 1);
        Seconds(8);
        Assert.True(heli == null);
    }

    [Fact]
    public void DeathShowsTheRunThenTheLoseWindowAndPaysCoinsRecordsAndAReward() {
        var pl = Game();
        var gc = GameController.Instance;
        Seconds(10);
        gc.score = 700;
        pl.Health -= 200;
        // The lose texts are filled at death: 0 meters, 10 s of play, and 2 coins from a score of
        // 700.
        Assert.Equal("Distance : 0 meters\nTotal time : 10 s", gc.txtLoseInfo.text);
        Assert.Equal("Gained : 2", gc.txtLoseGained.text);
        Seconds(3.1f);
        Assert.Equal(0, Time.timeScale);
        Assert.True(gc.wndLose.activeSelf && !gc.wndGame.activeSelf);
        var totem = gc.wndLose.GetComponent<TotemController>();
        // Exactly one of the two revive windows shows.
        Assert.True(totem.totemWindow.activeSelf != totem.regularWindow.activeSelf);
        Assert.False(PlayerPrefs.HasKey("challenge0"));

        gc.AddGainedMoney();
        gc._Save();
        Assert.Equal(2, gc.Money);
        Assert.Equal(700, PlayerPrefs.GetInt("topScore"));
        Assert.Equal(10, PlayerPrefs.GetInt("MaxTime"));
        gc.CompleteChallenge(0);
        gc.CompleteChallenge(0);
        // 2 gained coins plus 100 for challenge 0 gives 102, so completing it again pays nothing.
        Assert.Equal(102, gc.Money);
    }

    [Fact]
    public void RevivingCosts99CoinsAndADrownedPlayerStartsAgainThenTheTotemRevivesFree() {
        PlayerPrefs.SetInt("money", 150);
        var pl = Game();
        var gc = GameController.Instance;
        pl.transform.position = Obj("Water").transform.position;
        Seconds(3.1f);
        var button = gc.wndLose.GetComponent<TotemController>().regularWindow.transform.GetChild(0).gameObject;
        gc._Resume(button);
        // The regular revive costs 99 coins: 150 - 99 = 51.
        Assert.Equal(51, gc.Money);
        Assert.Equal(pl.startPose.position.x, pl.transform.position.x);
        Assert.True(pl.enabled && pl.Health > 99);
        Assert.True(gc.wndGame.activeSelf && !gc.wndLose.activeSelf && !button.activeSelf);
        Assert.Equal(1, Time.timeScale);

        pl.Health -= 200;
        Seconds(3.1f);
        gc.Resurection();
        // The totem revive is free, so money stays 51.
        Assert.Equal(51, gc.Money);
        Assert.True(pl.enabled && pl.Health > 99 && gc.wndGame.activeSelf);
    }

    [Fact]
    public void PauseSetsTheTimeScaleAndShowsThePauseAd() {
        Game();
        var log = Log(() => GameController.Instance._Pause(0));
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("Ad: pause", log);
    }

    [Fact]
    public void TheShownScoreCountsUpAndTheMenuShowsTheTopScore() {
        Game();
        var gc = GameController.Instance;
        gc.score = 600;
        // The shown score climbs toward 600 at about 300 per second: 290 to 300 after 60 frames,
        // all 600 after 121.
        Frames(60);
        Assert.InRange(int.Parse(TextOf("Score")), 290, 300);
        Frames(61);
        Assert.Equal("600", TextOf("Score"));
        gc._Save();
        Load(0);
        Frames(1);
        Assert.Equal("600", TextOf("TopScore"));
    }
}
