/*
 * Tests a ray against the colliders in list order and returns the first hit object, or a component
 * on it; it also reports whether an object is marked touchable.
 */
using System.Collections.Generic;
using UnityEngine;

public class CTouchManager : MonoBehaviour
{
	public List<CTouchCollider> m_Colliders;

	public bool Raycast(Ray ray, out GameObject touchedGameobject)
	{
        foreach (CTouchCollider collider in m_Colliders)
        {
            if (collider.IsTouched(ray))
            {
                touchedGameobject = collider.gameObject;
                return true;
            }
        }

        touchedGameobject = null;
        return false;
	}

    public bool Raycast<T>(Ray ray, out T touchedComponent) where T : Component
    {
        foreach (CTouchCollider collider in m_Colliders)
        {
            // A hit collider whose object lacks a T is skipped, so a later collider that has a T
            // can still win.
            if (collider.IsTouched(ray))
            {
                T component = collider.gameObject.GetComponent<T>();

                if (component != null)
                {
                    touchedComponent = component;
                    return true;
                }
            }
        }

        touchedComponent = null;
        return false;
    }
    
    public bool IsTouchable(GameObject go)
    {
        if (!go.active)
        {
            return false;
        }

        // Objects not in the list count as not touchable; for a listed object, the first matching
        // entry's flag decides.
        foreach (CTouchCollider collider in m_Colliders)
        {
            if (collider.gameObject == go)
            {
                return collider.m_Touchable;
            }
        }

        return false;
    }
}
