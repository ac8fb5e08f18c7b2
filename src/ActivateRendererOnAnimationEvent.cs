/*
 * Enables the serialized renderer whenever ActivateRenderer is invoked.
 */
using UnityEngine;

public class ActivateRendererOnAnimationEvent : MonoBehaviour
{
    [SerializeField]
    private Renderer rennie;

    private void ActivateRenderer()
    {
        rennie.enabled = true;
    }
}
