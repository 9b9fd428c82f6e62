/*
 * Adds two map pieces shortly after activation, first waiting for a scene load if the GUI scene is
 * not yet loaded. Disabling does nothing, so the pieces stay.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.Daily
{
    public class FastFinalWaveMod : AbstractDailyGameModifier
    {
        [SerializeField]
        private MapPieceManager mapPieceManager;
        
        public override void ActivateModifier()
        {
            if (SceneManager.GetSceneByName("GUI").isLoaded)
            {
                add2Pieces();
                return;
            }

            // The handler removes itself after its first call. That call comes on the next load of
            // any scene, not only the GUI scene.
            void Callback(Scene s, LoadSceneMode l)
            {
                add2Pieces();
                SceneManager.sceneLoaded -= Callback;
            }

            SceneManager.sceneLoaded += Callback;
        }

        private void add2Pieces()
        {
            // The two pieces are added one second apart, and the holder is refreshed only after
            // the second piece.
            DOVirtual.DelayedCall(1, () =>
            {
                mapPieceManager.AddPiece();
                DOVirtual.DelayedCall(1, () =>
                {
                    mapPieceManager.AddPiece();
                    FindObjectOfType<MapPieceHolder>().Refresh();
                });
            }, false);
        }
        
        public override void DisableModifier()
        {
        }
    }
}
