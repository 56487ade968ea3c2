/*
 * Tints an Image between two colours according to its fill amount, shaped by an easing curve,
 * every Update, in edit mode as well as play mode.
 */
using UnityEngine;
using UnityEngine.UI;


[RequireComponent(typeof(Image))]
[ExecuteInEditMode]
public class XImageColorFollowFillAmount : MonoBehaviour
{
	public UnityEngine.UI.Image image;

	public TinyGame.Easing.Ease easeType = TinyGame.Easing.Ease.InQuad;

    public Color color0 = Color.white;
	public Color color1 = Color.white;
	public void Awake()
	{
		image =GetComponent<Image>();
	}

    private void Update()
    {
        if (image == null)
		{
			return;
		}
		// Color.Lerp clamps its factor to 0..1, so eased values outside that range still give
		// color0 or color1.
		image.color = Color.Lerp(color0, color1, TinyGame.Easing.DoEasing(easeType, image.fillAmount));
	}
}
