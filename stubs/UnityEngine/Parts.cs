// Stand-in for Unity 4's cameras, colliders, rigidbodies, particles, animations and audio. No
// rendering, physics or sound: they hold state; blank clips have no length, so a non-looping
// Play counts as playing only during the frame it was called in.
using System;

namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		/// <summary>A pinhole ray from the camera through the screen point (pixels, origin bottom left).</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			float half = Screen.height / 2f, t = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
			Vector3 d = new Vector3((position.x - Screen.width / 2f) / half * t, (position.y - half) / half * t, 1);
			return new Ray(transform.position, transform.rotation * d);
		}
	}

	public class Collider : Component
	{
		public PhysicMaterial material;
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public sealed class MeshCollider : Collider
	{
		public bool convex;
	}

	public sealed class PhysicMaterial : Object
	{
		public PhysicMaterial() { }
		public PhysicMaterial(string name) { this.name = name; }
	}

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f, drag, angularDrag = 0.05f, sleepVelocity = 0.14f;
		public bool useGravity = true, isKinematic;

		public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (mode == ForceMode.Force || mode == ForceMode.Impulse) force /= mass;
			if (mode == ForceMode.Force || mode == ForceMode.Acceleration) force *= Time.deltaTime;
			velocity += force;
		}
		public void Sleep() => velocity = Vector3.zero;
	}

	public sealed class ParticleSystem : Component
	{
		public bool enableEmission = true;
		int playFrame = -1;
		public bool isPlaying => Time.frameCount == playFrame;
		public void Play(bool withChildren)
		{
			playFrame = Time.frameCount;
			if (withChildren)
				foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.playFrame = playFrame;
		}
	}

	public class ParticleEmitter : Component
	{
		public bool emit = true;
		/// <summary>A burst; nothing is drawn.</summary>
		public void Emit() { }
	}

	public sealed class ParticleAnimator : Component
	{
		public bool autodestruct;
	}

	public enum AnimationPlayMode { Stop = 0, Queue = 1, Mix = 2 }

	public sealed class Animation : Behaviour
	{
		int playFrame = -1;
		public bool isPlaying => Time.frameCount == playFrame;
		public bool Play() { playFrame = Time.frameCount; return true; }
		[Obsolete("use PlayMode instead of AnimationPlayMode.")]
		public bool Play(string animation, AnimationPlayMode mode) => Play();
		public void Stop() => playFrame = -1;
	}

	public sealed class AudioClip : Object
	{
		internal AudioClip(string name) { this.name = name; }
		public float length => 0f;
	}

	/// <summary>Prints what it plays; a looping source plays until Stop.</summary>
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop, mute;
		int playFrame = -1;
		public bool isPlaying => clip != null && playFrame >= 0 && (loop || Time.frameCount == playFrame);

		public void Play()
		{
			if (clip == null) return;
			playFrame = Time.frameCount;
			if (!mute) Engine.Print("[audio] play " + clip.name + (loop ? " (loop)" : ""));
		}
		public void Stop()
		{
			if (clip != null) Engine.Print("[audio] stop " + clip.name);
			playFrame = -1;
		}
	}
}
