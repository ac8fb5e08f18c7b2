using UnityEngine;

/// <summary>
/// A sound of the game (an effect or a piece of music), as an asset that players play.
/// </summary>
public class AudioAsset : ScriptableObject {
}
