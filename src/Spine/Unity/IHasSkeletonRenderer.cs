/*
 * Exposes a read-only SkeletonRenderer to code that needs the renderer component itself.
 */
namespace Spine.Unity {
	public interface IHasSkeletonRenderer {
		SkeletonRenderer SkeletonRenderer { get; }
	}
}
