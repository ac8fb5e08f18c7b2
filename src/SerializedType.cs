using System;

/// <summary>
/// A type derived from T, chosen in the editor and kept in serialized data.
/// </summary>
[Serializable]
public class SerializedType<T> {
}
