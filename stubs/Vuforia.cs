// Stand-in for Vuforia, driven by the host: the AR camera behaviour and its callbacks, the camera device
// with the frame the host last gave it, and image targets whose status the host sets.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Vuforia
{
    public class VuforiaBehaviour : UnityEngine.MonoBehaviour
    {
        [NonSerialized] bool cameraStarted;
        [NonSerialized] readonly List<Action> startedCallbacks = new List<Action>();
        [NonSerialized] readonly List<Action> updatedCallbacks = new List<Action>();
        [NonSerialized] readonly List<Action<bool>> pauseCallbacks = new List<Action<bool>>();

        public void RegisterVuforiaStartedCallback(Action callback)
        {
            startedCallbacks.Add(callback);
        }

        public void RegisterOnPauseCallback(Action<bool> callback)
        {
            pauseCallbacks.Add(callback);
        }

        public void RegisterTrackablesUpdatedCallback(Action callback)
        {
            updatedCallbacks.Add(callback);
        }

        void Update()
        {
            if (!cameraStarted)
            {
                cameraStarted = true;
                CameraDevice.Instance.running = true;
                startedCallbacks.ToList().ForEach(c => c());
            }
            updatedCallbacks.ToList().ForEach(c => c());
        }

        // A pause stops the camera, which forgets its focus mode; a resume starts it again.
        void OnApplicationPause(bool paused)
        {
            CameraDevice.Instance.running = !paused;
            if (paused)
            {
                CameraDevice.Instance.SetFocusMode(CameraDevice.FocusMode.FOCUS_MODE_NORMAL);
            }
            pauseCallbacks.ToList().ForEach(c => c(paused));
        }
    }

    public class CameraDevice
    {
        public enum FocusMode
        {
            FOCUS_MODE_NORMAL,
            FOCUS_MODE_CONTINUOUSAUTO
        }

        readonly HashSet<Image.PIXEL_FORMAT> formats = new HashSet<Image.PIXEL_FORMAT>();
        Image frame = new Image(1280, 720, new byte[1280 * 720 * 3]);
        internal bool running;

        public static CameraDevice Instance { get; private set; } = new CameraDevice();
        public FocusMode Focus { get; private set; }

        internal static void Reset()
        {
            Instance = new CameraDevice();
        }

        // The host hands in the next frames: RGB888, first row the top of the picture.
        public void SetFrame(int width, int height, byte[] pixels)
        {
            frame = new Image(width, height, pixels);
        }

        /// <summary>
        /// This stub accepts every mode and always returns true, whereas the real device returns
        /// false for a mode it does not support.
        /// </summary>
        public bool SetFocusMode(FocusMode mode)
        {
            Focus = mode;
            return true;
        }

        public bool SetFrameFormat(Image.PIXEL_FORMAT format, bool enabled)
        {
            if (enabled)
            {
                formats.Add(format);
            }
            else
            {
                formats.Remove(format);
            }
            return true;
        }

        public Image GetCameraImage(Image.PIXEL_FORMAT format)
        {
            return formats.Contains(format) ? frame : null;
        }
    }

    public class Image
    {
        public enum PIXEL_FORMAT
        {
            UNKNOWN_FORMAT,
            RGB888
        }

        internal Image(int width, int height, byte[] pixels)
        {
            Width = width;
            Height = height;
            Pixels = pixels;
        }

        public int Width { get; }
        public int Height { get; }
        public byte[] Pixels { get; }
    }

    public static class SurfaceUtilities
    {
        /// <summary>
        /// The body is empty in this stub; the real call passes the new surface size on to Vuforia.
        /// </summary>
        public static void OnSurfaceChanged(int screenWidth, int screenHeight)
        {
        }
    }

    public interface ITrackableEventHandler
    {
        void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus, TrackableBehaviour.Status newStatus);
    }

    public class TrackableBehaviour : UnityEngine.MonoBehaviour
    {
        public enum Status
        {
            NOT_FOUND,
            DETECTED,
            TRACKED,
            EXTENDED_TRACKED
        }

        [NonSerialized] readonly List<ITrackableEventHandler> handlers = new List<ITrackableEventHandler>();

        public string TrackableName { get; set; }
        public Status CurrentStatus { get; private set; }

        public void RegisterTrackableEventHandler(ITrackableEventHandler trackableEventHandler)
        {
            handlers.Add(trackableEventHandler);
        }

        // The host recognises or loses the target; each handler hears of a change.
        public void SetStatus(Status status)
        {
            Status previous = CurrentStatus;
            CurrentStatus = status;
            if (previous != status)
            {
                handlers.ToList().ForEach(h => UnityEngine.Engine.Guard(() => h.OnTrackableStateChanged(previous, status)));
            }
        }
    }
}
