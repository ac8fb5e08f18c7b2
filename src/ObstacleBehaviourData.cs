using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The data an obstacle's behaviours share: set per obstacle in its hazard, by default what the
/// prefab's behaviours register, and the player's distance in time, kept up to date while running.
/// </summary>
[Serializable]
public class ObstacleBehaviourData : ITimedBehaviourData, ITimedAnimationData, INoSprintTimeData, ITriggerStateData,
	ITriggerTimeData, ITutorialMessageData, ISlipperySlopeData, ITimedCameraShakeData, IGrieverChaseData {

	private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.NonPublic;

	[SerializeField] private float _animationStartTime;
	[SerializeField] private bool _useNoSprintTiming;
	[SerializeField] private TriggerState _triggerState;
	[SerializeField] private bool _triggerAllowReset;
	[SerializeField] private float _triggerTime;
	[SerializeField] private string _tutorialMessage;
	[SerializeField] private int _tutorialArrow;
	[SerializeField] private SlipperySlopeType _slipperySlopeType;
	[SerializeField] private float _cameraShakeStartTime;
	[SerializeField] private float _grieverAttackInterval;
	[SerializeField] private int _grieverStrikesPerAttack;
	[SerializeField] private float _grieverStrikeInterval;
	[SerializeField] private float _grieverAttackIndicatorTime;

	private float _playerTimeDistance;

	public ObstacleBehaviourData(ObstacleBehaviourData data) {
		foreach (FieldInfo field in typeof(ObstacleBehaviourData).GetFields(Fields)) {
			field.SetValue(this, field.GetValue(data));
		}
	}

	/// <summary>
	/// Each default a behaviour registers fills the fields of its interface in order; several fields
	/// come as an array.
	/// </summary>
	public ObstacleBehaviourData(GameObject prefab) {
		foreach (ObstacleBehaviour behaviour in prefab.GetComponentsInChildren<ObstacleBehaviour>(true)) {
			foreach (ObstacleBehaviour.Dependency dependency in behaviour.GetDependencies()) {
				if (!dependency.hasValue) {
					continue;
				}
				object[] values = dependency.defaultValue as object[] ?? new object[] { dependency.defaultValue };
				PropertyInfo[] properties = dependency.type.GetProperties();
				for (int i = 0; i < values.Length; i++) {
					typeof(ObstacleBehaviourData).GetField("_" + properties[i].Name, Fields | BindingFlags.IgnoreCase).SetValue(this, values[i]);
				}
			}
		}
	}

	/// <summary>
	/// Seconds until the player reaches the obstacle; available once it has been worked out.
	/// </summary>
	public float playerTimeDistance {
		get { return _playerTimeDistance; }
		set {
			_playerTimeDistance = value;
			timeDistanceAvailable = true;
		}
	}

	public float playerTimeDistanceWithoutSprint { get; set; }
	public bool timeDistanceAvailable { get; private set; }

	public float animationStartTime { get { return _animationStartTime; } }
	public bool useNoSprintTiming { get { return _useNoSprintTiming; } }
	public TriggerState triggerState { get { return _triggerState; } }
	public bool triggerAllowReset { get { return _triggerAllowReset; } }
	public float triggerTime { get { return _triggerTime; } }
	public string tutorialMessage { get { return _tutorialMessage; } }
	public int tutorialArrow { get { return _tutorialArrow; } }
	public SlipperySlopeType slipperySlopeType { get { return _slipperySlopeType; } }
	public float cameraShakeStartTime { get { return _cameraShakeStartTime; } }
	public float GrieverAttackInterval { get { return _grieverAttackInterval; } }
	public int GrieverStrikesPerAttack { get { return _grieverStrikesPerAttack; } }
	public float GrieverStrikeInterval { get { return _grieverStrikeInterval; } }
	public float GrieverAttackIndicatorTime { get { return _grieverAttackIndicatorTime; } }
}
