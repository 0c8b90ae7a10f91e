/*
 * Exposes a read-only SkeletonDataAsset, the same property ISkeletonComponent also declares.
 */
namespace Spine.Unity {
	public interface IHasSkeletonDataAsset {
		SkeletonDataAsset SkeletonDataAsset { get; }
	}
}
