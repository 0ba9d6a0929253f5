/*
 * Holds references to the monster and throw components so that callers reach both through one
 * object.
 */
using UnityEngine;

/// <summary>
/// 投球とモンスターをまとめ、投球のオン/オフを切り替える。
/// </summary>
public class ObjectController : MonoBehaviour
{
	public MonsterController _monsterController;
	public Throw _throw;

	public void EnableThrow()
	{
		_throw.setCanTouch(true);
	}

	public void DisableThrow()
	{
		_throw.setCanTouch(false);
	}
}
