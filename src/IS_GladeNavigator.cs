/*
 * Routing screen that, on activation, picks which glade location to open and sends it as an event,
 * or "Glade" when no start location is set. First the choice is adjusted. On the first activation
 * of the app session, a pending daily gift sends the player to TheBox. After a run, map room and
 * mission select starts are dropped. The start location is then reset to None, so each choice is
 * used only once.
 */
using UnityEngine;
using System.Collections.Generic;
using MazeRunner;


public class IS_GladeNavigator : InterfaceScreen {
	
	protected override void Activate ()
	{
		base.Activate ();
		DumpMemoryDebug();
		
		CheckWhereToGoHack();

		IS_GladeOverview.GladeStartLocation startLocation = IS_GladeOverview.StartLocation;
		string startEvent = startLocation == IS_GladeOverview.GladeStartLocation.None ? "Glade" : startLocation.ToString();
		SendEvent(startEvent);

		// reset start location, so that we don't stick with a location we no longer want to go to
		IS_GladeOverview.StartLocation = IS_GladeOverview.GladeStartLocation.None;
	}
	
	private static List<KeyValuePair<System.Type, string>> stuff = new List<KeyValuePair<System.Type, string>> ();
	/// <summary>
	/// Static, so the daily-gift check runs once per app session rather than once per screen
	/// instance.
	/// </summary>
	private static bool firstRun = true; 
	public static void DumpMemoryDebug () {
	}
	
	private void CheckWhereToGoHack (){
		if (firstRun) {
			
			firstRun = false;
			
			DailyGiftManager dailyGifts = Hierarchy.GetComponentWithTag<DailyGiftManager>("Dailies");
			
			if (dailyGifts.progressionNumber>0 && dailyGifts.hasReward) {
				IS_GladeOverview.StartLocation = IS_GladeOverview.GladeStartLocation.TheBox;
			}
			
		}
		
		if (IS_GladeOverview.ReturnToGladeAfterRun) {
			if (IS_GladeOverview.StartLocation == IS_GladeOverview.GladeStartLocation.MapRoom ||
				IS_GladeOverview.StartLocation == IS_GladeOverview.GladeStartLocation.MapRoomDirect ||
				IS_GladeOverview.StartLocation == IS_GladeOverview.GladeStartLocation.MissionSelect
				) {
				IS_GladeOverview.StartLocation = IS_GladeOverview.GladeStartLocation.None;
			}
		}
		
		// Cleared on every activation, so the after-run adjustment applies only to the first
		// routing after a run.
		IS_GladeOverview.ReturnToGladeAfterRun = false;
	}
}
