// Stands in for the maker's PrivadorPlugin: analytics that print each event, and a billing store whose purchases stay unpaid.
using System;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;
using UnityEngine;

/// <summary>A coin pack the store lists: the item, its price text and the Blossoms it gives.</summary>
public class IAPData
{
    public IAPItems Item;
    public string cost;
    public int reward;

    public override string ToString()
    {
        return Item + " cost:" + cost + " reward:" + reward;
    }
}

namespace PrivadorPlugin
{
    public class PrivadorAnalytics : MonoBehaviour
    {
        public static PrivadorAnalytics GetInstance()
        {
            return PluginLoop.Component<PrivadorAnalytics>();
        }

        public void LogEvent(string eventName) { Print(eventName, "", null); }

        public void LogEvent(string eventName, string[] parameters) { Print(eventName, "", parameters); }

        public void BeginLogEvent(string eventName) { Print(eventName, " begin", null); }

        public void BeginLogEvent(string eventName, string[] parameters) { Print(eventName, " begin", parameters); }

        public void EndLogEvent(string eventName) { Print(eventName, " end", null); }

        public void EndLogEvent(string eventName, string[] parameters) { Print(eventName, " end", parameters); }

        static void Print(string eventName, string kind, string[] parameters)
        {
            string args = parameters != null && parameters.Length > 0 ? " [" + string.Join(", ", parameters) + "]" : "";
            Debug.Log("Analytics: " + eventName + kind + args);
        }
    }

    public class PrivadorStore : MonoBehaviour
    {
        class PackFile
        {
            public IAPData[] packs;
        }

        IAPData[] packs;
        Action<object[]> onSuccess;
        Action<int, int> onItemPurchase;

        public static PrivadorStore GetInstance()
        {
            PrivadorStore store = PluginLoop.Component<PrivadorStore>();
            if (store.packs == null)
                store.Load();
            return store;
        }

        /// <summary>True once the coin packs were read from the data file.</summary>
        public bool IsInitilised { get; private set; }

        public IAPData[] IAPValues
        {
            get { return packs ?? new IAPData[0]; }
        }

        void Load()
        {
            string path = Path.Combine(AppContext.BaseDirectory, "Plugins", "store_packs.json");
            try
            {
                JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
                options.Converters.Add(new JsonStringEnumConverter());
                packs = JsonSerializer.Deserialize<PackFile>(File.ReadAllText(path), options).packs;
                IsInitilised = packs != null;
            }
            catch (Exception e)
            {
                Debug.LogError("Store: cannot read " + path + ": " + e.Message);
                packs = new IAPData[0];
            }
        }

        /// <summary>There is no payment here: the purchase is logged and stays unpaid.</summary>
        public void purchase(IAPItems item)
        {
            Debug.Log("Store: purchase of " + item + " requested; no payment is taken, so it stays unpaid");
        }

        public void setSuccessCallback(Action<object[]> callback)
        {
            onSuccess = callback;
        }

        public void RegisterItemPurchaseCallback(Action<int, int> callback)
        {
            onItemPurchase -= callback;
            onItemPurchase += callback;
        }

        public void DeRegisterItemPurchaseCallback(Action<int, int> callback)
        {
            onItemPurchase -= callback;
        }

        /// <summary>Test hook: marks the coin pack paid and runs the success callback with the item's name.</summary>
        internal void CompletePurchase(IAPItems item)
        {
            Debug.Log("Store: purchase of " + item + " paid");
            if (onSuccess != null)
                onSuccess(new object[] { item.ToString() });
        }

        /// <summary>Test hook: an in-game item (EPowerUpType id) bought for cost Blossoms, sent to the registered callbacks.</summary>
        internal void CompleteItemPurchase(int itemId, int cost)
        {
            Debug.Log("Store: item " + itemId + " bought for " + cost);
            if (onItemPurchase != null)
                onItemPurchase(itemId, cost);
        }
    }
}
