// Stand-in for TextMesh Pro (TMPro): src/ only imports the namespace, so it holds the text component alone, keeping its text.
namespace TMPro
{
	public class TMP_Text : UnityEngine.MonoBehaviour
	{
	}
}
