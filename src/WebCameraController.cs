/*
 * Shows the device camera feed on a RawImage. initilize must run first, because it activates the
 * image and caches the RawImage that play uses. play creates one WebCamTexture on first use,
 * starts it if it is stopped, and runs a coroutine. The coroutine waits for the first camera
 * frame, then sizes the image width so the camera's aspect ratio holds at the image's height, and
 * finally rotates the image on phones and flips it on Android.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WebCameraController : MonoBehaviour {


	public GameObject _rawImage;

	UnityEngine.UI.RawImage _target;
	
	public GameObject _getImage;
	
	UnityEngine.UI.RawImage _getTarget;

	WebCamTexture m_WebCameraTexture;

	public void initilize()
	{
		_rawImage.SetActive (true);

		_target = _rawImage.GetComponent<UnityEngine.UI.RawImage> ();
	}

	public void play(){
		if (m_WebCameraTexture == null) {
			m_WebCameraTexture = new WebCamTexture ();
		}
		if (m_WebCameraTexture.isPlaying == false) {
			_target.texture = m_WebCameraTexture;
			m_WebCameraTexture.Play ();
		}
		// The coroutine starts on every call, even when the camera is already running, so sizing
		// is reapplied each time.
		StartCoroutine ( fixSizeAsync() );
	}

	public void stop(){
		if (m_WebCameraTexture != null) {
			m_WebCameraTexture.Stop();
			// The texture is detached, which blanks the image, but the WebCamTexture object is
			// kept for the next play.
			_target.texture = null;
		}
	}

	IEnumerator loadScreen (){
		//デバイスで撮影した画像描画後、テクスチャ化
		yield return new WaitForEndOfFrame ();
		RectTransform targetTransform = _target.rectTransform;
		Texture2D texture = new Texture2D ((int)targetTransform.rect.width, (int)targetTransform.rect.height);
		// ReadPixels copies from the current render target starting at its bottom-left corner,
		// which is why the read waits for the end of the frame.
		texture.ReadPixels (new Rect (0f, 0f, targetTransform.rect.width, targetTransform.rect.height), 0, 0);
		texture.Apply ();
	}
	
	//アスペクトを保ち、高さを画面に対してピッタリにする
	IEnumerator fixSizeAsync() {
		// wait until finished initialization
		while (m_WebCameraTexture != null && !m_WebCameraTexture.didUpdateThisFrame) {
			yield return null;
		}
		if (m_WebCameraTexture != null) {
			//RECTの取得
			RectTransform rawImageRectTrans = _target.rectTransform;
			//WebCamTextureの幅をターゲットの高さに対してピッタリにする(アスペクトは保たれる)
			float size = m_WebCameraTexture.width * (rawImageRectTrans.rect.height/m_WebCameraTexture.height);
			//本来は上の引数だけで突っ込むことで、RectTransform.sizeDeltaにアスペクト比を保ったデータが入る
			_target.GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal,size);

			//基本的に横持ちの時に逆向きになっているはずなので
			//スマホのときは画像を反転する処理
			if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
				// The angle is assigned, not added, so repeated calls do not keep turning the
				// image.
				rawImageRectTrans.localEulerAngles = Vector3.forward * -90;
			}

			//描画が上下逆だった時の対処
			if (Application.platform == RuntimePlatform.Android) {
				rawImageRectTrans.localScale = new Vector3( 1, -1, 1 );
			}
		}
	}

}
