/*
 * A serializable holder for one world's level menu object.
 */
using UnityEngine;

namespace Lanredor.WorldData
{
    [System.Serializable]
    public class World
    {
        public GameObject levelMenu;
    }
}
