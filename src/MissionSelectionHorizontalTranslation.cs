/*
 * Declares two serialized area display slots and private main and swap display properties; the
 * class defines no methods.
 */
using UnityEngine;

public class MissionSelectionHorizontalTranslation : MonoBehaviour
{
    [SerializeField]
    private MissionSelectionAreaDisplay display1;
    [SerializeField]
    private MissionSelectionAreaDisplay display2;



    private MissionSelectionAreaDisplay MainDisplay { get; set; }
    private MissionSelectionAreaDisplay SwapDisplay { get; set; }
}
