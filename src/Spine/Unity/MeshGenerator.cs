/*
 * Defines MeshGeneratorBuffers, which bundles a vertex count, position, UV and Color32 arrays and
 * a MeshGenerator reference, and MeshGeneratorDelegate, whose handlers receive it as one value.
 */
using System;
using System.Runtime.CompilerServices;

using UnityEngine;
using Spine;

#pragma warning disable 1591

namespace Spine.Unity {
	/// <summary>
	/// Delegate required by SkeletonGenerator events.
	/// </summary>
	public delegate void MeshGeneratorDelegate (MeshGeneratorBuffers buffers);

	/// <summary>
	/// As a struct it is passed by copy, so a handler that reassigns a field does not change the
	/// caller's value, but writes into the arrays' elements do reach it.
	/// </summary>
	public struct MeshGeneratorBuffers {
		public int vertexCount;
		public UnityEngine.Vector3[] vertexBuffer;
		public UnityEngine.Vector2[] uvBuffer;
		public UnityEngine.Color32[] colorBuffer;
		public MeshGenerator meshGenerator;
	}
}
