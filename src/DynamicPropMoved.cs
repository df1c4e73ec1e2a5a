/*
 * On disable, asks DynamicObjects to reparent this object by position, except while quitting.
 */
using UnityEngine;
public class DynamicPropMoved : MonoBehaviour {
    void OnDisable(){
        if (Utility.quitting)
            return;

        if(DynamicObjects.I != null)
            DynamicObjects.I.ReassignObjectToZone(transform.parent, transform);
    }
}
