using UnityEngine;

// used as concrete classes in the resources folder require a parameterless constructor,
// this base converts such an asset into its runtime counterpart
public abstract class ConvertibleScriptableObject<T> : ScriptableObject {
    public abstract T Convert();

    protected ConvertibleScriptableObject() { }

    /// <summary>
    /// A null asset converts to the default of T instead of throwing.
    /// </summary>
    public static implicit operator T(ConvertibleScriptableObject<T> obj) {
        // Uses Unity's overloaded equality, so destroyed assets also count as null.
        if (obj == null) {
            return default(T);
        }
        return obj.Convert();
    }
}
