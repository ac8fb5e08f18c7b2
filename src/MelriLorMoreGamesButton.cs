/*
 * Calls the static MoreGames method when the serialized menu button is clicked, and subscribes
 * only while this component is enabled.
 */
using UnityEngine;
public class MelriLorMoreGamesButton : MonoBehaviour
{
	[SerializeField]
	private UIButton menuButton;
	private void OnEnable()
	{
		this.menuButton.onClick += new System.Action(this.OnButtonClick);
	}
	private void OnDisable()
	{
		this.menuButton.onClick -= new System.Action(this.OnButtonClick);
	}
	private void OnButtonClick()
	{
		DataToMelriLor.MoreGames();
	}
}
