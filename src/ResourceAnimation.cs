/*
 * Flies a picked-up object into the UI bar for its resource type. Play starts a coroutine that
 * reparents the object under the coin camera, removes its colliders and moves its renderers to the
 * Coin layer. Over 0.6 s it lerps the object from its current position to the point in front of
 * the coin camera that lies under the bar on screen, swaying sideways, and then destroys it.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using MazeRunner;

public class ResourceAnimation : MonoBehaviour
{
	const float SPEED = 11f;
	const float ANIM_DURATION = 0.6f;
	
	[System.Serializable]
	public class ResourceAnimationBar
	{
		public Transform Bar;
		public PickupAnimationType Resource;
		public float distanceFromCamera = 5f;	
	}
	
	[SerializeField]
	private ResourceAnimationBar[] animationBars;
	
	[SerializeField]
	private Camera coinCam;
	
	[SerializeField]
	private Camera uiCam;
	
	[SerializeField]
	private UICanvas uiCanvas;
	
	IEnumerator PlayAnim(Transform transform, PickupAnimationType type)
	{
		transform.parent = coinCam.transform;
		// disable additional colliders
		foreach(Collider c in transform.GetComponentsInChildren<Collider>())
		{
			Destroy(c);
		}
		
		Transform graphicsCenter = transform.GetComponentInChildren<PickupGraphic>().transform;
		// Zeroing the graphic's local offset centres it on the root that the animation moves.
		graphicsCenter.localPosition = Vector3.zero;
		
		// change layer of graphics
		foreach(Renderer r in transform.GetComponentsInChildren<Renderer>())
		{
			r.gameObject.layer = LayerMask.NameToLayer("Coin");
		}
		
		Vector3 beginPos = transform.localPosition;
		Vector3 targetPosition = GetTargetPosition(type);
		
		float maxXOffset = Random.Range(0.5f, 1f);
		
		Timer timer = new Timer(ANIM_DURATION, true);
		while(timer && transform != null)
		{
			Vector3 pos = Vector3.Lerp (beginPos, targetPosition, timer.progress);
			// The sideways sway is a sine arc: it is zero at the start and end and reaches
			// maxXOffset halfway through.
			pos.x += Mathf.Sin(timer.progress*Mathf.PI)*maxXOffset;
			transform.localPosition = pos;
			yield return null;
		}
		
		if(transform != null)
		{
			Destroy(transform.gameObject);
		}
	}
	
	Vector3 GetTargetPosition(PickupAnimationType type)
	{
		ResourceAnimationBar animBar = null;
		foreach(var bar in animationBars)
		{
			if(bar.Resource == type)
			{
				animBar = bar;
			}
		}
		
		Transform targetBar = animBar.Bar;
		
		// Projects the bar from the UI camera to screen space, then back into coin-camera world
		// space at distanceFromCamera. It then converts that point into the camera's local space
		// to match the reparented object's localPosition.
		Vector3 targetCoin = uiCam.WorldToScreenPoint(targetBar.position);
		Vector3 targetWorld = coinCam.ScreenToWorldPoint(new Vector3(targetCoin.x, targetCoin.y, animBar.distanceFromCamera));
		
		return coinCam.transform.InverseTransformPoint(targetWorld);
		
	}
	
	void OnDestroy()
	{
		animationBars = null;	
	}
	
	public Coroutine Play(Transform transform, PickupAnimationType type)
	{
		return StartCoroutine(PlayAnim(transform, type));
	}
}
