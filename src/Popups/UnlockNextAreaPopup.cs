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

		private MazeRunner.Area unlockArea;

		public MazeRunner.Area UnlockArea
		{
			get { return unlockArea; }
			set
			{
				unlockArea = value;
				offerLabel.SetParameter("AREA", unlockArea.AreaName);
				offerLabel.SetParameter("VALUE", new UnlocalizedStringItem(MazeRunner.AreaLibrary.Instance.GemsToUnlock(unlockArea).ToString(), StringItem.Effect.NoEffect));
			}
		}
	}
}
