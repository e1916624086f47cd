using UnityEngine;

public class smoothFollow2 : MonoBehaviour
{
	public Transform target;
	public float distance = 4;
	public float height = 2;

	// The camera keeps behind and above the target and looks at it.
	void LateUpdate()
	{
		transform.position = target.position - target.forward * distance + Vector3.up * height;
		transform.LookAt(target);
	}
}
