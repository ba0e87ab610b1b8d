using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pulses a UI image faster as health drops: full bar stops it, empty bar gives 10 per second.
/// </summary>
public class heartBeat : MonoBehaviour {
    bool isDown;
    float forceAmount;
    float forceFactor;

    Color startColor;
    public Color endColor;

    Vector3 startSize;
    Vector3 endSize;

    Image im;

    public Image hpBar;

    // Use this for initialization
    void Start() {
        startSize = transform.localScale;
        im = GetComponent<Image>();
        startColor = im.color;
        endSize = Vector3.one*1.2f;
    }

    // Update is called once per frame
    void Update() {
        if (!isDown) {
            forceAmount += Time.deltaTime*(10-hpBar.fillAmount*10);
            if (forceAmount >= 1.0f)
                isDown = !isDown;
        } else {
            forceAmount -= Time.deltaTime*(10 - hpBar.fillAmount*10);
            if (forceAmount <= 0)
                isDown = !isDown;
        }

        im.color = Color.Lerp(startColor, endColor, forceAmount);
        transform.localScale = Vector3.Lerp(startSize, endSize, forceAmount);
    }
}
