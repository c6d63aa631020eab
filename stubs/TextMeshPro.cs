// Stand-in for TextMesh Pro: a text component holding its text and alpha.
using UnityEngine;

namespace TMPro {
	public class TextMeshPro : MonoBehaviour {
		public string text = string.Empty;
		public float alpha = 1f;
	}
}
