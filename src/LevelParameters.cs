/*
 * Asset describing one level: its shelf and round counts and, for each kind of shelf item, the
 * prefab, per-shelf spawn range, minimum total and whether the giant can pick it up.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "LevelParameters", menuName = "Level/LevelParameters")]
public class LevelParameters : ScriptableObject
{
    [System.Serializable]
    public class ShelfObjectClass
    {
        /// <summary>
        /// GameManager.IsPickupable matches object names against this as a substring.
        /// </summary>
        public string name;
        public GameObject prefab;
        public int minPerShelf;
        public int maxPerShelf;
        public int minTotal;
        public bool pickupable;
    }

    public int numShelves;
    public int numRounds;
    public ShelfObjectClass[] shelfObjects;
}
