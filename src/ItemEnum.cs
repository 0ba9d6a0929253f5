/// <summary>
/// Item kinds used to pick which item a use check or stock check concerns.
/// </summary>
[System.Serializable]
public class ItemEnum
{
    public enum itemType
    {
        ball = 0,
        rare = 1,
        sleep = 2,
    }
}
