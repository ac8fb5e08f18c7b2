using UnityEngine;

public class OptionsState : GUIInterfaceScreen 
{
  [SerializeField] private UIButton backButton;
  
  protected override void Activate()
  {
    base.Activate();
    // A new handler is added on each activation and never removed, so repeat visits add more
    // handlers.
    backButton.onClick += () => { SendEvent("Previous"); };
  }
}
