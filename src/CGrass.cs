/*
 * Builds and animates a swaying strip of grass as a two-layer quad mesh. GenerateMesh runs once in
 * Awake and keeps rest positions in m_Vertices and a working copy in m_MeshVertices. Each Update
 * moves only the top vertices of both layers away from rest and writes the copy back to the mesh.
 * The front and back layers sway in opposite x directions, each top vertex with its own clamped
 * random offset.
 */
using UnityEngine;

public class CGrass : MonoBehaviour
{
	public Vector2 m_OnePiceSize = new Vector2(256f, 64f);
	public int m_PiecesCount = 4;
	public int m_PartsInOnePieceCount = 8;
	
	public float m_ModificatorX = 10f;
	public float m_ModificatorY = 10f;
	public float m_ModificatorSpeed = 1f;
	public float m_RandomModification = 0.05f;
	public float m_RandomModificationMin = -1.5f;
	public float m_RandomModificationMax = 1.5f;

	private Mesh m_Mesh;
	
	/// <summary>
	/// Rest positions; read every frame and not changed after GenerateMesh.
	/// </summary>
	private Vector3[] m_Vertices;
	/// <summary>
	/// Animated copy that Update rewrites and assigns to the mesh.
	/// </summary>
	private Vector3[] m_MeshVertices;
	private Vector2[] m_UV;
	private int[] m_UpVerticesIndexes1;
	private int[] m_UpVerticesIndexes2;
	/// <summary>
	/// Per-vertex random offset; top vertices start at 1, while bottom ones stay 0 and are not read
	/// by Update.
	/// </summary>
	private float[] m_RandomModificators;
	private float m_Time;

	private void Awake()
	{
		GenerateMesh();
	}
	
	private void Update()
	{
		m_Time += Time.deltaTime * m_ModificatorSpeed;
		float sinTime = Mathf.Sin(m_Time);
		
		// Same count as in GenerateMesh: with 4 pieces of 8 parts, 4*8*2+2 = 66 vertices per
		// layer.
		int verticesCount = (m_PiecesCount * m_PartsInOnePieceCount * 2) + 2;
		Vector3[] vertices = m_MeshVertices;
		
		// Odd indices are the top vertices; index + verticesCount is the matching top vertex of
		// the back layer.
		for (int index = 1; index < verticesCount; index += 2)
		{
			Modify(index, sinTime, ref vertices, true);
			Modify(index + verticesCount, sinTime, ref vertices, false);
		}
		
		m_Mesh.vertices = vertices;
		m_Mesh.RecalculateBounds();
	}
	
	private void Modify(int index, float sinTime, ref Vector3[] vertices, bool xModificationPositive)
	{
		float randomModificator = m_RandomModificators[index];
		// Each frame the offset moves by up to m_RandomModification either way and is kept within
		// min..max, for example 1.0 plus 0.03 gives 1.03.
		randomModificator += Random.Range(-m_RandomModification, m_RandomModification);
		randomModificator = Mathf.Clamp(randomModificator, m_RandomModificationMin, m_RandomModificationMax);
		m_RandomModificators[index] = randomModificator;
					
		// Example with defaults: sinTime 0.5 and offset 1.0 give modX 15 and modY 15, so the
		// vertex shifts 15 sideways and 15 down from rest.
		float modX = (sinTime + randomModificator) * m_ModificatorX;
		float modY = (Mathf.Abs(sinTime) + randomModificator) * m_ModificatorY;
		
		vertices[index] = new Vector3
		(
			m_Vertices[index].x + (xModificationPositive ? 1f : -1f) * modX,
			m_Vertices[index].y - modY,
			m_Vertices[index].z
		);
	}
	
	private void GenerateMesh()
	{
		m_Mesh = new Mesh();
		
		int verticesCount = (m_PiecesCount * m_PartsInOnePieceCount * 2) + 2;
		int trianglesCount = (2 * m_PiecesCount * m_PartsInOnePieceCount) * 3;
		int halfTrianglesCount = m_PiecesCount * m_PartsInOnePieceCount;
		
		m_Vertices = new Vector3[verticesCount * 2];
		m_UV = new Vector2[verticesCount * 2];
		int[] triangles = new int[trianglesCount * 2];
		
		m_RandomModificators = new float[verticesCount * 2];

		// Half extents: 4 pieces of 256 make a layer 1024 wide centred on 0, so x runs from -512
		// to 512 in 32-unit steps, and y is ±32.
		Vector2 fullLayerSize = new Vector2(m_PiecesCount * m_OnePiceSize.x * 0.5f, m_OnePiceSize.y * 0.5f);
		float onePartWidth = m_OnePiceSize.x / m_PartsInOnePieceCount;
		float onePartUVWidth = 1f / m_PartsInOnePieceCount;
		
		float nextX = -fullLayerSize.x;
		float nextU = 0f;
				
		// Each column adds a bottom and a top vertex to the front layer at z 0.5 and to the back
		// layer at z -0.5.
		for (int index = 0 ; index < verticesCount; index += 2)
		{
			m_Vertices[index] = new Vector3(nextX, -fullLayerSize.y, 0.5f);
			m_Vertices[index + 1] = new Vector3(nextX, fullLayerSize.y, 0.5f);
			
			m_Vertices[index + verticesCount] = new Vector3(nextX, -fullLayerSize.y, -0.5f);
			m_Vertices[index + verticesCount + 1] = new Vector3(nextX, fullLayerSize.y, -0.5f);
			
			nextX += onePartWidth;
			
			// u rises by 1/8 per column and reaches 4 at the last column, one unit per piece; the
			// front uses the upper half of v and the back the lower half, flipped.
			m_UV[index] = new Vector2(nextU, 0.5f);
			m_UV[index + 1] = new Vector2(nextU, 1f);
			
			m_UV[index + verticesCount] = new Vector2(nextU, 0.5f);
			m_UV[index + verticesCount + 1] = new Vector2(nextU, 0f);
			
			nextU += onePartUVWidth;
			
			m_RandomModificators[index + 1] = 1f;
			m_RandomModificators[index + verticesCount + 1] = 1f;
		}
		
		int triangle = 0;
		
		// Each column step forms a quad from indices i, i+1, i+3, i+2, split into two triangles,
		// and the same quad is repeated with the back-layer offset.
		for (int index = 0; index < halfTrianglesCount; index++)
		{
			int index2 = index * 2;
			
			triangles[triangle++] = index2;
			triangles[triangle++] = index2 + 1;
			triangles[triangle++] = index2 + 3;
			triangles[triangle++] = index2;
			triangles[triangle++] = index2 + 3;
			triangles[triangle++] = index2 + 2;
			
			index2 += verticesCount;
			
			triangles[triangle++] = index2;
			triangles[triangle++] = index2 + 1;
			triangles[triangle++] = index2 + 3;
			triangles[triangle++] = index2;
			triangles[triangle++] = index2 + 3;
			triangles[triangle++] = index2 + 2;
		}
		
		m_MeshVertices = new Vector3[m_Vertices.Length];
		
		for (int index = 0; index < m_Vertices.Length; index++)
		{
			m_MeshVertices[index] = m_Vertices[index];
		}
		
		m_Mesh.vertices = m_Vertices;
		m_Mesh.uv = m_UV;
		m_Mesh.triangles = triangles;
		
		// Needs a MeshFilter on the same object.
		gameObject.GetComponent<MeshFilter>().mesh = m_Mesh;
	}
}
