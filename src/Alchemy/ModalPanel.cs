using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Alchemy
{
	/// <summary>
	/// Shows registered messages one at a time, each with a button for every action it has. The
	/// window is a child, so this object stays active and Instance finds it.
	/// </summary>
	public class ModalPanel : Singleton<ModalPanel>
	{
		[SerializeField] private GameObject window;
		[SerializeField] private Text questionText;
		[SerializeField] private Image iconImage;
		[SerializeField] private Button yesButton;
		[SerializeField] private Button noButton;
		[SerializeField] private Button cancelButton;
		[SerializeField] private Button okButton;

		private Queue<Message> queue = new Queue<Message>();
		private Message current;

		/// <summary>
		/// The text of the message shown now, or null while the window is closed.
		/// </summary>
		public string question { get { return current != null ? current.text : null; } }

		void Awake()
		{
			yesButton.onClick.AddListener(() => Answer(current.yesAction));
			noButton.onClick.AddListener(() => Answer(current.noAction));
			cancelButton.onClick.AddListener(() => Answer(current.cancelAction));
			okButton.onClick.AddListener(() => Answer(current.okAction));
			window.SetActive(current != null);
		}

		public void Register(Message message)
		{
			queue.Enqueue(message);
			if (current == null)
				ShowNext();
		}

		public void RegisterWarning(string text, Sprite icon)
		{
			Register(new Message(text, icon));
		}

		/// <summary>
		/// The action runs while its message is still current, so a message it registers waits in
		/// the queue and is shown after the window closes.
		/// </summary>
		void Answer(UnityAction action)
		{
			action();
			current = null;
			window.SetActive(false);
			ShowNext();
		}

		void ShowNext()
		{
			if (queue.Count == 0)
			{
				// Nothing left to show: the panel beneath takes its focus back.
				EventSystem.current.SetSelectedGameObject(null);
				return;
			}

			current = queue.Dequeue();
			questionText.text = current.text;
			iconImage.sprite = current.icon;
			iconImage.gameObject.SetActive(current.icon != null);

			Button[] buttons = { yesButton, noButton, cancelButton, okButton };
			UnityAction[] actions = { current.yesAction, current.noAction, current.cancelAction, current.okAction };
			Button first = null;
			for (int i = 0; i < buttons.Length; i++)
			{
				buttons[i].gameObject.SetActive(actions[i] != null);
				if (actions[i] != null && !first)
					first = buttons[i];
			}

			window.SetActive(true);
			// Gives keyboard and controller users a focus on the first answer.
			if (first)
				first.Select();
		}
	}
}
