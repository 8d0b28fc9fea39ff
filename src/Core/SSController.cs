using UnityEngine;
using Evvezo.PianoChallenge;

/// <summary>
/// Root script of a scene or popup opened by SceneManager; OnSet receives the data it was opened with.
/// </summary>
public class SSController : MonoBehaviour
{
    public virtual void OnSet(object data)
    {
    }

    public virtual void OnKeyBack()
    {
        SceneManager.Instance.CloseScene();
    }
}
