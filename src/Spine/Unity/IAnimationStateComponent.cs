/*
 * Lets a component hand out its Spine AnimationState through a single read-only property.
 */
using Spine;

namespace Spine.Unity {
	public interface IAnimationStateComponent {
		AnimationState AnimationState { get; }
	}
}
