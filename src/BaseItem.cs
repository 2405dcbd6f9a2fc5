/*
 * Base for grid cells filled from an untyped data object.
 */
using UnityEngine;

public abstract class BaseItem : MonoBehaviour
{
	public abstract void setData(object data);
}
