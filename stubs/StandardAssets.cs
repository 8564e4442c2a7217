// Stand-in for Unity's standard assets utilities: a transform that moves and turns, and one that follows a target.
using UnityEngine;

namespace UnityStandardAssets.Utility
{
	public class AutoMoveAndRotate : MonoBehaviour
	{
		public Speed moveUnitsPerSecond = new Speed(), rotateDegreesPerSecond = new Speed();

		void Update()
		{
			transform.position += moveUnitsPerSecond.value * Time.deltaTime;
			transform.eulerAngles += rotateDegreesPerSecond.value * Time.deltaTime;
		}

		public class Speed
		{
			public Vector3 value;
		}
	}

	public class FollowTarget : MonoBehaviour
	{
		public Transform target;

		void LateUpdate()
		{
			if (target != null)
				transform.position = target.position;
		}
	}
}
