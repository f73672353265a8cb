/*
 * Keeps a fixed-size array of inactive copies of one prefab and hands out the first inactive copy,
 * activating it. CreatePool must run before GetObject, and callers give an object back by
 * deactivating it.
 */
using UnityEngine;

public class Pool : MonoBehaviour {

    GameObject[] ObjectPool;
    GameObject ObjectToPool;

    public void CreatePool(GameObject ObjectToPool, int numberOfObjects)
    {
        ObjectPool = new GameObject[numberOfObjects];
        this.ObjectToPool = ObjectToPool;
        for (int i = 0; i < ObjectPool.Length; i++)
        {
            ObjectPool[i] = Instantiate(ObjectToPool);
            ObjectPool[i].SetActive(false);
        }
    }

    /// <summary>
    /// A destroyed entry is refilled with a new inactive copy that this call does not hand out.
    /// Null is returned when every live entry is active.
    /// </summary>
    public GameObject GetObject()
    {
        for (int i = 0; i < ObjectPool.Length; i++)
        {
            if (ObjectPool[i])
            {
                if (ObjectPool[i].activeSelf == false)
                {
                    ObjectPool[i].SetActive(true);
                    return ObjectPool[i];
                }
            }
            else
            {
                ObjectPool[i] = Instantiate(ObjectToPool);
                ObjectPool[i].SetActive(false);
            }
        }

        return null;
    }
}
