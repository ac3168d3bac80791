/*
 * Spins its object about z at rotationSpeed degrees per second while isRotating is set.
 */
using UnityEngine;

public class RotatorRoutine : MonoBehaviour
{
    [SerializeField]
    protected float rotationSpeed;

    public bool isRotating = true;

    private void Update()
    {
        if (isRotating)
            transform.Rotate(new Vector3(0, 0, rotationSpeed * Time.deltaTime));
    }
}
