/*
 * Starts injection and obscured-type cheat detection two seconds after Start. Both detections go
 * to one handler, which asks the network manager to quit the application with a localized message
 * and sets the login state to Logout.
 */
using CodeStage.AntiCheat.Detectors;
using System.Collections;
using Script.Data.Enum;
using UnityEngine;

public class CheatingDetectors : MonoBehaviour {

	private IEnumerator Start()
    {
        // Start runs as a coroutine, so this wait delays both detectors without blocking frames.
        yield return new WaitForSeconds(2f);
        InjectionDetector.StartDetection(OnInjectionDetected);
        ObscuredCheatingDetector.StartDetection(OnObscuredTypeCheatingDetected);
		ObscuredCheatingDetector.Instance.autoDispose = true;
		ObscuredCheatingDetector.Instance.keepAlive = true;
    } 

	private void OnSpeedHackDetected()
    {
		Constants.LogError("Speed hack detected!");
        onCheatingDetect();
	}

	private void OnInjectionDetected()
    {
		Constants.LogError("Injection detected!");
        onCheatingDetect();
	}

	private void OnObscuredTypeCheatingDetected()
    {
		Constants.LogError("Obscured type cheating detected!");
        onCheatingDetect();
	}

	private void OnWallHackDetected()
    {
		Constants.LogError("Wall hack detected!");
        onCheatingDetect();
	}
    
    private void onCheatingDetect()
    {
		NonCreateSingleton<NetworkManager>.Instance.AutoApplicationQuit(E_LocalizeKey.A1117);
		NonCreateSingleton<LoginManager>.Instance.LoginState = LoginManager.E_LoginState.Logout;
    }
}
