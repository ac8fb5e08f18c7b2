/*
 * Base for components that react to a Switchable found by name on another component. The lookup
 * component's public property, or else its field, named switchableName is read by reflection. This
 * happens in Awake, in OnEnable or on the first read of Active. Subclasses then receive OnChanged
 * at once and on each Changed event until OnDestroy unsubscribes.
 */
using UnityEngine;
using System.Reflection;

public abstract class SwitchableObjectBase : MonoBehaviour
{
    [SerializeField]
    private MonoBehaviour lookup;
    [SerializeField]
    private string switchableName;

    private Switchable switchable;

    public bool Active {
        get {
            if ( switchable == null ) {
                FindSwitchableInLookup();
            }
            return switchable != null && switchable.Value;
        }
    }

    public string SwitchName {
        get { return switchableName; }
    }

    protected void Awake() {
        FindSwitchableInLookup();
    }

    protected void OnEnable() {
        FindSwitchableInLookup();
    }

    protected void OnDestroy() {
        if ( switchable != null ) {
            switchable.Changed -= OnChanged;
        }   
    }

    protected abstract void OnChanged(bool active);

    private void FindSwitchableInLookup() {
        // Once a Switchable is found it is never looked up again, so RegisterSwitchable cannot
        // subscribe the handler twice.
        if ( lookup != null && switchable == null ) {
            PropertyInfo property = lookup.GetType().GetProperty(switchableName);
            if ( property != null ) {
                switchable = (Switchable)property.GetValue( lookup, null );
            } else {
                FieldInfo field = lookup.GetType().GetField(switchableName);
                if ( field != null ) {
                    switchable = (Switchable)field.GetValue( lookup );
                }
            }

            RegisterSwitchable();
        }
    }

    private void RegisterSwitchable() {
        if ( switchable != null ) {
            switchable.Changed += OnChanged;
            // Called immediately so the subclass matches the current value, not just later
            // changes.
            OnChanged( switchable );
        }
    }
}
