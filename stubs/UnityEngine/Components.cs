// Stand-in for the Unity engine: camera, renderer, sound, particles and GUI texture. Nothing is drawn or heard.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;
		public float nearClipPlane = 0.3f;

		/// <summary>The enabled camera on the active object tagged "MainCamera".</summary>
		public static Camera main {
			get {
				return World.objects.Where(go => go.tag == "MainCamera" && go.activeInHierarchy)
					.Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
			}
		}

		/// <summary>Viewport x and y run 0..1 from the bottom left; z is the distance before the camera.</summary>
		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfHeight = (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * position.z;
			float halfWidth = halfHeight * Screen.width / Screen.height;
			return transform.position + transform.forward * position.z
				+ transform.right * (position.x * 2 - 1) * halfWidth + transform.up * (position.y * 2 - 1) * halfHeight;
		}
	}

	public class Renderer : Component
	{
		/// <summary>A unit cube under the transform.</summary>
		public Bounds bounds { get { return Bounds.Around(transform, Vector3.zero, Vector3.one); } }
	}

	public class AudioSource : Behaviour
	{
		public bool mute;
		public float volume = 1;
		public float pitch = 1;
		public bool loop;

		public void Play() {}
	}

	public class ParticleSystem : Component
	{
		public float emissionRate;
		public float startSpeed;

		public void Play() {}
	}

	public class TrailRenderer : Renderer
	{
		public float time;
	}

	public class GUITexture : Behaviour
	{
		public Rect pixelInset;
	}
}
