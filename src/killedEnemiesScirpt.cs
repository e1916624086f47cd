/*
 * An empty component; the example attaches it as the player's kes.
 */
using UnityEngine;

public class killedEnemiesScirpt : MonoBehaviour
{
}
