/*
 * Plays background music and sound effects through two AudioSources and picks each clip by using
 * the enum value as an array index. The on/off switches are stored in PlayerPrefs as 1 or 0 and
 * default to on when no value is saved.
 */
using UnityEngine;

namespace VALVINOR.SoundManagement
{
	public enum BGMList
	{
		MAIN = 0,
		BOOST,
		TITLE,
		ECHOCHARA,
		KOKUHAKU,
	}
	
	public enum SEList
	{
		NONE = 0,
		ATTACK,
		ENTER,
		CANCEL,
		NEGATIVE,
		POSITIVE,
	}
	
	/// <summary>
	/// BGM と SE を鳴らす。オン/オフは PlayerPrefs に保存し、オフの間は何も鳴らさない。
	/// </summary>
	public class SoundManager : MonoBehaviour
	{
		public AudioSource _bgmSource, _seSource;
		public AudioClip[] _bgmClips;	// BGMList の順
		public AudioClip[] _seClips;	// SEList の順

		public bool isBgm { get { return PlayerPrefs.GetInt("isBgm", 1) == 1; } }
		public bool isSe { get { return PlayerPrefs.GetInt("isSe", 1) == 1; } }

		public void setIsBgm(bool on)
		{
			PlayerPrefs.SetInt("isBgm", on ? 1 : 0);
			// オフにしたら今の曲も止める。オンは設定だけ
			if (!on) stopBGM();
		}

		public void setIsSe(bool on)
		{
			PlayerPrefs.SetInt("isSe", on ? 1 : 0);
		}

		public void playBGM(BGMList bgm)
		{
			if (!isBgm) return;
			_bgmSource.clip = _bgmClips[(int)bgm];
			// Play restarts the clip from the beginning, even when the same track is already
			// playing.
			_bgmSource.Play();
		}

		public void stopBGM()
		{
			_bgmSource.Stop();
		}

		public void playSE(SEList se)
		{
			// Because NONE (0) returns early, slot 0 of _seClips is never played.
			if (!isSe || se == SEList.NONE) return;
			_seSource.clip = _seClips[(int)se];
			_seSource.Play();
		}
	}
}
