// Replacement for NGUI's UIInput: a text field shown through a label; value changes fire onChange and Submit fires onSubmit.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum Validation { None, Integer, Float, Alphanumeric, Username, Name, Filename }
	public enum KeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	/// <summary>The field whose onChange or onSubmit list is running; null otherwise.</summary>
	public static UIInput current;

	/// <summary>The label that shows the text (or the default text while the field is empty).</summary>
	public UILabel label;
	/// <summary>The device keyboard the field asks for.</summary>
	public KeyboardType keyboardType = KeyboardType.Default;
	/// <summary>Which characters typing may enter.</summary>
	public Validation validation = Validation.None;
	/// <summary>The most characters typing may enter; 0 for no limit.</summary>
	public int characterLimit = 0;
	public Color activeTextColor = Color.white;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected string mValue;
	[NonSerialized] protected string mDefaultText = "";
	[NonSerialized] protected Color mDefaultColor = Color.white;
	[NonSerialized] protected bool mDoInit = true;

	/// <summary>The text the label shows while the field is empty; at first the label's own text.</summary>
	public string defaultText
	{
		get
		{
			if (mDoInit) Init();
			return mDefaultText;
		}
		set
		{
			if (mDoInit) Init();
			mDefaultText = value ?? "";
			UpdateLabel();
		}
	}

	/// <summary>The text in the field. Setting a different one updates the label and runs onChange.</summary>
	public string value
	{
		get
		{
			if (mDoInit) Init();
			return mValue ?? "";
		}
		set
		{
			if (mDoInit) Init();
			if (value == null) value = "";
			if (mValue == value) return;
			mValue = value;
			UpdateLabel();
			if (current == null)
			{
				current = this;
				try { EventDelegate.Execute(onChange); }
				finally { current = null; }
			}
		}
	}

	/// <summary>Runs onSubmit with current set to this field, as pressing Return on the device keyboard does.</summary>
	public void Submit()
	{
		if (!NGUITools.GetActive(this) || current != null) return;
		current = this;
		try { EventDelegate.Execute(onSubmit); }
		finally { current = null; }
	}

	/// <summary>The text as typing it would enter it: characters the validation refuses are left out, and it stops at the character limit.</summary>
	public string Validate(string val)
	{
		if (string.IsNullOrEmpty(val)) return "";
		var sb = new StringBuilder(val.Length);
		foreach (char c in val)
		{
			if (characterLimit > 0 && sb.Length >= characterLimit) break;
			char ch = Validate(sb.ToString(), sb.Length, c);
			if (ch != 0) sb.Append(ch);
		}
		return sb.ToString();
	}

	/// <summary>The character entered at pos when ch is typed, by the field's validation; 0 when it is refused.</summary>
	protected char Validate(string text, int pos, char ch)
	{
		switch (validation)
		{
			case Validation.Integer:
				if (ch >= '0' && ch <= '9') return ch;
				return ch == '-' && pos == 0 && !text.Contains("-") ? ch : (char)0;
			case Validation.Float:
				if (ch >= '0' && ch <= '9') return ch;
				if (ch == '-' && pos == 0 && !text.Contains("-")) return ch;
				return ch == '.' && !text.Contains(".") ? ch : (char)0;
			case Validation.Alphanumeric:
				return ch < 128 && char.IsLetterOrDigit(ch) ? ch : (char)0;
			case Validation.Username:
				if (ch >= 'A' && ch <= 'Z') return (char)(ch - 'A' + 'a');
				return (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9') ? ch : (char)0;
			case Validation.Name:
			{
				char prev = pos > 0 ? text[pos - 1] : ' ';
				if (char.IsLetter(ch)) return prev == ' ' || prev == '\'' ? char.ToUpperInvariant(ch) : char.ToLowerInvariant(ch);
				if (ch == ' ' || ch == '\'') return pos > 0 && prev != ' ' && prev != '\'' ? ch : (char)0;
				return (char)0;
			}
			case Validation.Filename:
				return Array.IndexOf(System.IO.Path.GetInvalidFileNameChars(), ch) >= 0 || ch == ':' || ch == '*' || ch == '?' ? (char)0 : ch;
			default:
				return ch;
		}
	}

	protected void Init()
	{
		mDoInit = false;
		if (label != null)
		{
			mDefaultText = label.text;
			mDefaultColor = label.color;
			label.supportEncoding = false;
		}
	}

	/// <summary>Shows the value in the label, or the default text in its first color while the field is empty.</summary>
	void UpdateLabel()
	{
		if (label == null) return;
		if (string.IsNullOrEmpty(mValue))
		{
			label.text = mDefaultText;
			label.color = mDefaultColor;
		}
		else
		{
			label.text = mValue;
			label.color = activeTextColor;
		}
	}

	protected virtual void Start()
	{
		if (mDoInit) Init();
		UpdateLabel();
	}
}
