namespace Wizard
{
	public partial class ChatPostTask
	{
		/// <summary>What a post carries; the server keeps it as the message's type.</summary>
		public enum eParameterIndex
		{
			Text = ChatMessageInfo.eMessageType.NORMAL,
			Stamp = ChatMessageInfo.eMessageType.STAMP,
		}

		public void SetParameter(eParameterIndex type, string message)
		{
			SetParameter((int)type, message);
		}
	}
}
