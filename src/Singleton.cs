using UnityEngine;

/// <summary>
/// Base of the game's services: one live component of type T, kept across scene loads.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T instance;

    /// <summary>
    /// The live T: the one in the scene if there is one, else a new object named after T holding it
    /// (its Awake runs as it is added). A destroyed one compares equal to null and is replaced.
    /// </summary>
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    GameObject holder = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(holder);
                    instance = holder.AddComponent<T>();
                }
            }
            return instance;
        }
    }
}
