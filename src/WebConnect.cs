/// <summary>
/// サーバー接続クラスのコアクラス
/// HTTP(GET, POST, 暗号化通信)を実装
/// </summary>
using UnityEngine;
using System.Collections;

using System;							// Exception
using System.Net;						// WebClient
using System.Text;						// Encoding
using System.Collections.Specialized;	// NameValueCollection

/// <summary>
/// Holds the outcome of one request: a timeout flag, an error or a result text, and isDone turns
/// true once any of them is set. Both request methods call reset first, so one instance serves one
/// request at a time, and onDone lets subclasses parse the outcome.
/// </summary>
public class WebConnect
{
	// 暗号化キー
	private const string CRYPT_PASS = "YOUR_ENCRYPTION_KEY";

	/**
	 * プロパティ
	 */

	// モデル
	private bool mIsTimeOut;			// タイムアウトしたか
	private string mError;				// エラー文字列
	private string mResultText;			// サーバからの結果文字列

	/**
	 * コンストラクタ
	 */

	public WebConnect()
	{
	}
		
	public bool isTimeOut()
    {
		return mIsTimeOut;
	}
	
	public string getError() 
    {
		return mError;
	}

	public string getResultText() 
    {
		return mResultText;
	}

	/// <summary>
	/// Hook for subclasses; the base version does nothing. syncRequest calls it even after a
	/// failure, while asyncConnection calls it only on success.
	/// </summary>
	protected virtual void onDone(bool iIsCrypt)
    {
    }

	/**
	 * サーバーへのリクエスト実行完了しているか。
	 * @return
	 */
	public virtual bool isDone() 
    {
		if (mIsTimeOut || mError != null || mResultText != null) 
        {
			return true;
		}
		return false;
	}
	
	/**
	 * 初期化
	 */
	public virtual void reset() 
    {
		mIsTimeOut = false;
		mError = null;
		mResultText = null;
	}

	/**
	 * サーバー接続 (同期) 戻り値無し
	 * @param iUrl    URL
	 * @param iParams パラメータ辞書
	 * @param iIsCrypt パラメータの暗号化有無(任意)
	 */
	public void syncRequest(string iUrl, WebConnectParams iParams, SendParamType iSendParamType = SendParamType.POST, bool iIsCrypt = true)
    {
		// Clears the previous outcome so isDone reflects only this call.
		reset();
		
		WebClientEx aWebClientEx = new WebClientEx();
		NameValueCollection aNameValues = new NameValueCollection();
		string aJsonString = MiniJSON.Json.Serialize(iParams);
			
		// In encrypted mode the whole parameter set is sent as one JSON string, encrypted with a
		// new IV from generateIV(16), in the fields p and iv. In plain mode each value's ToString
		// is sent under its own key.
		if (iIsCrypt == true)
		{

			string aIv = AESCrypt.generateIV(16);
			string aEncryptData = AESCrypt.EncryptRJ256(CRYPT_PASS, aIv, aJsonString);

			// NameValueCollection POST形式
			aNameValues.Add("p", aEncryptData);
			aNameValues.Add("iv", aIv);
			//暗号化済みデータを送信。(GET はクエリ文字列で)							
		}
		else
		{
			foreach( string aKey in iParams.Keys )
			{
				aNameValues.Add(aKey, iParams[aKey].ToString());
			}
		}
			
		// 通信実行
		try
		{
			aWebClientEx.Encoding = Encoding.UTF8;
			byte[] aPushedBytes = null;
			if( iSendParamType == SendParamType.POST )
			{
				Debug.Log(iUrl);
				aPushedBytes = aWebClientEx.UploadValues(iUrl, aNameValues);
			}
			else
			{
				Debug.Log(iUrl);
				WWWForm aForm = new WWWForm();
				// For GET, WWWForm encodes the fields, and its body bytes are appended to the URL
				// after '?' as the query.
				foreach( string aKey in aNameValues.AllKeys )
				{
					aForm.AddField(aKey, aNameValues[aKey]);
				}

				aPushedBytes = aWebClientEx.DownloadData(iUrl+"?"+Encoding.UTF8.GetString(aForm.data));
			}
			mResultText = Encoding.UTF8.GetString(aPushedBytes);
		}
		catch (WebException aWebException)
		{
			Debug.LogWarning("WebException status = " + aWebException.Status + " /message = " + aWebException.Message);
			
			// Timeout and connection failure are told apart by the WebException status, which
			// WebClientEx rewrites for connection errors. Each branch stores its own code under
			// the PlayerPrefs key Error.
			if(aWebException.Status == WebExceptionStatus.Timeout)
			{
				Debug.LogWarning("タイムアウト");
				mIsTimeOut = true;
				PlayerPrefs.SetInt("Error", 992);	// タイムアウト
			}
			else if(aWebException.Status == WebExceptionStatus.ConnectFailure )
			{
				Debug.LogWarning("接続失敗");
				mError = aWebException.Message;
				PlayerPrefs.SetInt("Error", 991);	// 接続失敗
			}
			else
			{
				PlayerPrefs.SetInt("Error", 993);
				mError = aWebException.Message;
			}
		}
		catch (Exception aException)
		{
			mError = aException.ToString();
		}
		finally
		{
			if (aWebClientEx != null)
			{
				aWebClientEx.Dispose();
			}
		}
		
		onDone(iIsCrypt);
	}

	/**
	 * サーバー接続 (非同期)
	 * @param iUrl    URL
	 * @param iParams パラメータ辞書
	 * @param iIsCrypt パラメータの暗号化有無(任意)
	 */
	public YieldInstruction asyncRequest(MonoBehaviour iMonoBehavior, string iUrl, WebConnectParams iParams, float iTime = 30.0f , SendParamType iSendParamType = SendParamType.POST,  bool iIsCrypt = true)
    {
		reset();
	
		 // POSTパラメータ
		WWWForm aWwwForm = new WWWForm();

		// Unlike syncRequest, JSON serialization happens only in the encrypted branch here.
		if( iIsCrypt == true )
		{
			string aJsonString = MiniJSON.Json.Serialize(iParams);
			string aIv = AESCrypt.generateIV(16);

			string aOutEncryptData = AESCrypt.EncryptRJ256(CRYPT_PASS, aIv, aJsonString);
			aWwwForm.AddField("p", aOutEncryptData);
			aWwwForm.AddField("iv", aIv);
		}
		else 
		{
			aWwwForm = convertWebConnectParamToWWWForm(iParams);
		}

		// A caller can yield on the returned YieldInstruction, then read isTimeOut, getError or
		// getResultText.
		return iMonoBehavior.StartCoroutine(asyncConnection(iMonoBehavior, iUrl, aWwwForm, iTime, iSendParamType, iIsCrypt ));
	}

	// サーバー接続 http通信を行う (非同期)
	private IEnumerator asyncConnection(MonoBehaviour iMonoBehavior, string iUrl, WWWForm iWwwForm, float iTime = 30.0f, SendParamType iSendParamType = SendParamType.POST,  bool iIsCrypt = true)
	{
		WwwConnection aWwwConnection = new WwwConnection();
		yield return aWwwConnection.request(iSendParamType ,iUrl, iWwwForm, iMonoBehavior, iTime);
		
		// A timeout or error ends the coroutine before onDone, so subclasses only parse successful
		// bodies.
		if (aWwwConnection.isTimeOut())
		{
			mIsTimeOut = true;
			yield break;
		}

		var aResult = aWwwConnection.getResult();
		if (!string.IsNullOrEmpty(aResult.error))
		{
			mError = aResult.error;
			yield break;
		}

		mResultText = aResult.text;
		onDone(iIsCrypt);
	}

	// WWWFormにパラメータを格納する
	private WWWForm convertWebConnectParamToWWWForm(WebConnectParams iWebConnectParams)
	{
		WWWForm aWwwForm = new WWWForm ();
		foreach( string aKey in iWebConnectParams.Keys ) 
		{
			aWwwForm.AddField(aKey, iWebConnectParams[aKey].ToString());
		}
		return aWwwForm;
	}
}
