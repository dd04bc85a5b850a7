/*
 * Applies MusicPulse's static colour and pulse each frame to shared materials, per-renderer
 * material instances and particle start colours, working from original colours captured in Start.
 * The static pulseOn is the global menu toggle, while each component's pulse and applyColor decide
 * whether colours are replaced, scaled, or left as they are.
 */
using UnityEngine;

[System.Serializable]
public struct RendererColor
{
    /// <summary>
    /// Default entry: material slot 3, property "_EmColor" and minimum 0.333, which gives an
    /// applyFactor of 0.667.
    /// </summary>
    public static RendererColor defaultColor=new RendererColor(3,"_EmColor",0.333f);
    public Renderer renderer;
    public int materialIndex;
    public string colorProperty;
    public float minAmount,maxAmount;
    /// <summary>
    /// The final colour is original·minAmount + pulsed·(maxAmount − minAmount).
    /// </summary>
    public float applyFactor
    {
        get
        {
            return maxAmount-minAmount;
        }
    }
    RendererColor(int matIndex,string property,float min)
    {
        materialIndex=matIndex;
        colorProperty=property;
        minAmount=min;
        maxAmount=1f;
        renderer=null;
    }
}
public class MusicPulseApply : MonoBehaviour {
    public static bool pulseOn=true;
    public RendererColor[] materialColors;
    Color[] origColors;
    public ParticleSystem[] particleSystems;
    Color[] pSysColors;
    public bool pulse=true,applyColor=true;
    public SharedMaterialColor[] sharedMaterials;

	void Start () 
    {
        origColors=new Color[materialColors.Length];
        for(int i=0;i!=materialColors.Length;i++)
        {
            RendererColor rendColor=materialColors[i];
            // If the configured renderer or slot fails, this object's own renderer is used and
            // stored so Update reads it too.
            try
            {
                origColors[i]=rendColor.renderer.sharedMaterials[rendColor.materialIndex].color;
            }
            catch(System.Exception)
            {
                materialColors[i].renderer=renderer;
                origColors[i]=renderer.sharedMaterials[rendColor.materialIndex].color;
            }
        }
        pSysColors=new Color[particleSystems.Length];
        for(int i=0;i!=particleSystems.Length;i++)
        {
            pSysColors[i]=particleSystems[i].startColor;
        }
	}
	
	void Update () 
    {
        //pulse
        foreach(SharedMaterialColor smat in sharedMaterials)
        {
            // Shared materials are assets, so every renderer using them changes as well.
            smat.sharedMat.SetColor(smat.colorProperty,smat.originalColor * smat.minAmount + ApplyColorAndPulse(smat.originalColor) * smat.applyFactor);
        }
        for(int i=0;i!=materialColors.Length;i++)
        {
            if(!materialColors[i].renderer) continue;
            RendererColor rendColor=materialColors[i];
            // Reading .materials gives this renderer its own material instances, so other users of
            // the same material stay unchanged.
            rendColor.renderer.materials[rendColor.materialIndex].SetColor(rendColor.colorProperty,origColors[i] * rendColor.minAmount + ApplyColorAndPulse(origColors[i]) * rendColor.applyFactor);
        }
        //change the colour!
        if(applyColor)
        {
            for(int i=0;i!=particleSystems.Length;i++)
            {
                particleSystems[i].startColor=ApplyColorAndPulse(pSysColors[i]);
            }
        }
    }

    /// <summary>
    /// When pulsing is on, applyColor gives currentPulseColor and otherwise the input scaled by
    /// pulseFactor. When pulsing is off, applyColor gives currentColor and otherwise the input
    /// unchanged.
    /// </summary>
    Color ApplyColorAndPulse(Color inputColor)
    {
        if(pulse && pulseOn)
        {
            if(applyColor)
            inputColor = MusicPulse.currentPulseColor;
            else
            inputColor = inputColor * MusicPulse.pulseFactor;
        }
        else
        if(applyColor)
            inputColor = MusicPulse.currentColor;
        return inputColor;
    }
}
