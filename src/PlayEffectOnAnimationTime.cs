/*
 * Plays a particle system while one clip has reached a set normalized time and still has weight,
 * and stops it otherwise.
 */
using UnityEngine;

public class PlayEffectOnAnimationTime : MonoBehaviour
{
    [SerializeField]
    private Animation animationComponent;
    [SerializeField]
    private AnimationClip clip;
    [SerializeField]
    private float normalizedTime;
    [SerializeField]
    private ParticleSystem particleSystem;

    private AnimationState state;
		
	void Start ()
	{
        // The state is looked up once by clip name.
        state = animationComponent[clip.name];
	}
	
	void Update ()
	{
		if (state.normalizedTime >= normalizedTime && state.weight > 0)
        {
            // Play is called only when stopped, so the effect is not restarted every frame.
            if (!particleSystem.isPlaying)
            {
                particleSystem.Play();
            }
        }
        else
        {
            particleSystem.Stop();
        }
	}
}
