/*
 * Holds the music layers of one set, each with its own AudioSource, and drives a shared colour
 * pulse from them. MusicPulse picks one set, creates a silent source per layer and plays the
 * current layer. When SetBGM changes the index, it cross-fades into another layer in beat phase,
 * and raising difficultyUp swaps in the layers of a later set. Every frame it also drifts a random
 * colour and derives a pulse factor from a curve, the audio spectrum or a timed fallback. It
 * publishes these in static properties that MusicPulseApply reads.
 */
using UnityEngine;

[System.Serializable]
public class BGMHolder
{
    public AudioClip introClip,breakClip,outroClip;
    public AudioClip audioClip;
    /// <summary>
    /// On a switch to this layer, playback starts at the old layer's time modulo this many beats.
    /// At 120 bpm, 8 beats is 4 s, so an old time of 10.5 s starts the new layer at 2.5 s.
    /// </summary>
    public int startWithinBeats=8;
    public AudioSource source{get;set;}
    /// <summary>
    /// Set only through bpm: 120 bpm gives 2 bps.
    /// </summary>
    public float bps{get;private set;}
    public float bpm
    {
        get
        {
            return bps * 60f;
        }
        set
        {
            bps=value / 60f;
        }
    }
    public bool usePulseCurve;
    public AnimationCurve pulseCurve;
    public float pulseCurveTime;
    public float beatsInPulseCurve;

    /// <summary>
    /// bpm must be set before this call when the curve length is given in beats.
    /// </summary>
    public void SetupBGM(GameObject gameObject)
    {
        if(audioClip)
        {
            source=gameObject.AddComponent<AudioSource>();
            // With an intro, the source starts on the intro without looping, and CheckIntro later
            // moves it to the looping main clip. Volume 0 keeps the layer silent until it becomes
            // current.
            source.clip=introClip != null ? introClip : audioClip;
            source.loop = introClip == null;
            source.volume=0f;
        }
        if(!usePulseCurve) return;
        if(pulseCurveTime <= 0f && beatsInPulseCurve > 0f)
        {
            // Four beats at 2 bps give a 2 s curve.
            pulseCurveTime = beatsInPulseCurve / bps;
        }
        // Rescales key times so the last key lands on pulseCurveTime; a last key at 1 s with a 2 s
        // target gives t = 2. Shrinking walks from the first key and stretching from the last, so
        // a moved key never passes a neighbour that has not yet moved, which would reorder the
        // keys during the loop.
        float t = pulseCurveTime / (pulseCurve.keys[pulseCurve.length-1].time);
        if(t < 1f)
        {
            for(int i=0;i!=pulseCurve.length;i++)
            {
                pulseCurve.MoveKey(i,new Keyframe(pulseCurve[i].time * t,pulseCurve[i].value));
            }
        }
        else
        {
            for(int i=pulseCurve.length-1;i!=-1;i--)
            {
                pulseCurve.MoveKey(i,new Keyframe(pulseCurve[i].time * t,pulseCurve[i].value));
            }
        }
        pulseCurveTime=(pulseCurve.keys[pulseCurve.length-1].time);
    }

    private BGMHolder replacement;
    public void Replace()
    {
        if(replacement != null)
        {
            Replace(replacement);
        }
    }
    /// <summary>
    /// While the source still plays, the new data is only parked. MusicPulse calls Replace() after
    /// stopping a faded-out layer, and the parked data is applied then.
    /// </summary>
    public void Replace(BGMHolder newBGM)
    {
        if(source.isPlaying)
        {
            replacement=newBGM;
            return;
        }
        // The source gets the main clip directly rather than the intro.
        source.clip=audioClip=newBGM.audioClip;
        introClip=newBGM.introClip;
        outroClip=newBGM.outroClip;
        breakClip=newBGM.breakClip;
        usePulseCurve=newBGM.usePulseCurve;
        bps=newBGM.bps;
        replacement=null;
        if(usePulseCurve)
        {
            pulseCurve=newBGM.pulseCurve;
            pulseCurveTime=newBGM.pulseCurveTime;
            beatsInPulseCurve=newBGM.beatsInPulseCurve;
            if(pulseCurveTime <= 0f && beatsInPulseCurve > 0f)
            {
                pulseCurveTime=beatsInPulseCurve / bps;
            }
            float t = pulseCurveTime / (pulseCurve.keys[pulseCurve.length-1].time);
            if(t < 1f)
            {
                for(int i=0;i!=pulseCurve.length;i++)
                {
                    pulseCurve.MoveKey(i,new Keyframe(pulseCurve[i].time * t,pulseCurve[i].value));
                }
            }
            else
            {
                for(int i=pulseCurve.length-1;i!=-1;i--)
                {
                    pulseCurve.MoveKey(i,new Keyframe(pulseCurve[i].time * t,pulseCurve[i].value));
                }
            }
            pulseCurveTime=(pulseCurve.keys[pulseCurve.length-1].time);
        }
    }

    /// <summary>
    /// Runs each frame once music has started. When a non-looping intro has finished, the source
    /// stops playing and is switched to the looping main clip.
    /// </summary>
    public void CheckIntro()
    {
        if(introClip == null || source.isPlaying) return;
        source.clip=audioClip;
        source.loop=true;
        source.Play();
    }
}

public class MusicPulse : MonoBehaviour {

    /// <summary>
    /// Four layers until Start sizes it to the chosen set.
    /// </summary>
    private BGMHolder[] bgms=new BGMHolder[4];

    /// <summary>
    /// Layer switches wait for a beat number divisible by this: with 4, only beats 0, 4, 8 and so
    /// on. Below 1, switches happen at once.
    /// </summary>
    public int shiftOnBeat;

    public BGMsetHolder[] bgmSetHolders;
    private BGMset[] bgmSets;
    /// <summary>
    /// Indexes into bgmSets that are cycled after every set has been used in order.
    /// </summary>
    private int[] finalLoopIndexes;
    private bool randomizeAll,randomizeFinals;
    private Color fromColor,toColor;
    private AnimationCurve pulseCurve;
    private int nextBGMsetIndex;
    private BGMHolder currBGM,lastBGM;
    private AudioSource introOutroSource;

    public static Color currentColor{get;private set;}
    public static Color currentPulseColor{get;private set;}
    public static Color themeColor{get;private set;}
    public static float pulseFactor {get;private set;}

    public static int currentBeat {get;private set;}

    private static bool musicStarted,startMusicNow;
    public static bool difficultyUp {get;set;}
    
    private int lastBGMindex;
    private bool finalLooping;
    // Use this for initialization
    void Awake()
    {
        // Clears a request left over from earlier so the first Update does not swap sets.
        difficultyUp=false;
    }
    void Start () 
    {
        currentColor=fromColor=toColor=GenerateColor();
        pulseFactor=0f;
        currentBeat=0;
        musicStarted=startMusicNow=false;
        // With no holders, the component disables itself and Update never runs.
        if(bgmSetHolders.Length==0)
        {
            enabled=false;
            return;
        }

        // One holder is chosen at random, and its set list and final-loop indexes are copied into
        // this component's arrays.
        int randBGMsetHolderIndex = Random.Range(0,bgmSetHolders.Length);
        bgmSets = new BGMset[bgmSetHolders[randBGMsetHolderIndex].bgmSets.Length];
        bgmSetHolders[randBGMsetHolderIndex].bgmSets.CopyTo(bgmSets,0);
        finalLoopIndexes = new int[bgmSetHolders[randBGMsetHolderIndex].finalLoopIndexes.Length];
        bgmSetHolders[randBGMsetHolderIndex].finalLoopIndexes.CopyTo(finalLoopIndexes,0);
 
        randomizeAll=bgmSetHolders[randBGMsetHolderIndex].randomizeAll;
        randomizeFinals=bgmSetHolders[randBGMsetHolderIndex].randomizeFinals;

        // The first set is index 0 unless randomizeAll is set. Its layers come from an
        // instantiated copy of the set.
        Transform currBGMset = (Transform)Instantiate(bgmSets[randomizeAll? Random.Range(0,bgmSets.Length) : 0].transform);
        BGMset bgmSet=currBGMset.GetComponent<BGMset>();
        bgms=new BGMHolder[bgmSet.bgms.Length];
        bgmSet.bgms.CopyTo(bgms,0);
        foreach(BGMHolder bgm in bgms)
        {
            bgm.bpm=bgmSet.BPM;
            bgm.SetupBGM(gameObject);
        }

        // Layer 0 is the audible one, and the others stay at volume 0.
        if(bgms.Length > 0)
        {
            currBGM=bgms[0];
            currBGM.source.volume=1f;
        }

        currBGMindex=0;
        if(!randomizeAll)
        {
            // In-order play continues with set 1, and a lone set means no later swaps (-1).
            nextBGMsetIndex= bgmSets.Length > 1 ? 1 : -1;
        }

        // A separate source plays outro and break one-shots, so they overlap the cross-fade.
        introOutroSource=gameObject.AddComponent<AudioSource>();
        introOutroSource.volume=1f;
    }

    /// <summary>
    /// Static so that SetBGM can set it without an instance.
    /// </summary>
    static int currBGMindex=0;
    // Update is called once per frame
    void Update () 
    {
        // Playback begins on the first Update after StartMusic, and only for the current layer.
        if(startMusicNow && !musicStarted)
        {
            currBGM.source.Play();
            musicStarted=true;
        }
        // The next set is chosen at random, or in order once the game's current difficulty reaches
        // the set's difficulty, or from the final-loop list after the last set. Layers are paired
        // by index up to the shorter count, and each layer that is still playing defers its swap.
        if(difficultyUp)
        {
            BGMset chosenBGMset=null;
            if(randomizeAll)
            {
                chosenBGMset=bgmSets[Random.Range(0,bgmSets.Length)];
            }
            else if(nextBGMsetIndex >= 0)
            {
                if(finalLooping)
                {
                    chosenBGMset = bgmSets[finalLoopIndexes[nextBGMsetIndex]];
                    // Round-robin example: with 3 final indexes, position 2 wraps to 0.
                    nextBGMsetIndex= randomizeFinals ? Random.Range(0,finalLoopIndexes.Length) : ((nextBGMsetIndex + 1)%finalLoopIndexes.Length);
                }
                else if(bgmSets[nextBGMsetIndex].difficulty <= GameManager.Instance.currDifficulty)
                {
                    chosenBGMset=bgmSets[nextBGMsetIndex];
                    nextBGMsetIndex++;
                    if(nextBGMsetIndex >= bgmSets.Length)
                    {
                        if(!finalLooping && finalLoopIndexes.Length > 0)
                        {
                            finalLooping=true;
                            nextBGMsetIndex=finalLoopIndexes.Length > 0 ? 0 : -1;
                        }
                        else
                        nextBGMsetIndex=-1;
                    }
                }
            }
            if(chosenBGMset != null)
            {
                for(int i=0;i!=Mathf.Min(bgms.Length,chosenBGMset.bgms.Length);i++)
                {
                    chosenBGMset.bgms[i].bpm=chosenBGMset.BPM;
                    bgms[i].Replace(chosenBGMset.bgms[i]);
                }
            }
            difficultyUp=false;
        }
        int lastBeat=currentBeat;
        // The beat comes from playback time, so 5.3 s at 2 bps is beat 10.
        currentBeat = (int)(currBGM.source.time * currBGM.bps);
        // With shiftOnBeat 4, a change from beat 11 to 12 allows a switch, and only on the frame
        // where the beat changes.
        bool allowShift=shiftOnBeat < 1 || (lastBeat != currentBeat && currentBeat % shiftOnBeat == 0);
        // No switch starts while a fade is running. An index past the last layer is dropped by
        // restoring the previous one.
        if(currBGMindex != lastBGMindex && bgmLerp < 0f && allowShift)
        {
            if(currBGMindex >= bgms.Length)
            {
                currBGMindex=lastBGMindex;
            }
            else
            {
                lastBGM=currBGM;
                currBGM=bgms[currBGMindex];
                currBGM.source.Play();
                currBGM.source.time=lastBGM.source.time % (currBGM.startWithinBeats > 0 ?  currBGM.startWithinBeats / currBGM.bps : currBGM.source.clip.length);
                lastBGMindex= currBGMindex;
                bgmLerp=0f;
                // The default fade lasts a quarter beat, 1/(4·bps) seconds; at 2 bps that is 0.125
                // s.
                lerpFactor = currBGM.bps * 4f;
                hasOutro=lastBGM.outroClip != null;
                hasBreak=currBGM.breakClip != null;
                // A break clip on the new layer takes precedence over an outro on the old one.
                hasOutro &= !hasBreak;
                if(hasOutro || hasBreak)
                {
                    AudioClip introOutroClip = hasOutro ? lastBGM.outroClip : currBGM.breakClip;
                    introOutroSource.PlayOneShot(introOutroClip);
                    // With a transition clip, the fade lasts exactly the clip's length.
                    lerpFactor=1f/introOutroClip.length;
                    invLerpFactor=2f/lerpFactor;
                }
            }
        }
        if(bgmLerp >= 0f)
        {
            // Unscaled time keeps fades running while timeScale is 0.
            bgmLerp += Time.unscaledDeltaTime * lerpFactor;
            if(bgmLerp < 1f)
            {
                currBGM.source.volume=bgmLerp;
                lastBGM.source.volume=1f-bgmLerp;
            }
            else
            {
                currBGM.source.volume=1f;
                lastBGM.source.volume=0f;
                // Stopping the old layer frees it, so a parked Replace can now apply.
                lastBGM.source.Stop();
                lastBGM.Replace();
                bgmLerp=-1f;
            }
        }

        if(musicStarted)
            currBGM.CheckIntro();

        // Each colour fade takes 1/colorsPerSecond seconds, after which a new target is drawn
        // starting from the current colour.
        currLerp += colorsPerSecond * Time.unscaledDeltaTime;
        if(currLerp >= 1f)
        {
            currLerp=0f;
            fromColor = currentColor;
            toColor= GenerateColor();
        }
        else
        {
            currentColor=Color.Lerp(fromColor,toColor,currLerp);
        }
        
        if(currBGM == null)
        {
            pulseFactor+=pulsesPerSecond * Time.deltaTime;
            pulseFactor%=1f;
            pulseFactor=1f+pulseAmount - pulseAmount * Mathf.Sin(Mathf.PI * pulseFactor);
            pulseFactor=1f+pulseAmount * (Mathf.Abs(pulseFactor-0.5f)-0.25f);
        }
        else if(currBGM.usePulseCurve)
        {
            // The curve is sampled at playback time modulo its length, so it repeats every
            // pulseCurveTime seconds.
            pulseFactor=currBGM.pulseCurve.Evaluate(currBGM.source.time % currBGM.pulseCurveTime);
        }
        else
        {
            if(!useSmoothing)
            {
                specData=new float[spectrumSamples];
                currBGM.source.GetSpectrumData(specData,0,windowType);
                // A magnitude of 0.2 at spectrumIndex gives a factor of 0.9. Unity needs
                // spectrumSamples to be a power of two from 64 to 8192, and spectrumIndex must
                // stay below it.
                pulseFactor=0.5f+specData[spectrumIndex]*2f;
            }
            else
            {
                if(specSampleTime <= 0f)
                    specSampleTime=1f/(currBGM.bps * specSampleFreq);
                if(timeSinceLastSpecSample < specSampleTime)
                {
                    // Between reads, the factor moves linearly from the previous target to the
                    // newest one, so it trails the audio by one sample period.
                    pulseFactor=Mathf.Lerp(lastPulseFactor,pulseTarget,timeSinceLastSpecSample/specSampleTime);
                    timeSinceLastSpecSample += Time.unscaledDeltaTime;
                }
                else
                {
                    specData=new float[spectrumSamples];
                    currBGM.source.GetSpectrumData(specData,0,windowType);
                    timeSinceLastSpecSample = 0f;
                    pulseFactor=lastPulseFactor=pulseTarget;
                    pulseTarget=0.5f+specData[spectrumIndex]*2f;
                }
            }
        }
        
        // A factor above 1 can push the channels of the pulse colour past 1.
        currentPulseColor=currentColor * pulseFactor;
    }

    private float bgmLerp=-1f;
    public float colorsPerSecond=1f;
    public float pulsesPerSecond=1f;
    public float pulseAmount=0.5f;
    public float specSampleFreq=4f;
    float specSampleTime=-1;

    public bool useSmoothing;
    float currLerp,lastPulseFactor,pulseTarget;
    float timeSinceLastSpecSample;
    public int spectrumIndex;
    public FFTWindow windowType;
    public int spectrumSamples=64;
    float[] specData;

    Color GenerateColor()
    {
        // The absolute values of a unit-sphere point give channels in 0 to 1 with unit vector
        // length, so the colour is never black; (0.6, -0.8, 0) becomes (0.6, 0.8, 0).
        Vector3 pos=Random.onUnitSphere;
        return new Color(Mathf.Abs(pos.x),Mathf.Abs(pos.y),Mathf.Abs(pos.z));
    }

    bool hasBreak,hasOutro;
    float lerpFactor,invLerpFactor;

    public static void StartMusic()
    {
        startMusicNow=true;
    }
    /// <summary>
    /// Only records the index; Update switches at the next allowed beat once no fade is running.
    /// </summary>
    public static void SetBGM(int index)
    {
        currBGMindex=index;
    }
}
