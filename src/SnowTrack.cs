/*
 * Draws a trail behind the object as a world-space ring-buffer mesh of up to 100 quads. Start
 * sizes the trail from the object's skinned mesh, and Update then extends and draws it. Once the
 * object has moved far enough while grounded, two points beside it are dropped onto layer 8 and
 * joined to the previous pair by a new quad, and the oldest quads fade out through vertex alpha.
 */
using UnityEngine;

public class SnowTrack : MonoBehaviour {
private const int MAX_NUM_CHUNKS = 100;
private Mesh trackMesh;
public Material trackMat;

private Vector3 prevPos;
/// <summary>
/// Start of the next quad to write, a multiple of 4 that wraps within the 400-vertex buffer.
/// </summary>
private int nextVertexInChunk;
private Vector3 refPos;
private Vector3 refExtent;
private bool inAir;

private MoveController character;

internal Color colorAdj = new Color(0, 0, 0, 0);
internal Color colorAdjShadow = new Color(0, 0, 0, 0);

/////////////////////////////////////////////

private void InitTrackMesh() {
	Mesh skateboardMesh = GetComponent<SkinnedMeshRenderer>().sharedMesh;
	Bounds meshBound = skateboardMesh.bounds;
	// Anchor at the top centre of the mesh bounds; refExtent.x, 0.8 of the bounds depth, is the
	// trail's half-width.
	refPos = new Vector3(meshBound.center.x, meshBound.max.y, 0);
	refExtent = new Vector3(meshBound.size.z * 0.8f, 0, 0);

	// Now we start to handcraft the mesh vertices
	int limit = MAX_NUM_CHUNKS * 4;
	int triLimit = MAX_NUM_CHUNKS * 6;

	prevPos = transform.position;

	// Prepare the vertex buffer
	Vector3[] _Vertices = new Vector3[limit];
	for (int i = 0; i < _Vertices.Length; ++i) _Vertices[i] = Vector3.zero;
	Vector2[] _UV = new Vector2[limit];

	// Within each quad the first vertex pair gets u = 0 and the second gets u = 1.
	for (int i = 0, j = 0; i < _UV.Length - 1; i += 2, ++j) {
		_UV[i] = new Vector2(j % 2, 0);
		_UV[i + 1] = new Vector2(j % 2, 1);
	}

	Vector3[] _Normals = new Vector3[limit];
	for (int i = 0; i < _Normals.Length; ++i) _Normals[i] = Vector3.up;

	Color[] _VertexColor = new Color[limit];
	for (int i = 0; i < _VertexColor.Length; ++i) _VertexColor[i] = Color.white;

	// The fun part
	int[] _Triangles = new int[triLimit];
	// Quad j..j+3 becomes triangles (j, j+1, j+2) and (j+1, j+3, j+2); unwritten quads stay
	// degenerate at the origin.
	for (int i = 0, j = 0; i < _Triangles.Length; i += 6, j += 4) {
		_Triangles[i] = j;
		_Triangles[i + 1] = j + 1;
		_Triangles[i + 2] = j + 2;
		_Triangles[i + 3] = j + 1;
		_Triangles[i + 4] = j + 3;
		_Triangles[i + 5] = j + 2;

	}

	// Assign to the mesh
	trackMesh = new Mesh();
	trackMesh.vertices = _Vertices;
	trackMesh.uv = _UV;
	trackMesh.normals = _Normals;
	trackMesh.colors = _VertexColor;
	trackMesh.triangles = _Triangles;
}

// Compute track's vertex position according to player's position and velocity
private void UpdateTrackGeometry() {
	// Velocity 2 gives speedRate 0.8 and spacing 0.6; velocity 8 gives 0.2 and spacing 0.3, so
	// faster motion lays shorter segments.
	var speedRate = 1.0f - character.info.velocity / 10.0f;
	speedRate = Mathf.Clamp01(speedRate);
	var minimumDist = Mathf.Clamp(speedRate, 0.3f, 0.6f);

	if (Vector3.Distance(transform.position, prevPos) < minimumDist) return;

	var currDir = transform.position - prevPos;
	var normalized = Vector3.Normalize(currDir);
	var transformMat = transform.localToWorldMatrix;

	Vector3 horOffset = Vector3.Cross(Vector3.up, normalized) * refExtent.x;
	Vector3[] targetPos = new Vector3[2];

	// Width factor is the larger of 1 minus turn, the speed factor (floor 0.1) and the squared,
	// doubled alignment of local x with the motion; for example, an alignment of 0.5 gives 1.
	float trackScalar = Mathf.Max(1.0f - Mathf.Abs(character.info.turn), Mathf.Max(speedRate, 0.1f));
	Vector3 centerPos = transformMat.MultiplyPoint3x4(refPos);
	centerPos.y += 1;
	Vector3 front = new Vector3(transformMat.m00, transformMat.m10, transformMat.m20);

	float dotOfTangent = Mathf.Abs(Vector3.Dot(front, normalized));
	dotOfTangent = Mathf.Pow(dotOfTangent * 2, 2);
	float finalScalar = Mathf.Max(trackScalar, dotOfTangent);

	targetPos[0] = centerPos + horOffset * finalScalar;
	targetPos[1] = centerPos - horOffset * finalScalar;

	int layerMask = 1 << 8;
	RaycastHit[] hits = new RaycastHit[2];

	for (int i = 0; i < 2; ++i) {
		// Points start 1 unit above the anchor and drop onto layer 8, resting 0.05 above the hit;
		// a miss leaves them raised.
		if (Physics.Raycast(targetPos[i], -Vector3.up, out hits[i], Mathf.Infinity, layerMask)) {
			targetPos[i] = hits[i].point;
			targetPos[i].y += 0.05f; //raise it to a height for more vertex
		}
	}

	// When not grounded, no quad is written and prevPos is kept; inAir makes the next quad start
	// fresh at the new points.
	var letFollowSkateBoard = !character.info.fallingOn && !character.info.trickOn && !character.info.terrainRocks && (character.info.flyingState == MoveController.UpDown.Land || character.info.flyingState == MoveController.UpDown.Micro);
	if (!letFollowSkateBoard) {
		inAir = true;
		return;
	}

	prevPos = transform.position;

	// The fun part, we sort of snake into triangle list
	Vector3[] _Vertices = trackMesh.vertices;
	Vector3[] _Normals = trackMesh.normals;
	Color[] _VertexColor = trackMesh.colors;
	// Trailing pair of the previous quad; at index 0 it wraps to vertices 398 and 399.
	int refStore = nextVertexInChunk - 2;
	if (nextVertexInChunk == 0) refStore = _Vertices.Length - 2;

	_Vertices[nextVertexInChunk] = inAir ? targetPos[0] : _Vertices[refStore];
	_Vertices[nextVertexInChunk + 1] = inAir ? targetPos[1] : _Vertices[refStore + 1];
	_Vertices[nextVertexInChunk + 2] = targetPos[0];
	_Vertices[nextVertexInChunk + 3] = targetPos[1];

	_Normals[nextVertexInChunk] = inAir ? hits[0].normal : _Normals[refStore];
	_Normals[nextVertexInChunk + 1] = inAir ? hits[1].normal : _Normals[refStore + 1];
	_Normals[nextVertexInChunk + 2] = hits[0].normal;
	_Normals[nextVertexInChunk + 3] = hits[1].normal;

	Color mixedColor = Color.Lerp(colorAdj, colorAdjShadow, character.info.shadowCenterLerpIndex);
	_VertexColor[nextVertexInChunk] = _VertexColor[refStore];
	_VertexColor[nextVertexInChunk + 1] = _VertexColor[refStore + 1];
	_VertexColor[nextVertexInChunk + 2] = mixedColor;
	_VertexColor[nextVertexInChunk + 3] = mixedColor;

	// The joining pair is opaque and the leading pair transparent, so each new quad fades toward
	// the object.
	_VertexColor[nextVertexInChunk].a = _VertexColor[refStore].a = 1.0f;
	_VertexColor[nextVertexInChunk + 1].a = _VertexColor[refStore + 1].a = 1.0f;
	_VertexColor[nextVertexInChunk + 2].a = 0.0f;
	_VertexColor[nextVertexInChunk + 3].a = 0.0f;

	inAir = false;

	nextVertexInChunk = (nextVertexInChunk + 4) % _Vertices.Length;

	var afterGlowChunk = 5;
	var start = 2;

	// Tapers the oldest 20 vertices: offsets 0-1 get alpha 0, offsets 2-5 get 0.2, and so on up to
	// 1.0 at offsets 18-19.
	for (var i = nextVertexInChunk; i < nextVertexInChunk + afterGlowChunk * 4; i++) {
		var moduloIndex = i % _Vertices.Length;
		var chunk = start / 4;
		var chunkStep = (float)chunk / afterGlowChunk;
		_VertexColor[moduloIndex].a = chunkStep;
		start++;
	}

	// Assign to the mesh
	trackMesh.vertices = _Vertices;
	trackMesh.normals = _Normals;
	trackMesh.colors = _VertexColor;
	trackMesh.RecalculateBounds();
}

/////////////////////////////////////////////

// Use this for initialization
void Start() {
	InitTrackMesh();
	character = transform.root.GetComponent<MoveController>();
}

// Update is called once per frame
void Update() {
	UpdateTrackGeometry();

	// Vertices are already in world space, hence the identity matrix.
	Graphics.DrawMesh(trackMesh, Matrix4x4.identity, trackMat, 8);
}

}
