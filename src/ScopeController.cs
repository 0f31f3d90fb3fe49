/*
 * Controls a zoom scope for the red-light scene. While the left button is held, mouse movement
 * turns the view at a narrow field of view. Releasing the button restores the starting view. A
 * right-click ray on CharacterLayer destroys a hit character that has a CharactesrController.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScopeController : MonoBehaviour
{
    public LayerMask CharacterLayer;
    /// <summary>
    /// Degrees turned per unit of mouse axis input.
    /// </summary>
    public float speed = 3.5f;
    public GameManager gameManager;
    public GameObject Scope;
    public Camera cam;
    float initialFOV;
    Quaternion InitialRotation;
    float X;
    float Y;

    void Start()
    {
        initialFOV = cam.fieldOfView;
        InitialRotation = transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {

        if (gameManager.GameStart)
        {
            if (Input.GetMouseButton(0))
            {
                cam.fieldOfView = 30;
                // Mouse Y turns around x and negated Mouse X turns around y. The next lines
                // rebuild the rotation with z set to 0, which removes the roll that local
                // rotations build up.
                transform.Rotate(new Vector3(Input.GetAxis("Mouse Y") * speed, -Input.GetAxis("Mouse X") * speed, 0));
                X = transform.rotation.eulerAngles.x;
                Y = transform.rotation.eulerAngles.y;
                transform.rotation = Quaternion.Euler(X, Y, 0);
                Scope.SetActive(true);
            }
            else
            {
                // Each release puts back the field of view and rotation saved in Start.
                cam.fieldOfView = initialFOV;
                transform.rotation = InitialRotation;
                Scope.SetActive(false);
            }

            RaycastHit hit;

            // Fires only on the frame the right button goes down, along the scope's forward
            // direction.
            if (Input.GetMouseButtonDown(1) && Physics.Raycast(transform.position, transform.forward, out hit, Mathf.Infinity, CharacterLayer))
            {
                if (hit.transform.gameObject.GetComponent<CharactesrController>() != null)
                {
                    Destroy(hit.transform.gameObject);
                }
            }
        }

    }
}
