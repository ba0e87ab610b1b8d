/*
 * Runs one scene as a singleton. Money and best records live in PlayerPrefs. On wake it picks up
 * to three unfinished challenges. On a loss it computes the reward and marks challenges done if
 * all pass, then shows the lose screen after a three-second wait. Setting Money also refreshes
 * every money label.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class GameController : MonoBehaviour {

  static GameController _instance;

  public bool isInMenu;

  public int maxChasers=30;
  public int gainedMoney;
  public LevelStats levelStats;

  public Challenge[] challenges;
  public List<Challenge> selectedChallenges;

  public bool isRewarded;

  int money;
  public Text[] moneyTexts;

  public int score;
  public float scoreToString;
  public Text scoreText;
  public Text txtLoseInfo;
  public Text txtLoseGained;

  public GameObject reward;

  public GameObject wndLose,wndGame;
  public playerController pl;

  public List<GameObject> chasersList;

  public GameObject[] chasers;

  public AudioSource soundSouce;
  public AudioClip[] soundClip;

  public GameObject tutorScreen;

  public Material explodedMaterial;

  public GameObject coinPrefab;

  public float lastAdsTime;

  public int objectsDestroyed;

  public static GameController Instance {
    get { return _instance; }
  }

  void Awake() {
    maxChasers = 30;
    Time.timeScale = 1;
    money = PlayerPrefs.GetInt("money");
    // The later of two instances destroys its own GameObject, while _instance keeps the first.
    if (_instance != null && _instance != this) {
      Destroy(this.gameObject);
    } else {
      _instance = this;
    }
    chasersList = new List<GameObject>();

    LoadChallenges();
  }

  public int Money {
    get {
      // The getter rereads PlayerPrefs each time, so the stored value, not the field, is what
      // counts.
      money = PlayerPrefs.GetInt("money",0);
      return money;
    }
    set {
      // Setting persists at once and refreshes every label in moneyTexts; Start assigns Money to
      // itself just to fill those labels.
      money = value;
      PlayerPrefs.SetInt("money", money);
      foreach(Text t in moneyTexts) {
        t.text = money.ToString();
      }
    }
  }

  // Используйте этот метод для инициализации.
  void Start() {
    if (!isInMenu) {
      Money = Money;

      // The first non-menu run freezes time and shows the tutorial; writing the key makes later
      // runs skip it.
      if (!PlayerPrefs.HasKey("tutor")) {
        Time.timeScale = 0;
        tutorScreen.SetActive(true);

        PlayerPrefs.SetInt("tutor",1);
      }
    }
  }

  public void _Pause(int scale) {
    Time.timeScale = scale;
    GBNHZshow.Instance.Show("pause");
    lastAdsTime = Time.realtimeSinceStartup;
  }

  public void _LoadScene(int idScene) {
    Time.timeScale = 1;
    Application.LoadLevel(idScene);
  }

  /// <summary>
  /// Returns false and leaves money unchanged when it falls short; for example, Money 120 and price
  /// 99 leaves 21.
  /// </summary>
  public bool Buy(int price) {
    if (Money >= price) {
      Money -= price;
      return true;
    }
    return false;
  }

  // Используйте этот метод для обновления.
  void Update() {
    if (isInMenu)
      return;

    // The shown score counts up 300 points per unscaled second, so it keeps moving while paused,
    // then snaps to score.
    if ((int)scoreToString < score) {
      scoreToString += Time.unscaledDeltaTime*300;
    } else {
      scoreToString = score;
    }
    scoreText.text = ((int)scoreToString).ToString();
  }

  public void _Save() {
    if (score > PlayerPrefs.GetInt("topScore")) {
      PlayerPrefs.SetInt("topScore", score);
    }
  }

  public void AddGainedMoney() {
    // Adds the run's earnings, then raises the stored best chicks, distance and time only when
    // beaten, with distance and time rounded first.
    Money += gainedMoney;
    if(pl.chicks>PlayerPrefs.GetInt("MaxChicks",0))
      PlayerPrefs.SetInt("MaxChicks",pl.chicks);
    if(Mathf.RoundToInt(levelStats.distance)>PlayerPrefs.GetInt("MaxDistance",0))
      PlayerPrefs.SetInt("MaxDistance", Mathf.RoundToInt(levelStats.distance));
    
    if(Mathf.RoundToInt(pl.totalTime)>PlayerPrefs.GetInt("MaxTime",0))
      PlayerPrefs.SetInt("MaxTime", Mathf.RoundToInt(pl.totalTime));
  }

  public void DestroyCityObject() {
    objectsDestroyed++;
  }

  public void Lose(){
    txtLoseInfo.text = "Distance : "+Mathf.RoundToInt(levelStats.distance)+" meters\n"+"Total time : "+Mathf.RoundToInt(pl.totalTime)+" s";

    // Example: 3 chicks, 500 m, 60 s and 2 objects give 30 + 50 + 12 + 20 = 112.
    gainedMoney = Mathf.RoundToInt(pl.chicks*10+(levelStats.distance*0.1f)+(pl.totalTime*0.2f)+(10*objectsDestroyed));

    txtLoseGained.text = "Gained : "+gainedMoney;

    Debug.Log("Lose!");
    if (lastAdsTime + 150 < Time.realtimeSinceStartup || lastAdsTime == 0) {
      lastAdsTime = Time.realtimeSinceStartup;
    }

    // Every selected challenge must pass; with none selected, the level still counts as completed
    // and levelCompleted is set.
    bool isLevelCompleted=true;
    foreach(Challenge c in selectedChallenges) {
      if (!c.IsCompleted(levelStats)) {
        isLevelCompleted = false;
      }
    }
    if (isLevelCompleted) {
      foreach(Challenge c in selectedChallenges) {
        // Saved under the challenge index, the same key LoadChallenges reads back.
        PlayerPrefs.SetInt("challenge"+c.index.ToString(),1);
      }
      PlayerPrefs.SetInt("levelCompleted",1);
    }

    StartCoroutine(DelayedLoseScreen());

  }

  IEnumerator DelayedLoseScreen() {
    yield return new WaitForSeconds(3);
    // The freeze comes only after the wait, because WaitForSeconds runs on scaled time and would
    // stall at a time scale of zero.
    Time.timeScale = 0;
    UIController.Instance.ChangeState(GameState.Lose);
  }

  public void CompleteChallenge(int index) {
    // isAlreadyChecked keeps a challenge from paying its reward twice.
    if (!selectedChallenges[index].isAlreadyChecked) {
      selectedChallenges[index].isAlreadyChecked = true;
      Money += selectedChallenges[index].completeReward;
      UIController.Instance.Lose();
    }
  }

  public void Resurection(){
    LANRIDORFlurry.Instance.pSetEventStr("Use Ressurection");
    Game();
    playerController.Instance.Ressurect();
  }

  public void Game() {
    wndGame.SetActive(true);
    wndLose.SetActive(false);
    Time.timeScale = 1;
  }

  public void LoadChallenges() {
    for (int i = 0; i < challenges.Length; i++) {
      challenges[i].isAlreadyCompleted = (PlayerPrefs.GetInt("challenge"+i.ToString())==1);
    }

    selectedChallenges = new List<Challenge>();

    // Fills up to three slots from difficulty 0 upward, in array order within each difficulty; a
    // difficulty of 10 or more is never picked.
    for (int l = 0; l < 10 && selectedChallenges.Count<3; l++) {
      for (int i = 0; i < challenges.Length && selectedChallenges.Count<3; i++) {
        if (!challenges[i].isAlreadyCompleted)
          {
          if (challenges[i].difficulty == l)
            selectedChallenges.Add(challenges[i]);
        }
      }
    }

    // Resets the per-run stats; time records the run's start as Time.time.
    levelStats.noDamage = false;
    levelStats.noKills = false;
    levelStats.noDestroy = false;
    levelStats.time = Time.time;

    // A pending skipChallenge is used once: it is read only in a game scene, then cleared to -1
    // either way.
    if (isInMenu) {
      levelStats.boughtChallenge = -1;
      PlayerPrefs.SetInt("skipChallenge", -1);
    } else {
      levelStats.boughtChallenge = PlayerPrefs.GetInt("skipChallenge", -1);
      PlayerPrefs.SetInt("skipChallenge", -1);
    }
  }


  public void _Resume(GameObject button) {
    // Costs 99 money; nothing happens if the player cannot pay.
    if (Buy(99)) {
      playerController.Instance.Ressurect();
      button.SetActive(false);
      UIController.Instance.ChangeState(GameState.Game);
    }
  }

  void OnValidate() { //Задаёт индекс в списке испытаний. Сделано это вместо ручного назначения, поскольку индекс используется для сохранения прохождения.
    for (int i = 0; i < challenges.Length; i++) {
      challenges[i].index = i;
    }
  }

}
