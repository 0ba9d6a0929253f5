/// <summary>
/// サーバー接続専用クラス
/// リトライ処理、タイムアウトを想定して実装
/// </summary>
using UnityEngine;
using System.Collections;

using System;				// Action, Exception
using System.Text;			// Encoding

public class WwwConnection
{
	// タイムアウト(秒数)
	private const float DEF_TIME_SPAN = 30f;

	private bool mIsTimeOut;
	private WWW mResult;

	/**
	 * コンストラクタ
	 */

	public WwwConnection()
	{
	
	}

	public WWW getResult() 
	{
		return mResult;
	}

	public bool isTimeOut() 
	{
		return mIsTimeOut;
	}

	/**
	 * 初期化
	 */
	public void reset()
	{
		mResult = null;
		mIsTimeOut = false;
	}

	/**
	 * リクエスト
	 * @param iType 送信するパラメータの種類
	 * @param iUrl  URL
	 * @param iBody パラメータ
	 * @param iMonoBehavior
	 * @param iTimeSpan タイムアウト
	 * 
	 * @caution iBodyをnullにした場合のSendParamType.POSTは
	 * SendParamType.GETの時と同じ挙動になる
	 */
	public YieldInstruction request(SendParamType iType, string iUrl, WWWForm iParam, MonoBehaviour iMonoBehavior , float iTimeOutSpan = DEF_TIME_SPAN)
	{
		return iMonoBehavior.StartCoroutine(connection( iType, iUrl, iParam, iTimeOutSpan ));
	}

	/**
	 * Http通信を行う
	 * 
	 * @caution iBodyをnullにした場合のSendParamType.POSTは
	 * SendParamType.GETの時と同じ挙動になる
	 */
	private IEnumerator connection( SendParamType iType, string iUrl, WWWForm iParam, float iTimeOutSpan = DEF_TIME_SPAN )
	{

		reset();

		WWW aWWW = null;

		if( iType == SendParamType.GET )
		{
			if(iParam != null)
			{
				string value = Encoding.UTF8.GetString(iParam.data);
				iUrl = iUrl + "?" + value;
			}

			aWWW = new WWW(iUrl);
		}
		else
		{
			aWWW = new WWW(iUrl,iParam);
		}

		{
			// タイムアウト時間を取得終了時間を求める
			float aEndTime = Time.realtimeSinceStartup + iTimeOutSpan;

			while (!aWWW.isDone && Time.realtimeSinceStartup < aEndTime)
			{
				// 取得が終了 or 時間切れで抜け出す
				yield return null;
			}
		}
		
		mIsTimeOut = !aWWW.isDone;

		// 成功
		mResult = aWWW;
	}
}
