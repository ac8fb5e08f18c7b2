/*
 * Wires the arrow buttons, swipes and unlock buttons to the mission selection screen, and keeps
 * the arrows in step with the area display. Arrows are hidden on enable and disabled while a
 * display runs. After each display finishes, only the arrows whose direction has an available area
 * are shown and re-enabled. Every subscription made in OnEnable is undone in OnDisable.
 */
using UnityEngine;

public class MissionSelectionAreaController : MonoBehaviour
{

    [SerializeField]
    private SwipeNavigation Swipe;


    [SerializeField]
    private IS_MissionSelection missionSelection;
    [SerializeField]
    private MissionSelectionDisplay display;
    [SerializeField]
    private UIButton button_nextArea;

    [SerializeField]
    private UIButton button_prevArea;

    [SerializeField]
    private UIButton[] unlockButtons;

    void OnEnable()
    {
        button_nextArea.onClick += ToNextArea;
        button_prevArea.onClick += ToPreviousArea;

        display.onStartDisplay += OnDisplayStart;
        display.onFinishDisplay += OnDisplayFinish;

            
        Swipe.onSwipeProcessed += OnSwipeProcessed;

        foreach (var button in unlockButtons)
        {
            // Every unlock button triggers the same unlock of the next area.
            button.onClick += OnUnlockButton;
        }
        
        SetButtonsVisible(false);
    }

    private void SetButtonsVisible(bool active)
    {
        button_nextArea.gameObject.SetActive(active);
        button_prevArea.gameObject.SetActive(active);
    }

    void OnDisable()
    {
        button_nextArea.onClick -= ToNextArea;
        button_prevArea.onClick -= ToPreviousArea;

        display.onStartDisplay -= OnDisplayStart;
        display.onFinishDisplay -= OnDisplayFinish;
       
        Swipe.onSwipeProcessed -= OnSwipeProcessed;

        foreach (var button in unlockButtons)
        {
            button.onClick -= OnUnlockButton;
        }

        StopCoroutine("TrackSwipe");
    }

    private void OnUnlockButton()
    {
        missionSelection.UnlockNextArea();
    }

    private void ToNextArea()
    {
        missionSelection.ToNextArea();      
    }

    private void ToPreviousArea()
    {
        missionSelection.ToPreviousArea();
    }

    private void OnDisplayStart()
    {
        // Disabled with this object as requester, so the ReleaseDisable calls made after the
        // display can lift it.
        button_nextArea.RequestDisable(this);
        button_prevArea.RequestDisable(this);
    }

    private void OnDisplayFinish()
    {
        CheckNavigationButtons();
    }

    private void CheckNavigationButtons()
    {
        // Starts from both arrows hidden and disabled, so each is shown only when its check below
        // passes.
        SetButtonsVisible(false);

        button_nextArea.RequestDisable(this);
        button_prevArea.RequestDisable(this);

        if (missionSelection.NextAreaAvailable(missionSelection.DisplayedArea))
        {
            button_nextArea.gameObject.SetActive(true);
            button_nextArea.ReleaseDisable(this);
        }

        if (missionSelection.PreviousAreaAvailable(missionSelection.DisplayedArea))
        {
            button_prevArea.gameObject.SetActive(true);
            button_prevArea.ReleaseDisable(this);
        }
    }

    private void OnSwipeProcessed(Vector3 swipeVector)
    {
        // Positive x goes to the next area; zero or negative x goes to the previous one.
        if (swipeVector.x > 0)
        {
            ToNextArea();
        }
        else
        {
            ToPreviousArea();
        }
    }
}
