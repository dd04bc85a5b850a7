/*
 * Publishes one GUISkin through a static field for immediate-mode screens, sizing its fonts and
 * button padding to the screen width.
 */
using UnityEngine;

public class UIsetup : MonoBehaviour
{
    [SerializeField]
    private GUISkin useSkin;

    public static GUISkin skin = null;

	void Awake()
    {
        // Only the first Awake with an empty static field sets the skin; later instances leave it
        // alone.
        if(skin != null)
        {
            return;
        }

        skin = useSkin;

        if(skin)
        {
            // 5.5% of width, e.g. 1080 pixels gives 59.4, so font size 60 and padding 59; the skin
            // asset itself is changed.
            float fontSize = Screen.width * 0.055f;

            skin.button.fontSize = skin.label.fontSize = Mathf.CeilToInt(fontSize);

            var border = (int)fontSize;
            skin.button.padding = new RectOffset(border, border, border, border);
        }
    }
}
