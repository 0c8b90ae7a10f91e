using UnityEngine;

namespace BridaNo.Model
{
	/// <summary>
	/// Joins a stage to five chat group ids, one each for before battle, a right answer, a wrong
	/// answer, a loss and a win. The row is keyed by its own config id, with stage_template_id as
	/// the link, so nothing here stops two rows from naming the same stage.
	/// </summary>
	[System.Serializable]
	public class template_stage_chat
	{
		/// <summary>
		/// 关卡聊天配置模板ID
		/// </summary>
		private int _stage_chat_config_id;
		/// <summary>
		/// 关卡模板ID
		/// </summary>
		private int _stage_template_id;
		/// <summary>
		/// 进入战斗前聊天组ID
		/// </summary>
		private int _stage_chat_before_battle_id;
		/// <summary>
		/// 战斗中回答正确聊天组ID
		/// </summary>
		private int _stage_chat_right_id;
		/// <summary>
		/// 战斗中回答错误聊天组ID
		/// </summary>
		private int _stage_chat_wrong_id;
		/// <summary>
		/// 战斗失败聊天组ID
		/// </summary>
		private int _stage_chat_lose_id;
		/// <summary>
		/// 战斗胜利聊天组ID
		/// </summary>
		private int _stage_chat_win_id;

		/// <summary>
		/// 关卡聊天配置模板ID
		/// </summary>
		public int stage_chat_config_id{
			get{ return _stage_chat_config_id; }
			set{ _stage_chat_config_id = value; }
		}

		/// <summary>
		/// 关卡模板ID
		/// </summary>
		public int stage_template_id{
			get{ return _stage_template_id; }
			set{ _stage_template_id = value; }
		}

		/// <summary>
		/// 进入战斗前聊天组ID
		/// </summary>
		public int stage_chat_before_battle_id{
			get{ return _stage_chat_before_battle_id; }
			set{ _stage_chat_before_battle_id = value; }
		}

		/// <summary>
		/// 战斗中回答正确聊天组ID
		/// </summary>
		public int stage_chat_right_id{
			get{ return _stage_chat_right_id; }
			set{ _stage_chat_right_id = value; }
		}

		/// <summary>
		/// 战斗中回答错误聊天组ID
		/// </summary>
		public int stage_chat_wrong_id{
			get{ return _stage_chat_wrong_id; }
			set{ _stage_chat_wrong_id = value; }
		}

		/// <summary>
		/// 战斗失败聊天组ID
		/// </summary>
		public int stage_chat_lose_id{
			get{ return _stage_chat_lose_id; }
			set{ _stage_chat_lose_id = value; }
		}

		/// <summary>
		/// 战斗胜利聊天组ID
		/// </summary>
		public int stage_chat_win_id{
			get{ return _stage_chat_win_id; }
			set{ _stage_chat_win_id = value; }
		}
	}
}
