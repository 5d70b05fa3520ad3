// The start's part of the engine: builds what the game's main scene holds.
using GameLogic;
using GARMEREL.Frame;
using GARMEREL.Frame.UrpExtension.PostProcess;
using GARMEREL.Frame.Manager.Managers.PageManager;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering;

namespace Example
{
    public static class MainScene
    {
        /// <summary>
        /// Built inactive with its fields set, then activated root by root, AppMain first, so
        /// AppMain wakes and starts before everything else.
        /// </summary>
        public static void Build()
        {
            // Each root is created inactive, so Unity holds back the Awake and OnEnable of the
            // components added below until the fields set here are in place.
            var app = Root("AppMain");
            app.AddComponent<AppMain>();
            // The interact key is set before AppMain or anything else wakes.
            app.AddComponent<KeyMap>().interact = KeyCode.E;

            var uiCamera = Root("UICamera");
            var eventSystem = Root("EventSystem");
            var canvas = Root("Canvas");
            // The UIRoot's camera, event system and three layers are all wired before the canvas
            // turns active.
            var uiRoot = canvas.AddComponent<UIRoot>();
            uiRoot.uiCamera = uiCamera.AddComponent<Camera>();
            uiRoot.eventSystem = eventSystem.AddComponent<EventSystem>();
            // The layers are plain children of the canvas; OpenPages reads them in the reverse
            // order, popup first.
            uiRoot.normalLayer = Child(canvas, "normal");
            uiRoot.fixedLayer = Child(canvas, "fixed");
            uiRoot.popupLayer = Child(canvas, "popup");

            var uiAudio = Root("ui_audio");
            uiAudio.AddComponent<AudioSource>();

            var player = Root("Player");
            // Commands.Show finds the player by this tag.
            player.tag = "Player";
            player.transform.position = new Vector3(0, 1, 0);
            player.AddComponent<BoxCollider>().size = new Vector3(1, 2, 1);
            player.AddComponent<Animator>();
            // Parented to the player so it follows it; the MainCamera tag makes it Camera.main,
            // the camera the render pipeline draws.
            var camera = Child(player, "Camera");
            camera.tag = "MainCamera";
            camera.AddComponent<Camera>();
            var interactProxy = camera.AddComponent<InteractProxy>();
            // The hold point is a child of the camera, so held objects move with the view; rays
            // reach two units.
            interactProxy.holdPos = Child(camera, "hold").transform;
            interactProxy.rayLength = 2;

            var volume = Root("Global Volume");
            // The profile must be set before the volume activates, because Volume.OnEnable copies
            // its components onto the shared volume stack.
            var profile = volume.AddComponent<Volume>().profile = ScriptableObject.CreateInstance<VolumeProfile>();
            profile.Add<RetroPostProcess>().intensity.value = 1;

            // Children created by Child are active themselves but stay inactive in the hierarchy
            // until their root is activated here.
            foreach (var root in new[] { app, uiCamera, eventSystem, canvas, uiAudio, player, volume })
            {
                root.SetActive(true);
            }
        }

        private static GameObject Root(string name)
        {
            var go = new GameObject(name);
            go.SetActive(false);
            return go;
        }

        /// <summary>
        /// Passing false to SetParent keeps the local position at zero, so the child sits exactly
        /// on its parent.
        /// </summary>
        private static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            return go;
        }
    }
}
