/*
 * In Awake, sets the text of a sibling TextMeshSet, when one exists, to the Lang entry for key.
 */
using UnityEngine;

namespace Assets.ZenraNo
{
    public class LocalizeB : MonoBehaviour
    {
        public Lang lang;

        public string key;

        void Awake()
        {
            TextMeshSet textMesh = GetComponent<TextMeshSet>();

            if (textMesh)
                textMesh.text = lang.Get(key);
        }
    }
}
