/*
 * Recycles a background object whenever its renderer leaves every camera view, by moving its
 * parent to a random spot; the parent's AutoMoveAndRotate then does the motion. OnBecameInvisible
 * uses minX 9, giving x in [9, 12]; the integer ranges yield y from -5 to 4 and spin from -180 to
 * 179.
 */
using UnityEngine;
using UnityStandardAssets.Utility;
using UnityEngine.SceneManagement;

public class BackgroundObject : MonoBehaviour
{
	AutoMoveAndRotate autoMoveAndRotate;

	void Awake()
	{
		autoMoveAndRotate = GetComponentInParent<AutoMoveAndRotate>();
	}

	void OnBecameInvisible()
	{
		Spawn(9f);
	}

	public void Spawn(float minX, float minSpeed, float maxSpeed)
	{
		transform.parent.localPosition = new Vector3(Random.Range(minX, 12f), Random.Range(-5, 5), 0);
		// Only this overload changes the forward speed; the one-argument version keeps the current
		// speed.
		autoMoveAndRotate.moveUnitsPerSecond.value.x = Random.Range(minSpeed, maxSpeed);
		autoMoveAndRotate.rotateDegreesPerSecond.value.z = Random.Range(-180, 180);
	}

	public void Spawn(float minX)
	{
		transform.parent.localPosition = new Vector3(Random.Range(minX, 12f), Random.Range(-5, 5), 0);
		autoMoveAndRotate.rotateDegreesPerSecond.value.z = Random.Range(-180, 180);
	}
}
