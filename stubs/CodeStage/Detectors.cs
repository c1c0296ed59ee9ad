// Plain stand-ins for the anti-cheat kit's detectors: StartDetection puts the detector on a
// scene object. The stand-in detects nothing.
using System;
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors
{
	public abstract class ActDetectorBase : MonoBehaviour
	{
		const string ContainerName = "Anti-Cheat Detectors";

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
		}
	}
}
