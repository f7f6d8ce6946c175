// Stand-in for the Unity engine: the UI elements that TestCanvas holds, and placeholders for the
// namespaces that the scripts import and do not use. It is not the engine.
namespace UnityEngine.UI
{
	public class InputField
	{
		public string text = string.Empty;
	}

	public class Text
	{
		public string text = string.Empty;
	}

	public class Toggle
	{
		public bool isOn;
	}

	public class Dropdown
	{
		public int value;
	}
}

namespace UnityEngine.SceneManagement
{
	public class SceneManager
	{
	}
}

namespace UnityEngine.Networking
{
	public class UnityWebRequest
	{
	}
}
