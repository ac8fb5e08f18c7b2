/*
 * Subclass of GoodyTile that adds nothing, giving the value bundle its own tile component type.
 */
using UnityEngine;

public class GoodyTileValueBundle : GoodyTile 
{
}
