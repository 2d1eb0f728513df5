/*
 * Singleton bases of the lobby: Singleton<T> for plain classes (created on first use of .inst),
 * SingletonMonoBehaviour<T> for components reached through Instance (the live one, or a new one on
 * its own GameObject; forgotten once destroyed) and MonoBehaviourInstance<T> for scene components
 * that publish themselves as .inst when they wake.
 */
using UnityEngine;

public class Singleton<T> where T : class, new()
{
    private static T _inst;
    public static T inst
    {
        get { return _inst ?? (_inst = new T()); }
    }
}

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
{
    private static T _instance;
    public static T Instance
    {
        get
        {
            if (!_instance)
                _instance = new GameObject(typeof(T).Name).AddComponent<T>();
            return _instance;
        }
    }

    protected virtual void Awake()
    {
        if (!_instance)
            _instance = (T)this;
    }

    protected virtual void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }
}

public class MonoBehaviourInstance<T> : MonoBehaviour where T : MonoBehaviourInstance<T>
{
    public static T inst;

    protected virtual void Awake()
    {
        inst = (T)this;
    }

    protected virtual void OnDestroy()
    {
        if (inst == this)
            inst = null;
    }
}
