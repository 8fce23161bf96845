namespace Cute
{
	/// <summary>
	/// Values the network tasks' answers carry: a reward's type is its goods type (UserGoods.Type).
	/// </summary>
	public static class NetworkTaskDefine
	{
		public enum RewardType
		{
			CARD = (int)Wizard.UserGoods.Type.Card,
		}
	}
}
