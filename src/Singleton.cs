/*
 * Two lazy singleton bases: one for plain classes created with new T(), and one for MonoBehaviours
 * that reuses a component already in the scene or otherwise creates a GameObject named after the
 * type to hold it.
 */
using UnityEngine;

public abstract class Singleton <T> where T : class,new()
{
    protected static T _instance;
    public static T Instance
    {
        get
        {
            if (null == _instance)
            {
                _instance = new T();
            }
            return _instance;
        }
    }

    protected Singleton()
    {
        // Init runs inside the base constructor, so an override executes before the derived
        // class's own constructor body.
        Init();
    }

    protected virtual void Init ()
    {

    }
}
public abstract class SingletonMono<T> : MonoBehaviour where T :SingletonMono<T>
{
    protected static T _instance;
    public static T Instance
    {
        get
        {
            if (null == _instance)
            {
                // An instance already present in the scene takes priority over creating a new one.
                T t = GameObject.FindObjectOfType<T>();
                if ( t == null )
                {
                    GameObject obj = new GameObject();
                    obj.name = typeof( T ).Name;
                    _instance = obj.AddComponent<T>();
                }
                else
                {
                    _instance = t;
                }
                // Marked to persist across scene loads whether it was found or newly created.
                GameObject.DontDestroyOnLoad( _instance );
            }
            return _instance;
        }
    }
}
