/*
 * Generic MonoBehaviour singleton. The static instance getter returns the registered component, or
 * else finds one in the scene, or else creates a GameObject that holds it. Awake registers the
 * first instance, and quitting clears it.
 */
using UnityEngine;

[System.Serializable]
public class EMSingleton <T>: MonoBehaviour where T : EMSingleton<T> {

    
    private static T m_Instance;
    public static T instance {
        get {
            
            if (m_Instance == null) {
                
                m_Instance = FindObjectOfType(typeof(T)) as T;
                if (m_Instance == null) {
                    m_Instance = new GameObject("EMMotionManager", typeof(T)).GetComponent<T>();
                
                    // Init runs only for instances created here, not for ones found in the scene.
                    m_Instance.Init();
                }
            }   
            return m_Instance;
        }
    }   
    
      
	void Awake () {

        if (m_Instance == null)
        {
            m_Instance = this as T;
        }
		
	}

    public virtual void  Init() {   
    }

    void OnApplicationQuit()
    {
        m_Instance = null;
    }
}
