using UnityEngine;

public class OptionsState : GUIInterfaceScreen 
{
  [SerializeField] private UIButton backButton;
  
  protected override void Activate()
  {
    base.Activate();
    // Added on each activation and removed on deactivation, so one press sends one event.
    backButton.onClick += OnBack;
  }

  protected override void Deactivate()
  {
    backButton.onClick -= OnBack;
    base.Deactivate();
  }

  private void OnBack() { SendEvent("Previous"); }
}
