using UnityEngine;

/// <summary>
/// Loads to the glade scene, however it travels to the upgrade panel
/// </summary>
public class LoadingToGladeUpgrade : LoadingToGlade
{
  protected override void Activate()
  {
    // Set after base.Activate, so it applies to whichever exit path that started.
    base.Activate();

	IS_GladeOverview.StartLocation = IS_GladeOverview.GladeStartLocation.RunnerUpgrades;
  }
}
