using UnityEngine;

/// <summary>
/// Component singleton: the live component of T in the scene, else one made on a new object that
/// is kept across scene loads.
/// </summary>
public class MonoSingleTon<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_instance;

    public static T Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = FindObjectOfType<T>();
                if (m_instance == null)
                {
                    GameObject obj = new GameObject(typeof(T).Name);
                    m_instance = obj.AddComponent<T>();
                    DontDestroyOnLoad(obj);
                }
            }
            return m_instance;
        }
    }
}
