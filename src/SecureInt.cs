using System;
using UnityEngine;

/// <summary>
/// An int kept in memory masked with a key of its own, so the plain number is not stored anywhere.
/// </summary>
[Serializable]
public struct SecureInt {

	private static readonly System.Random keys = new System.Random();

	[SerializeField] private int key;
	[SerializeField] private int masked;

	public SecureInt(int value) {
		key = keys.Next(int.MinValue, int.MaxValue);
		masked = value ^ key;
	}

	public int Value { get { return this; } }

	public static implicit operator SecureInt(int value) {
		return new SecureInt(value);
	}

	public static implicit operator int(SecureInt secure) {
		return secure.masked ^ secure.key;
	}

	public override string ToString() {
		return ((int)this).ToString();
	}
}
