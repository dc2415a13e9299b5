namespace Spine.Unity {
	public interface ISkeletonAnimation {
		/// <summary>
		/// Each handler receives the animation that raised the event, so one handler can serve
		/// several skeletons and tell them apart.
		/// </summary>
		event UpdateBonesDelegate UpdateLocal;
		event UpdateBonesDelegate UpdateWorld;
		event UpdateBonesDelegate UpdateComplete;

		/// <summary>
		/// Calls Update on the SkeletonRenderer's Skeleton. SkeletonAnimation and Skeleton both need this.
		/// </summary>
		void LateUpdate();

		Skeleton Skeleton { get; }
	}

	/// <param name="skeletonRenderer"><c>this</c> SkeletonRenderer or extended class.</param>
	public delegate void UpdateBonesDelegate (ISkeletonAnimation skeletonRenderer);
}
