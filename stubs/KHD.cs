// Stand-in for the KHD analytics plugin: the event is printed instead of sent.
using System;
using UnityEngine;

namespace KHD
{
    /// <summary>Instance creates one kept object holding T on first use.</summary>
    public class SingletonCrossSceneAutoCreate<T> where T : MonoBehaviour, new()
    {
        static T instance;

        public static T Instance
        {
            get
            {
                if (!instance)
                {
                    var holder = new GameObject(typeof(T).Name);
                    UnityEngine.Object.DontDestroyOnLoad(holder);
                    instance = holder.AddComponent<T>();
                }
                return instance;
            }
        }
    }

    public class FlurryAnalytics : MonoBehaviour
    {
        public void LogEvent(string eventName) => Console.WriteLine("Analytics event: " + eventName);
    }
}
