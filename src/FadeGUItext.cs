/*
 * Fades a GUIText between its starting color and a fully transparent copy of it over fadeTime
 * seconds, started by FadeIn or FadeOut and driven each frame by Update.
 */
using UnityEngine;

public class FadeGUItext : MonoBehaviour
{
    public GUIText text;
    public float fadeTime;

    private Color startColor, endColor;
    /// <summary>
    /// fadeLerp counts down from 1; a negative value means no fade is running, which is why it
    /// starts at -1.
    /// </summary>
    private float invFadeTime, fadeLerp = -1f;
    private bool fadingIn = false;

    void Start()
    {
        startColor = text.color;
        endColor = startColor;
        endColor.a = 0f;

        // Stored as a rate, e.g. fadeTime 2 gives 0.5 per second, so fadeLerp takes 2 seconds to
        // reach 0.
        invFadeTime = 1f / fadeTime;
    }

    void Update()
    {
        if(fadeLerp < 0f)
        {
            return;
        }

        fadeLerp -= Time.deltaTime * invFadeTime;
        // Fading in, the blend goes 1 to 0, moving from transparent to the start color; fading out
        // it goes 0 to 1. Color.Lerp clamps the final slightly negative step.
        text.color = Color.Lerp(startColor, endColor, fadingIn ? fadeLerp : 1f - fadeLerp);
    }

    public void FadeIn()
    {
        fadingIn = true;
        fadeLerp = 1f;
    }

    public void FadeOut()
    {
        fadingIn = false;
        fadeLerp = 1f;
    }
}
