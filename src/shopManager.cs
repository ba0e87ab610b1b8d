/*
 * Runs the shop screen. Coins are stored in PlayerPrefs under "money", and the player can cycle
 * through, buy and select character models, and buy five stat upgrades whose price grows with
 * level. UpdateShopGUI runs every tenth frame and after upgrades. It recomputes each upgrade's
 * stat from its level and saves it as ItemValue0–4; playerController's Start reads 0, 2 and 4. The
 * chosen model index is saved as idModel for playerController's Awake, while Load and Save move
 * ownership, selection and top score between the fields and PlayerPrefs.
 */
using UnityEngine;
using UnityEngine.UI;
using VALTAZA;

public class shopManager : MonoBehaviour
{

    #region Data Members

    public static shopManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<shopManager>();
            }
            return instance;
        }
    }

    [Header("---==UI==---")]
    public Text[] moneyTexts;
    public Text topScoreText;

    static shopManager instance;

    [Header("---==INT==---")]
    int money;
    public int Money
    {
        // The getter rereads PlayerPrefs on every access, so the field only caches the value. The
        // setter saves and refreshes every money label.
        get { money = PlayerPrefs.GetInt("money", 0); return money; }
        set
        {
            money = value;
            PlayerPrefs.SetInt("money", money);

            foreach (var item in moneyTexts)
                item.text = money.ToString();
        }
    }

    public int idModel,
                        idModelSelected,
                        topScore;

    public GameObject[] models;
    public bool[] boughtModels;
    public GameObject price;
    public GameObject wndChal, wndShop1, wndShop2;
    public int[] modelsPrice;

    public Text btnBuyText;
    public GameObject CheatButton1;
    public GameObject CheatButton2;

    public GameObject noMoneyWindow;

    #region Upgrade

    public float[] itemCost;

    public int[] itemLevel;

    public int[] itemLevelMax;

    public Text records;

    public Button[] btnItem;
    public Text[] txtItem;
    public Text[] txtItemCost;

    public float[] valueItem;
    #endregion

    #endregion

    #region Methods
    private void Awake()
    {
        Load();
        CheatButton1.SetActive(false);
        CheatButton2.SetActive(false);

    }

    void Start()
    {
        foreach (var item in models)
            item.SetActive(false);
        models[idModel].SetActive(true);
        if (boughtModels[idModel])
            price.SetActive(false);
        else
            price.SetActive(true);

        // Reloads the saved amount and pushes it to the labels.
        Money = Money;

        for (int i = 0; i < 5; i++)
        {
            // Missing levels default to 0 and are written back, so every ItemLevel key then
            // exists.
            itemLevel[i] = !PlayerPrefs.HasKey("ItemLevel" + i) ? 0 : PlayerPrefs.GetInt("ItemLevel" + i);
            PlayerPrefs.SetInt("ItemLevel" + i, itemLevel[i]);
        }
    }

    void Update()
    {
        if (Time.renderedFrameCount % 10 == 0)
            UpdateShopGUI();
    }

    /// <summary>
    /// Deducts only when the price is affordable, and reports whether it did.
    /// </summary>
    public bool Buy(int price)
    {
        if (Money >= price)
        {
            Money -= price;
            UpdateShopGUI();
            return true;
        }
        else
            return false;
    }

    public void _EnterInShop()
    {
        idModelSelected = idModel;
        if (boughtModels[idModel])
            price.SetActive(false);
        else price.SetActive(true);
    }

    public void BuyItem(int id)
    {
        // Cost grows linearly with level; for example, itemCost 50 at level 2 costs 50 × 3 = 150.
        // The check uses the float value, and the deduction rounds it.
        if (itemCost[id] * (itemLevel[id] + 1) <= Money)
        {
            Money -= Mathf.RoundToInt(itemCost[id] * (itemLevel[id] + 1));
            itemLevel[id]++;
            PlayerPrefs.SetInt("ItemLevel" + id, itemLevel[id]);
            GBNHZshow.Instance.Show("upgrade");
            LANRIDORFlurry.Instance.pSetEventKeyVal("Upgrade", "Characteristic " + id);
            UpdateShopGUI();
        }
    }

    public void _ChallengesMenu()
    {
        // Clears the levelCompleted flag when it is set.
        if (PlayerPrefs.GetInt("levelCompleted") == 1)
        {
            PlayerPrefs.SetInt("levelCompleted", 0);
        }
    }

    public void _ChangeSelected(int side)
    {
        // Wraps around, so -1 from index 0 goes to the last model and +1 from the last goes to 0.
        idModelSelected += side;
        if (idModelSelected < 0)
            idModelSelected = boughtModels.Length - 1;
        else if (idModelSelected > boughtModels.Length - 1)
            idModelSelected = 0;

        foreach (var item in models)
            item.SetActive(false);
        models[idModelSelected].SetActive(true);

        if (boughtModels[idModelSelected])
            price.SetActive(false);
        else
        {
            price.SetActive(true);
            price.GetComponentInChildren<Text>().text = modelsPrice[idModelSelected].ToString();
        }

        if (boughtModels[idModelSelected])
            btnBuyText.text = "SELECT";
        else
            btnBuyText.text = "BUY";
    }

    public void _BuyNewModel()
    {

        // An unowned model is bought if affordable and then becomes the active model; an owned one
        // is simply selected.
        if (!boughtModels[idModelSelected])
        {

            if (Money >= modelsPrice[idModelSelected])
            {
                Money -= modelsPrice[idModelSelected];
                idModel = idModelSelected;
                boughtModels[idModel] = true;
                foreach (var item in models)
                    item.SetActive(false);
                models[idModel].SetActive(true);
                LANRIDORFlurry.Instance.pSetEventStr("Model Bought");
                Save();
                PlayerPrefs.SetInt("levelCompleted", 0);
                wndShop1.SetActive(false);
                wndShop2.SetActive(true);
                // Rerunning Awake and Start reloads ownership and the top score from the
                // just-saved prefs, hides the cheat buttons, shows the current model and re-reads
                // item levels.
                Awake();
                Start();
                GBNHZshow.Instance.Show("buyitem");
            }
            else noMoneyWindow.SetActive(true);
        }
        else
        {
            idModel = idModelSelected;
            foreach (var item in models)
                item.SetActive(false);
            models[idModel].SetActive(true);
            wndShop1.SetActive(false);
            wndShop2.SetActive(true);
            LANRIDORFlurry.Instance.pSetEventKeyVal("Model Select", idModel.ToString());
            Save();
        }
        _ChallengesMenu();
        if (boughtModels[idModelSelected])
            btnBuyText.text = "SELECT";
        else
            btnBuyText.text = "BUY";
    }

    void Save()
    {
        PlayerPrefs.SetInt("idModel", idModel);
        PlayerPrefs.SetInt("topScore", topScore);
        for (int i = 0; i < boughtModels.Length; i++)
            PlayerPrefs.SetInt("boughtModel_" + i.ToString(), boughtModels[i] ? 1 : 0);
    }

    void Load()
    {

        // idModel is loaded from storage only while idModelSelected is 0, its value before any
        // browsing.
        if (idModelSelected == 0)
        {
            idModel = PlayerPrefs.GetInt("idModel");
        }

        topScore = PlayerPrefs.GetInt("topScore");
        topScoreText.text = topScore.ToString();
        for (int i = 0; i < boughtModels.Length; i++)
        {
            boughtModels[i] = PlayerPrefs.GetInt("boughtModel_" + i.ToString()) != 0;
            // Model 0 is always owned, whatever is stored.
            if (i == 0)
                boughtModels[i] = true;
        }

    }

    void UpdateShopGUI()
    {
        for (int i = 0; i < 5; i++)
        {
            // A button is usable only when its upgrade is affordable and below its max level.
            if (Money >= itemCost[i] * (itemLevel[i] + 1) && itemLevelMax[i] != itemLevel[i])
                btnItem[i].interactable = true;
            else
                btnItem[i].interactable = false;
        }

        for (int i = 0; i < 5; i++)
        {
            switch (i)
            {
                case 0:
                    // At level 2 these give: damage 15, slot 1 4, speed 3, slot 3 3, and egg fill
                    // time 12 s.
                    valueItem[i] = 10 + itemLevel[i] * 2.5f;
                    break;

                case 1:
                    valueItem[i] = 2 + itemLevel[i];
                    break;
                case 2:
                    valueItem[i] = 2 + itemLevel[i] * 0.5f;
                    break;
                case 3:
                    valueItem[i] = 5 - itemLevel[i];
                    break;
                case 4:
                    valueItem[i] = 15 - 1.5f * itemLevel[i];
                    break;
            }
            PlayerPrefs.SetFloat("ItemValue" + i, valueItem[i]);


        }
        for (int i = 0; i < 5; i++)
        {
            // The label shows the level plus one, so level 0 reads "lvl 1".
            txtItem[i].text = "lvl " + (itemLevel[i] + 1) + " - " + valueItem[i];
            switch (i)
            {
                case 0:
                    txtItem[i].text += "";
                    break;
                case 1:
                    txtItem[i].text += "";
                    break;
                case 2:
                    txtItem[i].text += " m/s";
                    break;
                case 3:
                    txtItem[i].text += " s";
                    break;
                case 4:
                    txtItem[i].text += " s";
                    break;
            }

        }
        for (int i = 0; i < 5; i++)
            txtItemCost[i].text = "" + (itemCost[i] * (itemLevel[i] + 1));

        // Records are read from PlayerPrefs keys that this class never writes.
        records.text = "Max vampires's : " + PlayerPrefs.GetInt("MaxChicks", 0) + "\nMax distance : " + PlayerPrefs.GetInt("MaxDistance", 0) + " m"
                                            + "\nMax Time : " + PlayerPrefs.GetInt("MaxTime", 0) + " s";

    }

    public void Test1()
    {
        // Sets the balance to 10000 through the setter, which saves it.
        Money = 10000;

    }

    public void Test2()
    {

        // Wipes every saved key, including money, models and upgrades, then reloads scene 0.
        PlayerPrefs.DeleteAll();
        Application.LoadLevel(0);
    }

    #endregion
}
