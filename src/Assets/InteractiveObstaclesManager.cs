/*
 * Lets the user draw obstacles on the board with the mouse and remove them. A left press on the
 * board spawns the obstacle prefab at the hit point; while the button is held, each frame casts a
 * ray against the board only and stretches that obstacle from the press point to the cursor.
 * Releasing ends placement and restores the ray mask. A right click destroys whatever collider it
 * hits if it is tagged Obstacle.
 */
using UnityEngine;

public class InteractiveObstaclesManager : MonoBehaviour
{
    public GameObject obstaclePrefab;


    Camera mainCam;
    bool obstaclePlacement;
    Vector3 obstaclePlacementOrigin;
    Vector3 obstaclePlacementEnd;
    GameObject obstaclePlacementObject;
    public Transform obstaclePlacementParent;
    int rayTargetMask;

    void Start()
    {
        mainCam = Camera.main;
        rayTargetMask = LayerMask.GetMask(new string[] { "Obstacles", "Board" });
    }

    void Update()
    {
        RaycastHit hit;
        if (obstaclePlacement) {

            // The ray has unlimited range while dragging, and only board hits reshape the
            // obstacle, so moving the cursor off the board leaves it as it was.
            if (Physics.Raycast(mainCam.ScreenPointToRay(Input.mousePosition), out hit, Mathf.Infinity, rayTargetMask)) {
                if (hit.collider.CompareTag("Board")) {
                    UpdateObstaclePlacement(hit.point);
                }
            }
        }

        if (Input.GetMouseButtonDown(0)) {
            if (Physics.Raycast(mainCam.ScreenPointToRay(Input.mousePosition), out hit, 1000f, rayTargetMask)) {
                Debug.Log(hit.collider.name);
                if (hit.collider.CompareTag("Board")) {
                    BeginObstaclePlacement(hit.point);
                }
            }
        }

        // Restoring both layers lets later clicks hit existing obstacles again, which right-click
        // removal depends on.
        if (Input.GetMouseButtonUp(0)) {
            obstaclePlacement = false;
            rayTargetMask = LayerMask.GetMask(new string[] { "Obstacles", "Board" });
        }

        // remove cube with right mouse button
        if (Input.GetMouseButtonDown(1)) {
            if (Physics.Raycast(mainCam.ScreenPointToRay(Input.mousePosition), out hit, 1000f, rayTargetMask)) {
                if (hit.collider.CompareTag("Obstacle")) {
                    Destroy(hit.collider.gameObject);
                }
            }
        }

    }

    private void BeginObstaclePlacement(Vector3 pos)
    {
        obstaclePlacement = true;
        // Limiting the mask to the board while dragging stops the ray from landing on the obstacle
        // being stretched under the cursor.
        rayTargetMask = LayerMask.GetMask(new string[] { "Board" });
        obstaclePlacementOrigin = pos;
        obstaclePlacementObject = Instantiate(obstaclePrefab, pos, Quaternion.identity, obstaclePlacementParent);
    }

    private void UpdateObstaclePlacement (Vector3 pos)
    {
        obstaclePlacementEnd = pos;

        // The obstacle sits at the midpoint, faces the end point, and takes the drag length as its
        // local z scale; for example, origin (0,0,0) and end (4,0,0) give position (2,0,0) and z
        // scale 4.
        obstaclePlacementObject.transform.position = (obstaclePlacementOrigin + obstaclePlacementEnd)*0.5f;
        obstaclePlacementObject.transform.LookAt(obstaclePlacementEnd);

        Vector3 scale = obstaclePlacementObject.transform.localScale;
        scale.z = Vector3.Magnitude(obstaclePlacementOrigin - obstaclePlacementEnd);
        obstaclePlacementObject.transform.localScale = scale;

    }

}
