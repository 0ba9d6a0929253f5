namespace VALVINOR.PlayerPrefsManagement
{
	/// <summary>
	/// ISaveLoad の load/save に渡すデータ (実装クラスが無いので中身は無し)
	/// </summary>
	public class SaveData
	{
	}
}
