/*
 * Shopping popup that fills its content area with a copy of one of two shop fronts, chosen by
 * product type. Initialize sets the title and which buttons show, then clones the chosen ShopFront
 * under contentRoot. A coroutine then waits until the clone reports Initialized before running the
 * base ShoppingPopup initialization. GOODIES raises a store-open NUF event during Initialize. In
 * UPGRADES the back button runs FadeAndQuit, which fades out and loads the GladeLoading scene.
 */
using System;
using System.Collections;
using UnityEngine;
public class PurchasePopup : ShoppingPopup
{
	[SerializeField]
	private UIButton btn_run;
	[SerializeField]
	private UIButton btn_close;
	[SerializeField]
	private Transform contentRoot;
	[SerializeField]
	private ShopFront upgradeShopFront;
	[SerializeField]
	private ShopFront goodyShopFront;
	[SerializeField]
	private UILabel titleLabel;
	[SerializeField]
	private SerializedString goodiesString;
	[SerializeField]
	private SerializedString upgradesString;
	private ShoppingPopup.ProductType type;
	protected override void OnEnable()
	{
		base.OnEnable();
		this.btn_run.onClick += new System.Action(this.OnBackButton);
		// Added after OnBackButton, so a run click first handles back and then sends store-close,
		// which only happens for the GOODIES type.
		this.btn_run.onClick += new System.Action(this.SendNufEvent);
		this.btn_close.onClick += new System.Action(this.OnBackButton);
	}
	private void SendNufEvent()
	{
		if (this.type == ShoppingPopup.ProductType.GOODIES)
		{
			GlobalEvents.Invoke<NUFEvent>(new NUFEvent(NUFState.STORE_CLOSE));
		}
	}
	public override void Initialize(ShoppingPopup.ProductType productType = ShoppingPopup.ProductType.UPGRADES)
	{
		if (productType == ShoppingPopup.ProductType.GOODIES)
		{
			// Includes inactive panels. Each depth rises by 100, so 5 becomes 105, lifting the
			// goodies popup over panels drawn at lower depth.
			UIPanel[] componentsInChildren = base.GetComponentsInChildren<UIPanel>(true);
			UIPanel[] array = componentsInChildren;
			for (int i = 0; i < array.Length; i++)
			{
				UIPanel uIPanel = array[i];
				uIPanel.depth += 100;
			}
		}
		this.type = productType;
		ShopFront original = null;
		if (productType == ShoppingPopup.ProductType.GOODIES)
		{
			GlobalEvents.Invoke<NUFEvent>(new NUFEvent(NUFState.STORE_OPEN));
			this.titleLabel.text = this.goodiesString;
			original = this.goodyShopFront;
			this.btn_run.gameObject.SetActive(false);
			this.btn_back.gameObject.SetActive(false);
			this.btn_close.gameObject.SetActive(true);
		}
		else if (productType == ShoppingPopup.ProductType.UPGRADES)
		{
			this.titleLabel.text = this.upgradesString;
			original = this.upgradeShopFront;
			this.btn_close.gameObject.SetActive(false);
			// Swaps the back button's OnBackButton handler for OnQuitButton. Removing a handler
			// that is not subscribed does nothing.
			this.btn_back.onClick -= new System.Action(this.OnBackButton);
			this.btn_back.onClick += new System.Action(this.OnQuitButton);
		}
		GameObject gameObject = UnityEngine.Object.Instantiate(original.gameObject) as GameObject;
		gameObject.transform.parent = this.contentRoot;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		base.StartCoroutine(this.InitializeWhenReady(gameObject, productType));
	}
	private IEnumerator InitializeWhenReady(GameObject shopFrontGameObject, ShoppingPopup.ProductType productType)
	{
		ShopFront front = shopFrontGameObject.GetComponent<ShopFront>();
		// Checks once per frame, so base.Initialize runs only after the cloned front reports
		// Initialized.
		while (!front.Initialized)
		{
			yield return null;
		}
		base.Initialize(productType);
		yield break;
	}
	private void OnQuitButton()
	{
		this.btn_back.RequestDisable(this);
		this.btn_run.RequestDisable(this);
		base.StartCoroutine(this.FadeAndQuit());
	}
	private IEnumerator FadeAndQuit()
	{
		Music.FadeOutAll(1f);
		// Waits for the screen fade before raising LOADING_GLADE and loading the scene, so the
		// load never starts mid-fade.
		yield return NGUIFader.FadeAlpha(1f, 1f, true);
		GlobalEvents.Invoke<NUFEvent>(new NUFEvent(NUFState.LOADING_GLADE));
		Application.LoadLevel("GladeLoading");
		yield break;
	}
}
