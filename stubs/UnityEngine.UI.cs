// Stand-in for Unity's UI and event system (UnityEngine.UI, UnityEngine.EventSystems): only the
// members the game uses. No renderer is rebuilt; Draw builds a graphic's mesh as the canvas would.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;

		public VertexHelper Draw()
		{
			VertexHelper vh = new VertexHelper();
			OnPopulateMesh(vh);
			return vh;
		}

		// A quad over the graphic's rectangle.
		protected virtual void OnPopulateMesh(VertexHelper vh)
		{
			vh.Clear();
			RectTransform rect = transform as RectTransform;
			Vector2 half = rect == null ? Vector2.zero : rect.sizeDelta * 0.5f;
			vh.AddVert(new Vector3(-half.x, -half.y));
			vh.AddVert(new Vector3(-half.x, half.y));
			vh.AddVert(new Vector3(half.x, half.y));
			vh.AddVert(new Vector3(half.x, -half.y));
			vh.AddTriangle(0, 1, 2);
			vh.AddTriangle(2, 3, 0);
		}
	}

	public class VertexHelper
	{
		List<Vector3> vertices = new List<Vector3>();
		List<int> indices = new List<int>();

		public int currentVertCount { get { return vertices.Count; } }

		public void Clear() { vertices.Clear(); indices.Clear(); }
		public void AddVert(Vector3 position) { vertices.Add(position); }
		public void AddTriangle(int a, int b, int c) { indices.Add(a); indices.Add(b); indices.Add(c); }
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic { }

	public class InputField : MonoBehaviour
	{
		public string text = "";
	}
}

namespace UnityEngine.EventSystems
{
	public class BaseEventData { }

	public class PointerEventData : BaseEventData
	{
		public Vector2 position;
	}
}
