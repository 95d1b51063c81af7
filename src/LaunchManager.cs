/*
 * Waits two seconds after the scene starts, then loads the scene at build index 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class LaunchManager : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Invoke("EnterNextScene", 2);
    }

    private void EnterNextScene()
    {
        SceneManager.LoadScene(1);
    }
}
