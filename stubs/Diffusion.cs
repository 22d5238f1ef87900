// Stand-in for the share plugin's Diffusion component: it only holds the object that receives its events.
using UnityEngine;

public class Diffusion : MonoBehaviour
{
	public GameObject eventReceiver;
}
