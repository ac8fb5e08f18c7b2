/*
 * Holds all save data in one in-memory Hashtable that is loaded lazily from PlayerPrefs on the
 * first Get, Set or Save. Saving writes the table as JSON together with a signature of that JSON,
 * the version number, an incremented sequence counter and the device identifier. Loading returns
 * an empty table when the stored signature does not match, and sends any version other than
 * SAVE_VERSION through CovertSave. Set changes only memory, so Save must run for changes to
 * persist.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public static class SaveImplementation {

	public const int SAVE_VERSION = 4;
	
	const string MAIN 	= "^";
	const string HKEY 	= "-";
	const string VKEY 	= "|";
	const string SKEY 	= "=";
	const string DID 	= "x";
	
	static Hashtable hash;
	public static int sequence = 0;
	
	public class SyncResult {
		public readonly bool hasConflict;
		public SyncSelect choice;
		public Hashtable serverData;
		
		public SyncResult(bool hasConflict, Hashtable serverData){
			this.hasConflict = hasConflict;
			this.serverData = serverData;
		}
	}

	public enum SyncSelect {
		LOCAL,
		SERVER,
	} 
	
	public static SyncResult SyncWithServerData(Hashtable serverFile) {
		return null;
	}

	/// <summary>
	/// Erases ALL data in device and server. FOR DEBUG ONLY.
	/// </summary>
    public static WWW ResetAll() {
		hash = new Hashtable();
		Save();
		return FlushToServer();
	}
	
	public static void Resolve(SyncResult result){
		
	}
	
	public static WWW FlushToServer() {
		return null;
	}
	
	/// <summary>
	/// Returns defaultJson only when the key is absent. A key stored with a null value returns
	/// null.
	/// </summary>
	public static object Get(string key, object defaultJson = null) {
		if(hash == null){
			hash = LoadFromPrefs();
		}
		if(!hash.ContainsKey(key)){
			return defaultJson;
		}
		return hash[key];
	}

	public static void Set(string key, object value) {
		if(hash == null){
			hash = LoadFromPrefs();
		}
		// Adds or overwrites the key in memory only.
		if(!hash.ContainsKey(key)){
			hash.Add(key, value);
		}
		else {
			hash[key] = value;
		}
	}

	public static void Save() {
		if(hash == null){
			hash = LoadFromPrefs();
		}
		
		SaveToPrefs(hash);
	}

	static Hashtable CovertSave(int from, int to) {
		if(from == 1){
			Debug.Log("Converting from " + from + " to " + to + "!");
			return new Hashtable();
		}
		else if(from == 2){
			Debug.Log("Converting from " + from + " to " + to + "!");
			return new Hashtable();
		}
		else if(from == 3){
			Debug.Log("Converting from " + from + " to " + to + "!");
			return new Hashtable();
		}
		Debug.Log("Conversion not implemented!");
		return new Hashtable();
	}

	static Hashtable LoadFromPrefs() {
		
		// Missing keys read as the PlayerPrefs defaults, and a missing sequence reads as 0.
		string json = PlayerPrefs.GetString(MAIN);
		string hk = PlayerPrefs.GetString(HKEY);
		int ver = PlayerPrefs.GetInt(VKEY);
		sequence = PlayerPrefs.GetInt(SKEY, 0);

		// Recomputing the signature over the stored JSON detects data changed outside SaveToPrefs.
		// On a mismatch, loading starts from an empty table.
		string calchk = Web.CalcSignature(json);

		if (calchk != hk) {
			return new Hashtable();
		}

		if (ver != SAVE_VERSION) {
			return CovertSave(ver, SAVE_VERSION);
		}

		return (Hashtable)JSON.JsonDecode(json);
	}

	static void SaveToPrefs(Hashtable hash) {
		// The counter rises on every save and is written with the data, so it counts saves across
		// sessions.
		sequence++;
		string json = JSON.JsonEncode(hash);
		string hk = Web.CalcSignature(json);
		
		PlayerPrefs.SetString(MAIN, json);
		PlayerPrefs.SetString(HKEY, hk);
		PlayerPrefs.SetInt(SKEY, sequence);
		PlayerPrefs.SetInt(VKEY, SAVE_VERSION);
		PlayerPrefs.SetString(DID, SystemInfo.deviceUniqueIdentifier);
		PlayerPrefs.Save();
	}
}
