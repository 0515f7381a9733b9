// Stand-in for the Unity engine (not the engine): a camera, orthographic only, that maps screen
// points to rays into the world and world points to the screen. Nothing is rendered.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		/// <summary>Half the height of the view, in world units.</summary>
		public float orthographicSize = 5;

		/// <summary>The first enabled camera of the scene.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
					if (c.enabled) return c;
				return null;
			}
		}

		float HalfWidth => orthographicSize * Screen.width / Screen.height;

		/// <summary>A screen point in pixels from the bottom left.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float u = (position.x / Screen.width * 2 - 1) * HalfWidth;
			float v = (position.y / Screen.height * 2 - 1) * orthographicSize;
			return new Ray(transform.position + transform.right * u + transform.up * v, transform.forward);
		}

		/// <summary>Pixels from the bottom left, and the distance in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 d = position - transform.position;
			float u = Vector3.Dot(d, transform.right) / HalfWidth, v = Vector3.Dot(d, transform.up) / orthographicSize;
			return new Vector3((u + 1) / 2 * Screen.width, (v + 1) / 2 * Screen.height, Vector3.Dot(d, transform.forward));
		}
	}
}
