// Stand-in for Unity's UI module (the engine is not rebuilt here): only the members the code calls.
namespace UnityEngine.UI
{
	public class Text : MonoBehaviour { public string text = ""; }

	public class Image : MonoBehaviour
	{
		public Sprite sprite;
		public Color color = new Color(1f, 1f, 1f);
	}

	public class Button : MonoBehaviour { public bool interactable = true; }

	public class Slider : MonoBehaviour { public float value; }

	public class Toggle : MonoBehaviour { public bool isOn; }

	public class ScrollRect : MonoBehaviour { public float verticalNormalizedPosition = 1f; }

	public interface ICanvasRaycastFilter
	{
		bool IsRaycastLocationValid(Vector2 sp, Camera eventCamera);
	}
}

namespace UnityEngine.SceneManagement
{
	// Stand-in: LoadScene records the scene asked for; the host loads it at the end of the frame.
	public static class SceneManager
	{
		public static string requested;

		public static void LoadScene(string sceneName) { requested = sceneName; }
	}
}
