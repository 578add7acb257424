/*
 * Holds the content of one modal message: its text, an optional icon, and the callbacks for yes,
 * no, cancel and ok.
 */
namespace Alchemy
{
	public class Message
	{
		public string text;
		public UnityEngine.Sprite icon;
		public UnityEngine.Events.UnityAction yesAction;
		public UnityEngine.Events.UnityAction noAction;
		public UnityEngine.Events.UnityAction cancelAction;
		public UnityEngine.Events.UnityAction okAction;
		/// <summary>
		/// Leaves yes, no and cancel null and sets ok to an empty action, so a plain text message
		/// still has a non-null ok callback.
		/// </summary>
		public Message(string _text, UnityEngine.Sprite _icon = null)
		{
			this.text = _text;
			this.icon = _icon;
			this.okAction = () => { 
			};
		}
		public Message(string _text, UnityEngine.Events.UnityAction _yesAction, UnityEngine.Events.UnityAction _noAction, UnityEngine.Events.UnityAction _cancelAction, UnityEngine.Events.UnityAction _okAction, UnityEngine.Sprite _icon = null)
		{
			this.text = _text;
			this.icon = _icon;
			this.yesAction = _yesAction;
			this.noAction = _noAction;
			this.cancelAction = _cancelAction;
			this.okAction = _okAction;
		}
	}
}
