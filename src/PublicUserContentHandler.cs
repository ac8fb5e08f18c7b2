/*
 * While the setting that disables public user content is on, replaces the configured labels and
 * inputs with fixed text. It can fill a named parameter with a random five-digit number, and it
 * hides a chosen GameObject. A coroutine started in Awake reapplies this every frame, so the text
 * is overwritten continuously while the flag stays on. The random number is drawn again on Awake
 * and on each OnEnable.
 */
using System.Collections;
using UnityEngine;

public class PublicUserContentHandler : MonoBehaviour
{
	public static Localization.Bool DisablePublicUserContent = new Localization.Bool("settings", "disable_publicusercontent", false);

	[System.Serializable]
	public class TextReplaceInfo
	{
		public SerializedString	replaceWith;
		public string replaceParam;
	}


	[System.Serializable]
	public class UILabelReplaceInfo : TextReplaceInfo
	{
		public UILabel	uiLabel;
	}

	[System.Serializable]
	public class UIInputReplaceInfo : TextReplaceInfo
	{
		public UIInput	uiInput;
	}

	[SerializeField]
	private GameObject			hideIfDisable;
	[SerializeField]
	private UILabelReplaceInfo[] uiLabelReplaceInfos;
	[SerializeField]
	private UIInputReplaceInfo[] uiInputReplaceInfos;
	
	protected int randomInt;
	
	protected void Awake()
	{
		randomInt = GetRandomInt();
		
		Coroutines.Run(UpdateContent());
	}
	
	protected void OnEnable()
	{
		randomInt = GetRandomInt();
	}
	
	IEnumerator  UpdateContent()
	{
		// Unity's overloaded null check ends this loop once the component has been destroyed.
		while(this != null)
		{
			if(DisablePublicUserContent)
			{
				foreach(UILabelReplaceInfo info in uiLabelReplaceInfos)
				{
					if(info.replaceWith.value is Localization.LocalizedStringItem && !string.IsNullOrEmpty(info.replaceParam))
						((Localization.LocalizedStringItem)info.replaceWith.value).SetParameter(info.replaceParam, new UnlocalizedStringItem(randomInt.ToString()));
					info.uiLabel.text = (StringItem)info.replaceWith;
				}
				
				foreach(UIInputReplaceInfo info in uiInputReplaceInfos)
				{
					if(info.replaceWith.value is Localization.LocalizedStringItem && !string.IsNullOrEmpty(info.replaceParam))
						((Localization.LocalizedStringItem)info.replaceWith.value).SetParameter(info.replaceParam, new UnlocalizedStringItem(randomInt.ToString()));
					info.uiInput.value = info.replaceWith.value.Value;
				}
			}

			// The visibility toggle runs whether the flag is on or off, so turning the setting off
			// shows the object again.
			if (hideIfDisable)
				hideIfDisable.SetActive(!DisablePublicUserContent);

			yield return null;
		}
	}
	
	int GetRandomInt()
	{
		// Integer Random.Range excludes its upper bound, so the values run from 10000 to 99998.
		return Random.Range(10000, 99999);
	}
}
