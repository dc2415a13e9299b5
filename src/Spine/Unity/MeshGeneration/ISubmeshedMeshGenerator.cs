using System.Collections.Generic;
using UnityEngine;

namespace Spine.Unity.MeshGeneration {
	/// <summary>
	/// GenerateMesh takes the type that GenerateInstruction returns, so the usual flow is those two
	/// calls in that order for each skeleton.
	/// </summary>
	public interface ISubmeshedMeshGenerator {
		/// <summary>
		/// Generates the instruction.
		/// </summary>
		/// <returns>The instruction.</returns>
		/// <param name="skeleton">Skeleton.</param>
		SubmeshedMeshInstruction GenerateInstruction (Skeleton skeleton);
		/// <summary>
		/// Generates the mesh.
		/// </summary>
		/// <returns>The mesh.</returns>
		/// <param name="wholeMeshInstruction">Whole mesh instruction.</param>
		MeshAndMaterials GenerateMesh (SubmeshedMeshInstruction wholeMeshInstruction);
		/// <summary>Returns a list of mesh Separators. For Each separator, there will be a Unity submesh and an attached renderer. Helper method for making attachments.</summary>
		List<Slot> Separators { get; }
	}
}
