/*
 * Drives a test scene for the modal panel. Two UI buttons either queue a configurable number of
 * full messages or show one warning through Singleton<ModalPanel>. Start hooks the four logging
 * callbacks to the action fields and wires both buttons' clicks, and it must run before either
 * button is used.
 */
using UnityEngine;
using UnityEngine.UI;
using Alchemy;
public class Test : MonoBehaviour
{
	[Tooltip("Question or a message to be displayed in the modal window")]	
	public string question;
	[Tooltip("Icon to be displayed in the modal window (set to null if not applicable)")]
	public Sprite icon;
	[Tooltip("Shold yes button be enabled?")]
	public bool setYesButton;
	[Tooltip("Shold no button be enabled?")]
	public bool setNoButton;
	[Tooltip("Shold cancel button be enabled?")]
	public bool setCancelButton;
	[Tooltip("Shold no button be enabled?")]
	public bool setOkButton;
	public Button setPanelButton;
	public Button setWarningButton;
	public UnityEngine.Events.UnityAction yesAction;
	public UnityEngine.Events.UnityAction noAction;
	public UnityEngine.Events.UnityAction cancelAction;
	public UnityEngine.Events.UnityAction okAction;
	[Tooltip("How many windows should be openned")]
	public int messageCount = 1;
	void Start()
	{
		// listen to button clicks
		yesAction += YesCallback;
		noAction += NoCallback;
		cancelAction += CancelCallback;
		okAction += OkCallback;
		// set listeners
		setPanelButton.onClick.AddListener(SetPanel);
		setWarningButton.onClick.AddListener(SetWarning);
	}
	void SetPanel()
	{
		Debug.Log ("Testing modal window");
		// open new modal window with selected settings
		for (int i = 0; i < messageCount; i++)
		{
			// Each disabled button's action is passed as null. With messageCount 3, this registers
			// three messages ending in "Message No: 0" through "Message No: 2".
			Singleton<ModalPanel>.Instance.Register (new Message(question + "\nMessage No: " + i, setYesButton ? yesAction : null,  setNoButton ? noAction : null, setCancelButton ? cancelAction : null, setOkButton ? okAction : null, icon));
		}
	}
	void SetWarning()
	{
		Debug.Log ("Testing warning shortcut");		
		// example of the simplest modal window with warning text and an OK button
		Singleton<ModalPanel>.Instance.RegisterWarning (question, icon);
	}
	// respond to button clicks
	void YesCallback()
	{
		Debug.LogError ("The answer is yes");
	}
	void NoCallback()
	{
		Debug.LogError ("The answer is no");
	}
	void CancelCallback()
	{
		Debug.LogError ("The answer is cancel");
	}
	void OkCallback()
	{
		Debug.LogError ("The answer is ok");
	}
}
