using DRARITEC.Manipulation;
using DRARITEC.Manipulation.Controllers;
using UnityEngine;

public class ObjectContainerSwitcher : MonoBehaviour {
    /// <summary>
    /// Unity does not serialize interface fields; the value always comes from GetComponent in
    /// Start.
    /// </summary>
    [SerializeField] private IEventController _eventController;

    // Start is called before the first frame update
    private void Start() {
        _eventController = GetComponent<IEventController>();
        _eventController.Activate += Activate;
    }

    private void Activate(MovableObject movableObject) {
        ObjectContainer container;
        // Assignment inside the test uses Unity's object truth check, so a missing or destroyed
        // container is skipped.
        if (container = movableObject.GetComponent<ObjectContainer>()) {
            container.Activate(true);
        }
    }

    // Update is called once per frame
    private void Update() {
    }
}
