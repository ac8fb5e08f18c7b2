using System.Collections;
using UnityEngine;

/// <summary>
/// A shop popup for one kind of product. It tells when it is shown (once initialized) and when it
/// goes; its back button closes it: the popup tells that the close was pressed, fades out and is
/// removed.
/// </summary>
public class ShoppingPopup : Popup
{
	public enum ProductType
	{
		UPGRADES,
		GOODIES
	}

	[SerializeField]
	protected UIButton btn_back;

	public event System.Action onPopupCloseButtonPressed = () => { };

	public override System.Action onPopupRemoved { get; set; } = () => { };

	private bool closing;

	protected virtual void OnEnable()
	{
		btn_back.onClick += OnBackButton;
	}

	public virtual void Initialize(ProductType productType = ProductType.UPGRADES)
	{
		GlobalEvents.Invoke(new ShoppingPopupAppearedEvent());
	}

	protected void OnBackButton()
	{
		if (closing)
		{
			return;
		}
		closing = true;
		onPopupCloseButtonPressed();
		StartCoroutine(FadeOutAndRemove());
	}

	private IEnumerator FadeOutAndRemove()
	{
		UIPanel panel = GetComponent<UIPanel>();
		Timer t = new Timer(0.3f, true);
		while (t)
		{
			panel.alpha = 1f - t.progress;
			yield return null;
		}
		Destroy(gameObject);
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		GlobalEvents.Invoke(new ShoppingPopupRemovedEvent());
	}
}
