/*
 * An empty MonoBehaviour: both Start and Update have no body.
 */
using UnityEngine;

public class Board : MonoBehaviour
{
	void Start()
	{}
	
	void Update()
	{}
}
