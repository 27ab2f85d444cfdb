// Stand-in for the project's modified A* Pathfinding AIFollow: no pathfinding; while not stopped it walks
// the transform it is on straight toward targetposition at speed units a second.
using UnityEngine;

public class AIFollow : MonoBehaviour
{
	public float speed = 1f;
	public Vector3 targetposition;

	// Stopped until a caller gives a target and calls Resume, as every caller does.
	bool m_stopped = true;

	public void SetTarget(Vector3 target) { targetposition = target; }
	public void Stop() { m_stopped = true; }
	public void Resume() { m_stopped = false; }

	void Update()
	{
		if (m_stopped) return;
		// Walks on the ground plane and keeps its own height (the callers' roots walk at y = 2 above
		// ground-level markers), as a character on a navmesh would.
		Vector3 position = transform.position;
		Vector3 goal = new Vector3(targetposition.x, position.y, targetposition.z);
		float step = speed * Time.deltaTime;
		if (Vector3.Distance(position, goal) <= step)
			transform.position = goal;
		else
			transform.position = position + (goal - position).normalized * step;
	}
}
