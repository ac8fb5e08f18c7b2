/*
 * Shows a row of clue pips over a background; Hide and Show pass this object as the requester to
 * each pip and set the background alpha to 0 or 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class ClueDisplay : MonoBehaviour
{
    [SerializeField]
    private List<ToggleCluePip> pips;
    [SerializeField]
    private UITexture pipsBackground;    

    public void Hide()
    {
        foreach (var pip in pips)
        {
            pip.RequestHide(this);
        }

        pipsBackground.alpha = 0;       
    }

	public void Show()
	{
        foreach (var pip in pips)
        {
            pip.ReleaseHide(this);
        }
        pipsBackground.alpha = 1;   
	}

    /// <summary>
    /// Lights the first value pips, so value 2 with five pips turns on pips 0 and 1; zero or less
    /// turns all off.
    /// </summary>
    public void SetClues(int value)
	{
		for (int i = 0; i < pips.Count; i++)
		{
			var pip = pips[i];
            pip.SetState(i < value);
		}
	}
}
