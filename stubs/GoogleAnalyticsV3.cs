// Stand-in for the Google Analytics plug-in: prints each hit instead of sending it.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public static GoogleAnalyticsV3 instance;

    private void Awake()
    {
        instance = this;
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("GA event: " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
    }

    public void LogItem(string transId, string name, string sku, string category, double price, long quantity)
    {
        Debug.Log("GA item: " + transId + " / " + name + " / " + sku + " / " + category + " / " + price + " / " + quantity);
    }
}
