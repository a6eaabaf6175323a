/*
 * Unity component that stores one arbitrary object in its Data field.
 */
using UnityEngine;

namespace Common
{
	public class DataMonoBehaviour : MonoBehaviour
	{
		public object Data;
	}
}
