using System.Collections;
using UnityEngine;

public class UIController : MonoBehaviour {

    static UIController _instance;

    public GameObject damageScreen;
    public float damageTime = 0.2f;

    public static UIController Instance {
        get { return _instance; }
    }

    void Awake() {
        if (_instance != null && _instance != this) {
            Destroy(this.gameObject);
        } else {
            _instance = this;
        }
    }

    public void ChangeState(GameState state) {
        if (state == GameState.Game) {
            GameController.Instance.Game();
        } else {
            Lose();
        }
    }

    // Turning the lose window on runs its TotemController's OnEnable.
    public void Lose() {
        GameController.Instance.wndGame.SetActive(false);
        GameController.Instance.wndLose.SetActive(true);
    }

    public void Damage() {
        damageScreen.SetActive(true);
        StartCoroutine(HideDamage());
    }

    IEnumerator HideDamage() {
        yield return new WaitForSeconds(damageTime);
        damageScreen.SetActive(false);
    }
}
