/// <summary>
/// Asset pairing a narrator icon with a message. Its shown state lives in PlayerPrefs under
/// playerPrefsKey, where 1 means shown. SetAsShown writes 1 and raises OnMessageShown, and SetAsNew
/// deletes the key.
/// </summary>
public class NarratedMessage : UnityEngine.ScriptableObject
{
	public static event System.Action<NarratedMessage> OnMessageShown;
	public string playerPrefsKey;
	public UnityEngine.Texture2D narratorIcon;
	public SerializedString message;
	public bool HasBeenShown
	{
		get
		{
			return UnityEngine.PlayerPrefs.GetInt(this.playerPrefsKey, 0) == 1;
		}
	}
	public void SetAsShown()
	{
		UnityEngine.PlayerPrefs.SetInt(this.playerPrefsKey, 1);
		if (NarratedMessage.OnMessageShown != null)
		{
			NarratedMessage.OnMessageShown(this);
		}
	}
	public void SetAsNew()
	{
		UnityEngine.PlayerPrefs.DeleteKey(this.playerPrefsKey);
	}
}
