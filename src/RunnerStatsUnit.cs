using UnityEngine;

/// <summary>
/// Shows a runner's name and its stamina and speed ({VALUE} in each stat label).
/// </summary>
public class RunnerStatsUnit : MonoBehaviour
{
	[SerializeField]
	private UILabel nameLabel;

	[SerializeField]
	private UILabel staminaLabel;

	[SerializeField]
	private UILabel speedLabel;

	public void UpdateDisplay(MazeRunnerCharacterAsset character)
	{
		CharacterStats stats = character.Stats;
		nameLabel.text = character.Name;
		staminaLabel.SetParameter("VALUE", new UnlocalizedStringItem(stats.StaminaDisplay.ToString(), StringItem.Effect.NoEffect));
		speedLabel.SetParameter("VALUE", new UnlocalizedStringItem(stats.SpeedDisplay.ToString(), StringItem.Effect.NoEffect));
	}
}
