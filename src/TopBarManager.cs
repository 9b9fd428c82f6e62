/*
 * Shows the gameplay timer only while the GUI state is Game and the final wave has not been
 * activated. It checks again on each GUI state change.
 */
using UnityEngine;

public class TopBarManager : MonoBehaviour
{
   [SerializeField] private GameObject GameplayTimer;
   private GUIStateManager guiStateManager;
   private FinalWaveController finalWaveController;

   void Start()
   {
      finalWaveController = GameObjectSingleton<FinalWaveController>.Instance;
      guiStateManager = GameObjectSingleton<SingletonLookup>.Instance.InstanceOfType<GUIStateManager>();
      guiStateManager.OnStateChange += OnStateChange;
      // Applies the state that was already current, because the subscription only reports later
      // changes.
      OnStateChange(guiStateManager.CurrentState);
   }
   
   private void OnDestroy()
   {
      if (guiStateManager != null)
      {
	      guiStateManager.OnStateChange -= OnStateChange;
      }
   }
   
   private void OnStateChange(GUIState state)
   {
      GameplayTimer.SetActive(state == GUIState.Game && !finalWaveController.FinalWaveActivated);
   }
}
