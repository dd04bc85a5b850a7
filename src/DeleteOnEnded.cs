/*
 * Destroys its GameObject once a watched Animation or ParticleSystem stops playing, polling the
 * component every frame.
 */
using UnityEngine;

public class DeleteOnEnded : MonoBehaviour
{
    public Component playComponent;

	void Start()
    {
        // Disabling here stops Update from ever running, so Update can read playComponent without
        // a null check.
        if(playComponent == null)
        {
            this.enabled = false;
        }
	}
	
	void Update()
    {
        bool playing = true;
        // Matches the exact runtime type; for any other component type "playing" stays true and
        // the object is never destroyed.
        if(playComponent.GetType() == typeof(Animation))
        {
            playing &= ((Animation)playComponent).isPlaying;
        }
        else if(playComponent.GetType() == typeof(ParticleSystem))
        {
            playing &= ((ParticleSystem)playComponent).isPlaying;
        }

        if(!playing)
        {
           // Removes the whole GameObject, not just this component.
           Destroy(gameObject);
        }
	}
}
