using UnityEngine;

/// <summary>
/// A button's wiring, as the scene sets it: pressing sends functionName to target, with this
/// button's object where the handler takes one.
/// </summary>
public class ButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    public void Press()
    {
        target.SendMessage(functionName, gameObject);
    }
}
