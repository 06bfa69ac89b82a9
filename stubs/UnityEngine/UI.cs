// Stand-in for the engine's UI, EventSystems and SceneManagement namespaces, with only the members
// that src/, the start and the tests call. Not the engine.
namespace UnityEngine
{
	public class Canvas : Behaviour
	{
	}
}

namespace UnityEngine.UI
{
	public class Button : Behaviour
	{
	}
}

namespace UnityEngine.EventSystems
{
	public class PointerEventData
	{
	}

	public interface IPointerEnterHandler
	{
		void OnPointerEnter (PointerEventData eventData);
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>
		/// Clears the scene but what DontDestroyOnLoad keeps, and has the host build the named one.
		/// </summary>
		public static void LoadScene (string sceneName)
		{
			Host.scene.RemoveAll (g => !g.kept);
			Host.sceneName = sceneName;
			Host.Print ("scene " + sceneName);
			Host.build (sceneName);
		}
	}
}
