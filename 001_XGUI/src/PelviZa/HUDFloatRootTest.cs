/*
 * Holds inspector values for a HUD float test: text, direction, an autoplay string and its
 * interval.
 */
using UnityEngine;

namespace PelviZa
{
	public class HUDFloatRootTest : MonoBehaviour
	{
        public string str = "+123";
        public HUDTextGroup.Direction dir = HUDTextGroup.Direction.Up;
        public string autoPlay = "";
        public float autoPlayInterval = 0.2f;

	}
} // namespace PelviZa
