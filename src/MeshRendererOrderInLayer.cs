/*
 * Puts this object's renderer on the UI sorting layer at order 1.
 */
using UnityEngine;

public class MeshRendererOrderInLayer : MonoBehaviour {

	// Use this for initialization
	void Start () {
        GetComponent<Renderer>().sortingLayerName = "UI";
        GetComponent<Renderer>().sortingOrder = 1;
	}
}
