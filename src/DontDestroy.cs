using UnityEngine;

public class DontDestroy : MonoBehaviour
{
    static DontDestroy dontDestroy;

    private void Awake()
    {
        //doesnt destroy the object on which this script is attached on loading a new scene
        DontDestroyOnLoad(this);
        if (dontDestroy == null)
        {
            dontDestroy = this;
        }
        else
        {
            // Only the first copy lives. Later copies are destroyed.
            DestroyObject(gameObject);
        }
    }
}
