/*
 * Awake publishes the last-woken instance in dane; hpGracza adds to hpWartosc.
 */
using UnityEngine;

public class globalData : MonoBehaviour
{
	public static globalData dane;
	public float ponizejPowierzchni;
	public int hpWartosc;

	void Awake()
	{
		dane = this;
	}
	public void hpGracza(int ile)
	{
		hpWartosc += ile;
	}
}
