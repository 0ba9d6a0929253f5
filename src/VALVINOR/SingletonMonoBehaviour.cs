/*
 * s_Instance is held per closed type T; with two copies in a scene the last to wake replaces the
 * first, and GetInstance gives null before any Awake.
 */
using UnityEngine;

namespace VALVINOR
{
	/// <summary>
	/// シーンに一つだけ置くコンポーネントの基底クラス。Awake で登録し、initialize を呼ぶ。
	/// </summary>
	public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : SingletonMonoBehaviour<T>
	{
		private static T s_Instance;

		// 破棄されたインスタンスは null として返す
		public static T GetInstance()
		{
			return s_Instance == null ? null : s_Instance;
		}

		protected void Awake()
		{
			s_Instance = (T)this;
			initialize();
		}

		protected virtual void initialize()
		{
		}
	}
}
