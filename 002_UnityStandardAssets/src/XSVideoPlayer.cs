/*
 * Plays an mp4 from StreamingAssets/Video into a RenderTexture shown on a RawImage. Awake sizes
 * the texture, points the VideoPlayer at it and starts playback. OnDestroy detaches the texture
 * and destroys it.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

[RequireComponent(typeof(VideoPlayer))]
public class XSVideoPlayer : MonoBehaviour
{
	public Vector2 rtSize = new Vector2(1280f, 720f);

	public RawImage rawImage;

	private RenderTexture m_RenderTexture;

	private VideoPlayer m_VideoPlayer;

	public string assetName;

	private void Awake()
	{
		m_VideoPlayer = GetComponent<VideoPlayer>();
		if (m_VideoPlayer != null)
		{
			// The texture must exist before Play, so the first frames have a target.
			CreateRT();
			m_VideoPlayer.source = VideoSource.Url;
			m_VideoPlayer.renderMode = VideoRenderMode.RenderTexture;
			Play();
		}
	}

	private void CreateRT()
	{
		// The texture matches the image rect, but a side under 1 falls back to rtSize. A 0 x 0
		// rect gives 1280 x 720, and 800 x 0 gives 800 x 720.
		Vector2 vector = new Vector2(rawImage.rectTransform.rect.width, rawImage.rectTransform.rect.height);
		vector.x = ((vector.x < 1f) ? rtSize.x : vector.x);
		vector.y = ((vector.y < 1f) ? rtSize.y : vector.y);
		// RGB565 format with no depth buffer.
		m_RenderTexture = new RenderTexture((int)vector.x, (int)vector.y, 0, RenderTextureFormat.RGB565);
		((Object)m_RenderTexture).name = "XSVideoPlayer.CreateRT";
		rawImage.texture = m_RenderTexture;
		m_VideoPlayer.targetTexture = m_RenderTexture;
	}

	private void Play()
	{
		// An empty assetName leaves the player idle.
		if (!string.IsNullOrEmpty(assetName))
		{
			string text = Path.Combine(Application.streamingAssetsPath, $"Video/{assetName}.mp4");
			m_VideoPlayer.url = text;
			m_VideoPlayer.Play();
		}
	}

	private void OnDestroy()
	{
		// Both users of the texture are detached before it is destroyed.
		m_VideoPlayer.targetTexture = null;
		if ((bool)rawImage)
		{
			rawImage.texture = null;
		}
		if ((bool)m_RenderTexture)
		{
			Object.Destroy(m_RenderTexture);
			m_RenderTexture = null;
		}
	}
}
