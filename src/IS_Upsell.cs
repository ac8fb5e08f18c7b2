/*
 * Shows each texture in upsellScreens in turn, advancing on a left mouse press, then sends "Next".
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IS_Upsell : GUIInterfaceScreen
{
    [SerializeField]
    private UITexture texture;
	
	[SerializeField]
	private Texture2D[] upsellScreens;
	
	protected override void Activate()
	{
		base.Activate();
		StartCoroutine( ShowScreens() );
	}
	
	private IEnumerator ShowScreens()
	{
		foreach(Texture2D screen in upsellScreens)
		{
			texture.mainTexture = screen;
			// This extra frame stops the press that advanced the previous screen from counting
			// again.
			yield return null;
            while(!Input.GetKeyDown(KeyCode.Mouse0))
            {
                yield return null;
            }
		}
		SendEvent("Next");
		
	}
	
}
