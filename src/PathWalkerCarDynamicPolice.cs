/*
 * Turns a parked car into a pursuer once the player's car hits it. StartChase enables the
 * controller and DrivingAI and creates a Target transform for DrivingAI to chase. RecalcPath
 * refreshes a NavMesh path to the player every 0.2 s, and Update places Target ahead along that
 * path, or ahead of the player's predicted position without one. Later collisions drain health,
 * and at zero Destroyed tears the pursuer down.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.AI;
public class PathWalkerCarDynamicPolice : MonoBehaviour {

    public Transform target;
    public Rigidbody targetRigidbody;
    public Transform targetPath;
    RCC_CarControllerSimple car;
    public float targetAngle;
    public float targetDistance;
    public Vector3 targetPos;
    public float targetPosDistance;
    public float stoppingDistance;
    public float slowingDistance;
    List<Vector3> path;
    public GameObject activeOnDynamic;
    private DrivingAI drivingAI;
    float health;
    public GameObject onDestroy;
    // Use this for initialization
    void Start() {
        car = GetComponent<RCC_CarControllerSimple>();

    }
    void Update() {
        if (target == null)
            return;

        targetPosDistance = Vector3.Distance(transform.position, targetPos);
        targetAngle = Vector3.Angle(transform.forward, targetPos - transform.position);
        if (path != null && path.Count >= 2)
        {
            // Lerp clamps its factor, so Target sits on the next corner while the current waypoint
            // is within 30 units, and halfway to it at 60.
            Vector3 pos = Vector3.Lerp(targetPos, path[1], 30 / targetPosDistance);
            targetPath.LookAt(pos);
            targetPath.position = pos;
        }
        else
        {
            // Without a usable path the aim point leads the player by velocity times distance/100
            // seconds, capped at 2 s, e.g. 1 s at 100 units.
            Vector3 pos = Vector3.Lerp(targetPos, (target.position + targetRigidbody.velocity * Mathf.Min((Vector3.Distance(transform.position, target.position) / 100f), 2f)), 10 / targetPosDistance);
            targetPath.rotation = transform.rotation;
            targetPath.position = pos;
            Debug.DrawLine(transform.position, pos, Color.yellow);

        }


        

        // A zero targetPos means no waypoint is set yet; path[0] is dropped only while a later
        // corner remains, so the last corner stays the goal.
        if (targetPosDistance < 5 || targetPos == Vector3.zero)
        {
            if (path != null&&path.Count > 1)
            {
                path.RemoveAt(0);
                targetPos = path[0];
            }
        }
    }

    void RecalcPath()
    {
        if (target == null)
            return;
        path = GetPath(target.position);
        if (path != null&&path.Count > 2)
        {
            // The first corner is the car's own start, which Update drops within 5 units; each
            // recalculation also picks a new lateral offset for DrivingAI.
            targetPos = path[0];
            drivingAI.randomLineOffset = Random.Range(-1f, 1f);
        }
    }

    List<Vector3> GetPath(Vector3 v)
    {

        NavMeshHit hit;

        // Null when no NavMesh point lies within 100 units of the player.
        if (NavMesh.SamplePosition(v, out hit, 100, NavMesh.AllAreas))    
        {
            NavMeshPath path = new NavMeshPath();
            NavMesh.CalculatePath(transform.position, hit.position, NavMesh.AllAreas
                , path);
            return new List<Vector3>(path.corners);

            
        }
       
        return null;

    }

    void StartChase()
    {
        Destroy(GetComponent<PathWalkerCar>());
        car.enabled = true;
        drivingAI = GetComponent<DrivingAI>();
        drivingAI.enabled = true;
        car.Init();
        targetPath = new GameObject("Target").transform;
        drivingAI.target = targetPath;
        gameObject.layer = GameSettings.vehicleLayer;
        InvokeRepeating("RecalcPath", 2, 0.2f);
        GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
        GetComponent<Rigidbody>().useGravity = true;
        activeOnDynamic.SetActive(true);
    }

    void OnCollisionEnter(Collision c)
    {
        // Only the first player collision starts the chase; later player hits fall to the damage
        // branch, where relative speed 50 costs 5 of the 100 health.
        if (c.gameObject.transform.root.GetComponent<CarPlayer>() != null && target == null)
        {
            target = c.gameObject.transform.root;
            targetRigidbody = target.GetComponent<Rigidbody>();
            StartChase();
            health = 100;
        }
        else if (car != null)
        {

            if (car.enabled)
            {
                health -= c.relativeVelocity.magnitude * 0.1f;
                if (health <= 0)
                {
                    Destroyed();
                }
            }
        }
    }

    void Destroyed()
    {
        car.Destroy();
        activeOnDynamic.SetActive(false);
        if (onDestroy != null)
        {
            onDestroy.SetActive(true);
        }
        Destroy(car);
        Destroy(GetComponent<DrivingAI>());
        Destroy(this);
    }
}
