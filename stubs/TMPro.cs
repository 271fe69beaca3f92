// Stand-in for TextMesh Pro (TMPro): the text keeps its font and material; nothing is drawn.
using UnityEngine;

namespace TMPro
{
	public class TMP_FontAsset : Object { }

	public class TextMeshProUGUI : Behaviour
	{
		public TMP_FontAsset font;
		public Material fontMaterial = new Material (Shader.Find ("TextMeshPro/Distance Field"));
	}
}
