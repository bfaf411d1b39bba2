// Stand-ins for the asset-store plug-ins that the game imports. None draws or shows anything:
// - BlurOptimized (Unity Standard Assets image effects): a Behaviour whose only use is `enabled`.
// - CnInputManager (CnControls on-screen joystick): the axes that the host's joystick input set.
// - GUIAnimSystemFREE (GUI animation): a singleton whose MoveIn and MoveOut log the panel's name.
// - GoogleMobileAds.Api (AdMob): the rewarded video and interstitial types, never loaded here.
// - DG.Tweening (DOTween): only imported, so the namespace holds one empty class.
using System.Collections.Generic;
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : Behaviour
    {
    }
}

namespace CnControls
{
    public static class CnInputManager
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static float GetAxis(string axisName)
        {
            return axes.TryGetValue(axisName, out float value) ? value : 0f;
        }

        /// <summary>For the host: the joystick's position on that axis, 0 when released.</summary>
        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }
    }
}

public class GUIAnimSystemFREE : MonoBehaviour
{
    static GUIAnimSystemFREE instance;
    public bool m_AutoAnimation = true;

    /// <summary>The scene's one instance, made on first use.</summary>
    public static GUIAnimSystemFREE Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("GUIAnimSystemFREE").AddComponent<GUIAnimSystemFREE>();
            }
            return instance;
        }
    }

    public void MoveIn(Transform trans, bool isProcessChildren)
    {
        Debug.Log("GUIAnim MoveIn " + trans.name);
    }

    public void MoveOut(Transform trans, bool isProcessChildren)
    {
        Debug.Log("GUIAnim MoveOut " + trans.name);
    }
}

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        public bool IsLoaded()
        {
            return false;
        }

        public void Show()
        {
        }
    }

    public class InterstitialAd
    {
    }

    public class Reward
    {
    }
}

namespace DG.Tweening
{
    public static class DOTween
    {
    }
}
