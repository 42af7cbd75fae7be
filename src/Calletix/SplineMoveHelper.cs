/*
 * Slows a splineMove follower while its transform turns quickly about z: each frame it measures
 * angular velocity from the rotation change since the last frame. It sets speed 0.01 above 2
 * rad/s, 0.1 above 1 rad/s, otherwise 1.
 */
using UnityEngine;
using SWS;

namespace Calletix
{
	[RequireComponent(typeof(splineMove))]
	public class SplineMoveHelper : MonoBehaviour
	{
		[SerializeField] splineMove splineMove;

		Quaternion lastRotation;
		Vector3 angularVelocity;

		void Start()
		{
			lastRotation = transform.rotation;
		}

		void Update()
		{
			Quaternion deltaRotation = transform.rotation * Quaternion.Inverse(lastRotation);
			deltaRotation.ToAngleAxis(out float angle, out Vector3 axis);

			angle *= Mathf.Deg2Rad;
			// ToAngleAxis gives 0 to 360 degrees, so anything past π is taken as the shorter turn
			// the other way; for example, 350° becomes −10°.
			if (angle > Mathf.PI)
				angle -= 2 * Mathf.PI;
			angularVelocity = axis * angle / Time.deltaTime;

			lastRotation = transform.rotation;

			if (Mathf.Abs(angularVelocity.z) > 2f)
			{
				splineMove.ChangeSpeed(0.01f);
			}
			else if (Mathf.Abs(angularVelocity.z) > 1f)
			{
				splineMove.ChangeSpeed(0.1f);
			}
			else
			{
				splineMove.ChangeSpeed(1f);
			}
			
			Debug.Log(splineMove.tween.timeScale);
		}
	}
}
