/*
 * Shows a debug-only on-screen overlay with frame rate, scene name, server type, screen resolution
 * and the player's name and character ID. Update counts frames and rebuilds the cached text once
 * per updateInterval of real time. OnGUI draws that text with a black outline, and neither method
 * does anything outside debug builds.
 */
using UnityEngine;
using System.Text;
using Script.GameSystem.Manager;

public class FPSCounter : MonoBehaviour
{
    // It calculates frames/second over each updateInterval,
    // so the display does not keep changing wildly.

    public GUIStyle textStyle;
    /// <summary>
    /// Seconds of real time per measurement; the text refreshes at most this often.
    /// </summary>
    public float updateInterval = 0.5f;

    private double lastInterval;
    private int frames = 0;
    private double fps;
    private Rect rect = new Rect(10, 10, 100, 20);
    private StringBuilder sb = new StringBuilder(10);

    /// <summary>
    /// Outline thickness in GUI pixels; the black copies are offset by this amount.
    /// </summary>
    public int pixel;

    void Start()
    {
        textStyle.font = BundlePatchManager.Instance.ResourcesLoad<GameObject>("Inside/Font/Font Default").GetComponent<UIFont>().dynamicFont;
        lastInterval = Time.realtimeSinceStartup;
        frames = 0;
    }

    void Update()
    {
        if (Debug.isDebugBuild)
        {
            ++frames;
            float timeNow = Time.realtimeSinceStartup;
            if (timeNow > lastInterval + updateInterval)
            {
                // Average over the elapsed interval; for example, 31 frames over 0.52 seconds
                // gives about 59.6 FPS.
                fps = frames / (timeNow - lastInterval);

                frames = 0;
                lastInterval = timeNow;
                sb.Length = 0;
                sb.Append("FPS: ").AppendFormat("{0:f2}", fps);
                sb.AppendLine();
                sb.Append("Scene: ").Append(Script.GameSystem.Manager.LoadingManager.loadedLevelName);
                sb.AppendLine();
                sb.Append("Server: ").Append(NetworkManager.Instance.mServerType);
                sb.AppendLine();
                sb.Append("Resol: ").Append(Screen.width).Append("x").Append(Screen.height);
                sb.AppendLine();
                sb.Append("Name: ").Append(SaveDataManager.Instance.m_PlayerData == null ? string.Empty : SaveDataManager.Instance.m_PlayerName);
                sb.Append(", ").Append(SaveDataManager.Instance.m_PlayerData == null ? string.Empty : SaveDataManager.Instance.m_PlayerData.m_UserCharacterData.CharacterID.ToString());
                // The font follows screen density; for example, a CustomDPI of 326 gives a font
                // size of 15.
                textStyle.fontSize = Mathf.RoundToInt(OptionManager.Instance.CustomDPI * 0.04601f);
            }
        }
    }

    /// <summary>
    /// Draws the text four times in black, shifted left, right, up and down by pixel, then once in
    /// white at the original spot. The offsets cancel, so rect ends where it began. The label skin
    /// is swapped for textStyle during drawing and restored afterwards.
    /// </summary>
    void OnGUI()
    {
        if (Debug.isDebugBuild)
        {
            var a_Temp = GUI.skin.label;
            GUI.skin.label = new GUIStyle(textStyle);
            GUI.color = Color.black;
            rect.x -= pixel;
            GUI.Label(rect, sb.ToString());
            rect.x += pixel * 2;
            GUI.Label(rect, sb.ToString());
            rect.x -= pixel;
            rect.y -= pixel;
            GUI.Label(rect, sb.ToString());
            rect.y += pixel * 2;
            GUI.Label(rect, sb.ToString());
            rect.y -= pixel;
            GUI.color = Color.white;
            GUI.Label(rect, sb.ToString());
            GUI.skin.label = a_Temp;
        }
    }
}
