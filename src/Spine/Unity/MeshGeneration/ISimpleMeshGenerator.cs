using UnityEngine;

namespace Spine.Unity.MeshGeneration {
	public interface ISimpleMeshGenerator {
		/// <summary>Generate a Mesh that has a single material and submesh.</summary>
		Mesh GenerateMesh (Skeleton skeleton);
		Mesh LastGeneratedMesh { get; }
		/// <summary>
		/// Scale is write-only; keep your own copy of the value if it must be read back.
		/// </summary>
		float Scale { set; }
	}
}
