/*
 * A Graphic with an empty mesh that ignores material and vertex dirty calls, so it draws nothing.
 */
using UnityEngine;

namespace XGUI
{
	[ExecuteInEditMode]
	public class XNoDrawingView : UnityEngine.UI.Graphic
	{
		
		public override void SetMaterialDirty()
		{

		}
		public override void SetVerticesDirty()
		{

		}
		protected override void OnPopulateMesh(UnityEngine.UI.VertexHelper vh)
		{
			vh.Clear();
		}
	}
}
