/*
 * Moves this object to a right-hand anchor when the watched area display shows an area with
 * exactly 10 levels, and to a centre anchor otherwise. Position is rechecked on enable and each
 * time that display starts showing an area. With no area displayed yet, nothing moves.
 */
using UnityEngine;
using System.Collections.Generic;

public class MissionSelectionUnlockButtonAlignment : MonoBehaviour
{
    [SerializeField]
    private MissionSelectionAreaDisplay areaDisplay;

    [SerializeField]
    private Transform rightPosition;
    [SerializeField]
    private Transform centerPosition;
    
    private void OnEnable()
    {
        areaDisplay.onDisplayStarted += OnDisplayStarted;
        UpdatePosition();
    }  
  
    private void OnDisable()
    {
        areaDisplay.onDisplayStarted -= OnDisplayStarted;
    }
    
    private void OnDisplayStarted(MazeRunner.Area area)
    {
        UpdatePosition();       
    }
      
    private void UpdatePosition()
    {
        if (areaDisplay.DisplayedArea == null)
        {
            return;
        }

        if(new List<MazeRunner.Level>(areaDisplay.DisplayedArea.Levels).Count == 10)
        {
            transform.localPosition = rightPosition.localPosition;
        }
        else
        {
            transform.localPosition = centerPosition.localPosition;
        }
    }
}
