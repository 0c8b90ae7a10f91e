/*
 * Gives read-only access to an ISkeletonComponent, which pairs a SkeletonDataAsset with a
 * Skeleton.
 */
namespace Spine.Unity {
	public interface IHasSkeletonComponent {
		ISkeletonComponent SkeletonComponent { get; }
	}
}
