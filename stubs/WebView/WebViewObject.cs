// Plain stand-in for the native web view plugin's WebViewObject: it keeps the page address with a
// back/forward history and the scripts run on the page. No page is drawn; the log names its address.
using System;
using System.Collections.Generic;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	readonly List<string> history = new List<string>();
	int current = -1;
	readonly List<string> scripts = new List<string>();

	public string Url { get { return current >= 0 ? history[current] : null; } }
	internal int LoadCount { get; private set; }

	/// <summary>The callback would receive the messages the page sends; the stand-in's page sends none.</summary>
	public void Init(Action<string> cb)
	{
	}

	public void LoadURL(string url)
	{
		if (string.IsNullOrEmpty(url)) return;
		// A new page drops the forward history, as a browser does.
		if (current + 1 < history.Count) history.RemoveRange(current + 1, history.Count - current - 1);
		history.Add(url);
		current = history.Count - 1;
		Load();
	}

	public void EvaluateJS(string js)
	{
		scripts.Add(js);
	}

	public void SetVisibility(bool v)
	{
	}

	/// <summary>Insets of the view from the screen edges, in pixels.</summary>
	public void SetMargins(int left, int top, int right, int bottom)
	{
	}

	public void ControlBack()
	{
		if (current <= 0) return;
		current--;
		Load();
	}

	public void ControlForward()
	{
		if (current + 1 >= history.Count) return;
		current++;
		Load();
	}

	public void ControlRefresh()
	{
		if (current >= 0) Load();
	}

	void Load()
	{
		LoadCount++;
		// A page is loaded afresh, so the scripts evaluated on the old one are gone.
		scripts.Clear();
		// No page is drawn: the log names the address the view shows.
		Debug.Log("WebView: " + Url);
	}

	void OnDestroy()
	{
	}
}
