/*
 * Info popup that shows either the success objects or the error objects, depending on the restore
 * result passed to Initialize.
 */
using UnityEngine;

namespace Popups
{
	public class RestorePurchasesResultPopup : InfoPopup
	{
		[SerializeField]
		private GameObject[] showOnSuccess = new GameObject[0];

		[SerializeField]
		private GameObject[] showOnError = new GameObject[0];

		public void Initialize(bool success)
		{
			this.SetState(success);
		}

		/// <summary>
		/// Every object in both arrays is set, so calling again switches the state. Empty arrays
		/// change nothing.
		/// </summary>
		private void SetState(bool success)
		{
			GameObject[] array = this.showOnSuccess;
			for (int i = 0; i < array.Length; i++)
			{
				GameObject gameObject = array[i];
				gameObject.SetActive(success);
			}
			array = this.showOnError;
			for (int i = 0; i < array.Length; i++)
			{
				GameObject gameObject = array[i];
				gameObject.SetActive(!success);
			}
		}
	}
}
