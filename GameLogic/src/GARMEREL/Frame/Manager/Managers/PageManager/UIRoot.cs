using UnityEngine;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GARMEREL.Frame.Manager.Managers.PageManager
{
    public class UIRoot : MonoBehaviour
    {
        public Camera uiCamera;

        public GameObject normalLayer;

        public GameObject fixedLayer;

        public GameObject popupLayer;

        public UnityEngine.EventSystems.EventSystem eventSystem;

        void Start()
        {
            SceneManager.sceneLoaded += SceneManagerOnSceneLoaded;
            BindUiCamera();
        }

        private void OnDestroy()
        {
            SceneManager.sceneLoaded -= SceneManagerOnSceneLoaded;
        }

        private void SceneManagerOnSceneLoaded(Scene arg0, LoadSceneMode arg1)
        {
            BindUiCamera();
        }

        private void BindUiCamera()
        {
            Camera mainCamera = Camera.main;
            if (mainCamera != null && uiCamera != null)
            {
                // Runs again on every scene load because a new scene brings a new main camera, and
                // URP's camera stack has to list the UI camera as an overlay, once.
                var cameraStack = mainCamera.GetUniversalAdditionalCameraData().cameraStack;
                if (!cameraStack.Contains(uiCamera))
                {
                    cameraStack.Add(uiCamera);
                }
            }
        }
    }
}
