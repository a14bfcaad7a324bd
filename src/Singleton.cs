/// <summary>
/// Plain (non-component) singleton: the one instance is made on first use, so
/// DataManager.Instance and Singleton&lt;DataManager&gt;.Instance are the same object.
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T m_instance;

    public static T Instance
    {
        get
        {
            if (m_instance == null)
                m_instance = new T();
            return m_instance;
        }
    }
}
