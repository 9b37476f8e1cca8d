// Stand-in for the MoreGamers cross-promotion SDK: there is no ad network, so every banner request fails to load.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace MG.Enums
{
    public enum BannerSize
    {
        NORMAL,
        smallestBanner,
        mediumBanner,
        BannerInsane,
        BannerSmallSquare
    }
}

namespace MG.Events
{
    public class EventBannerArgs : EventArgs
    {
        public string ClickURL { get; private set; }
        public Texture2D Image { get; private set; }

        public EventBannerArgs(string clickURL, Texture2D image)
        {
            ClickURL = clickURL;
            Image = image;
        }
    }
}

namespace MG.Utils
{
    /// <summary>
    /// The first use makes a GameObject, kept across scene loads, holding the one T.
    /// </summary>
    public static class Singleton<T> where T : MonoBehaviour
    {
        private static T instance;

        static Singleton()
        {
            Host.Reset += delegate { instance = null; };
        }

        public static T Instance
        {
            get
            {
                if (instance == null)
                {
                    GameObject holder = new GameObject(typeof(T).Name);
                    UnityEngine.Object.DontDestroyOnLoad(holder);
                    instance = holder.AddComponent<T>();
                }
                return instance;
            }
        }
    }
}

/// <summary>
/// A banner request is recorded and, with no network to answer, fails on the next frame.
/// DeliverBanner is what a received banner would do; tests call it.
/// </summary>
public class MoreGamers : MonoBehaviour
{
    public static event EventHandler<MG.Events.EventBannerArgs> OnBannerReceived;
    public static event EventHandler OnBannerFailedToLoad;

    /// <summary>
    /// The sizes asked for, oldest first.
    /// </summary>
    public static readonly List<MG.Enums.BannerSize> requestedSizes = new List<MG.Enums.BannerSize>();

    static MoreGamers()
    {
        Host.Reset += Clear;
    }

    private static void Clear()
    {
        requestedSizes.Clear();
        OnBannerReceived = null;
        OnBannerFailedToLoad = null;
    }

    public void banner(MG.Enums.BannerSize size)
    {
        requestedSizes.Add(size);
        Host.Post(delegate
        {
            if (OnBannerFailedToLoad != null)
            {
                OnBannerFailedToLoad(this, EventArgs.Empty);
            }
        });
    }

    public static void DeliverBanner(string clickURL, Texture2D image)
    {
        if (OnBannerReceived != null)
        {
            OnBannerReceived(MG.Utils.Singleton<MoreGamers>.Instance, new MG.Events.EventBannerArgs(clickURL, image));
        }
    }
}
