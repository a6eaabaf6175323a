/*
 * A Unity component with no fields, methods or behaviour.
 */
using UnityEngine;

public class YyhApi : MonoBehaviour {

}
