// Replacement for NGUI's UIInput: a text field shown through a label; value changes fire onChange and Submit fires onSubmit.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum InputType { Standard, AutoCorrect, Password }
	public enum Validation { None, Integer, Float, Alphanumeric, Username, Name, Filename }
	public enum KeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }
	public enum OnReturnKey { Default, Submit, NewLine }

	public delegate char OnValidate(string text, int charIndex, char addedChar);

	/// <summary>The field whose onChange or onSubmit list is running; null otherwise.</summary>
	public static UIInput current;
	/// <summary>The field that has the input focus.</summary>
	public static UIInput selection;

	/// <summary>The label that shows the text (or the default text while the field is empty).</summary>
	public UILabel label;
	public InputType inputType = InputType.Standard;
	public OnReturnKey onReturnKey = OnReturnKey.Default;
	public KeyboardType keyboardType = KeyboardType.Default;
	public bool hideInput = false;
	public Validation validation = Validation.None;
	/// <summary>The most characters the field takes; 0 for no limit.</summary>
	public int characterLimit = 0;
	/// <summary>When set, the value is kept in PlayerPrefs under this key.</summary>
	public string savedAs;
	public Color activeTextColor = Color.white;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[NonSerialized] public OnValidate onValidate;

	[SerializeField] protected string mValue;
	[NonSerialized] protected string mDefaultText = "";
	[NonSerialized] protected Color mDefaultColor = Color.white;
	[NonSerialized] protected bool mDoInit = true;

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
			ExecuteOnChange();
		}
	}

	public bool isSelected
	{
		get { return selection == this; }
		set
		{
			if (value) UICamera.selectedObject = gameObject;
			else if (selection == this) UICamera.selectedObject = null;
		}
	}

	/// <summary>Runs onSubmit with current set to this field, as pressing Return does; the value is saved when savedAs is set.</summary>
	public void Submit()
	{
		if (!NGUITools.GetActive(this)) return;
		if (current == null)
		{
			current = this;
			try { EventDelegate.Execute(onSubmit); }
			finally { current = null; }
		}
		SaveToPlayerPrefs(value);
	}

	/// <summary>The text as typing it would enter it: characters the validation refuses are left out, and it is cut at the character limit.</summary>
	public string Validate(string val)
	{
		if (string.IsNullOrEmpty(val)) return "";
		var sb = new StringBuilder(val.Length);
		foreach (char c in val)
		{
			if (characterLimit > 0 && sb.Length >= characterLimit) break;
			char ch = onValidate != null ? onValidate(sb.ToString(), sb.Length, c)
				: validation != Validation.None ? Validate(sb.ToString(), sb.Length, c) : c;
			if (ch != 0) sb.Append(ch);
		}
		return sb.ToString();
	}

	/// <summary>The character to enter at pos for the typed ch, by the field's validation; 0 to refuse it.</summary>
	protected char Validate(string text, int pos, char ch)
	{
		switch (validation)
		{
			case Validation.Integer:
				if (ch >= '0' && ch <= '9') return ch;
				if (ch == '-' && pos == 0 && !text.Contains("-")) return ch;
				return (char)0;
			case Validation.Float:
				if (ch >= '0' && ch <= '9') return ch;
				if (ch == '-' && pos == 0 && !text.Contains("-")) return ch;
				if (ch == '.' && !text.Contains(".")) return ch;
				return (char)0;
			case Validation.Alphanumeric:
				return char.IsLetterOrDigit(ch) && ch < 128 ? ch : (char)0;
			case Validation.Username:
				if (ch >= 'A' && ch <= 'Z') return (char)(ch - 'A' + 'a');
				return (ch >= 'a' && ch <= 'z') || (ch >= '0' && ch <= '9') ? ch : (char)0;
			case Validation.Name:
			{
				char prev = pos > 0 ? text[pos - 1] : ' ';
				if (char.IsLetter(ch)) return prev == ' ' || prev == '\'' ? char.ToUpperInvariant(ch) : char.ToLowerInvariant(ch);
				if (ch == ' ') return prev != ' ' && pos > 0 ? ch : (char)0;
				if (ch == '\'') return prev != ' ' && prev != '\'' && pos > 0 ? ch : (char)0;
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

	protected void ExecuteOnChange()
	{
		if (current != null) return;
		current = this;
		try { EventDelegate.Execute(onChange); }
		finally { current = null; }
	}

	/// <summary>Shows the value in the label, or the default text in its starting color while the field is empty.</summary>
	public void UpdateLabel()
	{
		if (label == null) return;
		if (mDoInit) Init();
		string shown = mValue ?? "";
		if (shown.Length == 0)
		{
			label.text = mDefaultText;
			label.color = mDefaultColor;
		}
		else
		{
			label.text = inputType == InputType.Password ? new string('*', shown.Length) : shown;
			label.color = activeTextColor;
		}
	}

	void SaveToPlayerPrefs(string val)
	{
		if (string.IsNullOrEmpty(savedAs)) return;
		if (string.IsNullOrEmpty(val)) PlayerPrefs.DeleteKey(savedAs);
		else PlayerPrefs.SetString(savedAs, val);
	}

	protected virtual void Start()
	{
		if (mDoInit) Init();
		if (!string.IsNullOrEmpty(savedAs) && PlayerPrefs.HasKey(savedAs)) value = PlayerPrefs.GetString(savedAs);
		else UpdateLabel();
	}

	/// <summary>Gaining or losing the input focus (from a touch).</summary>
	protected virtual void OnSelect(bool isSelected)
	{
		if (isSelected) selection = this;
		else if (selection == this) selection = null;
	}
}
