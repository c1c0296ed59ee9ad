// Plain stand-ins for the anti-cheat kit's detectors: StartDetection puts the detector on a
// scene object and keeps the callback. The stand-in detects nothing by itself; only the host's
// Detect (a test's own call) reports a detection.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors
{
	public abstract class ActDetectorBase : MonoBehaviour
	{
		const string ContainerName = "Anti-Cheat Detectors";

		/// <summary>Called on a detection; the stand-in has no check that would call it.</summary>
		protected Action onDetection;

		/// <summary>Destroy the detector after it has reported a detection.</summary>
		public bool autoDispose = true;

		/// <summary>Keep the detector's object when another scene is loaded.</summary>
		public bool keepAlive
		{
			get { return keepAliveRaw; }
			set
			{
				keepAliveRaw = value;
				if (value) DontDestroyOnLoad(gameObject);
			}
		}
		bool keepAliveRaw;

		/// <summary>The host's call: a detection, reported as the kit does (the detector goes when autoDispose is set).</summary>
		public void Detect()
		{
			if (onDetection != null) onDetection();
			if (autoDispose) Destroy(this);
		}

		protected static T GetOrCreate<T>() where T : ActDetectorBase
		{
			T found = FindObjectOfType<T>();
			if (found != null) return found;
			GameObject container = GameObject.Find(ContainerName) ?? new GameObject(ContainerName);
			return container.AddComponent<T>();
		}
	}

	/// <summary>Watches for foreign assemblies loaded into the game. Finds none on the stand-in.</summary>
	public class InjectionDetector : ActDetectorBase
	{
		static InjectionDetector instance;

		public static void StartDetection(Action callback)
		{
			if (instance == null) instance = GetOrCreate<InjectionDetector>();
			instance.onDetection = callback;
		}
	}

	/// <summary>Watches the obscured types for changed memory. Finds none on the stand-in.</summary>
	public class ObscuredCheatingDetector : ActDetectorBase
	{
		static ObscuredCheatingDetector instance;

		public static ObscuredCheatingDetector Instance { get { return instance; } }

		public static void StartDetection(Action callback)
		{
			if (instance == null) instance = GetOrCreate<ObscuredCheatingDetector>();
			instance.onDetection = callback;
		}
	}
}
