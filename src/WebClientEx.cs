/// <summary>
/// WebClientクラスのMonoBehavior向け拡張クラス
/// </summary>
using UnityEngine;

using System;
using System.Net;		// WebClient, CredentialCachei
using System.Text;		// Encoding
using System.Collections.Specialized; // NameValueCollection

public class WebClientEx : WebClient
{
	/// <summary>
	/// Default timeout of 30000 ms (30 seconds), used by the parameterless constructor.
	/// </summary>
	private const int TIME_OUT_DEFAULT = 30000;
	// タイムアウト(ミリ秒)
	private int mTimeOutSpan;
	
	/**
	 * コンストラクタ
	 */
	public WebClientEx() : this(TIME_OUT_DEFAULT)
	{
	}

	/**
	 * コンストラクタ
	 * @param iTimeOut	タイムアウト時間
	 */
	public WebClientEx(int iTimeOutSpan)
	{
		mTimeOutSpan = iTimeOutSpan;
	}

	/**
	 * タイムアウト時間の取得
	 * @return タイムアウト時間
	 */
	public int getTimeOutSpan()
	{
		return mTimeOutSpan;
	}

	/**
	 * タイムアウト時間を設定
	 * @param iTimeOutSpan タイムアウト時間
	 */
	public void setTimeOutSpan(int iTimeOutSpan)
	{
		mTimeOutSpan = iTimeOutSpan;
	}

	protected override WebRequest GetWebRequest(Uri iUrl)
	{
		WebRequest aWebRequest = base.GetWebRequest(iUrl);
		// Each request this client creates takes the current mTimeOutSpan, so setTimeOutSpan only
		// affects requests made after the call.
		aWebRequest.Timeout = mTimeOutSpan;
		return aWebRequest;
	}

	/**
	 * 接続できなかった時は ConnectFailure として返す (.NET は UnknownError で返すため)
	 */
	protected override WebResponse GetWebResponse(WebRequest iRequest)
	{
		try
		{
			return base.GetWebResponse(iRequest);
		}
		catch (WebException aWebException) when (aWebException.InnerException is System.Net.Http.HttpRequestException aHttpException
			&& aHttpException.HttpRequestError == System.Net.Http.HttpRequestError.ConnectionError)
		{
			// Only a WebException wrapping an HttpRequestException with ConnectionError is
			// rethrown here, now with status ConnectFailure and that HttpRequestException as its
			// inner exception. All other exceptions pass through unchanged.
			throw new WebException(aWebException.Message, aHttpException, WebExceptionStatus.ConnectFailure, null);
		}
	}
}
