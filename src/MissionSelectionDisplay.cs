/*
 * Shows one area at a time using two area displays: the main one on screen and a spare parked one
 * screen-width to the side. Switching to a different area builds it in the spare and slides both
 * displays together until the spare is centred. It then swaps their roles. The first area, or the
 * same area again, is rebuilt in the main display in place. Each display starts with
 * onStartDisplay and ends with onFinishDisplay, and level selections from either display are
 * forwarded through onLevelSelected.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class MissionSelectionDisplay : MonoBehaviour
{
    public event Action<MazeRunner.Level> onLevelSelected = (lvl) => { };
    public event Action onStartDisplay = () => { };
    public event Action onFinishDisplay = () => { };

    private const float SWIPE_DURATION = 0.18f;

    private UICanvas canvas;

    [SerializeField]
    private MissionSelectionAreaDisplay areaDisplay;
    [SerializeField]
    private MissionSelectionAreaDisplay areaDisplay_alt;
    [SerializeField]
    private UILabel titleLabel;
    [SerializeField]
    private UILabel cluesLabel;
    [SerializeField]
    private SerializedString totalCluesText;    

    private UICanvas Canvas
    {
        get
        {
            if (canvas == null)
            {
                canvas = transform.GetComponentInParents<UICanvas>();
            }
            return canvas;
        }
    }

    private MissionSelectionAreaDisplay MainDisplay { get; set; }
    private MissionSelectionAreaDisplay SwapDisplay { get; set; }

    public MazeRunner.Area DisplayedArea { get; private set; }

    private int TotalCluesFound { get { return (int)WalletHelper.Wallet.GetAchievement(WalletHelper.currencyStrings[WalletHelper.CurrencyTypes.Clue]); } }

    private void Awake()
    {
        MainDisplay = areaDisplay;
        SwapDisplay = areaDisplay_alt;
    }

    private void OnEnable()
    {
        MainDisplay.onLevelSelected += OnLevelSelected;
        SwapDisplay.onLevelSelected += OnLevelSelected;
        
        PositionSwapDisplay(Direction.Right);
    }

    private void OnDisable()
    {
        MainDisplay.onLevelSelected -= OnLevelSelected;
        SwapDisplay.onLevelSelected -= OnLevelSelected;
    }

    private void PositionSwapDisplay(Direction direction)
    {
        // Pixel centre of the parked display: 1.5 widths is one screen to the right and -0.5
        // widths one screen to the left, so width 1000 gives x 1500 or -500.
        var horizontalPos = direction == Direction.Right ? Screen.width * 1.5f : -Screen.width * 0.5f;
        var screenPos = new Vector2(horizontalPos, Screen.height * 0.5f);

        var areaWorldPos = Canvas.CalculatePosition(screenPos);

        SwapDisplay.transform.position = areaWorldPos;
    }

    private void OnLevelSelected(MazeRunner.Level level)
    {
        onLevelSelected(level);
    }

    private enum Direction
    {
        Right = 0,
        Left = 1,
    }

    public Coroutine DisplayArea(MazeRunner.Area areaToDisplay)
    {
        return StartCoroutine(DoDisplayArea(areaToDisplay));
    }

    private IEnumerator DoDisplayArea(MazeRunner.Area areaToDisplay)
    {
        onStartDisplay();

        if (DisplayedArea == null)
        {
            DisplayedArea = areaToDisplay;
            // Not waited on, so onFinishDisplay fires while the main display is still waiting its
            // one frame before repositioning and revealing its panel.
            MainDisplay.DisplayArea(areaToDisplay);
        }
        else if (DisplayedArea != areaToDisplay)
        {
            yield return AnimateDisplay(areaToDisplay);
            // Updated only after the animation, because DoAnimateDisplay compares against the old
            // DisplayedArea to choose the slide direction.
            DisplayedArea = areaToDisplay;
        }
        else
        {
            MainDisplay.DisplayArea(areaToDisplay);
        }

        UpdateAreaInfoDisplay(DisplayedArea);
        onFinishDisplay();
    }

    private void UpdateAreaInfoDisplay(MazeRunner.Area area)
    {
        titleLabel.text = area.AreaName;
        var totalClues = TotalCluesFound;


        var builder = new StringBuilder();
        builder.Append(totalCluesText.value.Value.ToString());
        // The label reads the localized text, a space and the wallet's clue total, such as 14,
        // forced to upper case.
        builder.Append(" " + totalClues.ToString());
        cluesLabel.text = new UnlocalizedStringItem(builder.ToString(), StringItem.Effect.ForcedUpper);
    }

    private Coroutine AnimateDisplay(MazeRunner.Area areaToDisplay)
    {
        return StartCoroutine(DoAnimateDisplay(areaToDisplay));
    }

    private IEnumerator DoAnimateDisplay(MazeRunner.Area areaToDisplay)
    {
        // A higher sequence number slides in from the right; otherwise it slides in from the left.
        var direction = areaToDisplay.sequenceNumber > DisplayedArea.sequenceNumber ? Direction.Right : Direction.Left;
        PositionSwapDisplay(direction);
        // Waits for the spare display to finish building, so it slides in fully laid out.
        yield return SwapDisplay.DisplayArea(areaToDisplay);
        yield return StartCoroutine(AnimateToNext(direction));
        SwapDisplays();
    }

    private IEnumerator AnimateToNext(Direction direction)
    {
        var targetPosInPixels = new Vector2(Screen.width * 0.5f, Screen.height * 0.5f);
        var targetPosInWorldSpace = Canvas.CalculatePosition(targetPosInPixels);
        var currentPosInWorldSpace = (Vector2)SwapDisplay.transform.position;
        // The same offset moves both displays. With width 1000 and the spare at 1500 px, both
        // shift by the world equivalent of -1000 px, which sends the main display to -500 px.
        var worldTranslation = targetPosInWorldSpace - currentPosInWorldSpace;

        var t = new Timer(SWIPE_DURATION, true);
        var delta = (Vector2)Vector3.zero;

        var mainPos = (Vector2)MainDisplay.transform.position;
        var swapPos = (Vector2)SwapDisplay.transform.position;

        while (t)
        {
            var frac = EasingFunction.easeOut.Ease(t.progress);

            delta = Vector2.Lerp(Vector2.zero, worldTranslation, frac);

            MainDisplay.transform.position = mainPos + delta;
            SwapDisplay.transform.position = swapPos + delta;

            yield return null;
        }

        // Snaps to the exact end positions, since the last eased frame may stop short of full
        // progress.
        MainDisplay.transform.position = mainPos + worldTranslation;
        SwapDisplay.transform.position = swapPos + worldTranslation;
    }

    private void SwapDisplays()
    {
        var old = MainDisplay;
        MainDisplay = SwapDisplay;
        // After the slide, the centred display becomes main and the old one becomes the spare for
        // the next switch.
        SwapDisplay = old;
    }
}
