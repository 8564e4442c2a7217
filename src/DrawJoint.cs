/*
 * Draws a line from this object to its SpringJoint's connected anchor, growing the far end toward
 * the anchor while the joint exists and pulling it back once the joint is gone.
 */
using UnityEngine;

public class DrawJoint : MonoBehaviour
{
	public SpringJoint joint;
	public LineRenderer lineRenderer;
	public float lineSpeed = 50;
	float lineDuration = 0.07f, t;

	Vector3 connectedAnchor;

	void Start()
	{
		lineRenderer = lineRenderer != null ? lineRenderer : GetComponent<LineRenderer>();
	}

	void FixedUpdate()
	{
		joint = joint != null ? joint : GetComponent<SpringJoint>();
		// endAnchor uses the anchor saved in the previous step, since connectedAnchor is refreshed
		// further down.
		Vector3 endAnchor = Vector3.Lerp(transform.position, connectedAnchor, t);

		if (joint != null)
		{
			// lineDuration also serves as a distance threshold: growth stops within 0.07 units.
			// With a 0.02 s step, t rises by about 0.29 per step, reaching the anchor in about
			// four steps.
			if (Vector3.Distance(endAnchor, connectedAnchor) > lineDuration)
				t += Time.deltaTime/ lineDuration;

			lineRenderer.enabled = true;
			connectedAnchor = joint.connectedAnchor;

			if (joint.connectedBody != null)
				connectedAnchor += joint.connectedBody.transform.position;
		}
		else
		{
			// t is floored at zero, so the line shrinks back to this object's position.
			t -= Time.deltaTime / lineDuration;
			if (t <= 0)
				t = 0;
		}

		lineRenderer.SetPosition(0, endAnchor);
		lineRenderer.SetPosition(1, transform.position);
	}


}
