/*
 * Runs a server debug command chosen by name: the constructor maps each known method name to its
 * debug API type, SetParameter attaches one integer argument, and Parse returns the base result
 * unchanged.
 */
using System;

namespace Wizard
{
	/// <summary>
	/// デバッグコマンド実行タスク
	/// </summary>
	public class DebugTask : BaseTask
	{	
		/// <summary>
		/// Names must match exactly and case-sensitively; the first match sets type and returns, so
		/// "plus_rupy" gives DebugPlusRupy. An unknown name leaves type as BaseTask set it.
		/// </summary>
		public DebugTask( string method_name )
		{
			if(method_name == "cache_clear")
			{
				type = ApiType.Type.DebugCacheClear;
				return;
			}
			if(method_name == "plus_rupy")
			{
				type = ApiType.Type.DebugPlusRupy;
				return;
			}
			if(method_name == "plus_frupy")
			{
				type = ApiType.Type.DebugPlusFrupy;
				return;
			}
			if(method_name == "reset_rupy")
			{
				type = ApiType.Type.DebugResetRupy;
				return;
			}
			if(method_name == "reset_frupy")
			{
				type = ApiType.Type.DebugResetFrupy;
				return;
			}
			if(method_name == "update_card")
			{
				type = ApiType.Type.DebugUpdateCard;
				return;
			}
			if(method_name == "update_card_1")
			{
				type = ApiType.Type.DebugUpdateCard1;
				return;
			}
			if(method_name == "update_card_2")
			{
				type = ApiType.Type.DebugUpdateCard2;
				return;
			}
			if(method_name == "reset_card")
			{
				type = ApiType.Type.DebugResetCard;
				return;
			}
			if(method_name == "reset_sleeve")
			{
				type = ApiType.Type.DebugResetSleeve;
				return;
			}
			if(method_name == "release_class_chara")
			{
				type = ApiType.Type.DebugReleaseClassChara;
				return;
			}
			if(method_name == "add_battle_point")
			{
				type = ApiType.Type.DebugAddBattlePoint;
				return;
			}
		}
		/// <summary>
		/// The same param_1 field is sent whatever command type the constructor chose; each call
		/// replaces Params.
		/// </summary>
		public void SetParameter(int param_1)
		{
			var data = new DebugTaskParam();
			data.param_1 = param_1;
			
			Params = data;
		}

		/// <summary>
		/// Adds nothing beyond BaseTask.Parse.
		/// </summary>
		protected override int Parse ()
		{
			int returnCode = base.Parse ();

			return returnCode;
		}
		
		public class DebugTaskParam : BaseParam
		{
			public int param_1;
		}
	}
}
