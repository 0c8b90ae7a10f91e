using UnityEngine;

namespace BridaNo.Model
{
	/// <summary>
	/// Unity's serializer reads only public or [SerializeField] fields, so it skips these private
	/// fields; a property-based reader such as Newtonsoft.Json sees the values. item_get_chance is
	/// a plain int, and no scale is set here.
	/// </summary>
	[System.Serializable]
	public class template_item_drop_group
	{
		/// <summary>
		/// 道具掉落组的id
		/// </summary>
		private int _item_drop_group_template_id;
		/// <summary>
		/// 组合的id
		/// </summary>
		private int _item_drop_group_id;
		/// <summary>
		/// 道具的id
		/// </summary>
		private int _item_template_id;
		/// <summary>
		/// 掉落数量
		/// </summary>
		private int _item_num;
		/// <summary>
		/// 随机获取的概率
		/// </summary>
		private int _item_get_chance;

		/// <summary>
		/// 道具掉落组的id
		/// </summary>
		public int item_drop_group_template_id{
			get{ return _item_drop_group_template_id; }
			set{ _item_drop_group_template_id = value; }
		}

		/// <summary>
		/// 组合的id
		/// </summary>
		public int item_drop_group_id{
			get{ return _item_drop_group_id; }
			set{ _item_drop_group_id = value; }
		}

		/// <summary>
		/// 道具的id
		/// </summary>
		public int item_template_id{
			get{ return _item_template_id; }
			set{ _item_template_id = value; }
		}

		/// <summary>
		/// 掉落数量
		/// </summary>
		public int item_num{
			get{ return _item_num; }
			set{ _item_num = value; }
		}

		/// <summary>
		/// 随机获取的概率
		/// </summary>
		public int item_get_chance{
			get{ return _item_get_chance; }
			set{ _item_get_chance = value; }
		}
	}
}
