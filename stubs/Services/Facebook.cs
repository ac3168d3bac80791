// Stand-in for the Facebook SDK (Facebook.Unity): Init calls back at once; FeedShare prints what it would share.
using System;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        static FB()
        {
            // Resetting the engine host sets IsInitialized back to false, so each fresh run must
            // call Init again.
            EngineHost.OnReset += () => IsInitialized = false;
        }

        public static bool IsInitialized { get; private set; }

        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        public static void FeedShare(string toId, Uri link, string linkName, string linkCaption, string linkDescription, Uri picture, string mediaSource)
        {
            Console.WriteLine("[Facebook] share \"" + linkName + "\" (" + linkCaption + ") link " + link + " picture " + picture);
        }
    }
}
