using UnityEngine;

/// <summary>
/// The parts of a day's entry on the daily gift screen, which the screen shows and hides by the
/// day's state.
/// </summary>
public class DailyScreenEntry : MonoBehaviour
{
	public GameObject normal;
	public GameObject done;
	public GameObject done_glow;
	public GameObject selected;
	public GameObject selected_glow;
	public GameObject currencyIcon;
	public GameObject currencyLabel;
	public GameObject dayLabel;
	public GameObject present;
	public GameObject present_selected;
	public GameObject presentLabel;
}
