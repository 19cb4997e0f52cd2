/*
 * Holds settings for a camera tool singleton. They cover a primary and a secondary Camera and
 * behaviours listed for disabling while the tool is active. They also include stored origin
 * positions and rotations, with flags choosing which of them to apply, and a toggle key defaulting
 * to C. Further options cover scene-camera following with an offset and alignment when play mode
 * stops. The class declares fields only, and its public instance fields are serialized by Unity
 * and editable in the Inspector.
 */
namespace Magic.Tools
{
    using UnityEngine;

    public class CustomCameraTool : SingletonMagic<CustomCameraTool>
    {
        [Tooltip("Manager controlling the positions and the rotations of the editor camera and the secondary game camera.")]
        public Camera primaryCamera;
        public Camera secondaryCamera;

        public Behaviour[] toDisableDuringActive;

        public Vector3 primaryCameraOriginPos;
        public Quaternion primaryCameraOriginRot;
        public Vector3 secondaryCameraOriginPos;
        public Quaternion secondaryCameraOriginRot;
        public bool setPrimaryCameraPosition = true;
        public bool setPrimaryCameraRotation = false;
        public bool setSecondaryCameraPosition = false;
        public bool setSecondaryCameraRotation = false;

        public KeyCode toggleKey = KeyCode.C;

        [Tooltip("If this value is false, the camera will stay in its current state, or you can manipulate it manually through the toggle key.")]
        public bool enableGameViewCamera = true;

        /// <summary>
        /// Static, so these flags are shared by every instance and not serialized by Unity.
        /// </summary>
        public static bool enabledCameraTool = false;
        public static bool skipEvents = false;

        public bool quietMode;

        [Tooltip("Setting that can be used when you want Z pos of camera to be the same as the current camera. Otherwise, it will remove 0 from Z position")]
        public bool changeZPosition = false;

        [Tooltip("Align the primary game camera with the game view camera when leaving play mode.")]
        public bool alignPrimaryGameCamOnStop = true;

        [Tooltip("Align the game view camera with the secondary game camera when leaving play mode.")]
        public bool alignSecondaryGameCamOnStop = true;

        [Tooltip("While playing, should the scene camera be following the game camera, so it will render the objects in the game view?\n\nNote that the editor camera also has to be enabled for this to work.")]
        public bool sceneCameraFollowWhenPlaying = true;

        [Tooltip("While playing, should the scene camera be offset from the game camera, so it will render the objects in the game view?\n\nNote that the editor camera also has to be enabled for this to work.")]
        public Vector3 gameCameraOffset = new Vector3(0.0f, 0.0f, 0.0f);

        /// <summary>
        /// Private and not marked SerializeField, so Unity does not serialize it.
        /// </summary>
        bool wasFollowingGameView = false;
    }
}
