using System.Runtime.CompilerServices;
using UnityEngine;

public class LevelGenerator : MonoBehaviour
{
    // floor and bounding box references
    public GameObject floor;
    Vector3 floor_size;

    // shelf and bounding box references
    public GameObject shelf;
    Vector3 shelf_size;

    // Level parameters from save location
    LevelParameters[] levelParameters;

    private void Awake()
    {
        // Get floor dimensions.
        floor_size = floor.GetComponentInChildren<SpriteRenderer>().bounds.size;

        shelf_size = shelf.GetComponentInChildren<SpriteRenderer>().bounds.size;

        // Data.
        int currentLevel = GameManager.currentLevel;
        levelParameters = GameManager.Instance.levelParameters;

        Generate(currentLevel);
    }

    /// <summary>
    /// Places the floor at the bottom of the camera view, then stacks shelves upward, each a third
    /// of the view height above the last, with items on top.
    /// </summary>
    void Generate(int level)
    {
        // If we reached the last level, level generation
        // should no longer occur.

        if (level >= levelParameters.Length)
        {
            return;
        }

        // use the active cam so we respect aspect ratio
        Camera cam = Camera.main;
        float height = cam.orthographicSize;
        float width = cam.aspect * height;
        Vector2 camSize = new Vector2(width, height);

        // orthographicSize is half the view height, so areaSize is the full view.
        Vector2 areaSize = new Vector2(camSize.x * 2, camSize.y * 2);

        // instantiate floor
        float floorY = floor_size.y/2 - camSize.y;
        Instantiate(floor, new Vector2(0, floorY), Quaternion.identity);

        // get the number of shelves for this level
        LevelParameters levelParams = levelParameters[level];
        int num_shelves = levelParams.numShelves;

        // define instantiation vars
        float randX, y;
        float px = 0;
        float py = floorY;  // initialize value such that first shelf generates above ground

        // generate shelf placeholders which hold a fixed number of items from a level layout
        int [] shelfObjectCount = new int[levelParams.shelfObjects.Length];
        for (int i = 0; i < num_shelves; i++)
        {
            // generate random coordinates within the visible camView and shelf dimensions
            randX = Random.Range(-(camSize.x / 2), camSize.x / 2);

            y = py + areaSize.y * 0.33f;

            // save previous spawn point incase items need to be generated below shelf
            px = randX;
            py = y;

            Instantiate(shelf, new Vector2(randX, y), Quaternion.identity);

            // generate items for the shelf, new items will hold previous lists to accomodate for sprite changes
            for (int j = 0; j < levelParams.shelfObjects.Length; j++)
            {
                string objectName = levelParams.shelfObjects[j].name;
                GameObject objectPrefab = levelParams.shelfObjects[j].prefab;
                int min = levelParams.shelfObjects[j].minPerShelf;
                int max = levelParams.shelfObjects[j].maxPerShelf;
                int minTotal = levelParams.shelfObjects[j].minTotal;
                Vector2 itemSize = objectPrefab.GetComponentInChildren<SpriteRenderer>().bounds.size;

                // generate a random amount of objects from the associated prefab
                int shelfCount = Random.Range(min, max + 1);

                // if we are past num - 1 shelves and have not reached our min total
                // enforce min total
                if (i == num_shelves - 1 && shelfObjectCount[j] < minTotal)
                {
                    shelfCount = Random.Range(minTotal, max + 1);
                }

                // generate objects onto either the shelf, or above the shelf
                for (int k = 0; k < shelfCount; k++)
                {
                    // generate a random item position on the shelf.
                    randX = Random.Range(0, shelf_size.x / 2 - itemSize.x / 2);
                    randX *= Random.Range(0, 2) == 1 ? 1 : -1;
                    randX += px;
                    // Raised by half the item height so it sits on the shelf's y.
                    Instantiate(objectPrefab, new Vector2(randX, y + itemSize.y / 2), Quaternion.identity);
                    
                    // increment managed list number to reflect overall number of shelves of this type
                    shelfObjectCount[j]++;
                }
            }
        }
    }
}
