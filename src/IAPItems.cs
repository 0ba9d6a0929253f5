/*
 * A ScriptableObject whose param list holds one serializable row per purchasable item, with the
 * price kept as a whole number.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 課金アイテムの一覧 (Resources/IAPItems)
/// </summary>
public class IAPItems : ScriptableObject
{
    public List<Param> param = new List<Param>();

    [System.Serializable]
    public class Param
    {
        public string iap_id;
        public string store_type;   // カンマ区切りのストア名
        public string image_name;
        public string item_name;
        public string description;
        public int price;
    }
}
