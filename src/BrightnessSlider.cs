/*
 * Restores a saved brightness into the slider on start, then hides its panel. Each later call
 * saves the slider value and turns it into the overlay image's alpha and a percentage label.
 */
using UnityEngine;
using UnityEngine.UI;

public class BrightnessSlider : MonoBehaviour {

    [SerializeField]
    private GameObject parent;
    [SerializeField]
    private Text brightnessText;
    [SerializeField]
    private Image brightnessImage;
    
    Slider slider;

    // Use this for initialization
    void Start() {
        slider = GetComponent<Slider>();
        if (PlayerPrefs.HasKey("Brightness")) {
            slider.value = PlayerPrefs.GetFloat("Brightness");
            AdjustBrightness();
        }
        parent.SetActive(false);
    }

    public void AdjustBrightness() {
        float sliderValue = slider.value;
        PlayerPrefs.SetFloat("Brightness", sliderValue);
        Color newColour = brightnessImage.color;
        // Alpha falls as the slider rises. For example, 0.4 gives 0.5 - 0.2 = 0.3, which the label
        // shows as 70%.
        newColour.a = (0.5f - sliderValue * 0.5f);
        brightnessImage.color = newColour;
        brightnessText.text = "Brightness: " + (int)(100 - newColour.a * 100f) + "%";
    }
}
