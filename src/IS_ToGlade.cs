/*
 * On activation, unloads unused assets and tells the tagged SceneLoader to open its scene.
 */
using UnityEngine;

public class IS_ToGlade : GUIInterfaceScreen 
{
	protected override void Activate()
	{
		base.Activate();
		Resources.UnloadUnusedAssets();
		Hierarchy.GetComponentWithTag<SceneLoader>().OpenScene();
	}
}
