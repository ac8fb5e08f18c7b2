/*
 * Upgrades screen whose only added behaviour is music: Activate cross-fades to upgradeMusic and
 * Deactivate fades it out, each over one second.
 */
using MazeRunner;
using UnityEngine;


public class IS_RunnerUpgrades : GUIInterfaceScreen
{
    [SerializeField]
    private AudioAsset upgradeMusic;
    
    private RunnerDisplay _runnerDisplay;
    private RunnerDisplay runnerDisplay
    {
        get { return _runnerDisplay ?? (_runnerDisplay = Hierarchy.GetComponentWithTag<RunnerDisplay>()); }
    }

    protected override void Initialize()
    {
        base.Initialize();
    }

    protected override void Activate()
    {
        base.Activate();
        Music.CrossFadeMusic( upgradeMusic, 1f, 1f );
    }

    protected override void Deactivate()
    {
        base.Deactivate();
        Music.FadeAsset( upgradeMusic, 0f, 1f );
    }
}
