using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using Soomla.Store;




namespace Soomla.Store.Example
{
    public class ExampleWindow : MonoBehaviour
    {
        public ReferenceManager m_ReferenceManager;
        Dictionary<string, bool> itemsAffordability;
        public string fontSuffix = string.Empty;

        public static ExampleWindow s_Instance = null;

        void Awake(){

            if (s_Instance == null)
            {
                s_Instance = this;
                DontDestroyOnLoad(gameObject);
            }

            else
            {
                Destroy(this);
            }

            if (Mathf.Max(Screen.width, Screen.height) > 640) {
                fontSuffix = "_2X";
            }
        }

        void Start () {
            print("START_EXAMPLE_WINDOW");
            m_ReferenceManager = g_SingletonMonoBehaviour<ReferenceManager>.g_Instance;

            StoreEvents.OnSoomlaStoreInitialized += onSoomlaStoreInitialized;
            StoreEvents.OnMarketPurchaseStarted += onMarketPurchaseStarted;
            StoreEvents.OnMarketPurchase += onMarketPurchase;
            StoreEvents.OnMarketPurchaseCancelled += onMarketPurchaseCancelled;
            StoreEvents.OnItemPurchaseStarted += onItemPurchaseStarted;
            StoreEvents.OnItemPurchased += onItemPurchased;
            StoreEvents.OnRestoreTransactionsStarted += onRestoreTransactionsStatrted;
            StoreEvents.OnRestoreTransactionsFinished += onRestoreTransactionsFinished;
            StoreEvents.OnUnexpectedErrorInStore += onUnexpectedErrorInStore;
            #if UNITY_EDITOR
            SoomlaStore.Initialize(new Get12Assets());
            #endif

            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                print("NO INTERNET CONNECTION!!! --> SOOMLA_STORE_INIT");

                return;
            }

            SoomlaStore.Initialize (new Get12Assets ());
        }

        void Update () {
        }

        public void DebugTheInstance()
        {
            print("soomla is on");
        }

        IEnumerator StartActivityIndicator()
        {
            Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.Small);
            Handheld.StartActivityIndicator();

            yield return 0;
        }

        void StopActivityInidcator()
        {
            StopCoroutine(StartActivityIndicator());
            Handheld.StopActivityIndicator();
        }

        public void RestorePurchasedItems()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                print("NO INTERNET CONNECTION!!! --> SOOMLA_STORE_RESTORE_PURCHASE");

                return;
            }

            if (!SoomlaStore.s_Initialized())
            {
                SoomlaStore.Initialize(new Get12Assets());
            }

            StartCoroutine(StartActivityIndicator());

            if (m_ReferenceManager.onRestoreTransactionsStatrted)
            {
                SoomlaStore.RestoreTransactions();
            }

            if (m_ReferenceManager.onRestoreTransactionsFinished && StoreInventory.GetItemBalance("com.alleria.get12.noads") > 0 && !PlayerPrefs.HasKey("g_NoAds"))
            {
                PlayerPrefs.SetInt("g_NoAds", 1);

                if (g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.m_AdManager.GetBanner() != null)
                {
                    g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.m_AdManager.DestroyBanner();
                }

                if (g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.m_AdManager.GetInterstitial() != null)
                {
                    g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.m_AdManager.DestroyInterstitial();
                }
            }

            m_ReferenceManager.onRestoreTransactionsStatrted = false;
            m_ReferenceManager.onRestoreTransactionsFinished = false;

            print("ITEMZ  " + StoreInventory.GetItemBalance("com.alleria.get12.noads"));
            StopActivityInidcator();
        }

        public void NoMoreAds()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                print("NO INTERNET CONNECTION!!! --> SOOMLA_STORE_RESTORE_PURCHASE");

                return;
            }

            if (!SoomlaStore.s_Initialized())
            {
                SoomlaStore.Initialize(new Get12Assets());
            }

            StartCoroutine(StartActivityIndicator());
            

            print("BUYNG NO MORE ADS");
            m_ReferenceManager.onMarketPurchaseCancelled = false;

            if (!m_ReferenceManager.onUnexpectedError && !m_ReferenceManager.onMarketPurchaseCancelled)
            {
                try
                {
                    StoreInventory.BuyItem(Get12Assets.NO_ADS_LTVG_GET12_ANDROID.ItemId);

                    if (m_ReferenceManager.onItemPurchaseStarted && m_ReferenceManager.onMarketPurchase || m_ReferenceManager.onItemPurchaseStarted && m_ReferenceManager.onItemPurchased)
                    {
                        if (!PlayerPrefs.HasKey("g_NoAds"))
                        {
                            PlayerPrefs.SetInt("g_NoAds", 1);

                            if (g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.m_AdManager.GetBanner() != null)
                            {
                                g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.m_AdManager.DestroyBanner();
                            }

                            if (g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.m_AdManager.GetInterstitial() != null)
                            {
                                g_SingletonMonoBehaviour<GameStateMachine>.g_Instance.m_AdManager.DestroyInterstitial();
                            }
                        }
                        else
                        {
                            RestorePurchasedItems();
                        }
                    }
                }
                catch(Exception e)
                {
                    Debug.LogError("SOOMLA/UNITY " + e.Message.ToString());
                }
            }

            m_ReferenceManager.onMarketPurchaseStarted = false;
            m_ReferenceManager.onMarketPurchase = false;
            m_ReferenceManager.onItemPurchaseStarted = false;
            m_ReferenceManager.onItemPurchased = false;

            print("ITEMZ  " + StoreInventory.GetItemBalance("com.alleria.get12.noads"));
            StopActivityInidcator();
        }

        /*
         * 
         * Unfortunate naming issue. This portion has to deal with SOOMLA's eventhandlers.
         * The reference of which has to be in your game manager's Start function because once the game starts, SOOMLA immediately invokes
         * the purchase eventhandlers once your assets are loaded.
         *  
         * */

        public void onMarketPurchaseStarted(PurchasableVirtualItem p_v_i)
        {
            m_ReferenceManager.onMarketPurchaseStarted = true;
            m_ReferenceManager.onMarketPurchaseCancelled = false;
        }

        public void onItemPurchaseStarted(PurchasableVirtualItem pvi)
        {
            m_ReferenceManager.onItemPurchaseStarted = true;
        }

        public void onMarketPurchase(PurchasableVirtualItem p_v_i, string message, Dictionary<string, string> dictionary)
        {
            m_ReferenceManager.onMarketPurchase = true;
        }

        public void onMarketPurchaseCancelled(PurchasableVirtualItem p_v_i)
        {
            m_ReferenceManager.onMarketPurchaseCancelled = true;
        }

        public void onItemPurchased(PurchasableVirtualItem pvi, string payload)
        {
            m_ReferenceManager.onItemPurchased = true;
        }

        public void onSoomlaStoreInitialized()
        {
            setupItemsAffordability();
        }

        public void onRestoreTransactionsFinished(bool success)
        {
            m_ReferenceManager.onRestoreTransactionsFinished = true;
        }

        public void onRestoreTransactionsStatrted()
        {
            m_ReferenceManager.onRestoreTransactionsStatrted = true;
        }

        public void onUnexpectedErrorInStore(string message)
        {
            m_ReferenceManager.onUnexpectedError = true;
        }

        public void setupItemsAffordability()
        {
            itemsAffordability = new Dictionary<string, bool>();
            foreach (VirtualGood good in StoreInfo.Goods)
            {
                itemsAffordability.Add(good.ID, StoreInventory.CanAfford(good.ID));
            }
        }

        public void WelcomeScreen()
        {
        }

        private void welcomeScreen()
        {
            SoomlaStore.StartIabServiceInBg();
        }

        private void goodsScreen()
        {
            SoomlaStore.StopIabServiceInBg();
        }
    }
}
