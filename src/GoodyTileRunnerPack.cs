/*
 * Subclass of GoodyTile that adds nothing, giving the runner pack its own tile component type.
 */
using UnityEngine;

public class GoodyTileRunnerPack : GoodyTile 
{
}
