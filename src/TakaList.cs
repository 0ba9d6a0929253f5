/*
 * A monster table as named sheets of rows; MonsterController reads only sheets[0], using id for
 * the caught flag, rarity for the odds and image for the sprite path.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// モンスター一覧 (Resources/TakaList)。
/// </summary>
public class TakaList : ScriptableObject
{
    public List<Sheet> sheets = new List<Sheet>();

    [System.Serializable]
    public class Sheet
    {
        public string name;
        public List<Param> list = new List<Param>();
    }

    [System.Serializable]
    public class Param
    {
        public int id;
        public string name;
        public int rarity;
        public string detail;
        public string image;
    }
}
