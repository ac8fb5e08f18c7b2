/*
 * Reports the slope direction from ISlipperySlopeData once SetData has run, else the inspector
 * default, which is also registered as that dependency's default.
 */
using UnityEngine;
using MazeRunner;

public class SlipperySlopeBehaviour : ObstacleBehaviour {
	
	[SerializeField]
	private SlipperySlopeType defaultDirection;
	
	public SlipperySlopeType Direction {
		get {
			if(isInitialized) {
				return GetDependencyData<ISlipperySlopeData>().slipperySlopeType;
			}
			return defaultDirection;
		}
	}
	
	protected override void RegisterDataDependencies() {
		RegisterDependency<ISlipperySlopeData>(defaultDirection);
	}
	
	protected override void OnReset() {}
}
