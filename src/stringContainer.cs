/*
 * Unity component whose Start and Update callbacks run but do nothing.
 */
using UnityEngine;

public class stringContainer : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
	}
}
