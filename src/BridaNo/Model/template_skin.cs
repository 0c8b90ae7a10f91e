using UnityEngine;
namespace BridaNo.Model
{
	/// <summary>
	/// skin_special_voice_id is a public field, not a property. Unity's serializer writes that
	/// field alone in this class, while Newtonsoft.Json reads it together with all the properties.
	/// </summary>
	[System.Serializable]
	public class template_skin
	{
		/// <summary>
		/// 皮肤ID
		/// </summary>
		private int _skin_template_id;
		/// <summary>
		/// 初始名称
		/// </summary>
		private string _skin_init_name;
		/// <summary>
		/// 初始模型
		/// </summary>
		private int _skin_init_model_id;
		/// <summary>
		/// 初始音效
		/// </summary>
		private int _skin_init_voice_id;
		/// <summary>
		/// 头像展示
		/// </summary>
		private int _skin_head_image_id;
		/// <summary>
		/// 皮肤类型
		/// </summary>
		private int _skin_type;
		/// <summary>
		/// 限时时间
		/// </summary>
		private int _skin_use_time;
		/// <summary>
		/// Ties the skin to a role row. It is not checked against the role table here.
		/// </summary>
		private int _role_template_id;
        /// <summary>
        /// 特殊音效
        /// </summary>
        public int skin_special_voice_id;
		/// <summary>
		/// 皮肤ID
		/// </summary>
		public int skin_template_id{
			get{ return _skin_template_id; }
			set{ _skin_template_id = value; }
		}

		/// <summary>
		/// 初始名称
		/// </summary>
		public string skin_init_name{
			get{ return _skin_init_name; }
			set{ _skin_init_name = value; }
		}

		/// <summary>
		/// 初始模型
		/// </summary>
		public int skin_init_model_id{
			get{ return _skin_init_model_id; }
			set{ _skin_init_model_id = value; }
		}

		/// <summary>
		/// 初始音效
		/// </summary>
		public int skin_init_voice_id{
			get{ return _skin_init_voice_id; }
			set{ _skin_init_voice_id = value; }
		}

		/// <summary>
		/// 头像展示
		/// </summary>
		public int skin_head_image_id{
			get{ return _skin_head_image_id; }
			set{ _skin_head_image_id = value; }
		}

		/// <summary>
		/// 皮肤类型
		/// </summary>
		public int skin_type{
			get{ return _skin_type; }
			set{ _skin_type = value; }
		}

		/// <summary>
		/// 限时时间
		/// </summary>
		public int skin_use_time{
			// Plain int with no unit given in this class. Zero is also what an unset value reads
			// as.
			get{ return _skin_use_time; }
			set{ _skin_use_time = value; }
		}

		public int role_template_id{
			get{ return _role_template_id; }
			set{ _role_template_id = value; }
		}
	}

}
