/*
 * Holds state shared across the game in nested static classes, so any script can read or set
 * shadow-caster settings and enemy id lists without holding an instance.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts
{ 
    public class DataModel
    {
        public static class Shadow
        {
            public static GameObject shadowCasterPrefab;
            public static Transform shadowCastersContainer;
            public static bool[,] hits;
            public static bool removePreviouslyGenerated = true;
            public static GameObject[,] instances;
        }
        public static class Enemies
        {
            public static List<int> ids;
        }
    }
}
