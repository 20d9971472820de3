/*
 * On start, spawns a copy of the control object at the origin, and logs this object's name on each
 * pointer click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class TestInput : MonoBehaviour, IPointerClickHandler {
	public GameObject control;

	void Start () {
		Object.Instantiate (control, Vector3.zero, Quaternion.identity);
	}
	
	void Update () {
		
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		Debug.Log("click" + gameObject.name);
	}
}
