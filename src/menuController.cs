using UnityEngine;
using UnityEngine.UI;
using System;

[Serializable]
public class ChallengePanel {
    public Button skipButton;
    public Text nameText;
    public Image skipImage;
    public Text skipPrice;
}

public class menuController : MonoBehaviour {
    public GameObject loadingPanel;
    public GameObject menu;

    public ChallengePanel[] challengesPanels;

    void Awake() {
    }
    void OnDestroy() {
        // Must unsubscribe so the ad loader does not call into a destroyed menu.
        GBNHZinit.RemoveOnLoadListener(OnLoadAds);
        Debug.Log("OnDisable");
    }
    void OnLoadAds(bool ok) {
        loadingPanel.SetActive(false);
        menu.SetActive(true);
        Debug.Log("OnLoadAds");
    }

    /// <summary>
    /// Menu stays hidden behind the loading panel until the ad callback fires.
    /// </summary>
    void Start() {
        loadingPanel.SetActive(true);
        menu.SetActive(false);

        Debug.Log("OnEnable");
        GBNHZinit.AddOnLoadListener(OnLoadAds);

        // Restores normal time in case the game scene left it paused.
        Time.timeScale = 1f;

        LoadChallenges();
    }

    // Update is called once per frame
    void Update() {
    }

    public void _StartGame() {
        Application.LoadLevel(1);
    }

    void LoadChallenges() {
        // Assumes challengesPanels has at least as many entries as selectedChallenges.
        for (int i = 0; i < GameController.Instance.selectedChallenges.Count; i++) {
            Challenge ch = GameController.Instance.selectedChallenges[i];

            challengesPanels[i].nameText.text = ch.name;

            // Green when affordable, red otherwise; only refreshed on Start.
            if (shopManager.Instance.Money >= ch.skipPrice) {
                challengesPanels[i].skipImage.color = Color.green;
            } else {
                challengesPanels[i].skipImage.color = Color.red;
            }
            challengesPanels[i].skipPrice.text = ch.skipPrice.ToString();
        }
    }

    public void SkipChallenge(int challengeNumber) {
        Challenge ch = GameController.Instance.selectedChallenges[challengeNumber];
        bool success = shopManager.Instance.Buy(ch.skipPrice);
        if (success) {
            // Only one skip is allowed: all skip buttons are disabled after a purchase.
            PlayerPrefs.SetInt("skipChallenge", ch.index);
            for (int i = 0; i < challengesPanels.Length; i++) {
                challengesPanels[i].skipButton.enabled = false;
                if (i != challengeNumber) {
                    challengesPanels[i].skipImage.color = Color.gray;
                } else {
                    challengesPanels[i].skipImage.color = Color.blue;
                }
            }
        }
    }
}
