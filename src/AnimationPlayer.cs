/*
 * Gives derived components helpers to play, cross-fade, blend, queue and fade out clips on an
 * Animation component that other code assigns. Fade times come from an AnimationProperties
 * component found in the animation's parents; the lookup is lazy and cached. When no properties
 * are found, a fade of 0.1 seconds is used instead. Each helper that plays a clip checks that the
 * Animation exists first, and most log an error when it does not.
 */
using UnityEngine;

public class AnimationPlayer : MonoBehaviour
{

    /// <summary>
    /// Cached result of the parent lookup; stays null until a lookup succeeds.
    /// </summary>
    private AnimationProperties _properties;

    /// <summary>
    /// Declared with new so it hides the inherited member of the same name; it must be assigned
    /// before Start, which only logs an error if it is still null.
    /// </summary>
    public new Animation animation
    {
        get;
        set;
    }

    public AnimationProperties properties
    {
        get
        {
            // While no AnimationProperties has been found, every access searches again and logs
            // another error.
            if(_properties == null)
            {
                _properties = animation.GetComponentInParents<AnimationProperties>();
            }
            if(_properties == null)
            {
                Debug.LogError("animation properties not found! @ " + gameObject.name);
            }
            return _properties;
        }
    }

    private void Start()
    {
        if (animation == null)
        {
            Debug.LogError("Animation component is null");
            return;
        }
    }

    protected void StopAnimation(string animationName)
    {
        if(animation != null)
        {
            
            // Blending to weight 0 fades the clip out over its fade-in time rather than cutting it
            // off at once.
            animation.Blend(animationName, 0, (properties != null ? properties.GetFadeInTime(animationName) : 0.1f));    
        }
        else
        {
            Debug.LogError(string.Format("The animation : '{0}' doesn't exist", animationName));
        }
    }

    protected void CrossFadeAnimation(string animationName, float? overrideFadeLenght = null)
    {
        if (animation != null)
        {
            // An already enabled state is left alone, so calling this every frame does not restart
            // a clip that is playing.
            if (!animation[animationName].enabled)
            {
                // Fade length order is the explicit override, then the per-clip time from
                // properties, then 0.1 s; CrossFadeAnimation("run", 0.5f) fades over 0.5 s
                // whatever properties say.
                float fadeLenght = 0;
                if (overrideFadeLenght != null)
                {
                    fadeLenght = overrideFadeLenght.Value;
                }
                else if (properties != null)
                {
                    fadeLenght = properties.GetFadeInTime(animationName);
                }
                else
                {
                    fadeLenght = 0.1f;
                }

                animation.CrossFade(animationName, fadeLenght);
            }
        }
        else
        {
            Debug.LogError(string.Format("The animation : '{0}' doesn't exist", animationName));
        }
    }

    protected void Blend(string animationName, float targetWeight, float fadeLenght = 0.3f)
    {
        if (animation != null)
        {
            // This helper, unlike the others, stays silent when the Animation is missing.
            animation.Blend(animationName, targetWeight, fadeLenght);    
        }
    }

    protected void EnableAnimation(string animationName)
    {
        if (animation != null)
        {
            // Only turns the state on; its weight and time are left as they were.
            animation[animationName].enabled = true;    
        }
        else
        {
            Debug.LogError(string.Format("The animation : '{0}' doesn't exist", animationName));
        }
    }

    protected void QueueAnimation(string animationName)
    {
        if (animation != null)
        {
            // The queued state that the call returns is set to play once.
            animation.CrossFadeQueued(animationName, (properties != null ? properties.GetFadeInTime(animationName) : 0.1f)).wrapMode = WrapMode.Once;
        }
        else
        {
            Debug.LogError(string.Format("The animation : '{0}' doesn't exist", animationName));
        }
    }

    public bool AnimationEnded(string animationName)
    {
        // Reports the end one fade-in time early, so the next cross-fade can overlap the tail: a 2
        // s clip with a 0.3 s fade counts as ended from 1.7 s. It needs both animation and
        // properties to be set.
        return animation[animationName].time >= (animation[animationName].length - properties.GetFadeInTime(animationName));
    }

    public void SetTime(string anim, float normalizedTime)
    {
        // normalizedTime is a fraction of the clip length, so 0.5 jumps to the middle of the clip.
        animation[anim].normalizedTime = normalizedTime;
    }

    public void SetWeight(string anim, float w)
    {
        animation[anim].weight = w;
    }
}
