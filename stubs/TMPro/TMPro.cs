// Stand-in for TextMesh Pro's text components.
using UnityEngine;

namespace TMPro
{
	public class TMP_Text : MonoBehaviour
	{
		public string text { get; set; } = string.Empty;

		public Color color { get; set; } = Color.white;
	}

	public class TextMeshPro : TMP_Text
	{
	}
}
