/*
 * Turns mouse or touch input into messages sent to the components on this GameObject. Each press,
 * release or hold/move becomes a world point through cam. That point is tested against this
 * object, either by a rectangle scaled by width and height or by a raycast. A hit sends a TouchOn
 * name, a miss its Other variant, and both carry an InputTouch. Touch input replaces mouse input
 * whenever a touch exists. _v3, _inputTouch and _actionName are scratch fields that each event
 * overwrites.
 */
using UnityEngine;

namespace ObnoNex
{
    public class InputController : MonoBehaviour
    {
        /// <summary>
        /// These are the method names SendMessage calls. Receivers implement only the ones they
        /// need, and the Other names mean the point missed this object.
        /// </summary>
        public const string TOUCH_ON_UP_ACTION_NAME = "TouchOnUp";
        public const string TOUCH_ON_UP_OTHER_ACTION_NAME = "TouchOnUpOther";
        public const string TOUCH_ON_DOWN_ACTION_NAME = "TouchOnDown";
        public const string TOUCH_ON_DOWN_OTHER_ACTION_NAME = "TouchOnDownOther";
        public const string TOUCH_ON_DRAG_ACTION_NAME = "TouchOnDrag";
        public const string TOUCH_ON_DRAG_OTHER_ACTION_NAME = "TouchOnDragOther";
        /// <summary>
        /// When set, hits are tested by raycast instead of by the rectangle around this object's
        /// position.
        /// </summary>
        public bool isRayCastChecker;
        public Camera cam;

        /// <summary>
        /// This is the fraction of the object's world X scale used as the hit rectangle's width;
        /// height does the same vertically.
        /// </summary>
        [Range(0.5f, 1.0f)]
        public float width = 1.0f;

        [Range(0.5f, 1.0f)]
        public float height = 1.0f;
        private Rect _rect;
        private Vector3 _v3;
        private InputTouch _inputTouch;
        private string _actionName;

        /// <summary>
        /// This is the payload of every message: touchIndex is the mouse button (0 to 2) or the
        /// touch's index in Input, and touchPos is the tested point.
        /// </summary>
        public struct InputTouch
        {
            public int touchIndex;
            public Vector3 touchPos;
        }

        private void Awake()
        {
            // Without a camera, Update returns early every frame.
            if (null == cam)
                cam = Camera.main;
        }

        void Update()
        {
            if (null == cam)
                return;

            if (Input.touchCount > 0)
                CheckTouchInput();
            else
                CheckMouseInput();
        }

        private void CheckMouseInput()
        {
            // Covers buttons 0, 1 and 2. The else-if order sends at most one message per button
            // per frame, so the press frame gives Down and not Drag.
            for (var i = 0; i < 3; i++)
            {
                if (Input.GetMouseButtonDown(i))
                {
                    // Input.mousePosition has a z of 0, so the point lies at the camera's plane;
                    // the rectangle test reads only x and y.
                    _v3 = cam.ScreenToWorldPoint(Input.mousePosition);
                    _inputTouch.touchIndex = i;
                    _inputTouch.touchPos = _v3;
                    if (CheckInput(_v3)) { _actionName = TOUCH_ON_DOWN_ACTION_NAME; }
                    else { _actionName = TOUCH_ON_DOWN_OTHER_ACTION_NAME; }
                    // DontRequireReceiver avoids an error when no component here has the method.
                    SendMessage(_actionName, _inputTouch,
                        SendMessageOptions.DontRequireReceiver);
                }
                else if (Input.GetMouseButtonUp(i))
                {
                    _v3 = cam.ScreenToWorldPoint(Input.mousePosition);
                    _inputTouch.touchIndex = i;
                    _inputTouch.touchPos = _v3;
                    if (CheckInput(_v3)) { _actionName = TOUCH_ON_UP_ACTION_NAME; }
                    else { _actionName = TOUCH_ON_UP_OTHER_ACTION_NAME; }
                    SendMessage(_actionName, _inputTouch,
                        SendMessageOptions.DontRequireReceiver);
                }
                else if (Input.GetMouseButton(i))
                {
                    _v3 = cam.ScreenToWorldPoint(Input.mousePosition);
                    _inputTouch.touchIndex = i;
                    _inputTouch.touchPos = _v3;
                    if (CheckInput(_v3)) { _actionName = TOUCH_ON_DRAG_ACTION_NAME; }
                    else { _actionName = TOUCH_ON_DRAG_OTHER_ACTION_NAME; }
                    SendMessage(_actionName, _inputTouch,
                        SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        private void CheckTouchInput()
        {
            // Touches in the Stationary or Canceled phase send nothing.
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.GetTouch(i).phase.Equals(TouchPhase.Began))
                {
                    _v3 = cam.ScreenToWorldPoint(Input.GetTouch(i).position);
                    _inputTouch.touchIndex = i;
                    _inputTouch.touchPos = _v3;
                    if (CheckInput(_v3)) { _actionName = TOUCH_ON_DOWN_ACTION_NAME; }
                    else { _actionName = TOUCH_ON_DOWN_OTHER_ACTION_NAME; }
                    SendMessage(_actionName, _inputTouch,
                        SendMessageOptions.DontRequireReceiver);
                }
                else if (Input.GetTouch(i).phase.Equals(TouchPhase.Ended))
                {
                    _v3 = cam.ScreenToWorldPoint(Input.GetTouch(i).position);
                    _inputTouch.touchIndex = i;
                    _inputTouch.touchPos = _v3;
                    if (CheckInput(_v3)) { _actionName = TOUCH_ON_UP_ACTION_NAME; }
                    else { _actionName = TOUCH_ON_UP_OTHER_ACTION_NAME; }
                    SendMessage(_actionName, _inputTouch,
                        SendMessageOptions.DontRequireReceiver);
                }
                else if (Input.GetTouch(i).phase.Equals(TouchPhase.Moved))
                {
                    _v3 = cam.ScreenToWorldPoint(Input.GetTouch(i).position);
                    _inputTouch.touchIndex = i;
                    _inputTouch.touchPos = _v3;
                    if (CheckInput(_v3)) { _actionName = TOUCH_ON_DRAG_ACTION_NAME; }
                    else { _actionName = TOUCH_ON_DRAG_OTHER_ACTION_NAME; }
                    SendMessage(_actionName, _inputTouch,
                        SendMessageOptions.DontRequireReceiver);
                }
            }
        }

        private bool CheckInput(Vector3 worldPoint)
        {
            if (!isRayCastChecker)
            {
                return CheckInputRect(worldPoint);
            }
            else
            {
                return CheckInputRayCast(worldPoint);
            }
        }

        private bool CheckInputRayCast(Vector3 worldPoint)
        {
            // Converts the point back to screen space through cam, then casts from
            // ButtonChangeCameraTable.currentCamera, which can be a different camera.
            Vector3 worldPointToScreenPoint = cam.WorldToScreenPoint(worldPoint);
            Ray ray = ButtonChangeCameraTable.currentCamera.
                GetComponent<Camera>().ScreenPointToRay(worldPointToScreenPoint);
			RaycastHit hit;
			// The ray reaches at most 100 units. Any hit, even on another object, replaces
			// touchPos with the hit point, and the message then carries that point.
			if(Physics.Raycast(ray, out hit, 100)){
				Debug.DrawLine (ray.origin, hit.point);
                _inputTouch.touchPos = hit.point;
                // Only a hit whose transform is this object's own counts as a hit on this object.
                if (null != hit.transform &&
                    null != hit.transform.gameObject &&
                    transform == hit.transform)
                    return true;
			}
            return false;
        }

        private bool CheckInputRect(Vector3 worldPoint)
        {
            // The rectangle is centred on the position. For example, position (2,1), lossyScale
            // (4,2), width 0.5 and height 1 give x from 1 to 3 and y from 0 to 2.
            _rect = new Rect(transform.position.x - transform.lossyScale.x * width * 0.5f,
                    transform.position.y - transform.lossyScale.y * height * 0.5f,
                    transform.lossyScale.x * width,
                    transform.lossyScale.y * height);
            if (_rect.Contains(new Vector3(worldPoint.x, worldPoint.y, 0.0f)))
                return true;
            return false;
        }
    }
}
