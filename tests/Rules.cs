/*
 * Checks the rules beneath the menu flows. Challenge completion is tested straight from LevelStats
 * values; the rest covers refused payments, upgrade caps and the balance of the totem offer on the
 * lose window. It also covers health and death, jumping and attacking, chasers, buildings and
 * passive cars. Most tests start the game scene with Game(), then set positions, health or the
 * random seed and advance frames. Outcomes that involve chance depend on the seed 7 set by the
 * base constructor, or on a reseed made inside the test.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

// The rules, branches and error paths that the jobs rest on.
public class Rules : GameTest {
    [Fact]
    public void AChallengeIsDoneWhenSkippedByItsNoDamageMarkOrByDistanceAndTimeTogether() {
        // Setting time 61 s before now makes the run 61 s long. boughtChallenge 3 marks the
        // challenge at index 3 as skipped.
        var stats = new LevelStats { boughtChallenge = 3, time = Time.time - 61, distance = 99 };
        // The skipped index counts as done even though 99 m is far short of 1000.
        Assert.True(new Challenge { index = 3, neededDistance = 1000 }.IsCompleted(stats));
        Assert.False(new Challenge { index = 1, noDamage = true }.IsCompleted(stats));
        Assert.True(new Challenge { index = 1, noDamage = true, isCompleted = true, neededDistance = 1000 }.IsCompleted(stats));
        // Both limits must hold: 99 m with 60 s passes, but 100 m or 62 s fails, since the run has
        // 99 m and 61 s.
        Assert.True(new Challenge { neededDistance = 99, neededTime = 60 }.IsCompleted(stats));
        Assert.False(new Challenge { neededDistance = 100, neededTime = 60 }.IsCompleted(stats));
        Assert.False(new Challenge { neededDistance = 99, neededTime = 62 }.IsCompleted(stats));

        // Health marks a no-damage challenge when a hit ends a long enough run without hits.
        var pl = Game();
        // Zeroing the decay rate leaves only these two explicit hits changing health. The first
        // hit starts the hit-free span, and the second ends it after three seconds of running.
        pl.healthDecreceRate = 0;
        var noHits = new Challenge { noDamage = true, neededDistance = 1 };
        GameController.Instance.selectedChallenges.Add(noHits);
        pl.Health -= 1;
        pl.MoveAndRotate(0, 10);
        Seconds(3);
        pl.Health -= 1;
        Assert.True(noHits.isCompleted);
    }

    [Fact]
    public void ALoseSavesTheSelectedChallengesWhenAllAreMetEvenWithFewerThanThreeLeft() {
        // With challenges 0 to 3 done, a single challenge is left on offer. Skipping it with the
        // 300 and then dying saves challenge4 and levelCompleted.
        for (int i = 0; i < 4; i++) PlayerPrefs.SetInt("challenge" + i, 1);
        PlayerPrefs.SetInt("money", 300);
        Load(0);
        Frames(1);
        Assert.Equal("Survive 5 minutes", Assert.Single(GameController.Instance.selectedChallenges).name);
        Find<menuController>().SkipChallenge(0);
        Game().Health -= 200;
        Assert.Equal(1, PlayerPrefs.GetInt("challenge4"));
        Assert.Equal(1, PlayerPrefs.GetInt("levelCompleted"));
    }

    [Fact]
    public void PaymentsWithTooLittleMoneyChangeNothing() {
        // 30 is below the cheapest skip price of 50, and it also buys no upgrade, so money, the
        // upgrade level and the skip button all stay as they were.
        PlayerPrefs.SetInt("money", 30);
        Load(0);
        Frames(1);
        var menu = Find<menuController>();
        menu.SkipChallenge(0);
        Find<shopManager>().BuyItem(0);
        Assert.True(menu.challengesPanels[0].skipButton.enabled);
        Assert.Equal(0, PlayerPrefs.GetInt("ItemLevel0"));
        Assert.Equal(30, PlayerPrefs.GetInt("money"));

        PlayerPrefs.SetInt("money", 98);
        var pl = Game();
        pl.Health -= 200;
        // The extra 0.1 s on top of three seconds lets the lose window appear. The first child of
        // its regular window is the resume button, which 98 money cannot pay for.
        Seconds(3.1f);
        var gc = GameController.Instance;
        var button = gc.wndLose.GetComponent<TotemController>().regularWindow.transform.GetChild(0).gameObject;
        gc._Resume(button);
        Assert.False(pl.enabled || gc.wndGame.activeSelf);
        Assert.True(button.activeSelf);
        Assert.Equal(98, gc.Money);
    }

    [Fact]
    public void AnUpgradeAtItsMaximumIsNotOfferedWhateverTheMoney() {
        // Level 4 is item 3's maximum here: even with 10000, only its button stays off.
        PlayerPrefs.SetInt("ItemLevel3", 4);
        PlayerPrefs.SetInt("money", 10000);
        Load(0);
        Frames(10);
        Assert.Equal(new[] { true, true, true, false, true }, Find<shopManager>().btnItem.Select(b => b.interactable));
    }

    [Fact]
    public void TheTotemOfferIsBlockedTwoShowsAheadOfSkipsAndCertainTwoBehind() {
        Game();
        var wnd = GameController.Instance.wndLose;
        var totem = wnd.GetComponent<TotemController>();
        int balance = 0, blocked = 0;
        // Every opening of the lose window shows exactly one of the two windows. balance counts
        // totem shows minus skips, and at +2 the totem must be withheld, at −2 it must be shown.
        // With seed 7, forty openings reach the +2 block at least once. This relies on the
        // constructor resetting the static counters.
        for (int i = 0; i < 40; i++) {
            wnd.SetActive(true);
            bool shown = totem.totemWindow.activeSelf;
            Assert.NotEqual(shown, totem.regularWindow.activeSelf);
            if (balance >= 2) Assert.False(shown);
            if (balance <= -2) Assert.True(shown);
            blocked += balance >= 2 ? 1 : 0;
            balance += shown ? 1 : -1;
            wnd.SetActive(false);
        }
        Assert.True(blocked > 0);
    }

    [Fact]
    public void HealthIgnoresWritesAfterDeathSoThePlayerDiesOnce() {
        var pl = Game();
        // Console output is captured because Debug.Log writes there. Setting Health to 50 after
        // death must neither revive the player nor log a second "Lose!" over the next five frames.
        var log = Log(() => {
            pl.Health -= 200;
            pl.Health = 50;
            Frames(5);
        });
        Assert.True(pl.Health <= 0);
        Assert.Single(log.Split('\n'), line => line.Trim() == "Lose!");
    }

    [Fact]
    public void JumpingNeedsTheGroundAndAnAttackWaitsForTheLandingAndStopsTheRun() {
        var pl = Game();
        // After 10 frames the player is in the air. A second jump leaves the jump speed unchanged,
        // and an attack is refused until the player has landed.
        pl.Jump();
        Frames(10);
        float speed = pl.currentSpeedJump;
        pl.Jump();
        pl.Attack();
        Assert.False(pl.isAttack);
        Assert.Equal(speed, pl.currentSpeedJump);
        Frames(60);
        pl.Attack();
        Assert.True(pl.isAttack);
        var at = pl.transform.position;
        // While attacking, movement input must not change z.
        pl.MoveAndRotate(0, 10);
        Frames(10);
        Assert.Equal(at.z, pl.transform.position.z);
    }

    [Fact]
    public void AChaserDiesOnceAndDiesInWaterOrOnACar() {
        var pl = Game();
        pl.transform.position = Vector3.zero;
        // Three chasers are spawned: one beside the player, one in the water and one on the patrol
        // car. One frame lets the water and the car disable the last two.
        var c = Spawn(new Vector3(0, 0, 2)).GetComponent<aiChaser>();
        var wet = Spawn(Obj("Water").transform.position).GetComponent<aiChaser>();
        var hit = Spawn(Obj("PatrolCar").transform.position).GetComponent<aiChaser>();
        Frames(1);
        pl.Egg = 0;
        c.Health -= 200;
        // The second lethal hit must not count again: Egg ends at 25, not 50.
        c.Health -= 200;
        Assert.Equal(25, pl.Egg);
        Assert.Equal(6, Count("Particles(Clone)"));
        Assert.False(wet.enabled || hit.enabled);
    }

    [Fact]
    public void WanderersRoamTheSpawnPointsWhileThePlayerIsNearAndFarChasersDespawn() {
        var pl = Game();
        pl.transform.position = Vector3.zero;
        // Reseeding makes the wanderer's choice of spawn point repeatable. At about 10.4 units
        // from the player it roams without fighting.
        Random.InitState(2);
        var w = Spawn(new Vector3(3, 0, 10)).GetComponent<aiChaser>();
        Frames(1);
        Assert.False(w.wantFight);
        Assert.Equal("SpawnPoint", w.WpCur.tag);
        var at = w.transform.position;
        Frames(30);
        Assert.NotEqual(at, w.transform.position);

        // At z −40 the player is about 50 away, so the wanderer stops. A chaser spawned 65 away is
        // gone within two frames.
        pl.transform.position = new Vector3(0, 0, -40);
        Frames(1);
        at = w.transform.position;
        Frames(30);
        Assert.Equal(at, w.transform.position);
        var far = Spawn(new Vector3(0, 0, 25));
        Frames(2);
        Assert.True(far == null);
    }

    [Fact]
    public void BuildingsTakeThreeHitsBreakOnceAndChasersStayWithinTheMaximum() {
        Game();
        var gc = GameController.Instance;
        // A cap of 5 makes the spawns from the breaks overflow the list.
        gc.maxChasers = 5;
        var b = Obj("Building").GetComponent<build>();
        b.Damage(1);
        b.Damage(1);
        Assert.False(b.isDestroyed);
        Random.InitState(1);
        // The third hit breaks the building; reseeding keeps its spawns repeatable. The extra
        // Damage(3) after that must not score again, so the score stays 250.
        b.Damage(1);
        var oldest = gc.chasersList[0];
        b.Damage(3);
        Assert.Equal(250, gc.score);
        Random.InitState(1);
        // More spawns from the prop keep the list at 5, and the oldest chaser is destroyed on the
        // next frame.
        Obj("Prop").GetComponent<build>().Damage(1);
        Assert.Equal(5, gc.chasersList.Count);
        Frames(1);
        Assert.True(oldest == null);
    }

    [Fact]
    public void CarsStopBehindAMovingCarDriveOnAndFreeTheirSlotFarAway() {
        var pl = Game();
        Frames(2);
        var cars = Object.FindObjectsOfType<aiPasiveCar>();
        var (back, front) = (cars[0], cars[1]);
        // Four units ahead on z puts the front car in the back car's path. The back car waits,
        // then within two seconds drives on at nearly full speed.
        front.transform.position = back.transform.position + new Vector3(0, 0, 4);
        Frames(1);
        Assert.True(back.stopped);
        Assert.False(front.stopped);
        Seconds(2);
        Assert.False(back.stopped);
        Assert.True(back.speedModifier > 0.9f);

        // 400 units away, both cars are removed within five seconds. Back at the origin, two new
        // cars appear within five frames.
        pl.transform.position = new Vector3(-400, 0, 0);
        Seconds(5);
        Assert.True(back == null && front == null);
        pl.transform.position = Vector3.zero;
        Frames(5);
        Assert.Equal(2, Object.FindObjectsOfType<aiPasiveCar>().Length);
    }

    [Fact]
    public void CarsMeetingWithinTwoSecondsOfSpawningAreRemovedLaterOnesCrash() {
        Game();
        Frames(2);
        var cars = Object.FindObjectsOfType<aiPasiveCar>();
        // Cars overlapping two frames after spawning are simply removed and replaced.
        cars[1].transform.position = cars[0].transform.position;
        Frames(2);
        Assert.True(cars[0] == null && cars[1] == null);
        Frames(2);
        Assert.Equal(2, Object.FindObjectsOfType<aiPasiveCar>().Length);

        // A fresh game; after 2.1 s the same overlap becomes a crash. Both cars are counted in
        // levelStats and fall with gravity.
        Game();
        Seconds(2.1f);
        cars = Object.FindObjectsOfType<aiPasiveCar>();
        cars[1].transform.position = cars[0].transform.position;
        Frames(1);
        Assert.Equal(2, GameController.Instance.levelStats.cars);
        Assert.All(cars, c => Assert.True(c.isDestroyed && c.GetComponent<Rigidbody>().useGravity));
    }
}
