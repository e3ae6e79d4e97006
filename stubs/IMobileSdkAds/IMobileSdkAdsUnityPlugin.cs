// Plain stand-in for the i-mobile ad SDK's Unity plugin (outside code, not on this machine).
// It is an ad network with no ad to show: show() answers imobileSdkAdsSpotDidFail to every
// observer object, by name, through SendMessage on the next frame, as the SDK answers its
// observers from outside the frame that asked.
using System.Collections.Generic;
using UnityEngine;

public static class IMobileSdkAdsUnityPlugin
{
    private static readonly List<string> m_observers = new List<string>();

    public static void registerFullScreen(string partnerId, string mediaId, string spotId)
    {
    }

    public static void addObserver(string gameObjectName)
    {
        if (!m_observers.Contains(gameObjectName))
        {
            m_observers.Add(gameObjectName);
        }
    }

    public static void start(string spotId)
    {
    }

    public static void show(string spotId)
    {
        System.Console.WriteLine("IMobileSdkAds: show " + spotId + ": no ad");
        GameObject answer = new GameObject("IMobileSdkAdsAnswer");
        answer.AddComponent<IMobileSdkAdsAnswer>().Set(m_observers, spotId + ",NO_AD");
        Object.DontDestroyOnLoad(answer);
    }
}

// Delivers the SDK's answer on the next frame, then goes.
public class IMobileSdkAdsAnswer : MonoBehaviour
{
    private List<string> m_observers;
    private string m_value;

    public void Set(List<string> in_observers, string in_value)
    {
        m_observers = new List<string>(in_observers);
        m_value = in_value;
    }

    void Update()
    {
        foreach (string name in m_observers)
        {
            GameObject observer = GameObject.Find(name);
            if (observer != null)
            {
                observer.SendMessage("imobileSdkAdsSpotDidFail", m_value);
            }
        }
        Destroy(gameObject);
    }
}
