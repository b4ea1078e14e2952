/*
 * Leaves a trail of ground-hugging quads behind an NPC character and draws it each frame. Start
 * builds a fixed-size mesh and finds the NPCcontroller on the root object. Each Update then tries
 * to append one quad once the object has moved far enough, raycasts its two edge points onto layer
 * 8, and redraws the whole mesh in world space. prevPos, nextVertexInChunk and inAir carry the
 * trail's state between frames.
 */
using UnityEngine;

public class SnowTrackNPC : MonoBehaviour {
	
	/// <summary>
	/// 200 quads give 800 vertices and 1200 triangle indices; once all are used, the oldest quad is
	/// overwritten.
	/// </summary>
	private const int MAX_NUM_CHUNKS = 200;

	private Mesh trackMesh;
	public Material trackMat;

	internal Color colorAdj = new Color(0f, 0f, 0f, 0f);
	internal Color colorAdjShadow = new Color(0f, 0f, 0f, 0f);

	private Vector3 prevPos;
	int nextVertexInChunk;
	Vector3 refPos;
	Vector3 refExtent;
	bool inAir;

	NPCcontroller character;

	void InitTrackMesh() {
		Mesh origMesh = GetComponent<SkinnedMeshRenderer>().sharedMesh;
		Bounds origBounds = origMesh.bounds;
		// refPos is the top centre of the mesh bounds, and the half width of the trail is 0.8 of
		// the mesh's Z size.
		refPos = new Vector3(origBounds.center.x, origBounds.max.y, 0);
		refExtent = new Vector3(origBounds.size.z*0.8f, 0, 0);

		int numVertices = MAX_NUM_CHUNKS * 4;
		int numTriangles = MAX_NUM_CHUNKS * 6;

		prevPos = transform.position;

		Vector3[] vertices = new Vector3[numVertices];
		for (int i = 0; i < vertices.Length; i++) vertices[i] = Vector3.zero;

		Vector2[] uv = new Vector2[numVertices];
		int k = 0, j = 0;
		// Vertex pairs alternate u: vertices 0 and 1 get u=0, 2 and 3 get u=1, 4 and 5 get u=0
		// again, so each quad spans the texture once along its length.
		while (k < uv.Length - 1) {
			uv[k] = new Vector2(j%2, 0);
			uv[k+1] = new Vector2(j%2, 1);
			k += 2;
			j++;
		}

		Vector3[] normals = new Vector3[numVertices];
		for (int i = 0; i < normals.Length; i++) normals[i] = Vector3.up;

		Color[] colors = new Color[numVertices];
		for (int i = 0; i < colors.Length; i++) colors[i] = Color.white;

		int[] triangles = new int[numTriangles];
		int l = 0, cur_ver = 0;
		// Each quad is triangles (0,1,2) and (1,3,2). These indices are set only here; later
		// frames change only vertex data.
		while (l < triangles.Length) {
			triangles[l] = cur_ver+0;
			triangles[l+1] = cur_ver+1;
			triangles[l+2] = cur_ver+2;
			triangles[l+3] = cur_ver+1;
			triangles[l+4] = cur_ver+3;
			triangles[l+5] = cur_ver+2;
			l += 6;
			cur_ver += 4;
		}


		trackMesh = new Mesh();
		trackMesh.vertices = vertices;
		trackMesh.uv = uv;
		trackMesh.normals = normals;
		trackMesh.colors = colors;
		trackMesh.triangles = triangles;
	}

	// Use this for initialization
	void Start() {
		InitTrackMesh();
		character = transform.root.GetComponent<NPCcontroller>();
	}

	void UpdateTrackGeometry() {
		// Faster movement shortens the step: velocity 0 gives 0.6, velocity 5 gives 0.5, and
		// velocity 7 or more gives 0.3.
		float fromSpeed = Mathf.Clamp01(1 - character.velocity/10f); //from 0 to 1
		float minDistToDraw = Mathf.Clamp(fromSpeed, 0.3f, 0.6f);

		if (Vector3.Distance(transform.position, prevPos) < minDistToDraw) {
			return;
		}

		Vector3 deltaPos = transform.position - prevPos;
		Vector3 deltaDir = Vector3.Normalize(deltaPos);

		Matrix4x4 mat = transform.localToWorldMatrix;

		// Horizontal vector perpendicular to the movement, scaled to the half width.
		Vector3 maxExtentWorld = Vector3.Cross(Vector3.up, deltaDir)*refExtent.x;

		Vector3[] curCorners = new Vector3[2];
		// This is 1 at turn 0 and never below 0.1. For example, turn 17.5 at velocity 10 gives
		// max(0.5, 0.1) = 0.5.
		float minDegreeToShow = Mathf.Max(1 - Mathf.InverseLerp(0, 35, Mathf.Abs(Get180Angle(character.turn))),  Mathf.Max(fromSpeed, 0.1f));
  
		Vector3 extentPoint = mat.MultiplyPoint3x4(refPos); //bind to the end of the skis
		extentPoint.y += 1f; //matches scene
		
		Vector3 newForwardFromMat = new Vector3(mat.m00, mat.m10, mat.m20);
		float angleBetweenDirs = Mathf.Abs(Vector3.Dot(newForwardFromMat, deltaDir));
		// The travel direction is compared with the transform's local X axis. A dot of 0.5 gives
		// 1, and a dot of 0.25 gives 0.25.
		angleBetweenDirs = Mathf.Pow(angleBetweenDirs * 2, 2f);
		
		float extentCoef = Mathf.Max(minDegreeToShow, angleBetweenDirs);

		curCorners[0] = extentPoint + maxExtentWorld*extentCoef;
		curCorners[1] = extentPoint - maxExtentWorld*extentCoef;
		
		int layerMask = (1 << 8);
		RaycastHit[] hitInfo = new RaycastHit[2];
		
		for (int i = 0; i < 2; i++) {
			// A corner whose ray misses keeps its raised position, and its hit normal stays zero.
			if (Physics.Raycast(curCorners[i], -Vector3.up, out hitInfo[i], Mathf.Infinity, layerMask)) {
				curCorners[i] = hitInfo[i].point;
				curCorners[i].y += 0.05f;
			}
		}
		
		
		// prevPos is not updated on this path, so the next frame still measures from the last
		// drawn point.
		bool enoughDegreeToDraw = !(character.fallingOn | character.terrainRocks) & character.onSurface;
		
		if (!enoughDegreeToDraw) {
			inAir = true;
			return ;
		}

		prevPos = transform.position;
		
		Vector3[] vertices = trackMesh.vertices;
		Vector3[] normals = trackMesh.normals;
		Color[] colors = trackMesh.colors;

		// The new quad's back edge reuses the previous quad's front edge, wrapping to the buffer
		// end when the index is 0, so the strip stays joined. After a skipped stretch it starts at
		// the current corners instead.
		int vertexInLastChunk = nextVertexInChunk - 2;
		if (nextVertexInChunk == 0) vertexInLastChunk = vertices.Length - 2;
		vertices[nextVertexInChunk + 0] = inAir ? curCorners[0] : vertices[vertexInLastChunk];
		vertices[nextVertexInChunk + 1] = inAir ? curCorners[1] : vertices[vertexInLastChunk + 1];
		vertices[nextVertexInChunk + 2] = curCorners[0];
		vertices[nextVertexInChunk + 3] = curCorners[1];

		normals[nextVertexInChunk + 0] = inAir ? hitInfo[0].normal : normals[vertexInLastChunk];
		normals[nextVertexInChunk + 1] = inAir ? hitInfo[1].normal : normals[vertexInLastChunk + 1];
		normals[nextVertexInChunk + 2] = hitInfo[0].normal;
		normals[nextVertexInChunk + 3] = hitInfo[1].normal;
		
		Color curColor = Color.Lerp (colorAdj, colorAdjShadow, character.shadowLerpIndex);
		colors[nextVertexInChunk + 0] = colors[vertexInLastChunk];
		colors[nextVertexInChunk + 1] = colors[vertexInLastChunk + 1];
		colors[nextVertexInChunk + 2] = curColor;
		colors[nextVertexInChunk + 3] = curColor;

		// The back edge is opaque and the leading edge transparent.
		colors[nextVertexInChunk + 0].a = colors[vertexInLastChunk].a = 1;
		colors[nextVertexInChunk + 1].a = colors[vertexInLastChunk + 1].a = 1; //to prevent from fading
		colors[nextVertexInChunk + 2].a = 0;
		colors[nextVertexInChunk + 3].a = 0;
		
		inAir = false;

		// For example, index 796 wraps to 0.
		nextVertexInChunk = (nextVertexInChunk + 4) % vertices.Length;

		//Color alpha fading at the end of the track
		int numPointForAlphaLerp = 5;
		int start = 2;
		// This covers the 20 oldest vertices. The first 2 get alpha 0, each following group of 4
		// gets 0.2, 0.4, 0.6 or 0.8, and the last 2 get 1.
		for (int i = nextVertexInChunk; i < nextVertexInChunk + numPointForAlphaLerp*4; i++) {
			int ind = i%vertices.Length;
			int chunk = start/4;
			float lerpColorA = (float)chunk/numPointForAlphaLerp;
			colors[ind].a = lerpColorA; 
			start++;
		}

		trackMesh.vertices = vertices;
		trackMesh.normals = normals;
		trackMesh.colors = colors;
		trackMesh.RecalculateBounds();
	}

	// Update is called once per frame
	void Update() {
		UpdateTrackGeometry();

		// The identity matrix is used because the vertices are already in world space.
		Graphics.DrawMesh(trackMesh, Matrix4x4.identity, trackMat, 8);
	}
	
	float Get180Angle(float angle) {
		// For example, 350 becomes -10.
		if (angle > 180f) angle -= 360f;
		return angle;
	}
}
