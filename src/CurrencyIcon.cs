/*
 * A behaviour with empty Start and Update, so it adds no runtime logic.
 */
using UnityEngine;

public class CurrencyIcon : MonoBehaviour {
	void Start () {
	
	}
	
	void Update () {
	
	}
}
