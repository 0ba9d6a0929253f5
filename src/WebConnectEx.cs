/// <summary>
/// サーバー接続クラスの拡張クラス
/// サーバーが決められたレスポンス形式の場合使用する
/// </summary>
using UnityEngine;
using System.Collections;

using System;
using System.Net;						// WebClient
using System.Text;						// Encoding
using System.Collections.Specialized;	// NameValueCollection

/// <summary>
/// Expects a JSON reply with returnCode and result. onDone fills mReturnCode and mResult, and when
/// the request was encrypted it decrypts the result's data using its iv.
/// </summary>
public class WebConnectEx : WebConnect
{
	/**
	 * プロパティ
	 */

	// モデル
	private int mReturnCode;
	private IDictionary mResult;

	/// <summary>
    /// コンストラクタ
    /// </summary>
	public WebConnectEx()
	{
	}

	/// <summary>
    /// サーバから応答が返ってきたリターンコードを返す
    /// </summary>
	public int getReturnCode()
    {
		return mReturnCode;
	}

	 /// <summary>
    /// サーバから応答が返ってきた情報を返す
    /// </summary>
	public IDictionary getResult()
    {
		return mResult;
	}

	/// <summary>
    /// サーバーへのリクエスト実行完了しているか。
    /// </summary>
	public override bool isDone() 
    {
		// Counts as done once a nonzero return code or a result has been parsed; otherwise it
		// falls back to the base checks.
		if (mReturnCode != 0 || mResult != null) 
        {
			return true;
		}
		
		return base.isDone();
	}

	/// <summary>
    /// 初期化
    /// </summary>
	public override void reset()
    {
		base.reset();
		
		if (mResult != null) 
        {
			mResult.Clear();
			mResult = null;
		}
		
		mReturnCode = 0;
	}

	 /// <summary>
    /// サーバーから返ってきた文字列を分析(終了時)する
    /// </summary>
	protected override void onDone(bool iIsCrypt)
    {
		parseResultText(getResultText(), iIsCrypt);
	}

	// サーバーから返ってきた文字列を分析
	private void parseResultText(string aWwwString, bool iIsCrypt)
	{
		if( aWwwString == null )
		{
			return;
		}
		
		var aParseResult =  MiniJSON.Json.Deserialize(aWwwString) as System.Collections.Generic.IDictionary<string, object>;
		if( aParseResult == null )
		{
			return;
		}

		// A reply without returnCode makes the dictionary indexer throw KeyNotFoundException. A
		// result that is not a JSON object leaves mResult null and skips decryption.
		mReturnCode = System.Convert.ToInt32(aParseResult[ "returnCode" ]);
		mResult     = aParseResult["result"] as System.Collections.IDictionary;

		if( iIsCrypt && mResult != null )
		{
			string aIv   = mResult["iv"].ToString();
			string aData = mResult["data"].ToString();
			// Decrypts with Const.PASSPHRASE, not the CRYPT_PASS used for sending. The plaintext
			// is parsed again as JSON and replaces mResult, which becomes null if it is not an
			// object.
			string aResultdata = AESCrypt.DecryptRJ256(Const.PASSPHRASE , aIv ,aData );

			var aParseAgainResult =  MiniJSON.Json.Deserialize(aResultdata) as System.Collections.Generic.IDictionary<string, object>;
			mResult = aParseAgainResult as System.Collections.IDictionary;
			Debug.Log("plain text : "+ aResultdata);
		}
	}
}
