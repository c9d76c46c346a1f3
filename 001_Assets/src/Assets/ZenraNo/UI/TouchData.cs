/*
 * Abstract read-only touch record with an id, position and captured object.
 */
using UnityEngine;

namespace Assets.ZenraNo.UI
{
    public abstract class TouchData
    {
        public abstract int id { get; }
        public abstract Vector2 position { get; }
        public abstract GameObject capturedObject { get; }
    }
}
