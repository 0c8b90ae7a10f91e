/*
 * Pairs read-only access to a SkeletonDataAsset and a Skeleton; neither property declares a
 * setter.
 */
namespace Spine.Unity {
	public interface ISkeletonComponent {
		SkeletonDataAsset SkeletonDataAsset { get; }
		Skeleton Skeleton { get;  }
	}
}
