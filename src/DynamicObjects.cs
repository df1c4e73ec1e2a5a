/*
 * Groups its child objects into grid squares on the XZ plane at startup, parenting each group
 * under a new container. Each frame it checks one container and keeps it active only while the
 * player is within two squares of it. Objects that move can later be reparented to the container
 * of the square they now occupy. The zones list and dZones share indices, with dZones mapping a
 * square key to its container's position in zones.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class DynamicObjects : MonoBehaviour
{
    static DynamicObjects _I;

    static public DynamicObjects I
    {
        get
        {
            if (_I == null)
            {
                _I = FindObjectOfType<DynamicObjects>();
            }

            return _I;
        }
    }

    public List<Transform> zones;
    Dictionary<Vector2, int> dZones;

    public float squareSize = 50;

    void Awake()
    {
        Dictionary<Vector2, List<Transform>> squareProps = new Dictionary<Vector2, List<Transform>>();
        dZones = new Dictionary<Vector2, int>();

        for (int i = 0; i < transform.childCount; i++)
        {
            Transform c = transform.GetChild(i);
            // Rounding makes each square centred on a multiple of squareSize: with 50, x = 74
            // gives 1.48, which rounds to 1, so the square covers roughly 25 to 75.
            int x = Mathf.RoundToInt(c.position.x / squareSize);
            int y = Mathf.RoundToInt(c.position.z / squareSize);

            Vector2 key = new Vector2(x, y);

            if (!squareProps.ContainsKey(key))
            {
                squareProps.Add(key, new List<Transform>());
            }

            squareProps[key].Add(c);
        }
        
		foreach(var item in squareProps){
            // The container is named after the string form of its world position.
            GameObject container = new GameObject(new Vector3(item.Key.x * squareSize, 0, item.Key.y * squareSize) + string.Empty);
            container.transform.parent = transform;
            container.transform.position = new Vector3(item.Key.x * squareSize, 0, item.Key.y * squareSize);
			for(int j = 0; j < item.Value.Count; j++){
                item.Value[j].parent = container.transform;
			}

            zones.Add(container.transform);
            // Index is taken after the add, so it stays correct even if zones already held entries
            // from the inspector.
            dZones.Add(item.Key, zones.Count - 1);
		}
    }

    public void ReassignObjectToZone(Transform oldParent, Transform t)
    {
        int x = Mathf.RoundToInt(t.position.x / squareSize);
        int y = Mathf.RoundToInt(t.position.z / squareSize);

        Vector2 key = new Vector2(x, y);

        // Positions outside every square built in Awake are ignored, and the object keeps its
        // current parent.
        if(!dZones.ContainsKey(key)){
            return;
        }

        if (oldParent != zones[dZones[key]])
        {
            // Parenting is deferred to end of frame because this is reached from OnDisable, where
            // Unity rejects hierarchy changes during deactivation.
            StartCoroutine(Reassign(t, zones[dZones[key]]));
        }
    }

    IEnumerator Reassign(Transform t, Transform nP){
        yield return new WaitForEndOfFrame();
        t.parent = nP;
    }

    int cur;
    void Update()
    {
        if(UtilityData.playerTransform == null){
            return;
        }

        // Round-robin check: with 40 zones each is tested once every 40 frames, and SetActive runs
        // only when the state must change.
        if(zones[cur].gameObject.activeSelf != (Vector3.Distance(zones[cur].position, UtilityData.playerTransform.position) < squareSize*2))
            zones[cur].gameObject.SetActive(Vector3.Distance(zones[cur].position, UtilityData.playerTransform.position) < squareSize*2);
        cur++;
        if(cur >= zones.Count){
            cur = 0;
        }
    }
}
