using System;
using UnityEngine;

/// <summary>
/// A float kept in memory as its bits masked with a key of its own, so the plain number is not
/// stored anywhere.
/// </summary>
[Serializable]
public struct SecureFloat {

	private static readonly System.Random keys = new System.Random();

	[SerializeField] private int key;
	[SerializeField] private int masked;

	public SecureFloat(float value) {
		key = keys.Next(int.MinValue, int.MaxValue);
		masked = BitConverter.SingleToInt32Bits(value) ^ key;
	}

	public float Value {
		get { return BitConverter.Int32BitsToSingle(masked ^ key); }
	}

	public static implicit operator SecureFloat(float value) {
		return new SecureFloat(value);
	}

	public static implicit operator float(SecureFloat secure) {
		return secure.Value;
	}

	public override string ToString() {
		return Value.ToString();
	}
}
