/*
 * Base for observable values: setting Value raises TrackerChanged only when the value changes
 * under the default equality comparer, and the event starts with an empty handler.
 */
using System;
using System.Collections.Generic;

public abstract class Tracker<T>
{
    private T _value;
    public T Value {
        get {
            return _value;
        }
        protected set {
            if(!EqualityComparer<T>.Default.Equals( _value, value )) {
                _value = value;
                TrackerChanged();
            }
        }
    }
    public event System.Action TrackerChanged = () => { };
}
