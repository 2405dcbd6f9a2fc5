/*
 * A shared, lazily created component that caches the world position of the screen's top-right
 * corner.
 */
using UnityEngine;

public class GameInfo : MonoBehaviour
{
    private static GameInfo instance;
    private Vector3 worldScreenInfo = Vector3.zero;

    public static GameInfo Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(GameInfo)) as GameInfo;
                if (instance == null)
                {
                    GameObject container = new GameObject("GameInfo");
                    DontDestroyOnLoad(container);
                    instance = container.AddComponent<GameInfo>();
                }
            }

            return instance;
        }
    }

    public Vector3 getScreenEdgeInWorld()
    {
        // A zero vector marks the cache as empty, so the corner is read from Camera.main on the
        // first call. If the corner really lies at the world origin, it is recomputed on every
        // call.
        if (worldScreenInfo.Equals(Vector3.zero))
        {
            Vector3 edgeVector = new Vector3(Screen.width, Screen.height, 0);
            worldScreenInfo = Camera.main.ScreenToWorldPoint(edgeVector);
        }

        return worldScreenInfo;
    }

}
