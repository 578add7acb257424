/*
 * Splits a message into pages that fit the text box, shows them one at a time while every Entity
 * in the scene is disabled, and after the last page returns to the in-game panel, re-enables the
 * entities and fires the game manager's messageOver event. SetMessage starts the measuring
 * coroutine, and Update calls Next on each action press.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class DialogPanel : MonoBehaviour
{
	[SerializeField] private Image image;
	[SerializeField] private TextMeshProUGUI text;
	[SerializeField] private TextMeshProUGUI nextButton;
	/// <summary>
	/// Overwritten by the measured count in SetMessageCoroutine before the split uses it.
	/// </summary>
	private int charCount = 335;

	private List<string> messages = new List<string>();

	private int messageIndex;
	[SerializeField] private bool debug;

	private string testString = "SSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSSS";

	private IEnumerator SetMessageCoroutine(string message, Sprite _image = null)
	{
		// Lays out the long filler string and waits a frame so that the character count
		// TextMeshPro reports for it becomes the page size.
		text.text = testString;
		text.ForceMeshUpdate();
		yield return new WaitForEndOfFrame();
		charCount = text.textInfo.characterCount;

		string[] words = message.Split(' ');

		messages = new List<string>();

		string newMessage = string.Empty;

		for (int i = 0; i < words.Length; i++)
		{
			text.text = newMessage + words[i] + " ";

			// A word joins the page if it fits; otherwise it still goes on the page, which is then
			// closed. With charCount 10, the page "hello " (6) plus "world" (5) gives 11, so
			// "hello world" is stored and a new page starts.
			if (charCount >= newMessage.Length + words[i].Length)
			{
				newMessage += words[i] + " ";
			}
			else
			{
				newMessage += words[i];
				messages.Add(newMessage);
				newMessage = string.Empty;
			}
		}

		// Keeps the last partial page, which ends with a space.
		if (!string.IsNullOrEmpty(newMessage))
		{
			messages.Add(newMessage);
		}

		image.gameObject.SetActive(_image != null);
		image.sprite = _image;

		messageIndex = 0;
		WriteMessage(messageIndex);

		var entities = GameObject.FindObjectsOfType<Entity>();
		foreach (var entity in entities)
		{
			entity.enabled = false;
		}
	
		nextButton.text = "Next: <sprite=" + Controller.Instance.GetKeyID(Controller.Instance.action) + ">";
	}
	public void SetMessage(string message, Sprite _image = null)
	{
		StartCoroutine(SetMessageCoroutine(message, _image));
	}

	private bool WriteMessage(int index)
	{
		if (index < messages.Count)
		{
			if (debug)
				Debug.Log("Next text: " + messages[index]);

			text.text = messages[index];
			return true;
		}

		return false;
	}


	public void Next()
	{
		// The pre-increment means the first press shows page 1, and after the final page
		// WriteMessage returns false.
		if (!WriteMessage(++messageIndex))
		{
			UIManager.SetPanel(Panel.InGame);

			var entities = GameObject.FindObjectsOfType<Entity>();
			foreach (var entity in entities)
			{
				entity.enabled = true;
			}

			messageIndex = 0;

			GameManager.Instance.messageOver.Invoke();
		}
	}

	private void Update()
	{
		if (Controller.Instance.action.down)
		{
			Next();
		}
	}
}
