/*
 * Keeps the Vuforia camera in continuous autofocus. Start finds the scene's VuforiaBehaviour and
 * registers two callbacks on it: one sets the focus mode when Vuforia starts, and the other sets
 * it again on each resume from pause. If no VuforiaBehaviour is found, nothing is registered.
 */
using UnityEngine;

public class CameraFocusSetting : MonoBehaviour {
	
	void Start () {

        Vuforia.VuforiaBehaviour vuforiaBehaviour = (Vuforia.VuforiaBehaviour)GameObject.FindObjectOfType(typeof(Vuforia.VuforiaBehaviour));
        if (vuforiaBehaviour)
        {
            vuforiaBehaviour.RegisterVuforiaStartedCallback(OnVuforiaStarted);
            vuforiaBehaviour.RegisterOnPauseCallback(OnPaused);
        }
        
    }
    void OnVuforiaStarted()
    {
        Vuforia.CameraDevice.Instance.SetFocusMode(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
    }


    private void OnPaused(bool paused)
    {
        if (!paused) // resumed
        {
            Vuforia.CameraDevice.Instance.SetFocusMode(Vuforia.CameraDevice.FocusMode.FOCUS_MODE_CONTINUOUSAUTO);
        }
    }
}
