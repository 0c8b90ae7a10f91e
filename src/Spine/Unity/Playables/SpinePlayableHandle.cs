using UnityEngine;
using Spine.Unity;
using Spine.Unity.Modules;
using UnityEngine.Playables;
using Spine;

namespace Spine.Unity.Playables {
	/// <summary>
	/// Generic delegate used to signify a <c>Spine.Event</c>.</summary>
	public delegate void SpineEventDelegate (Event e);
}
