/// <summary>
/// Which way a slippery slope runs.
/// </summary>
public enum SlipperySlopeType {
	UP,
}
