/*
 * Reuses inactive GameObjects instead of instantiating new ones. Spawn takes one from the stack
 * for a prefab, or instantiates when the stack is empty, and Recycle deactivates an object and
 * pushes it back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stacks of inactive objects keyed by name. Spawn looks up prefab.name + "(Clone)", the name
/// Instantiate gives copies, while Recycle uses obj.name, so renaming a spawned object sends it to
/// another stack.
/// </summary>
public class ObjectPool : MonoBehaviour
{

    private static ObjectPool instance;

    /// <summary>
    /// Finds an existing pool or creates one. The created container is not marked to survive scene
    /// loads.
    /// </summary>
    public static ObjectPool Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(ObjectPool)) as ObjectPool;
                if (instance == null)
                {
                    GameObject container = new GameObject("ObjectPool");
                    instance = container.AddComponent<ObjectPool>();
                }
            }

            return instance;
        }
    }

    Dictionary<string, Stack<GameObject>> poolDic = new Dictionary<string, Stack<GameObject>>();

    public GameObject Spawn(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        string key = prefab.name + "(Clone)";

        GameObject obj = null;
        if (poolDic.ContainsKey(key) && poolDic[key].Count > 0)
        {
            obj = poolDic[key].Pop();

            // An active object on the stack is still in use, so it is dropped from the stack and
            // Spawn recurses, popping the next object or instantiating when none remain.
            if (obj.active == true)
            {
                Debug.Log("==============Already InUse==========");
                obj = Spawn(prefab, position, rotation);
            }
            else
            {
                obj.SetActive(true);
                obj.transform.position = position;
                obj.transform.rotation = rotation;
            }

        }
        else
        {
            obj = GameObject.Instantiate(prefab, position, rotation);
        }

        return obj;
    }

    public void Recycle(GameObject obj)
    {
        string key = obj.name;

        // An object that is already inactive counts as recycled and is not pushed again, so
        // repeated calls do not push it twice.
        if (obj.active == false)
        {
            Debug.Log("==============Already Recycle==========");
            return;
        }

        if (poolDic.ContainsKey(key))
        {
            poolDic[key].Push(obj);
        }
        else
        {
            poolDic[key] = new Stack<GameObject>();
            poolDic[key].Push(obj);
        }

        // Deactivating last is what marks the object as pooled for the checks in Spawn and here.
        obj.SetActive(false);
    }
}
