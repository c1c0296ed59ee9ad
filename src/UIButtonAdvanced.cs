/*
 * A UISpriteState button that sets its label to one of two texts depending on isEnabled and runs
 * its onClick delegates when clicked. The label is either the serialized reference or the first
 * UILabel found in the children. The text is refreshed on enable, on disable, and whenever either
 * text property changes value.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]

public class UIButtonAdvanced : UISpriteState 
{
	[SerializeField]
    private UILabel		mLabel;
	[NonSerialized]
    private String		enableLabelText;
	[NonSerialized]
    private String		disableLabelText;
	
    public List<EventDelegate> onClick = new List<EventDelegate>();
	public static UIButtonAdvanced current;
	
	public String EnableLabelText {
		get {
			return this.enableLabelText;	
		}
		set {
			if (this.enableLabelText != value) {
				this.enableLabelText = value;	
				this.SetText();
			}
		}
	}
	public String DisableLabelText {
		get {
			return this.disableLabelText;
		}
		set {
			if (this.disableLabelText != value) {
				this.disableLabelText = value;	
				this.SetText();
			}
		}
	}
	public void SetActive (Boolean isActive) 
	{
		this.tweenTarget.SetActive(isActive);
	}
	
	protected override void Awake () {
		base.Awake ();
		if (this.mLabel == null) {
			this.mLabel = this.GetComponentInChildren<UILabel>();	
		}
	}
	protected override void OnEnable ()
	{
		base.OnEnable ();
		this.SetText();
	}
	protected override void OnDisable ()
	{
		base.OnDisable ();
		this.SetText();
	}
	void OnClick ()
	{
		// current points to this button only while its handlers run, so they can read which button
		// fired. A click that arrives while it is already set is ignored.
		if (current == null && this.isEnabled) {
            current = this;
            EventDelegate.Execute(this.onClick);
            current = null;
        }
	}
	void SetText ()
	{
		if (this.mLabel == null) {
			return;	
		}
		if (this.isEnabled) {
			this.mLabel.text = this.enableLabelText;	
		} else if (!String.IsNullOrEmpty(this.disableLabelText)) {
			this.mLabel.text = this.disableLabelText;
		}
	}
}
