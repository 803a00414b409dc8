/*
 * Shows Vungle video ads and grants in-game items for watching the rewarded one. Start copies the
 * placement keys into placementIdList, initialises the SDK and hooks its events, then loads the
 * second placement three seconds later. A store button sets buyType and calls OnPlayReward. On
 * iPhone player builds the item is granted at once; on other platforms the rewarded ad plays and
 * the onAdFinishedEvent handler grants the item after a completed view. buyType carries the
 * request from the button to that callback and is reset to None after each grant or finished ad.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;

public class Ads_VungleManager : MonoBehaviour
{

    /// <summary>
    /// Only the keys are read. Index 0 of placementIdList is the first key as enumerated, used by
    /// the placement methods, and index 1 is the second key, used by the reward methods.
    /// </summary>
    private Dictionary<string, bool> placements = new Dictionary<string, bool>()
    {
        { "DEFAULT_PLACEMENT_ID", false },
        { "REWARDED_PLACEMENT_ID", false },
    };

    public string playID = "YOUR_VUNGLE_APP_ID";
    /// <summary>
    /// Which item the pending rewarded ad pays out. It is read when the ad finishes, so it must be
    /// set before OnPlayReward is called.
    /// </summary>
    public BuyType buyType = BuyType.None;
    public bool adInited = false;
    public List<string> placementIdList;
    public SavePointPaper savePoint;

    IEnumerator Start()
    {
        placementIdList = new List<string>(placements.Keys);
        InitSDK();
        // The rewarded ad is loaded three seconds after init is called, whether or not
        // onInitializeEvent has fired yet.
        yield return new WaitForSeconds(3);
        OnLoadReward();
    }

    void InitSDK()
    {
        DebugLog("Initializing the Vungle SDK");
        Vungle.init(playID);

        // The handlers are added right after init. Each call adds another set of handlers, so
        // InitSDK should run once per manager.
        InitializeEventHandlers();
    }

    public void GetFree_Battery()
    {
        buyType = BuyType.Battery;
        OnPlayReward();
    }

    public void GetFree_Slat()
    {
        buyType = BuyType.Slat;
        OnPlayReward();
    }

    public void OnLoadPlacement()
    {
        Vungle.loadAd(placementIdList[0]);
    }

    public void OnPlayPlacement()
    {
        Vungle.playAd(placementIdList[0]);
    }

    public void OnLoadReward()
    {

        Vungle.loadAd(placementIdList[1]);
    }

    public void OnPlayReward()
    {
        // On iPhone player builds the reward is granted here and no ad plays. This branch repeats
        // the grant logic of the finish handler, so a change to one needs the same change in the
        // other.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (buyType == BuyType.Battery)
            {
                // If the light still has charge, the battery goes to the spare count shown in the
                // counter. If the light is empty, power is refilled to maxPower and the light is
                // turned back on instead.
                if (GameManager.instance.toolsManager.m_FlashLight.power > 0)
                {
                    GameManager.instance.toolsManager.m_FlashLight.batteyDisplay.SetActive(true);
                    GameManager.instance.toolsManager.m_FlashLight.batteryNubmer++;
                    GameManager.instance.toolsManager.m_FlashLight.batteryNumberText.text = GameManager.instance.toolsManager.m_FlashLight.batteryNubmer.ToString();
                }
                else
                {
                    GameManager.instance.toolsManager.m_FlashLight.lightDisplay.SetActive(true);
                    GameManager.instance.toolsManager.m_FlashLight.flashLight.SetActive(true);
                    GameManager.instance.toolsManager.m_FlashLight.power = GameManager.instance.toolsManager.m_FlashLight.maxPower;
                    GameManager.instance.toolsManager.m_FlashLight.CheckLight(true);
                }
            }
            else if (buyType == BuyType.Slat)
            {
                GameManager.instance.toolsManager.m_Salt.display.SetActive(true);
                GameManager.instance.toolsManager.m_Salt.saltNumber++;
                GameManager.instance.toolsManager.m_Salt.saltNumberText.text = GameManager.instance.toolsManager.m_Salt.saltNumber.ToString();
            }
            else if (buyType == BuyType.SavePoint)
            {
                GameManager.instance.toolsManager.m_SavePointPaper.SaveGame(GameManager.instance.toolsManager.m_SavePointPaper.currentSaveIndex);
            }
            GameManager.instance.CloseStorePanel();
            buyType = BuyType.None;
        }
        else
        {
            // Other platforms play the rewarded placement, and the grant happens later in
            // onAdFinishedEvent using the buyType set now.
            Vungle.playAd(placementIdList[1]);
        }
    }

    void InitializeEventHandlers()
    {
        Vungle.onAdStartedEvent += (placementID) =>
        {
            DebugLog("Ad " + placementID + " is starting!  Pause your game  animation or sound here.");
            // Both placements are requested again as soon as an ad starts, so the next ad can be
            // ready.
            OnLoadPlacement();
            OnLoadReward();
        };
        Vungle.onAdFinishedEvent += (placementID, args) =>
        {
            DebugLog("Ad finished - placementID " + placementID + ", was call to action clicked:" + args.WasCallToActionClicked + ", is completed view:" + args.IsCompletedView);
            // Items are granted only for a completed view. A skipped ad still closes the tools
            // panel and clears buyType, so the request is dropped.
            if (args.IsCompletedView)
            {
                if (buyType == BuyType.Battery)
                {
                    if (GameManager.instance.toolsManager.m_FlashLight.power > 0)
                    {
                        GameManager.instance.toolsManager.m_FlashLight.batteyDisplay.SetActive(true);
                        GameManager.instance.toolsManager.m_FlashLight.batteryNubmer++;
                        GameManager.instance.toolsManager.m_FlashLight.batteryNumberText.text = GameManager.instance.toolsManager.m_FlashLight.batteryNubmer.ToString();
                    }
                    else
                    {
                        GameManager.instance.toolsManager.m_FlashLight.lightDisplay.SetActive(true);
                        GameManager.instance.toolsManager.m_FlashLight.flashLight.SetActive(true);
                        GameManager.instance.toolsManager.m_FlashLight.power = GameManager.instance.toolsManager.m_FlashLight.maxPower;
                        GameManager.instance.toolsManager.m_FlashLight.CheckLight(true);
                    }
                }
                else if (buyType == BuyType.Slat)
                {
                    GameManager.instance.toolsManager.m_Salt.display.SetActive(true);
                    GameManager.instance.toolsManager.m_Salt.saltNumber++;
                    GameManager.instance.toolsManager.m_Salt.saltNumberText.text = GameManager.instance.toolsManager.m_Salt.saltNumber.ToString();
                }
                else if (buyType == BuyType.SavePoint)
                {
                    GameManager.instance.toolsManager.m_SavePointPaper.SaveGame(GameManager.instance.toolsManager.m_SavePointPaper.currentSaveIndex);
                }
                // The rewarded placement is reloaded here only after a completed view, on top of
                // the request the start handler already made.
                OnLoadReward();
            }
            GameManager.instance.toolsManager.CloseToolsPanel();
            buyType = BuyType.None;

        };
        Vungle.adPlayableEvent += (placementID, adPlayable) =>
        {
            DebugLog("Ad's playable state has been changed! placementID " + placementID + ". Now: " + adPlayable);
        };
        Vungle.onInitializeEvent += () =>
        {
            adInited = true;
            DebugLog("SDK initialized");
        };
    }

    void DebugLog(string message)
    {
        Debug.Log("VungleUnitySample " + DateTime.Today + ": " + message);

    }

    void OnApplicationPause(bool pauseStatus)
    {
        //Prevent GUI popups where the game app is running in the background
        if (pauseStatus)
        {
            // Forwarding pause and resume keeps the SDK in step with the app going to and from the
            // background.
            Vungle.onPause();
        }
        else
        {
            Vungle.onResume();
        }
    }
}
