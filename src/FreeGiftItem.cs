using System;
using UnityEngine;

/// <summary>
/// Throws every child rigidbody upward once at start, then keeps adding random spin about each
/// local Y axis.
/// </summary>
public class FreeGiftItem : MonoBehaviour
{
    Rigidbody [] rigids;
    
    // Start is called before the first frame update
    void Start()
    {
        rigids = GetComponentsInChildren<Rigidbody>();

        foreach (Rigidbody rigid in rigids)
        {
            // Upward impulse between 1 and 19, since the integer Random.Range excludes the
            // maximum, plus a random push of up to 3 in any direction.
            rigid.AddForce(Vector3.up * UnityEngine.Random.Range(1, 20) + UnityEngine.Random.insideUnitSphere * 3f, ForceMode.Impulse);
        }

    }

    // Update is called once per frame
    void Update()
    {
        foreach (Rigidbody rigid in rigids)
        {
            // Acceleration mode, so the spin does not depend on mass; applied every frame, so it
            // builds up over time.
            rigid.AddRelativeTorque(new Vector3(0, UnityEngine.Random.Range(0, 30), 0), ForceMode.Acceleration);
        }
        
    }
}
