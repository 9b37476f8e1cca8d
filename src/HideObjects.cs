/*
 * Each frame hides the mesh renderers of objects on the occluder layers that lie between this
 * object and the ball. Objects hidden in the previous frame are shown again first. The ball
 * transform is read from WatchTarget's BallAttachmentController on every Update.
 */
using UnityEngine;
using System.Collections.Generic;

public class HideObjects : MonoBehaviour
{

    public Transform WatchTarget;
    private Transform target;
    public LayerMask OccluderMask;

    /// <summary>
    /// Holds the objects hidden in the last Update. Only objects that have a MeshRenderer are
    /// added.
    /// </summary>
    List<Transform> _LastTransforms;
   void Start()
    {
      
        _LastTransforms = new List<Transform>();
    
    }


    // Update is called once per frame
    void Update()
    {
        target = WatchTarget.GetComponent<BallAttachmentController>()._BallTransform;
        // Restoring before the new raycast makes objects that are no longer in the way reappear.
        // An object that is still in the way is hidden again below.
        if (_LastTransforms.Count > 0)
        {

            foreach (Transform T in _LastTransforms)
            {
                T.GetComponent<MeshRenderer>().enabled=true;
            }
            _LastTransforms.Clear();
        }
        // The ray stops exactly at the ball, so occluders behind it are ignored.
        RaycastHit[] objectsHit =
                   Physics.RaycastAll(transform.position, target.transform.position - transform.position,
                                        Vector3.Distance(target.transform.position,transform.position), OccluderMask);
        if (objectsHit.Length > 0)
        {
            foreach (RaycastHit T in objectsHit)
            {
                // Skips the ball itself and anything whose root is the ball.
                if (T.collider.gameObject.transform!=target && T.collider.transform.root!=target)
                {
                    MeshRenderer renderer = T.collider.gameObject.GetComponent<MeshRenderer>();
                    if (renderer!=null)
                    {
                         renderer.enabled = false;
                         _LastTransforms.Add(T.collider.gameObject.transform);
                    }
                    else
                    {
                        // Hits with no MeshRenderer are logged by name and stay visible.
                        Debug.Log(T.collider.gameObject.name);

                    }
                }
            }
        }
        
    }
}
