/*
 * Shows a message box and, when the clicked object is named as its OK or Cancel button, closes it
 * and runs the callback from the last OpenMessageBox. Awake keeps the labels' first texts as
 * SetButtonText's fallback.
 */
using UnityEngine;

/// <summary>
/// The message box: a text, an OK button and a Cancel button that close it and call back.
/// </summary>
public class iSystemUI : GUIEventManagerSingleTone<iSystemUI>
{
	public GameObject goMessageBox;
	public UILabel label_message;
	public UILabel label_ok;
	public UILabel label_cancel;
	public GameObject goButtonCancel;

	public delegate void CALLBACK();

	private CALLBACK onOk = null;
	private CALLBACK onCancel = null;
	private string defaultOk = null;
	private string defaultCancel = null;

	void Awake()
	{
		// Read before any SetButtonText, so the scene's texts stay available as the null fallback.
		defaultOk = label_ok.text;
		defaultCancel = label_cancel.text;
		CloseMessageBox();
	}

	/// <summary>
	/// Null keeps that button's default text.
	/// </summary>
	public void SetButtonText(string ok, string cancel)
	{
		label_ok.text = ok != null ? ok : defaultOk;
		label_cancel.text = cancel != null ? cancel : defaultCancel;
	}

	public void OpenMessageBox(string message, bool bCancel, CALLBACK _onOk, CALLBACK _onCancel)
	{
		label_message.text = message;
		// Each open replaces both callbacks; a null one only closes the box.
		onOk = _onOk;
		onCancel = _onCancel;
		goButtonCancel.SetActive(bCancel);
		goMessageBox.SetActive(true);
	}

	public bool IsOpenMessageBox()
	{
		return goMessageBox.activeSelf;
	}

	public void CloseMessageBox()
	{
		goMessageBox.SetActive(false);
	}

	public override void OnClick(GameObject gui)
	{
		CALLBACK callback = null;
		if(gui.name.Equals("Button(OK)"))
		{
			callback = onOk;
		}
		else if(gui.name.Equals("Button(Cancel)"))
		{
			callback = onCancel;
		}
		else
		{
			return;
		}

		// Closed before the callback runs, so a callback that opens a new message box leaves it
		// open.
		CloseMessageBox();
		if(callback != null)
		{
			callback();
		}
	}
}
