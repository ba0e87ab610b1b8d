// The game's two scenes as the Unity editor would hold them: level 0, the menu, and level 1, the
// game, with their objects, components, inspector values, references and prefabs. Art (models,
// sounds, materials, particles) is blank placeholders. The host and the tests load scenes through
// these builders (Application.LoadLevel).
using System;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public static class Scenes {
    public static void Register() {
        Engine.Scenes[0] = Menu;
        Engine.Scenes[1] = Game;
    }

    static GameObject Go(string name, GameObject parent = null, string tag = "Untagged", bool active = true, Vector3 at = default) {
        var g = new GameObject(name) { tag = tag };
        if (parent) g.transform.SetParent(parent.transform);
        g.transform.localPosition = at;
        g.SetActive(active);
        return g;
    }

    static GameObject Asset(string name, string tag = "Untagged") {
        var g = Engine.Asset(name);
        g.tag = tag;
        return g;
    }

    static T Add<T>(GameObject g, Action<T> set = null) where T : Component, new() {
        var c = g.AddComponent<T>();
        set?.Invoke(c);
        return c;
    }

    static Text Txt(string name, GameObject parent, string text = "") => Add<Text>(Go(name, parent), t => t.text = text);

    static BoxCollider Box(GameObject g, float x, float y, float z, bool trigger = false) =>
        Add<BoxCollider>(g, b => { b.size = new Vector3(x, y, z); b.center = new Vector3(0, y / 2, 0); b.isTrigger = trigger; });

    // Creature models with an animator, for the menu's showcase and the player.
    static modelController[] Models(GameObject parent) {
        var models = new modelController[3];
        for (int i = 0; i < models.Length; i++) {
            var m = Go("Model" + i, parent);
            Add<Animator>(m);
            models[i] = Add<modelController>(m);
        }
        return models;
    }

    // The same challenges in both scenes; each index is what GameController.OnValidate stores.
    static Challenge[] Challenges() {
        var list = new[] {
            new Challenge { name = "Run 100 meters", difficulty = 0, neededDistance = 100, skipPrice = 50, completeReward = 100 },
            new Challenge { name = "Survive 60 seconds", difficulty = 0, neededTime = 60, skipPrice = 50, completeReward = 100 },
            new Challenge { name = "Take no damage for 20 seconds", difficulty = 1, noDamage = true, neededTime = 20, skipPrice = 100, completeReward = 200 },
            new Challenge { name = "Run 1000 meters", difficulty = 1, neededDistance = 1000, skipPrice = 150, completeReward = 300 },
            new Challenge { name = "Survive 5 minutes", difficulty = 2, neededTime = 300, skipPrice = 300, completeReward = 500 },
        };
        for (int i = 0; i < list.Length; i++) list[i].index = i;
        return list;
    }

    static void Menu() {
        var canvas = Go("Canvas");
        var loading = Go("Loading", canvas);
        Add<Text>(loading);
        Add<LoadingAnim>(loading, a => a.texts = new[] { "Loading", "Loading.", "Loading..", "Loading..." });

        var menu = Go("Menu", canvas);
        var money = Txt("Money", menu);
        var topScore = Txt("TopScore", menu);
        var play = Go("BtnPlay", menu, at: new Vector3(600, 100, 0));
        var panels = new ChallengePanel[3];
        for (int i = 0; i < panels.Length; i++) {
            var p = Go("Challenge" + i, menu);
            var skip = Go("Skip" + i, p);
            panels[i] = new ChallengePanel {
                nameText = Txt("ChallengeName" + i, p), skipPrice = Txt("SkipPrice" + i, skip),
                skipButton = Add<Button>(skip), skipImage = Add<Image>(skip)
            };
        }
        var youTube = Go("BtnYouTube", canvas, at: new Vector3(90, 40, 0));
        Add<ButtonYouTube>(youTube);
        Add<ShowHide>(Go("ShowHide"), s => { s.menu = new[] { menu }; s.btns = new[] { youTube }; });
        Add<Resizer>(Go("Resizer"), r => { r.btn = new[] { youTube, play }; r.w = 16; r.h = 9; });

        var wndChal = Go("wndChal", canvas, active: false);
        var wndShop1 = Go("wndShop1", canvas, active: false);
        var price = Go("Price", canvas);
        Txt("PriceText", price);
        var buyText = Txt("BuyText", wndShop1, "SELECT");
        var noMoney = Go("wndNoMoney", wndShop1, active: false);
        var wndShop2 = Go("wndShop2", canvas, active: false);
        var items = new Button[5];
        var itemTexts = new Text[5];
        var itemCosts = new Text[5];
        for (int i = 0; i < items.Length; i++) {
            items[i] = Add<Button>(Go("Item" + i, wndShop2));
            itemTexts[i] = Txt("ItemText" + i, items[i].gameObject);
            itemCosts[i] = Txt("ItemCost" + i, items[i].gameObject);
        }
        var records = Txt("Records", wndShop2);
        var cheat1 = Go("Cheat1", canvas);
        var cheat2 = Go("Cheat2", canvas);
        var models = Go("Models");
        Models(models);

        Add<GameController>(Go("GameController"), c => {
            c.isInMenu = true;
            c.challenges = Challenges();
            c.moneyTexts = new[] { money };
        });
        Add<menuController>(Go("MenuController"), m => {
            m.loadingPanel = loading;
            m.menu = menu;
            m.challengesPanels = panels;
        });
        Add<shopManager>(Go("Shop"), s => {
            s.moneyTexts = new[] { money };
            s.topScoreText = topScore;
            s.models = new GameObject[3];
            for (int i = 0; i < 3; i++) s.models[i] = models.transform.GetChild(i).gameObject;
            s.boughtModels = new bool[3];
            s.modelsPrice = new[] { 0, 500, 1500 };
            s.price = price;
            s.wndChal = wndChal;
            s.wndShop1 = wndShop1;
            s.wndShop2 = wndShop2;
            s.btnBuyText = buyText;
            s.CheatButton1 = cheat1;
            s.CheatButton2 = cheat2;
            s.noMoneyWindow = noMoney;
            s.itemCost = new[] { 50f, 40f, 60f, 80f, 70f };
            s.itemLevel = new int[5];
            s.itemLevelMax = new[] { 5, 5, 5, 4, 5 };
            s.btnItem = items;
            s.txtItem = itemTexts;
            s.txtItemCost = itemCosts;
            s.valueItem = new float[5];
            s.records = records;
        });
    }

    static void Game() {
        var sndAttack = new AudioClip { name = "attack" };
        var particles = Asset("Particles");
        var coinPrefab = Asset("Coin");
        Add<coin>(coinPrefab);

        // Chick: the player's egg hatches into it.
        var chick = Asset("Chick", "Chick");
        Add<Chick>(chick);
        Add<NavMeshAgent>(chick, a => a.speed = 6);

        // Chaser: a crowd member with a random model, a health bar and death particles.
        var person = Asset("Person");
        Add<Animator>(person);
        Add<MyScream>(person, s => s.screams = new[] { new AudioClip { name = "scream" } });
        var chaser = Asset("Chaser", "enemy");
        Box(chaser, 1.5f, 2, 1.5f, true);
        Add<Rigidbody>(chaser, r => r.isKinematic = true);
        Add<NavMeshAgent>(chaser, a => a.speed = 4);
        var barFill = Add<Image>(Go("Fill", Go("HealthBar", chaser)));
        Add<aiChaser>(chaser, c => {
            c.models = new[] { person };
            c.healthBar = barFill;
            c.deathParticles = particles;
            c.deathParticles2 = particles;
            c.sqrDistanceMax = 400;
            c.attackReload = 1;
        });

        // Traffic car: one of its models is the police car.
        var sedan = Asset("sedan");
        var cop = Asset("cop_seperate_mesh");
        var car = Asset("Car", "car");
        Box(car, 2, 2, 4, true).center = new Vector3(0, 1, 3);
        Box(car, 2, 2, 4);
        Add<aiPasiveCar>(car, c => { c.models = new[] { sedan, cop }; c.speed = 10; });
        Add<build>(car, b => { b.type = ObjectType.Car; b.health = 1; b.crashPart = particles; });
        Add<NavMeshAgent>(car, a => a.speed = 10);

        var rocket = Asset("Rocket");
        Add<heliBullet>(rocket);
        var ruin = Asset("Ruin");

        // The player is made before the GameController, so that the tutorial pause in GameController.Start
        // comes after playerController.Start, which clears any pause.
        var canvas = Go("Canvas");
        var wndGame = Go("wndGame", canvas);
        var score = Txt("Score", wndGame, "0");
        var money = Txt("Money", wndGame);
        var healthBar = Add<Image>(Go("HealthBar", wndGame));
        var heart = Go("Heart", wndGame);
        Add<Image>(heart);
        Add<heartBeat>(heart, h => { h.hpBar = healthBar; h.endColor = Color.red; });
        var eggBar = Add<Image>(Go("EggBar", wndGame));
        var btnEgg = Go("BtnEgg", wndGame, active: false);
        var chicks = Txt("Chicks", wndGame);
        var pauseInfo = Txt("PauseInfo", wndGame);
        var damage = Go("Damage", wndGame, active: false);
        var wndLose = Go("wndLose", canvas, active: false);
        var loseInfo = Txt("LoseInfo", wndLose);
        var loseGained = Txt("LoseGained", wndLose);
        var totem = Go("TotemWindow", wndLose, active: false);
        var regular = Go("RegularWindow", wndLose, active: false);
        Go("BtnResume", regular);
        Add<TotemController>(wndLose, t => { t.totemWindow = totem; t.regularWindow = regular; });
        var tutor = Go("Tutorial", canvas, active: false);

        var player = Go("Player", tag: "Player");
        var startPose = Go("StartPose");
        var attack = Go("SndAttack", player, active: false);
        Add<CharacterController>(player, c => { c.center = new Vector3(0, 0.5f, 0); c.size = Vector3.one; });
        var summon = Add<AudioSource>(player, a => a.clip = new AudioClip { name = "summon" });
        var models = Models(player);
        var pl = Add<playerController>(player, p => {
            p.playerModel = models;
            p.healthBar = healthBar;
            p.eggBar = eggBar;
            p.btnEgg = btnEgg;
            p.txtChicks = chicks;
            p.txtPauseInfo = pauseInfo;
            p.sndAttack = attack;
            p.summonSound = summon;
            p.startPose = startPose.transform;
            p.eggPrefab = chick;
            p.attackTime = 0.5f;
        });

        var gcObject = Go("GameController");
        var sound = Add<AudioSource>(gcObject);
        Add<GameController>(gcObject, c => {
            c.levelStats = new LevelStats { policeChaseDistance = 30 };
            c.challenges = Challenges();
            c.moneyTexts = new[] { money };
            c.scoreText = score;
            c.txtLoseInfo = loseInfo;
            c.txtLoseGained = loseGained;
            c.wndLose = wndLose;
            c.wndGame = wndGame;
            c.pl = pl;
            c.chasers = new[] { chaser };
            c.soundSouce = sound;
            c.soundClip = new[] { new AudioClip { name = "coin" }, new AudioClip { name = "crash" }, new AudioClip { name = "rocket" } };
            c.tutorScreen = tutor;
            c.explodedMaterial = new Material { name = "exploded" };
            c.coinPrefab = coinPrefab;
        });
        Add<UIController>(Go("UI"), u => u.damageScreen = damage);
        var soundSrc = Go("Sound");
        Add<AudioSource>(soundSrc);
        Add<SoundSrc>(soundSrc);

        Go("Spawn0", tag: "SpawnPoint");
        Go("Spawn1", tag: "SpawnPoint", at: new Vector3(6, 0, 0));
        Go("WP0", tag: "WP", at: new Vector3(30, 0, -30));
        Go("WP1", tag: "WP", at: new Vector3(36, 0, -30));
        Go("WP2", tag: "WP", at: new Vector3(30, 0, -36));

        var building = Go("Building", tag: "building", at: new Vector3(20, 0, 20));
        Box(building, 6, 12, 6);
        var coinPos = Go("CoinPos", building, at: new Vector3(0, 13, 0));
        Add<build>(building, b => {
            b.type = ObjectType.Building;
            b.chasersToSpawn = 3;
            b.haveCoin = true;
            b.coinPos = coinPos.transform;
            b.coinObj = coinPrefab;
            b.buildCrashed = ruin;
            b.crashPart = particles;
        });
        var prop = Go("Prop", at: new Vector3(-10, 0, 10));
        Box(prop, 1, 1, 1);
        Add<build>(prop, b => { b.type = ObjectType.Object; b.health = 1; b.crashPart = particles; });
        var solidProp = Go("SolidProp", at: new Vector3(-12, 0, 10));
        Box(solidProp, 1, 2, 1);
        Add<build>(solidProp, b => { b.type = ObjectType.SolidObject; b.health = 1; b.crashPart = particles; });
        Box(Go("Crate", tag: "DestroyableProps", at: new Vector3(-5, 0, -5)), 1, 1, 1, true);
        Box(Go("Worm", tag: "Worm", at: new Vector3(5, 0, -10)), 0.5f, 0.5f, 0.5f, true);
        Box(Go("Water", tag: "Water", at: new Vector3(-40, -1, 0)), 10, 2, 10, true);

        var block = Go("Block", at: new Vector3(80, 0, 0));
        Add<GenerationBlock>(block, g => {
            g.carPrefab = car;
            g.spawnPoints = new Transform[4];
            for (int i = 0; i < 4; i++) g.spawnPoints[i] = Go("Lane" + i, block, at: new Vector3(i * 40, 0, -40)).transform;
        });

        var patrol = Go("PatrolCar", tag: "car", at: new Vector3(33, 0, -33));
        Box(patrol, 2, 2, 4, true);
        Add<NavMeshAgent>(patrol, a => a.speed = 8);
        Add<CarMove>(patrol, c => c.models = new[] { sedan });

        var heli = Go("Helicopter", at: new Vector3(0, 20, 120));
        Add<AiHelicopter>(heli, h => { h.attackReload = 2; h.rocket = rocket; });
        Add<heli>(Go("Rotor", heli), r => r.rotTo = Vector3.up);
    }
}
