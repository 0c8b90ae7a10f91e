using UnityEngine;

namespace BridaNo.Model
{
	/// <summary>
	/// Nothing here enforces the ranges in the comments. stage_type may hold any int, including the
	/// retired 7. stage_player_max is not held to 1 or 2, and the minimum question level is not
	/// checked against the maximum. Code that relies on these ranges has to test them itself.
	/// </summary>
	[System.Serializable]
	public class template_stage
	{
		/// <summary>
		/// 关卡表的模板ID
		/// </summary>
		private int _stage_template_id;
		/// <summary>
		/// 关卡名称
		/// </summary>
		private string _stage_name;
		/// <summary>
		/// 关卡描述
		/// </summary>
		private string _stage_desc;
		/// <summary>
		/// 关卡图标
		/// </summary>
		private int _stage_icon_id;
		/// <summary>
		/// 地图ID
		/// </summary>
		private int _stage_map_id;
		/// <summary>
		/// 主题音乐ID
		/// </summary>
		private int _stage_theme_id;
		/// <summary>
		/// 关卡属性：1表示普通关卡，2表示首战同伴关卡，3表示试炼关卡，4表示附加关卡，5表示激斗关卡，6表示精英副本关卡，7表示废弃，8表示活动副本，9表示隐藏关卡
		/// </summary>
		private int _stage_type;
		/// <summary>
		/// 生成的题目的最小难度
		/// </summary>
		private int _stage_question_min_level;
		/// <summary>
		/// 生成的题目的最大难度
		/// </summary>
		private int _stage_question_max_level;
		/// <summary>
		/// 关卡中BOSS的TemplateID
		/// </summary>
		private int _stage_boss_template_id;
		/// <summary>
		/// 解锁下一关ID
		/// </summary>
		private int _stage_unlock_next_id;
		/// <summary>
		/// 关卡容最大人数 1为单人关卡 2为双人关卡
		/// </summary>
		private int _stage_player_max;
		/// <summary>
		/// 每天最大可进入次数
		/// </summary>
		private int _stage_enter_times_max;
		/// <summary>
		/// 首次通关奖励
		/// </summary>
		private int _stage_bouns_first_id;
		/// <summary>
		/// A reward id kept apart from stage_bouns_first_id, so the two may name different rewards.
		/// </summary>
		private int _stage_bouns_normal_id;
		/// <summary>
		/// 进入关卡限制条件
		/// </summary>
		private int _stage_enter_condition_id;

		/// <summary>
		/// 关卡表的模板ID
		/// </summary>
		public int stage_template_id{
			get{ return _stage_template_id; }
			set{ _stage_template_id = value; }
		}

		/// <summary>
		/// 关卡名称
		/// </summary>
		public string stage_name{
			get{ return _stage_name; }
			set{ _stage_name = value; }
		}

		/// <summary>
		/// 关卡描述
		/// </summary>
		public string stage_desc{
			get{ return _stage_desc; }
			set{ _stage_desc = value; }
		}

		/// <summary>
		/// 关卡图标
		/// </summary>
		public int stage_icon_id{
			get{ return _stage_icon_id; }
			set{ _stage_icon_id = value; }
		}

		/// <summary>
		/// 地图ID
		/// </summary>
		public int stage_map_id{
			get{ return _stage_map_id; }
			set{ _stage_map_id = value; }
		}

		/// <summary>
		/// 主题音乐ID
		/// </summary>
		public int stage_theme_id{
			get{ return _stage_theme_id; }
			set{ _stage_theme_id = value; }
		}

		/// <summary>
		/// 关卡属性：1表示普通关卡，2表示首战同伴关卡，3表示试炼关卡，4表示附加关卡，5表示激斗关卡，6表示精英副本关卡，7表示废弃，8表示活动副本，9表示隐藏关卡
		/// </summary>
		public int stage_type{
			get{ return _stage_type; }
			set{ _stage_type = value; }
		}

		/// <summary>
		/// 生成的题目的最小难度
		/// </summary>
		public int stage_question_min_level{
			// Together with the maximum level this bounds question difficulty. If min is above max
			// the range is empty, and nothing here swaps them.
			get{ return _stage_question_min_level; }
			set{ _stage_question_min_level = value; }
		}

		/// <summary>
		/// 生成的题目的最大难度
		/// </summary>
		public int stage_question_max_level{
			get{ return _stage_question_max_level; }
			set{ _stage_question_max_level = value; }
		}

		/// <summary>
		/// 关卡中BOSS的TemplateID
		/// </summary>
		public int stage_boss_template_id{
			get{ return _stage_boss_template_id; }
			set{ _stage_boss_template_id = value; }
		}

		/// <summary>
		/// 解锁下一关ID
		/// </summary>
		public int stage_unlock_next_id{
			// Chains stages by id. A value that names no stage, or that loops back to an earlier
			// stage, is not detected here.
			get{ return _stage_unlock_next_id; }
			set{ _stage_unlock_next_id = value; }
		}

		/// <summary>
		/// 关卡容最大人数 1为单人关卡 2为双人关卡
		/// </summary>
		public int stage_player_max{
			get{ return _stage_player_max; }
			set{ _stage_player_max = value; }
		}

		/// <summary>
		/// 每天最大可进入次数
		/// </summary>
		public int stage_enter_times_max{
			// Daily entry cap. Zero is also the int default, and this class gives it no special
			// meaning.
			get{ return _stage_enter_times_max; }
			set{ _stage_enter_times_max = value; }
		}

		/// <summary>
		/// 首次通关奖励
		/// </summary>
		public int stage_bouns_first_id{
			get{ return _stage_bouns_first_id; }
			set{ _stage_bouns_first_id = value; }
		}

		public int stage_bouns_normal_id{
			get{ return _stage_bouns_normal_id; }
			set{ _stage_bouns_normal_id = value; }
		}

		/// <summary>
		/// 进入关卡限制条件
		/// </summary>
		public int stage_enter_condition_id{
			get{ return _stage_enter_condition_id; }
			set{ _stage_enter_condition_id = value; }
		}
	}
}
