/*
 * A component holding one public string, nazwaWybranejBroni, and no behaviour.
 */
using UnityEngine;

public class instalujDaneMulti : MonoBehaviour
{
	public string nazwaWybranejBroni;
}
