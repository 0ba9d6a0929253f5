/// <summary>
/// Display data for a monster, filled from one TakaList row.
/// </summary>
public class MonsterInfo
{
    /// <summary>
    /// Leaves every field at its default (null strings, zero ints) until Copy fills them.
    /// </summary>
    public MonsterInfo()
    {
    }

    public MonsterInfo(string name, int rare, string details, string imageName, int id)
    {
        _monsterName = name;
        _rare = rare;
        _details = details;
        _monsterImageName = imageName;
        _id = id;
    }

    public string _monsterName { get; private set; }
    public int _rare { get; private set; }
    public string _details { get; private set; }
    public string _monsterImageName { get; private set; }
    public int _id { get; private set; }

    /// <summary>
    /// Overwrites all five values from the given instance; the setters are private, so this and the
    /// constructors are the only ways to set them, and a null argument throws.
    /// </summary>
    public void Copy( MonsterInfo monsterInfo )
    {
        _monsterName = monsterInfo._monsterName;
        _rare = monsterInfo._rare;
        _details = monsterInfo._details;
        _monsterImageName = monsterInfo._monsterImageName;
        _id = monsterInfo._id;
    }
}
