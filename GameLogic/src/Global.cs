/*
 * Static access point to the running AppMain. Init stores it and Clear drops it, and every other
 * member reaches managers, the game module and the timer through it. Each manager property looks
 * its manager up once and caches it in its own static field. Clear leaves those caches in place,
 * so after a new Init they still return the managers found earlier. The custom section casts
 * Main.Game to Game to expose its shared state, and it finds the UI AudioSource by object name the
 * first time it is used.
 */
using GameLogic.Models;
using GARMEREL.Frame;
using GARMEREL.Frame.Common.RMTimer;
using GARMEREL.Frame.Manager.Managers;
using GARMEREL.Frame.Manager.Managers.AnimationManager;
using GARMEREL.Frame.Manager.Managers.AsyncHandleManager;
using GARMEREL.Frame.Manager.Managers.AudioManager;
using GARMEREL.Frame.Manager.Managers.ConfigManager;
using GARMEREL.Frame.Manager.Managers.ControllerManager;
using GARMEREL.Frame.Manager.Managers.PageManager;
using GARMEREL.Frame.Manager.Managers.ResourceManager;
using GARMEREL.Frame.Manager.ManagerBase;
using UnityEngine;

public class Global
{
    private static AppMain main;

    public static AppMain Main { get { return main; } }
    /// <summary>
    /// Reads main on every access, so Init must have run first.
    /// </summary>
    public static Timer timer { get { return main.Timer; } }

    public static void Init(AppMain appMain)
    {
        main = appMain;
    }

    public static void Clear()
    {
        main = null;
    }

    /// <summary>
    /// Looks up through Main on every call and caches nothing.
    /// </summary>
    public static T GetManager<T>() where T : ManagerBase
    {
        return Main.ManagerCollection.GetManager<T>();
    }

    #region [管理类快捷访问方法]
    /// <summary>
    /// The null check keeps the first non-null lookup. If the lookup returns null, the next access
    /// tries again; the same applies to every cached manager below.
    /// </summary>
    private static MultiLanguageManager _MultiLanguageManager;
    public static MultiLanguageManager MultiLanguageManager
    {
        get
        {
            if (_MultiLanguageManager == null)
            {
                _MultiLanguageManager = GetManager<MultiLanguageManager>();
            }
            return _MultiLanguageManager;
        }
    }

    private static ResourceManager _ResourceManager;
    public static ResourceManager ResourceManager
    {
        get
        {
            if (_ResourceManager == null)
            {
                _ResourceManager = GetManager<ResourceManager>();
            }
            return _ResourceManager;
        }
    }

    private static PageManager _PageManager;
    public static PageManager PageManager
    {
        get
        {
            if (_PageManager == null)
            {
                _PageManager = GetManager<PageManager>();
            }
            return _PageManager;
        }
    }

    private static ControllerManager _ControllerManager;
    public static ControllerManager ControllerManager
    {
        get
        {
            if (_ControllerManager == null)
            {
                _ControllerManager = GetManager<ControllerManager>();
            }
            return _ControllerManager;
        }
    }

    private static ConfigManager _ConfigManager;
    public static ConfigManager ConfigManager
    {
        get
        {
            if (_ConfigManager == null)
            {
                _ConfigManager = GetManager<ConfigManager>();
            }
            return _ConfigManager;
        }
    }

    private static AudioManager _AudioManager;
    public static AudioManager AudioManager
    {
        get
        {
            if (_AudioManager == null)
            {
                _AudioManager = GetManager<AudioManager>();
            }
            return _AudioManager;
        }
    }

    private static AsyncHandleManager _AsyncHandleManager;
    public static AsyncHandleManager AsyncHandleManager
    {
        get
        {
            if (_AsyncHandleManager == null)
            {
                _AsyncHandleManager = GetManager<AsyncHandleManager>();
            }
            return _AsyncHandleManager;
        }
    }

    private static AnimationManager _AnimationManager;
    public static AnimationManager AnimationManager
    {
        get
        {
            if (_AnimationManager == null)
            {
                _AnimationManager = GetManager<AnimationManager>();
            }
            return _AnimationManager;
        }
    }
    #endregion

    #region [自定义]
    private static AudioSource uiAudio;

    /// <summary>
    /// The as-cast gives null when Main.Game is not a Game, and reading the field then throws.
    /// Because these properties read the fields live, they return the new objects after Game.Reset.
    /// </summary>
    public static KeyMap KeyMap { get { return (Main.Game as Game).keyMap; } }
    public static GameInfo GameInfo { get { return (Main.Game as Game).gameInfo; } }
    public static InputInfo InputInfo { get { return (Main.Game as Game).inputInfo; } }

    public static AudioSource UiAudio
    {
        get
        {
            if (uiAudio == null)
            {
                // Searches the scene by object name on first use, and searches again only once
                // Unity treats the cached component as null, for example after it is destroyed.
                uiAudio = GameObject.Find("ui_audio").GetComponent<AudioSource>();
            }
            return uiAudio;
        }
    }

    /// <summary>
    /// Does the same as the ControllerManager property but repeats the manager lookup on each call.
    /// </summary>
    public static T GetController<T>() where T : ControllerBase
    {
        return GetManager<ControllerManager>().GetController<T>();
    }
    #endregion
}
