using UnityEngine;

namespace Popups
{
	/// <summary>
	/// Offers to unlock an area for gems: its label names the area ({AREA}) and the price in gems
	/// ({VALUE}).
	/// </summary>
	public class UnlockNextAreaPopup : ConfirmCancelPopup
	{
		[SerializeField]
		private UILabel offerLabel;

		public MazeRunner.Area UnlockArea
		{
			set
			{
				offerLabel.SetParameter("AREA", value.AreaName);
				offerLabel.SetParameter("VALUE", new UnlocalizedStringItem(MazeRunner.AreaLibrary.Instance.GemsToUnlock(value).ToString(), StringItem.Effect.NoEffect));
			}
		}
	}
}
