/*
 * Holds the barrel Transforms that SpawnBullet fires from.
 */
using UnityEngine;

public class GunInfo : MonoBehaviour
{

	public Transform[] Guns;

}
