using System;
using GARMEREL.Frame.Common;
using GARMEREL.Frame.Common.Debugger;
using GARMEREL.Frame.Common.RMTimer;
using UnityEngine;

namespace GARMEREL.Frame
{
    public class AppMain : MonoBehaviour
    {
        private Timer timer;
        private Manager.ManagerBase.ManagerCollection managerCollection;

        private GameBase game;

        public Timer Timer => timer;
        public Manager.ManagerBase.ManagerCollection ManagerCollection => managerCollection;
        public GameBase Game => game;

        private void Awake()
        {
            Global.Init(this);
            RMDebug.Init();
            timer = Timer.Create();
            managerCollection = Manager.ManagerBase.ManagerCollection.Create();

            var assembly = GetType().Assembly;
            var types = assembly.GetTypes();
            foreach (var type in types)
            {
                if (type == typeof(GameBase))
                {
                    continue;
                }
                if (typeof(GameBase).IsAssignableFrom(type))
                {
                    game = Activator.CreateInstance(type) as GameBase;
                }
            }

            RegisterEditorPause();
        }

        // Start is called before the first frame update
        void Start()
        {
            managerCollection.Init(timer);
            game._Start(timer);
            DontDestroyOnLoad(gameObject);
        }

       

        private void Update()
        {
            timer.Update();
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                timer.AppPaused();
            }
            else
            {
                timer.AppPauseResume();
            }
        }

        private void OnDestroy()
        {
            game._Exit();
            game = null;
            managerCollection.OnDestroy();
            managerCollection = null;
            timer.OnDestroy();
            timer = null;
            Global.Clear();
            RMDebug.UnInit();
            UnRegisterEditorPause();
        }

        private void RegisterEditorPause()
        {
            #if UNITY_EDITOR
            UnityEditor.EditorApplication.pauseStateChanged += OnEditorPauseStateChanged;
            #endif
        }

        private void UnRegisterEditorPause()
        {
            #if UNITY_EDITOR
            UnityEditor.EditorApplication.pauseStateChanged -= OnEditorPauseStateChanged;
            #endif
        }

        #if UNITY_EDITOR
        private static void OnEditorPauseStateChanged(UnityEditor.PauseState state)
        {
            GARMEREL.Frame.Common.Debugger.RMDebug.Log($"Pause{state}");
        }
        #endif
    }
}
