/*
 * Holds one skin composition row that links a composition template id to a skin template id, along
 * with a type and a condition group id. Each value sits behind a property over its own private
 * field.
 */
using UnityEngine;

namespace BridaNo.Model
{
	[System.Serializable]
	public class template_skin_composition
	{
		/// <summary>
		/// 皮肤组合模板id
		/// </summary>
		private int _skin_composition_template_id;
		/// <summary>
		/// 角色模板id
		/// </summary>
		private int _skin_template_id;
	private int _skin_composition_type;
	private int _skin_composition_condition_group_id;
	/// <summary>
	/// 皮肤组合模板id
	/// </summary>
	public int skin_composition_template_id{
		get{ return _skin_composition_template_id; }
		set{ _skin_composition_template_id = value; }
	}

	/// <summary>
	/// 角色模板id
	/// </summary>
	public int skin_template_id{
		get{ return _skin_template_id; }
		set{ _skin_template_id = value; }
	}

	/// <summary>
	/// This value and the condition group id below are plain ints, stored as given and 0 until set.
	/// </summary>
	public int skin_composition_type{
		get{ return _skin_composition_type; }
		set{ _skin_composition_type = value; }
	}

	public int skin_composition_condition_group_id{
		get{ return _skin_composition_condition_group_id; }
		set{ _skin_composition_condition_group_id = value; }
	}

}
}
