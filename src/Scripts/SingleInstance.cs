/*
 * Lazily creates one shared T for each closed generic type, using double-checked locking on m_obj;
 * Release clears it, so the next GetInstance builds a new one.
 */
using UnityEngine;


//资源管理是单例 不能继承MonoBehaviour!!
//子类如需构造函数 protect->public
public class SingleInstance<T> where T : class, new()
{
    private static T m_instance;
    public SingleInstance() { }
    private static object m_obj = new object();
    public static T GetInstance()
    {
        if (m_instance == null)
        {
            lock (m_obj)
            {
                if (m_instance == null)
                    m_instance = new T();
            }
        }
        return m_instance;
    }

    public void Release()
    {
        m_instance = null;
    }
}
