/*
 * Advances the camera each LateUpdate with unscaled delta time, so Time.timeScale neither slows
 * nor stops it.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;

public class UnscaledCameraTick : MonoBehaviour
{
    [SerializeField] private ProCamera2D proCam2D;
    
    private void LateUpdate()
    {
        proCam2D.Move(Time.unscaledDeltaTime);
    }
}
