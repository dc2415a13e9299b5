using UnityEngine;

namespace Spine.Unity.MeshGeneration {
	/// <summary>
	/// The submesh range is half-open: start 2 and end 5 generate submeshes 2, 3 and 4, and equal
	/// indices ask for none.
	/// </summary>
	public interface ISubmeshSetMeshGenerator {
		/// <summary>Generate a mesh with all relevant submeshes.</summary>
		/// <param name="instructions">A list of submesh instructions.</param>
		/// <param name="startSubmesh">Inclusive start index of desired submeshes within the instructions list.</param>
		/// <param name="endSubmesh">Exclusive end index.</param>
		MeshAndMaterials GenerateMesh (ExposedList<SubmeshInstruction> instructions, int startSubmesh, int endSubmesh);

		#region Normals
		/// <summary>
		/// Calculate mesh.normals when calling GenerateMesh. Vertex positions are assumed to go clockwise in world space.
		/// If you don't need normal, disable this to avoid allocations and calculation every frame. You can also always calculate normals on your own.
		/// </summary>
		bool GenerateNormals { get; set; }
		#endregion
	}
}
