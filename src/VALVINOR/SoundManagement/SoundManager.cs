using UnityEngine;

namespace VALVINOR.SoundManagement
{
	public enum BGMList
	{
		/// <summary>
		/// The enum values run in order from zero, so inserting one shifts every number after it.
		/// </summary>
		MAIN = 0,
		BOOST,
		TITLE,
		ECHOCHARA,
		KOKUHAKU,
	}
	
	public enum SEList
	{
		/// <summary>
		/// NONE is 0, so an SEList field that is never set holds NONE.
		/// </summary>
		NONE = 0,
		ATTACK,
		ENTER,
		CANCEL,
		NEGATIVE,
		POSITIVE,
	}
}
