using UnityEngine;

namespace BridaNo.Model
{
	/// <summary>
	/// An NPC has no model or voice of its own; it points at a role row and a skin row by id.
	/// Nothing here checks that those ids exist.
	/// </summary>
	[System.Serializable]
	public class template_npc
	{
		/// <summary>
		/// npc模板id
		/// </summary>
		private int _npc_template_id;
		/// <summary>
		/// npc名称
		/// </summary>
		private string _npc_name;
		/// <summary>
		/// 角色模板id
		/// </summary>
		private int _npc_role_template_id;
		/// <summary>
		/// 皮肤模板id
		/// </summary>
		private int _npc_skin_template_id;

		/// <summary>
		/// npc模板id
		/// </summary>
		public int npc_template_id{
			get{ return _npc_template_id; }
			set{ _npc_template_id = value; }
		}

		/// <summary>
		/// npc名称
		/// </summary>
		public string npc_name{
			get{ return _npc_name; }
			set{ _npc_name = value; }
		}

		/// <summary>
		/// 角色模板id
		/// </summary>
		public int npc_role_template_id{
			get{ return _npc_role_template_id; }
			set{ _npc_role_template_id = value; }
		}

		/// <summary>
		/// 皮肤模板id
		/// </summary>
		public int npc_skin_template_id{
			get{ return _npc_skin_template_id; }
			set{ _npc_skin_template_id = value; }
		}
	}
}
