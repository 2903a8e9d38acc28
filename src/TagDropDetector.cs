using DRARITEC;
using DRARITEC.Manipulation.Controllers;
using UnityEngine;

/// <summary>
/// Marker drop target that adds no behaviour to InteractiveDropObject.
/// </summary>
public class TagDropDetector : InteractiveDropObject
{
    void Start()
    {
    }
    
    // Update is called once per frame
    void Update()
    {
    }
}
