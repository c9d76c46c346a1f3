/*
 * Execute destroys every listed GameObject at once, skipping slots that are empty or already
 * destroyed, and it also works in edit mode.
 */
using UnityEngine;

namespace Assets.ZenraNo
{
    [ExecuteInEditMode]
    public class Remover : MonoBehaviour
    {
        public GameObject[] gameObjects;

        public void Execute()
        {
            foreach (GameObject go in gameObjects)
            {
                if (go)
                {
                    DestroyImmediate(go);
                }
            }
        }
    }
}
