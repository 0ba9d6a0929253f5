/*
 * Base view: open shows the GameObject and blocks throwing, and close hides it and allows throwing
 * again. Both methods can be overridden.
 */
using UnityEngine;

public class ViewController : MonoBehaviour
{
	public ObjectController _objectController;

	public virtual void open ()
	{
		this.gameObject.SetActive (true);
		_objectController.DisableThrow ();
	}

	public virtual void close ()
	{
		this.gameObject.SetActive (false);
		_objectController.EnableThrow ();
	}
}
