using UnityEngine;

/// <summary>
/// A Timer's target that counts the messages it gets.
/// </summary>
public class Receiver : MonoBehaviour
{
    public int calls;

    void Ring()
    {
        calls++;
    }
}
