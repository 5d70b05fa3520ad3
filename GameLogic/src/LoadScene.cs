/*
 * UI-callable helper that loads a scene by name, replacing the current one.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadScene : MonoBehaviour {
    public void Load(string name) {
        SceneManager.LoadScene(name);
    }
}
