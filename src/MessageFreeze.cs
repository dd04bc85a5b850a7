/*
 * Freezes game time while showing a series of tutorial textures on a shared static GUITexture.
 * Deploy starts the sequence, after an optional delay, and sets the static isFrozen flag. Update
 * moves to the next message when a dismiss area is pressed. On the last message, holding the press
 * ramps timeScale back to 1, records the tutorial key and removes the component.
 */
using UnityEngine;

public class MessageFreeze : MonoBehaviour {
    public string checkPlayerPref=string.Empty;
    public Texture[] messages;
    /// <summary>
    /// Given as screen fractions and turned into pixels in place by Start. (0.8, 0, 0.2, 0.2) at
    /// 1920x1080 becomes (1536, 0, 384, 216). Since mousePosition counts from the bottom-left, the
    /// y fraction is measured from the bottom.
    /// </summary>
    public Rect[] dismissAreas;

    public bool waitForAnimEnd=true;
    public float unfreezeTime,delay;
    private float unfreezeRate=float.PositiveInfinity;
    public static GUITexture messageDisplay;
    public static bool isFrozen{get;private set;}

    bool deployed=false;
    float deployedAt;
    float timeSpentDismissing;
    int currMsgIndex=0;
	// Use this for initialization
	void Start () {
        // The component removes itself when the tutorial was already shown or when there is
        // nothing to show or tap.
        if(PlayerData.TutorialShown(checkPlayerPref) || messageDisplay==null || messages.Length==0 || dismissAreas.Length==0)
        {
            Destroy(this);
        }
        for(int i=0;i!=dismissAreas.Length;i++)
        {
            Rect fromArea=dismissAreas[i];
            dismissAreas[i]=new Rect(fromArea.position.x * Screen.width,fromArea.position.y * Screen.height,fromArea.width*Screen.width,fromArea.height*Screen.height);
        }
        // unfreezeTime 2 gives a rate of 0.5 timeScale per unscaled second.
        if(unfreezeTime > 0f)
        unfreezeRate=1f/unfreezeTime;
        isFrozen=false;
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Input is ignored for 0.75 s of unscaled time after a deploy or a message change, so the
        // press that advanced one message does not also skip the next. Scaled time cannot be used
        // here because timeScale is 0.
        if(!deployed || Time.unscaledTime - deployedAt < 0.75f)
        {
            return;
        }
		// Releasing the press, or pressing outside every area, snaps timeScale back to 0, so
		// unfreezing needs a continuous hold.
		if(Input.GetMouseButton(0))
        {
            bool anyRect = false;
            foreach(Rect r in dismissAreas)
            {
                anyRect |= r.Contains(Input.mousePosition);
            }
            if(anyRect)
            {
                if(currMsgIndex < messages.Length -1)
                {
                    deployedAt = Time.unscaledTime;
                    messageDisplay.texture = messages[++currMsgIndex];
                }
                else
                {
                    if(unfreezeTime > 0f)
                    {
                        timeSpentDismissing += Time.unscaledDeltaTime;
                        // timeScale climbs by unfreezeRate per unscaled second, clamped to 1.
                        // timeSpentDismissing adds up across holds, and once it passes five times
                        // unfreezeTime the scale is forced to 1.
                        Time.timeScale = (timeSpentDismissing > unfreezeTime * 5f) ? 1f : Mathf.Clamp01(Time.timeScale + Time.unscaledDeltaTime * unfreezeRate);
                    }
                    else Time.timeScale=1f;
                }
            }
            else
            {
                Time.timeScale=0f;
            }
            // The scale reaches exactly 1 only through the clamp or the direct assignment, which
            // marks the end of the sequence.
            if(Time.timeScale == 1f)
            {
                if(checkPlayerPref != string.Empty)
                {
                    PlayerData.AddTutorial(checkPlayerPref);
                }
                messageDisplay.animation.Play();
                isFrozen=false;
                Destroy(this);
            }
        }
        else
        {
            Time.timeScale=0f;
        }
    }

    public void Deploy()
    {
		// Calls after the first deploy, or for a tutorial already shown, do nothing. With a delay,
		// the first call schedules itself and zeroes the delay so that the invoked call goes
		// ahead.
		if(deployed || PlayerData.TutorialShown(checkPlayerPref)) return;
		if(delay > 0f)
		{
			Invoke("Deploy",delay);
			delay=0;
			return;
		}
        deployed=true;
        messageDisplay.texture=messages[0];
        // For a GUITexture, mid-grey leaves the texture's colours unchanged, and alpha 0.5 is the
        // neutral opacity.
        messageDisplay.color=new Color(0.5f,0.5f,0.5f,0.5f);
        Time.timeScale=0f;
        deployedAt=Time.unscaledTime;
        isFrozen=true;
    }
}
