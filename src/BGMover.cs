/*
 * Tiles one background three times in a row and scrolls it, moving the leftmost tile to the right
 * end each time the row slides one more tile width left.
 */
using UnityEngine;
using System.Collections.Generic;

public class BGMover : MonoBehaviour
{

    public GameObject bgObject;
    public List<GameObject> bgList;

    public Vector3 position = new Vector3();
    public float moveMultiplier;

    private int count = 1;

    public float bgWidth;

    private Transform cachedTransform;
    public Transform CachedTransform
    {
        get
        {
            if (cachedTransform == null)
            {
                cachedTransform = transform;
            }

            return cachedTransform;
        }
    }

    // Use this for initialization
    void Start()
    {
        Create(bgObject);
    }


    public void Create(GameObject bg)
    {
        RemoveAll();

        bgObject = bg;
        bgList.Add(bgObject);

        bgObject.transform.parent = CachedTransform;

        // Reset position and scale
        bgObject.transform.Reset();

        // Clones sit at 1 and 2 tile widths to the right of the original at 0.
        for(int i = 1; i < 3; ++i)
        {
            var obj = Instantiate (bg) as GameObject;
            bgList.Add(obj);
            obj.transform.parent = CachedTransform;
            obj.transform.localPosition = new Vector3(i * bgWidth, 0);
        }
    }

    public void RemoveAll()
    {
        foreach(var bg in bgList)
        {
            Destroy(bg);
        }

        bgList.Clear();
    }

    public void Move(float move_delta)
    {
        // moveMultiplier scales the shared step, so layers scroll at different speeds.
        position.x += move_delta * moveMultiplier;
        CachedTransform.localPosition = position;

        // With width 10, passing -10 sets count to 2 and moves the tile at 0 to 30; passing -20
        // then moves the tile at 10 to 40. Each call recycles at most one tile.
        if(position.x < -bgWidth * count)
        {
            ++count;
            var obj = bgList[0];
            bgList.RemoveAt(0);
            bgList.Add(obj);
            bgList[2].transform.localPosition = new Vector3((count + 1) * bgWidth, 0);
        }
    }
}
