/*
 * A component whose only member is the public robot Transform.
 */
using UnityEngine;

public class strzelanieZrobota_multi : MonoBehaviour
{
	public Transform robot;
}
