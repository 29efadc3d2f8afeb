/*
 * Checks every frame for a new press, either a mouse click or a first touch beginning, and sorts
 * it as over UI or in the world. For a press in the world, a 2D raycast runs from the pressed
 * point; in room mode the hit object is stored in touchedObject before OnTouch fires. A press over
 * UI only fires OnUITouch, which SoundManager uses for the tap sound.
 */
using UnityEngine;

public class TouchManager : MonoBehaviour
{
    public delegate void OnTouchEvent();
    public static OnTouchEvent OnTouch;

    public delegate void OnUITouchEvent();
    public static OnUITouchEvent OnUITouch;

    public static TouchManager i;
    private Vector3 touchPosWorld;
    public GameObject touchedObject;

    private void Start() {
        i = this;
    }

    void Update()
    {
        // The fingerId overload is needed for touches, because the parameterless check refers to
        // the mouse pointer.
        if ((Input.GetMouseButtonDown(0) && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began
                && !UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))) {

            //If it's not UI elements, regard as touch for nearby objects.
            if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer) {
                // On Android and iPhone the first touch's screen position is used; on other
                // platforms the mouse position is used.
                touchPosWorld = Camera.main.ScreenToWorldPoint(Input.GetTouch(0).position);
            } else {
                touchPosWorld = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            }
            RaycastHit2D hitInfo = Physics2D.Raycast(new Vector2(touchPosWorld.x, touchPosWorld.y), Camera.main.transform.forward);
            if (GameStateManager.i.gameState == GameStateManager.GameState.roomMode) {
                // Updated only in room mode, so in other states touchedObject keeps its last
                // value.
                touchedObject = hitInfo.transform != null ? hitInfo.transform.gameObject : null;
                if (touchedObject != null) Debug.Log("Touched " + touchedObject.transform.name);
            }

            if (OnTouch != null)
            {
                OnTouch();
            }
        } else if ((Input.GetMouseButtonDown(0) && UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject())
            || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began
                && UnityEngine.EventSystems.EventSystem.current.IsPointerOverGameObject(Input.GetTouch(0).fingerId))) {

            //If it's a UI elements, check which button it is.
            if (OnUITouch != null) {
                OnUITouch();
            }
        }
    }


}
