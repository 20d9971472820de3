/*
 * A UI Graphic that draws nothing, because its mesh is always cleared.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI
{
	public class UIEmptyGraphic : Graphic {

		protected override void OnPopulateMesh (VertexHelper vh)
		{
			vh.Clear ();
		}
	}
}
