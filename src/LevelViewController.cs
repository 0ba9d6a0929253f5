/*
 * Difficulty picker: selectLevel saves the chosen level as the difficulty mode, applies the
 * refills owed for that mode, refreshes the main controller, hides the picker and enables throwing
 * again; showLevel reopens the picker and disables throwing.
 */
using UnityEngine;

public class LevelViewController : MonoBehaviour {
	
	public ObjectController _objcetController;
	public MainController _mainController;
	
	public void initialize()
	{
		gameObject.SetActive(true);
	}

	public void selectLevel( int level )
	{
        UserInfo.GetInstance().m_DifficultMode = level;
        UserInfo.GetInstance().checkResume();
        MainController.GetInstance().refreshLevel();
        MainController.GetInstance().AccessLevel();

		gameObject.SetActive(false);
		
		_objcetController.EnableThrow();

        MainController.GetInstance().PlayTapSE();
	}

	public void showLevel()
	{
		gameObject.SetActive(true);

		_objcetController.DisableThrow();
	}
}
