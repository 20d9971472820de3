/*
 * Pools copies of one prefab: GetEntity reuses the first parked object, or instantiates the prefab
 * when none remain, and places it under the given parent at unit scale; UnUseItem parks an object
 * back under the container at its local origin.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Game
{
    public class ObjectContainer : MonoBehaviour
    {
        [SerializeField]
        protected GameObject entity;

        [SerializeField]
        private List<GameObject> entityArray;

        public T GetEntity<T>(Transform parent)
        {
            GameObject item;
            if (entityArray.Count > 0)
            {
                item = entityArray[0];
                entityArray.RemoveAt(0);
            }
            else
            {
                item = Instantiate(entity);
            }

            item.transform.SetParent(parent);
            item.transform.localScale = Vector3.one;
            // If the object has no T this returns null, but the object has still left the pool.
            return item.GetComponent<T>();
        }

        public GameObject GetEntity(Transform parent)
        {
            GameObject item;
            if (entityArray.Count > 0)
            {
                item = entityArray[0];
                entityArray.RemoveAt(0);
            }
            else
            {
                item = Instantiate(entity);
            }

            item.transform.SetParent(parent);
            item.transform.localScale = Vector3.one;
            return item;
        }

        public void UnUseItem(GameObject item)
        {
            // Return each object only once, because a duplicate entry would let two GetEntity
            // calls hand out the same object.
            entityArray.Add(item);
            item.transform.SetParent(transform);
            item.transform.localPosition = Vector3.zero;
        }
    }
}
