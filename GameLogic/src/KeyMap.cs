/*
 * Holds named key bindings that Awake fills from inspector fields; there is one action, interact,
 * mapped to its KeyCode and a display glyph.
 */
using System.Collections.Generic;
using UnityEngine;

public class KeyMap : MonoBehaviour {
    
    /// <summary>
    /// 这个类手动让按键和scripts/Controller下的script关联起来 可以不继承mono
    /// </summary>
    
    public Dictionary<string, KeyCode> keyMap = new Dictionary<string, KeyCode>();
    public Dictionary<string, string> keyNameMap = new Dictionary<string, string>();

    [Header("按键")]
    public KeyCode interact;

    void Awake() {
        keyMap.Add("interact", interact);
        keyNameMap.Add("interact", "●");
    }


}
