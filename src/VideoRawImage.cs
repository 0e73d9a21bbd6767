/*
 * On start, downloads the video at videoURL, writes it to a fixed file under persistent data and
 * plays it from there. While it plays, the player's texture is copied to the RawImage every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using UnityEngine.Video;

public class VideoRawImage : MonoBehaviour
{
	public string videoURL;

	VideoPlayer m_VideoPlayer;
	RawImage m_RawImage;

	void Start()
	{
		m_VideoPlayer = GetComponent<VideoPlayer>();
		m_RawImage = GetComponent<RawImage>();
		// Turned off so the player does not start before the downloaded file has been saved and
		// assigned.
		m_VideoPlayer.playOnAwake = false;
		StartCoroutine(IEDownloadVideo(videoURL));
	}

	void Update()
	{
		if(m_VideoPlayer.isPlaying)
		{
			m_RawImage.texture = m_VideoPlayer.texture;
		}
	}

	IEnumerator IEDownloadVideo(string videoURL)
	{
		WWW www = new WWW(videoURL);
		yield return www;
		// Every successful run overwrites the same file; on failure only the error is logged and
		// the player is given no URL.
		if(string.IsNullOrEmpty(www.error))
		{
			File.WriteAllBytes(Application.persistentDataPath + "/VideoAdsEVROVIA.mp4", www.bytes);
			m_VideoPlayer.url = Application.persistentDataPath + "/VideoAdsEVROVIA.mp4";
			m_VideoPlayer.Play();
		}
		else
		{
			Debug.LogError(www.error);
		}
		www.Dispose();
	}
}
